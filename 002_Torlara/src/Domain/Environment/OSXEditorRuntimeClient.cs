/*
 * macOS editor client whose platform step only writes a log line and creates no session.
 */
using System;
using UnityEngine;

namespace Torlara.Domain.Environment {
    sealed class OSXEditorRuntimeClient : RuntimeClient {
        public OSXEditorRuntimeClient() { }

        protected override void InitSub(string gameID) {
            Debug.Log("Initializing OSX editor runtime client");
        }
    }
}
