/*
 * Sends JSON API calls over a BrowseSession and delivers the replies as events. A GSRequester
 * holds the API name and parameters, and Request hands it to GSRequesterManager.Current. The
 * manager wraps the parameters in a JSON request packet with the requester itself as context. When
 * a reply arrives, the manager's CompleteRequest casts that context back and the requester raises
 * Completed. A manager must be constructed first, since the most recently built one becomes
 * Current.
 */
using System;
using ZalviTix;
using org.vxwo.csharp.json;

namespace SessionMessage
{
    public class GSRequester
    {
        public GSRequester(string apiType, BrowseSession session)
        {

            _Params = new JsonSyn.JsonRequestParams();
            _Params.RequestType = apiType;
            this.Session = session;
            IgnoreCall = false;
        }

        public event EventHandler<RequestCompletedArgs> Completed;

        public BrowseSession Session { get; set; }

        public void Request()
        {
            if (GSRequesterManager.Current != null)
            {
                GSRequesterManager.Current.SendRequest(this);
            }
            else
            {
                // Without a manager the call is only logged, and Completed never fires.
                UnityEngine.Debug.LogWarning(string.Format("Request Manager can't be init"));
            }
        }

        public void CompleteRequest(Data_ResponseData result)
        {
            RequestCompletedArgs args = new RequestCompletedArgs();
            args.Message = result.Message;
            args.Success = result.Success;
            args.JsonValue = result.JsonValue;
            // A reply whose JSON cannot be parsed still completes; Result is simply left null.
            try
            {
                args.Result = JsonReader.Read(result.JsonValue);
            }
            catch
            {
            }
            // IgnoreCall is checked only here, at completion, so setting it after sending still
            // suppresses the event.
            if (IgnoreCall)
                return;
            if (Completed != null)
            {
                Completed(this, args);
            }
        }

        private JsonSyn.JsonRequestParams _Params { get; set; }

        public JsonSyn.JsonRequestParams Paramater
        {
            get
            {
                return _Params;
            }
        }

        public bool IgnoreCall{get;set;}

    }

    public class RequestCompletedArgs : System.EventArgs
    {
        public string Message { get; set; }

        public string JsonValue { get; set; }

        public bool Success { get; set; }

        public JsonValue Result { get; set; }
    }

    public class GSRequesterManager
    {
        public GSRequesterManager()
        {

            Current = this;
        }

        public static GSRequesterManager Current { get; set; }

        public void SendRequest(GSRequester request)
        {
            // The requester travels as JsonContext so the reply can be routed back to it; the
            // timeout value is 10.
            TerritoryMessage.RPC_C2GS_JsonRequest requestPacket = new TerritoryMessage.RPC_C2GS_JsonRequest()
            {
                responseTimeout = 10f,
                JsonParam = JsonWriter.Write(JsonReader.Read(request.Paramater)),
                JsonContext = request
            };
            request.Session.Request(requestPacket);
        }

        public void CompleteRequest(object JsonContext, Data_ResponseData data)
        {
            // A null context survives the cast and is skipped; a context of any other type throws
            // InvalidCastException.
            GSRequester request = (GSRequester)JsonContext;
            if (request != null)
            {
                request.CompleteRequest(data);
            }
        }

    }
}
