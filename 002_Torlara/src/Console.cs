/*
 * Keeps every logged line in one static in-memory buffer so the session's log can be written out
 * later, and can also echo messages to Unity's console. Log and Error both append the text plus a
 * newline to that buffer. GetBuilderContents adds an end-of-session marker with the current UTC
 * time and returns everything buffered.
 */
using System;
using System.Text;
using UnityEngine;

namespace Torlara {
    public class Console {
        private static StringBuilder stringBuilder;
        private static bool showConsole = false;
        public static void Disable() {
            showConsole = false;
        }

        internal static void Log(object message) {
            AddToBuilder(message.ToString());
            // Buffering happens before this check, so messages are kept even when echoing is off.
            if(!showConsole) return;

            Debug.Log($"TORLARA : {message}");
        }

        internal static void Error(string message) {
            AddToBuilder(message);
            Debug.LogError(message);
        }

        private static void AddToBuilder(string s) {
            EnsureBuilder();
            stringBuilder.Append(s);
            stringBuilder.Append('\n');
        }

        private static void EnsureBuilder() {
            if (stringBuilder == null)
                stringBuilder = new StringBuilder();
        }

        private static void AddEndMarker() {
            EnsureBuilder();
            stringBuilder.Append($"***TORLARA_SESSION_ENDED AT {Utils.BerkleyTime.GetUTCNow()}***");
        }

        /// <summary>
        /// The buffer is never cleared, so each call returns all text since startup and appends one
        /// more end marker.
        /// </summary>
        public static string GetBuilderContents() {
            AddEndMarker();
            return stringBuilder.ToString();
        }
    }
}
