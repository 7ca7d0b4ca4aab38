using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Torlara.Utils;

namespace Torlara.Remote.AdServer
{
    /// <summary>
    /// Sends form values to the ad server and maps the JSON success field to a response.
    /// </summary>
    internal class AdServerRequestExecutor
    {
        internal delegate void OnRecevedResponseHandler(AdServerResponse adServerResponse);

        private WebClient webClient;
        private OnRecevedResponseHandler response;

        public AdServerRequestExecutor()
        {
            webClient = new WebClient();
        }

        public void UploadValues(NameValueCollection values,
                                 string path,
                                 OnRecevedResponseHandler response)
        {
            this.response = response;
            // The handler is added on every call, so reusing one instance triggers it once more
            // for each earlier call.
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

            // A response whose success field is neither true nor false calls no handler.
            string responseAsString = Encoding.UTF8.GetString(e.Result);
            JSONObject responseJSON = new JSONObject(responseAsString, -2, false, false);
            if (responseJSON["success"].ToString() == "true")
            {
                response(new AdServerResponse(AdServerResponseValues.Success(responseAsString)));
            }
            else if (responseJSON["success"].ToString() == "false")
            {
                response(new AdServerResponse(AdServerResponseValues.Fail()));
            }
        }
    }
}
