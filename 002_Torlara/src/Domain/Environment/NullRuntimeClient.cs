/*
 * Fallback client for unrecognized platforms; its platform step only logs an error and creates no
 * session.
 */
using System;
using Torlara.DataAccess;
using Torlara.Remote;
using Torlara.Utils;
using UnityEngine;

namespace Torlara.Domain.Environment
{
    sealed class NullRuntimeClient : RuntimeClient
    {
        public NullRuntimeClient() { }

        protected override void InitSub(string gameID)
        {
            Debug.LogError("Could not determine the runtime platform! The SDK will terminate");
        }
    }
}
