//	================
//	FNLogger Class
//	================
//
//	Very simple log file writer.

using System;
using System.Globalization;
using System.IO;


namespace IxlaRel.OpenGL.UI
{
	//	=================
	//	FNLogger Class - Provides a static logger class
	//	=================
	
	public static class FNLogger
	{
		//	Constants
		
		static int	MaxFileSize = 1048576;		// 1MB
		
		//	Variables
		
		static string				fileName = "";
		/// <summary>
		/// Null means closed, and IsOpen and Write both depend on that.
		/// </summary>
		static StreamWriter			writer = null;
		static FNLoggingLevel		logLevel = FNLoggingLevel.Verbose;
		static readonly object		writeLock = new object();
		
		//	Support method to open a file for writing
		
		private static void Open(string fileName, bool start)
		{
			// Kept for the size checks and the backup rename in Write.
			FNLogger.fileName = fileName;
			string folder = Path.GetDirectoryName(fileName);
			// A bare file name gives an empty folder, which uses the current directory.
			if (folder != "" && !Directory.Exists(folder)) {
				Directory.CreateDirectory(folder);
			}
			
			//	Determine if we should append to the existing log file or not
			
			bool append = true;
			if (File.Exists(fileName))
			{
				FileInfo fi = new FileInfo(fileName);
				// An existing file that has already reached MaxFileSize is overwritten instead of
				// appended to.
				append = fi.Length < MaxFileSize;
			}
			
			//	Open the log file
			
			try {
				// An open failure is swallowed and writer stays null, which makes every later
				// Write a no-op.
				writer = new StreamWriter(fileName, append);
			}
			catch {
			}
			if (IsOpen) {
				writer.AutoFlush = true;
			}
			
			//	Write the starting message; this allows for having multiple runs logged in the same file
			
			if (start)
			{
				// The banner goes through Write at Debug level, so the Level filter applies to it.
				Debug("");
				Debug("====================  Logging Started  ====================");
				Debug("");
			}
		}
		
		//	Static methods
		
		public static void Open(string fileName)
		{
			Open(fileName, true);
		}

		public static void Close()
		{
			try {
				if (IsOpen) {
					// Writers lock on a shared lock object, so Close waits for a write in
					// progress.
					lock (writeLock) {
						writer.Close();
						writer = null;
					}
				}
			}
			catch {
			}
		}
		
		public static bool IsOpen
		{
			get { return writer != null; }
		}
		
		public static FNLoggingLevel Level
		{
			get { return logLevel; }
			set { logLevel = value; }
		}
		
		public static void Write(FNLoggingLevel level, string message, params object[] parms)
		{
			// Every failure inside Write, including IO errors during rotation, is discarded.
			try {
				// A message is written when its level is not greater than the configured Level,
				// which defaults to Verbose.
				if (level <= logLevel && IsOpen)
				{
					string timestamp = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
					// The message is used as a format string, so braces in it are format items;
					// unmatched braces make string.Format throw and the entry is dropped.
					string msg = string.Format(timestamp + " - " + message, parms);
					
					lock (writeLock)
					{
						writer.WriteLine(msg);

						// The size is checked after every line. At 1 MB the file is closed, moved
						// to ".bak" replacing any older backup, and reopened empty without the
						// banner.
						FileInfo fi = new FileInfo(fileName);
						if (fi.Length >= MaxFileSize)
						{
							writer.Close();
							writer = null;
							
							string backup = fileName + ".bak";
							if (File.Exists(backup)) {
								File.Delete(backup);
							}
							File.Move(fileName, backup);
							
							Open(fileName, false);
						}
					}
				}
			}
			catch {
			}
		}
		
		public static void Write(string message, params object[] parms)
		{
			Write(FNLoggingLevel.Verbose, message, parms);
		}
		
		public static void Debug(string message, params object[] parms)
		{
			Write(FNLoggingLevel.Debug, message, parms);
		}
		
		public static void Info(string message, params object[] parms)
		{
			Write(FNLoggingLevel.Info, message, parms);
		}
		
		public static void Warning(string message, params object[] parms)
		{
			Write(FNLoggingLevel.Warning, message, parms);
		}
		
		public static void Error(string message, params object[] parms)
		{
			Write(FNLoggingLevel.Error, message, parms);
		}
		
		public static void Fatal(string message, params object[] parms)
		{
			Write(FNLoggingLevel.Fatal, message, parms);
		}
	}
}
