/*
 * Appends timestamped messages to one of two text files in a folder under HOME, writing only if
 * that folder already exists; both public methods route through one helper, and all exceptions are
 * swallowed.
 */
using System;
using System.IO;
namespace ZentaRa.VeldaRio
{
	public static class Logger
	{
		static string ServerConnectionFile = "ServerConnectionLogs.txt";
		static string GeneralLog = "log.txt";

		static void PrintDebug(string fileName, string message){
			try{
				String path = Environment.GetEnvironmentVariable ("HOME") + "/Dropbox/ZentaRa/LogsApp/";
				if (Directory.Exists (path)) {
					// Newlines on both sides leave a blank line between consecutive entries.
					message = "\n" + DateTime.Now.ToString ("yyyy-MM-dd HH:m:s") + ": " + message + "\n";
					string fileToDropbox = Path.Combine (path, fileName);
					File.AppendAllText (fileToDropbox, message);
				}
			}catch{
		       }
		}

		public static void PrintConnection(string message){
			try{
				PrintDebug(ServerConnectionFile, message);
			}catch{
			}
		}

		public static void PrintLog(string message){
			try{
				PrintDebug(GeneralLog, message);
			}catch{
			}
		}
	}
}
