/*
 * Picks the runtime client subclass for the detected environment. Android, iOS, the Windows editor
 * and the macOS editor each get their own client, and any other value falls back to
 * NullRuntimeClient.
 */
using System;

namespace Torlara.Domain.Environment {
    class RuntimeClientFactory {
        internal static RuntimeClient Create(SDK.RuntimeEnvironment environment) {
            switch(environment) {
                case SDK.RuntimeEnvironment.Android:
                return new AndroidRuntimeClient();

                case SDK.RuntimeEnvironment.IOS:
                return new IOSRuntimeClient();

                case SDK.RuntimeEnvironment.WinEditor:
                return new WinEditorRuntimeClient();

                case SDK.RuntimeEnvironment.OSXEditor:
                return new OSXEditorRuntimeClient();

                default:
                return new NullRuntimeClient();
            }
        }
    }
}
