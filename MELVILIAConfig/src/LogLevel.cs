/*
 * Log verbosity levels, numbered from OFF at zero to TRACE at five.
 */
namespace MELVILIA.Config
{
	public enum LogLevel
	{
		OFF = 0,
		INFO = 1,
		ERROR = 2,
		WARNING = 3,
		DEBUG = 4,
		TRACE = 5
	}
}
