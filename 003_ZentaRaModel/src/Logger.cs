/*
 * Static logging entry points for general messages, exceptions and server connection details, with
 * three log file names held as private static fields; every method body is empty, so calls have no
 * effect.
 */
using System;
using System.Collections.Generic;



namespace ZentaRa.Model
{
    public static class Logger
    {
        private static string ServerConnectionFile = "ServerConnectionLogs.txt";
        private static string GeneralLog = "log.txt";
        private static string ErrorLog = "errors.txt";


        private static void PrintDebug(string fileName, string message)
        {
        }

        public static void PrintConnection(string sURL, Dictionary<string, object> dic, Dictionary<string, string> header)
        {
        }

        public static void PrintError(Exception e)
        {
        }

        public static void PrintLog(string message)
        {
        }
    }
}
