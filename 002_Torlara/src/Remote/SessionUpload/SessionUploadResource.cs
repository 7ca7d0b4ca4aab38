/*
 * Uploads an array of session JSON strings one after another through a single executor. Each
 * completion advances currentIndex and starts the next upload, so each request begins only after
 * the previous one finishes. After the last one, the handler gets one summary response, which is a
 * failure if any upload failed. UploadSessionJSON is the one-element case.
 */
using Torlara.Utils;

namespace Torlara.Remote.SessionUpload
{

    internal class SessionUploadResource
    {
        internal class Subscriptions
        {
            internal delegate void OnDoneHandler(SessionUploadResponse response);
        }

        SessionUploadExecutor executor;
        string[] jsons;
        int currentIndex;
        bool anyFailed;
        Subscriptions.OnDoneHandler onDoneHandler;

        internal SessionUploadResource()
        {
            executor = new SessionUploadExecutor();
            jsons = null;
            currentIndex = 0;
            anyFailed = false;
        }

        public void UploadSessionJSON(string json, Subscriptions.OnDoneHandler handler)
        {
            Console.Log(json);
            UploadSessionJSONs(new string[] { json }, handler);
        }

        public void UploadSessionJSONs(string[] offlineSessionJSONs, Subscriptions.OnDoneHandler handler)
        {
            onDoneHandler = handler;
            jsons = offlineSessionJSONs;
            currentIndex = 0;
            anyFailed = false;

            // An empty array makes jsons[0] throw IndexOutOfRangeException.
            UploadSession(jsons[currentIndex]);
        }

        void UploadSession(string json)
        {
            executor.UploadSession(json, HandleOnUploadSession); 
        }

        void HandleOnUploadSession(SessionUploadResponse response)
        {
            if (response.GetScenario() != SessionUploadResponse.Scenario.Success)
            {
                Console.Log("Upload for index " + currentIndex + " failed : " + response.GetContent());
                // A failure does not stop the sequence; the remaining sessions are still sent.
                anyFailed = true;
            } else
            {
                Console.Log("Successfuly uploaded for index : " + currentIndex);
            }

            currentIndex++;
            if (currentIndex < jsons.Length)
            {
                UploadSession(jsons[currentIndex]);
            } else
            {
                if (anyFailed)
                {
                    // Only summary text is returned; the reply content of each session is logged
                    // above.
                    onDoneHandler(SessionUploadResponse.Failure("Failed to upload one or more sessions"));
                } else
                {
                    onDoneHandler(SessionUploadResponse.Success("All sessions uploaded successfully"));
                }
            }
        }
    }
}
