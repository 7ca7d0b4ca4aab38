/*
 * iOS client whose platform step only writes a log line and creates no session.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Torlara.Domain.Environment {
    sealed class IOSRuntimeClient : RuntimeClient {

        public IOSRuntimeClient() { }

        protected override void InitSub(string gameID) {
            Debug.Log("Initializing android runtime client");
        }
    }
}
