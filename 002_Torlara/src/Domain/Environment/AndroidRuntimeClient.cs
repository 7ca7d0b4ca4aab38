/*
 * Android client whose platform step creates an Android session for the game ID, which the base
 * client later uses to collect and upload session data.
 */
using System;
using Torlara.Runtime.Info;
using UnityEngine;

namespace Torlara.Domain.Environment {
    sealed class AndroidRuntimeClient : RuntimeClient {
        public AndroidRuntimeClient() { }

        protected override void InitSub(string gameID) {
            Console.Log("Initializing android client...");
            Console.Log("Creating TORLARA session...");
            this.session = new AndroidSession(gameID);
        }
    }
}
