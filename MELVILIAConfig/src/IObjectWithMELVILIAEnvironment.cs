/*
 * Lets an object's IDMFEnvironment be read and assigned.
 */
namespace MELVILIA.Config
{
	public interface IObjectWithMELVILIAEnvironment
	{
		IDMFEnvironment Env { get; set; }
	}
}
