/*
 * Sends messages to Unity's console only while one shared static flag is on, and that flag starts
 * off, so every call is dropped until setDebugMode(true). The text overloads prefix the current
 * local time, and the two-argument ones also add the class name in brackets.
 */
using UnityEngine;

namespace ZentaRa
{
	public static class Debug
	{
		private static bool debug = false;
		
		public static void Log (object log)
		{
			if (debug) {
				UnityEngine.Debug.Log(System.DateTime.Now.ToString() + ": " + log.ToString());
			}
		}
		
		public static void LogWarning (object log)
		{
			if (debug) {
				UnityEngine.Debug.LogWarning(System.DateTime.Now.ToString() + ": " + log.ToString());
			}
		}
		
		public static void LogError (object log)
		{
			if (debug) {
				UnityEngine.Debug.LogError(System.DateTime.Now.ToString() + ": " + log.ToString());
			}
		}
		
		/// <summary>
		/// The argument must be a System.Exception, because it is cast before logging. It gets no
		/// timestamp prefix.
		/// </summary>
		public static void LogException (object log)
		{
			if (debug) {
				UnityEngine.Debug.LogException((System.Exception)log);
			}
		}
		
		public static void Log (object log, object className)
		{
			if (debug) {
				// For example, log "jumped" with className "Player" gives "<time>: [Player]
				// jumped".
				UnityEngine.Debug.Log(System.DateTime.Now.ToString() + ": [" + className.ToString() + "] " + log.ToString());
			}
		}
		
		public static void LogWarning (object log, object className)
		{
			if (debug) {
				UnityEngine.Debug.LogWarning(System.DateTime.Now.ToString() + ": [" + className.ToString() + "] " + log.ToString());
			}
		}
		
		public static void LogError (object log, object className)
		{
			if (debug) {
				UnityEngine.Debug.LogError(System.DateTime.Now.ToString() + ": [" + className.ToString() + "] " + log.ToString());
			}
		}
		
		/// <summary>
		/// Enabling logging here affects every caller, because the flag is static.
		/// </summary>
		public static void setDebugMode(bool d)
		{
			debug = d;
		}
	}
}
