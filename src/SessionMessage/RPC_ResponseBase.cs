/*
 * Base for reply messages: it finds the request on the receiving session that matches
 * contextHandle and completes it.
 */
namespace SessionMessage
{
    public class RPC_ResponseBase : ZalviTix.ResponsePackage, ZalviTix.MessageHandler
    {
        public void Handle(object context)
        {
            ZalviTix.ClientSession session = context as ZalviTix.ClientSession;
            if (null == session)
            {
                return;
            }

            ZalviTix.RequestPackage request = session.FetchPackageByHandle(contextHandle);
            if (null != request)
            {
                // The one-shot responseHook runs first and is then cleared so it cannot fire
                // again, after which the request's own Response runs. A reply with no matching
                // request is dropped.
                if (null != request.responseHook)
                {
                    request.responseHook.Invoke(context, this);
                    request.responseHook = null;
                }

                request.Response(context, this);
                

            }
        }
    }
}
