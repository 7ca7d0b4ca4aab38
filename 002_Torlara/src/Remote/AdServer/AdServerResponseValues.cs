/*
 * Holds the outcome of one ad-server request: a HermesResponseCase and, on success, the raw JSON
 * text. The private constructor limits creation to Success and Fail, so a Fail instance always has
 * a null JSON response.
 */
namespace Torlara.Remote.AdServer
{
    internal class AdServerResponseValues
    {
        HermesResponseCase responseCase;
        string responseAsJson;

        AdServerResponseValues() {}

        internal static AdServerResponseValues Success(string jsonResponse)
        {
            return CreateResponseValues(HermesResponseCase.Success, jsonResponse);
        }

        internal static AdServerResponseValues Fail()
        {
            return CreateResponseValues(HermesResponseCase.Fail, null);
        }

        static AdServerResponseValues CreateResponseValues(HermesResponseCase responseCase,
                                                           string jsonResponse)
        {
            return new AdServerResponseValues
            {
                responseCase = responseCase,
                responseAsJson = jsonResponse
            };
        }

        internal string JSONResponse { get { return responseAsJson; } }
        internal HermesResponseCase ResponseCase { get { return responseCase; } }
    }
}
