/*
 * Sends one session JSON string to the sessions endpoint named in TorlaraRemoteGlossary and
 * reports the outcome through the stored handler. A reply counts as a success only when there was
 * no error, the text is not empty and its parsed success field reads true. A non-empty
 * unsuccessful reply is passed on as the failure content, while errors and empty replies give a
 * failure with null content.
 */
using System;
using System.Net;
using Torlara.Utils;

namespace Torlara.Remote.SessionUpload
{
    internal class SessionUploadExecutor
    {
        internal class Subscriptions
        {
            internal delegate void OnDoneHandler(SessionUploadResponse response);
        }

        private WebClient webClient;
        /// <summary>
        /// Replaced on each upload; the completion handler calls whichever handler was stored last.
        /// </summary>
        private Subscriptions.OnDoneHandler onDoneHandler;

        internal SessionUploadExecutor()
        {
            webClient = new WebClient();
        }

        internal void UploadSession(string sessionJSON,
                                    Subscriptions.OnDoneHandler onDoneHandler)
        {
            this.onDoneHandler = onDoneHandler;

            // Remove-then-add leaves a single subscription however many sessions this client
            // uploads.
            webClient.UploadStringCompleted -= HandleOnUploadStringCompleted;
            webClient.UploadStringCompleted += HandleOnUploadStringCompleted;
            webClient.Headers["Content-Type"] = "application/json";
            webClient.UploadStringAsync(new Uri(TorlaraRemoteGlossary.oracleApi), sessionJSON);
        }

        void HandleOnUploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error == null && !string.IsNullOrEmpty(e.Result))
            {
                JSONObject responseJSON = new JSONObject(e.Result, -2, false, false);
                if (responseJSON["success"] != null && responseJSON["success"].ToString() == "true")
                {
                    OnSuccessfulUpload(e.Result);
                } else
                {
                    OnUnsuccessfulUpload(e.Result);
                }
            }
            else
            {
                OnUnsuccessfulUpload();
            }
        }

        void OnSuccessfulUpload(string response = null)
        {
            onDoneHandler(SessionUploadResponse.Success(response));
        }

        void OnUnsuccessfulUpload(string response = null)
        {
            onDoneHandler(SessionUploadResponse.Failure(response));
        }
    }
}
