/*
 * Wraps one AdServerResponseValues for delivery to the request's handler.
 */
namespace Torlara.Remote.AdServer
{
    internal class AdServerResponse
    {
        public AdServerResponseValues responseValues;

        internal AdServerResponse(AdServerResponseValues values)
        {
            responseValues = values;
        }
    }
}
