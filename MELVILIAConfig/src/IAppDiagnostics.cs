/*
 * Contract for reporting the application's folder as a string.
 */
namespace MELVILIA.Config
{
	public interface IAppDiagnostics
	{
		string GetAppFolder();
	}
}
