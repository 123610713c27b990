/*
 * Response carrying one integer result, which the request handlers read as a status or a value.
 */
using ZalviTix;

namespace SessionMessage
{
    public class RPC_Response : RPC_ResponseBase
    {
        public int result;

        public RPC_Response()
        {
        }
    }
}
