/*
 * Windows editor client that stands in for a device: its platform step creates a WinEditorSession
 * for the game ID, so the base client has a session to report.
 */
using System;
using Torlara.DataAccess;
using Torlara.Remote;
using Torlara.Runtime.Info;
using UnityEngine;

namespace Torlara.Domain.Environment {
    sealed class WinEditorRuntimeClient : RuntimeClient {
        public WinEditorRuntimeClient() { }

        protected override void InitSub(string gameID) {
            Console.Log("Initializing editor mock client...");
            Console.Log("Creating TORLARA session...");
            this.session = new WinEditorSession(gameID);
        }
    }
}
