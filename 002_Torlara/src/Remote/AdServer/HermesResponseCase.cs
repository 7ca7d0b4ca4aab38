/*
 * The two outcomes of an ad server response: success or failure.
 */
namespace Torlara.Remote.AdServer
{
    internal enum HermesResponseCase
    {
        Success,
        Fail
    }
}
