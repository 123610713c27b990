/*
 * Runs HTTP GET requests as coroutines on one MonoBehaviour instance and hands each parsed JSON
 * reply to a callback. The static Call overloads route through the instance stored in Awake, so
 * that component must be awake before any call. DelayCall waits for the WWW, reads the "code"
 * member and invokes the callback even after a failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using org.vxwo.csharp.json;

public class WebService : MonoBehaviour
{
    public delegate void WebServiceCallback(int code, JsonValue obj, object context);

    public const int CODE_OK = 0;

    private static WebService mWebService;

    public void Awake()
    {
        mWebService = this;
    }

    public static void Call(WebQuery query)
    {
        Call(query, null, null);
    }

    public static void Call(WebQuery query, WebServiceCallback callback)
    {
        Call(query, callback, null);
    }

    public static void Call(WebQuery query, WebServiceCallback callback, object context)
    {
        mWebService.DealCall(query.ToURI(), callback, context);
    }

    private void DealCall(string url, WebServiceCallback callback, object context)
    {
        WSA wsa = new WSA();
        wsa.url = url;
        wsa.callback = callback;
        wsa.context = context;
        StartCoroutine(DelayCall(wsa));
    }

    private IEnumerator DelayCall(WSA wsa)
    {
        WWW www = new WWW(wsa.url);
        yield return www;

        // Stays 1000000 when the request fails, the body is not JSON or it has no "code" member;
        // obj stays an empty JsonValue unless parsing succeeded.
        int code = 1000000;
        JsonValue obj = new JsonValue();
        try
        {
            if (www.error != null)
            {
                throw new Exception(www.error); 
            }
            obj = JsonReader.Read(www.text);
            if (obj.IsMember("code"))
            {
                code = obj["code"].AsInt();
            }
        }
        catch (Exception e)
        {
            UIGameInformation.DisplayMessage("[WebService] " + e.Message);
            Debug.LogWarning("WebService [WWW]: " + e.Message + " StackTrace = " + e.StackTrace);
        }
        Debug.Log( "WebService [URL]: " + wsa.url + Text(code) );

        // Handler errors are caught separately and reported with a [Processor] prefix, distinct
        // from the [WebService] prefix used for transport and parse errors.
        try
        {
            if (wsa.callback != null)
            {
                wsa.callback(code, obj, wsa.context);
            }
        }
        catch (Exception e)
        {
            UIGameInformation.DisplayMessage("[Processor] " + e.Message);
            Debug.LogWarning("WebService [callback]: " + e.Message + " StackTrace = " + e.StackTrace);
        }
    }

    public static string Text(int code)
    {
        // Appends the code's AocCode enum name; an integer with no matching member prints as its
        // number.
        return " {" + code + "} " + Convert.ToString((AocCode)code);
    }

    class WSA
    {
        public string url;
        public WebServiceCallback callback;
        public object context;
    }
}
