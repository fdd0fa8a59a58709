/*
 * Provides logging and crash-handling helpers: startup of the trace listener, asserts that log
 * rather than stop execution, and a shared log callback that any number of handlers can join or
 * leave.
 */
using System;
using Holoville.HOTween;
using UnityEngine;
using Debug = UnityEngine.Debug;
using System.Collections;

namespace PriveLio.Diagnostics {
    // 디버깅 & 크래시 핸들링을 위한 유틸, 
    public static class Debugger {

        internal static readonly string assertPrefix = "[ASSERT]";

        // 사용시 해야 할것 
        // 1. 시작 시점 ( BootStrap ) 
        public static bool Launch( Hashtable param ) {

            // 1. 로그 처리기 시작 
            TraceListener.Init(param);

            return true;
        }

		public static void Log(string message) {
			Debug.Log(message);
		}

		/// <summary>
		/// A failed assert logs an exception tagged with the prefix and does not throw, so
		/// execution continues.
		/// </summary>
		public static void Assert(bool condition) {
			if (condition) return;
			
			// 강제로 오류 발생 
			Debug.LogException(new Exception(assertPrefix));
		}

		public static void Assert(bool condition, string message) {
			if (condition) return;
			
			// 강제로 오류 발생 
			Debug.LogException(new Exception(assertPrefix + message));
		}

        public class Application {

            private static event UnityEngine.Application.LogCallback logCallback;

            public static void RegisterLogCallback(UnityEngine.Application.LogCallback handler, bool register = true) {
                if (handler == null) {
                    Debug.LogError("PriveLio.Diagnostics.Debugger.Application::RegisterLogCallback - invalid handle, register : " + register);
                    return;
                }

                if (register)   logCallback += handler;
                else            logCallback -= handler;

                // Unity holds only one log callback, so the whole combined delegate is registered
                // again after every add or remove, replacing the previous one.
                UnityEngine.Application.RegisterLogCallback(logCallback);
            }

        }
    } // end class debugger 
} // end namespace PriveLio.Diagnostics
