/*
 * Once Init registers OnLog, each Error, Exception or Assert entry is appended to trace.log under
 * persistentDataPath with the time, type, message and stack trace. Other log types are ignored.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace PriveLio.Diagnostics {
	/// <summary>Writes the errors and exceptions the game logs to trace.log under persistentDataPath.</summary>
	public static class TraceListener {
		public static void Init(Hashtable param) {
			Debugger.Application.RegisterLogCallback(OnLog);
		}

		static void OnLog(string condition, string stackTrace, LogType type) {
			if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert) {
				File.AppendAllText(Path.Combine(UnityEngine.Application.persistentDataPath, "trace.log"),
					DateTime.Now + " " + type + ": " + condition + "\n" + stackTrace + "\n");
			}
		}
	}
}
