using System;
using System.Configuration;
using System.IO;

namespace talsaTro
{
	/// <summary>
	/// Log categories, passed as the first argument of Logging.LogPrintf.
	/// </summary>
	public class LogCategories
	{
		private LogCategories()
		{
		}

		public class Server
		{
			private Server()
			{
			}

			public const uint DataCollector = 0x00040100;
		}
	}

	/// <summary>
	/// The product's log: each entry goes to the console, and to the file that the "LogFile" app
	/// setting names, when there is one.
	/// </summary>
	public class Logging
	{
		#region Types

		/// <summary>
		/// Severities, most severe first; several spellings name one level.
		/// </summary>
		public enum LogSeverity
		{
			CRITICAL = 2,
			Error = 3,
			ERROR = Error,
			sevError = Error,
			NV_SEV_ERROR = Error,
			NV_SEV_WARN = 4,
			NOTICE = 5,
			Info = 6,
			Information = Info,
			DEBUG = 7
		}

		/// <summary>
		/// Where an entry is meant to go, passed as the first argument of LogPrintf.
		/// </summary>
		public static class LogType
		{
			public const uint FILE = 0x1;
		}

		#endregion

		#region Members

		private static readonly object ms_lock = new object();
		private static string ms_strLogFile = ReadLogFileSetting();

		#endregion

		private Logging()
		{
		}

		#region Methods

		public static bool IsShutdownSignaled()
		{
			return raltaVio.Logging.IsShutdownSignaled();
		}

		public static void LogPrintf( uint uiCode, LogSeverity severity, string strMessage )
		{
			string strLine = string.Format( "{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}{3}", DateTime.Now, severity, 
				uiCode != 0 ? "(" + uiCode + ") " : "", strMessage );
			lock ( ms_lock )
			{
				if ( severity <= LogSeverity.NV_SEV_WARN )
				{
					Console.Error.WriteLine( strLine );
				}
				else
				{
					Console.WriteLine( strLine );
				}
				if ( ms_strLogFile != null )
				{
					try
					{
						File.AppendAllText( ms_strLogFile, strLine + Environment.NewLine );
					}
					catch ( IOException )
					{
						// the console still has the entry
					}
				}
			}
		}

		public static void LogException( Exception e, string strMessage )
		{
			LogPrintf( 0, LogSeverity.Error, strMessage + ": " + e.GetType().FullName + ": " + e.Message );
		}

		public static void LogExceptionEx( Exception e )
		{
			LogPrintf( 0, LogSeverity.Error, e.ToString() );
		}

		public static void LogSQLException( Exception e )
		{
			LogPrintf( 0, LogSeverity.Error, "Database error: " + e.Message );
		}

		public static void PrintError( string strFormat, params object[] args )
		{
			LogPrintf( 0, LogSeverity.Error, string.Format( strFormat, args ) );
		}

		public static void PrintError( uint uiCode, string strFormat, params object[] args )
		{
			LogPrintf( uiCode, LogSeverity.Error, string.Format( strFormat, args ) );
		}

		public static void PrintWarning( string strFormat, params object[] args )
		{
			LogPrintf( 0, LogSeverity.NV_SEV_WARN, string.Format( strFormat, args ) );
		}

		public static void PrintInfo( string strFormat, params object[] args )
		{
			LogPrintf( 0, LogSeverity.Info, string.Format( strFormat, args ) );
		}

		private static string ReadLogFileSetting()
		{
			try
			{
				return ConfigurationManager.AppSettings[ "LogFile" ];
			}
			catch ( ConfigurationErrorsException )
			{
				return null;
			}
		}

		#endregion
	}
}
