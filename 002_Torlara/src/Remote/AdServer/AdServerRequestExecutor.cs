/*
 * Posts form values to a given address with a WebClient and turns the reply into an
 * AdServerResponse. The completion handler reports failure on a transport error, or when the
 * parsed JSON lacks a success field whose text is true. Otherwise it passes the raw response text
 * on as a success.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Torlara.Utils;

namespace Torlara.Remote.AdServer
{
    internal class AdServerRequestExecutor
    {
        internal delegate void OnReceivedResponseHandler(AdServerResponse adServerResponse);

        private WebClient webClient;
        private OnReceivedResponseHandler response;

        public AdServerRequestExecutor()
        {
            webClient = new WebClient();
        }

        public void UploadValues(NameValueCollection values,
                                 string path,
                                 OnReceivedResponseHandler response)
        {
            // Only the latest handler is kept; every reply goes to whichever handler was stored
            // last.
            this.response = response;
            // Removing the handler before adding it keeps exactly one subscription when the same
            // executor uploads more than once.
            webClient.UploadValuesCompleted -= HandleOnUploadValuesCompleted;
            webClient.UploadValuesCompleted += HandleOnUploadValuesCompleted;
            webClient.UploadValuesAsync(new Uri(path), values);
        }

        void HandleOnUploadValuesCompleted(object sender, UploadValuesCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                response(new AdServerResponse(AdServerResponseValues.Fail()));
                return;
            }

            // A response whose success field is missing or not true counts as a failure.
            string responseAsString = Encoding.UTF8.GetString(e.Result);
            JSONObject responseJSON = new JSONObject(responseAsString, -2, false, false);
            if (responseJSON["success"] != null && responseJSON["success"].ToString() == "true")
            {
                response(new AdServerResponse(AdServerResponseValues.Success(responseAsString)));
            }
            else
            {
                response(new AdServerResponse(AdServerResponseValues.Fail()));
            }
        }
    }
}
