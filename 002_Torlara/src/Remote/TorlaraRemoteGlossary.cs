/*
 * Static addresses of the remote endpoints; SessionUploadExecutor posts sessions to oracleApi.
 */
namespace Torlara.Remote
{
    internal class TorlaraRemoteGlossary
    {
        internal static string oracleApi = "http://adserver.example:9500/api/v4/sessions";
        internal static string hermesApi = "http://adserver.example:9500/api/v4/hermes";
        internal static string clickReportRoute = "http://adserver.example:9500/api/v4/click/report";
    }
}
