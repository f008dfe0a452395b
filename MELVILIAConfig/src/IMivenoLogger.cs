/*
 * Logging contract: a settable level, directory, prefix and immediate-write flag; writers for each
 * level; method enter and leave tracing; exception logging; and Start, Stop, Flush and config load
 * and save.
 */
namespace MELVILIA.Config
{
	using System;
	using System.Net;

	public interface IMivenoLogger
	{
		LogLevel LogLevel { get; set; }

		string LogDir { get; set; }

		string LogPrefix { get; set; }
		bool WriteImmediatly { get; set; }

		/// <summary>
		/// The only writer that takes a LogLevel argument explicitly.
		/// </summary>
		void Write(LogLevel level, string msg, params object[] args);
		void LogEnter(string method);
		void LogLeave(string method);
		/// <summary>
		/// Returns a T, so a call can be used directly in a return statement.
		/// </summary>
		T LogLeave<T>(string method, T ret);

		void LogException(string method, Exception e);
		void LogException(string method, Exception e, string comment);

		void LogWebException(string method, WebException e);

		void LogError(string method, string s);

		void LogWarning(string method, string s);
		void LogDebug(string method, string s);
		void LogInfo(string method, string s);
		void LogError(string s);

		void LogTrace(string method, string s);
		void LogTrace(string method, string s, params object[] args);
		void Flush();
		void Start();
		void Stop();
		void LoadConfig();
		void SaveConfig();
	}
}
