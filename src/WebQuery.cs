/*
 * Builds a GET URL from a base address and named parameters, where a later Add for the same key
 * replaces the earlier value.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class WebQuery
{
    private string mWebServiceURL;
    private Dictionary<string, string> mParamaters = new Dictionary<string, string>();

    public WebQuery(string url)
    {
        mWebServiceURL = url;
    }

    public WebQuery Add(string key, string value)
    {
        if (mParamaters.ContainsKey(key))
        {
            mParamaters[key] = value;
        }
        else
        {
            mParamaters.Add(key, value);
        }
        return this;
    }

    public WebQuery Add(string key, object value)
    {
        // Null becomes an empty string; other objects use their ToString.
        return Add(key, value == null ? string.Empty : value.ToString());
    }

    public string ToURI()
    {
        if (mParamaters.Count == 0)
        {
            return mWebServiceURL;
        }

        bool isFirst = true;
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> pair in mParamaters)
        {
            if (!isFirst)
            {
                sb.Append("&");
            }
            isFirst = false;
            sb.Append(pair.Key);
            sb.Append("=");
            sb.Append(WWW.EscapeURL(pair.Value ?? string.Empty));
        }

        // Values are URL-escaped, and the current ticks are appended as patchtime so each built
        // URL differs; with no parameters the bare base URL is returned instead.
        return mWebServiceURL + "?" + sb.ToString() + "&patchtime=" + DateTime.Now.Ticks;
    }
}
