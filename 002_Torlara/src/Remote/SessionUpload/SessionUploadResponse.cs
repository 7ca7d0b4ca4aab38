/*
 * Carries an upload outcome as a Scenario plus optional text content. The content is whatever the
 * caller passes: a server reply, a summary message or null. A default-constructed instance has the
 * scenario Fail, the enum's zero value.
 */
namespace Torlara.Remote.SessionUpload
{
    internal class SessionUploadResponse
    {
        internal enum Scenario
        {
            Fail,
            Success,
            Timeout
        }

        private Scenario scenario;
        private string content;

        public static SessionUploadResponse Failure(string responseAsJSON = null)
        {
            var response = new SessionUploadResponse();
            response.content = responseAsJSON;
            response.scenario = Scenario.Fail;

            return response;
        }

        public static SessionUploadResponse Success(string responseAsJson = null)
        {
            var response = new SessionUploadResponse();
            response.scenario = Scenario.Success;
            response.content = responseAsJson;

            return response;
        }

        public string GetContent() { return content; }
        public Scenario GetScenario() { return scenario; }
    }
}
