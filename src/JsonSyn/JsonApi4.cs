/*
 * Defines JSON-mapped request and result shapes. JsonRequestParams carries an API name under "API"
 * and a list of key/value pairs under "P", each pair written as "K" and "V". Its indexer and
 * AddParam find pairs by key without regard to case, so filling the list through them never leaves
 * two keys that differ only in case. SyncAllianceResult bundles two alliance results, created
 * empty so neither starts null.
 */
using System;
using System.Collections.Generic;
using org.vxwo.csharp.json;

namespace JsonSyn
{
    public class JsonRequestParams
    {
        public JsonRequestParams()
        {
            Params = new List<RequestParams>();
        }

        [JsonName("P")]
        public List<RequestParams> Params { get; set; }

        [JsonName("API")]
        public string RequestType { get; set; }

        /// <summary>
        /// Excluded from JSON. Reading an absent key appends an empty-valued pair, so even a lookup
        /// grows Params; for example, reading this["Id"] on an empty list leaves one pair {Id, ""}.
        /// </summary>
        [JsonIgnore]
        public RequestParams this[string key]
        {
            get
            {
                RequestParams param = Params.Find((item) => { return item.Key.ToLower() == key.ToLower(); });
                if (param == null)
                {
                    param = new RequestParams() { Key = key, Value = string.Empty };
                    Params.Add(param);
                }
                return param;
            }
            // On a match, key and value are copied onto the stored pair, so writing "ID" over "id"
            // renames the stored key. With no match, the given object itself is appended.
            set
            {
                RequestParams param = Params.Find((item) => { return item.Key.ToLower() == key.ToLower(); });
                if (param == null)
                {
                    param = value;
                    Params.Add(param);
                }
                else
                {
                    param.Value = value.Value;
                    param.Key = value.Key;
                }
            }
        }

        /// <summary>
        /// Returns this so calls can chain; a null or empty key is ignored.
        /// </summary>
        public JsonRequestParams AddParam(string key, string value)
        {
            if (string.IsNullOrEmpty(key))
                return this;
            RequestParams param = Params.Find((item) =>
            {
                // Pairs with an empty key never match, so a new pair is added instead of
                // overwriting them.
                if (string.IsNullOrEmpty(item.Key) || string.IsNullOrEmpty(key))
                    return false;
                return item.Key.ToLower() == key.ToLower();
            });
            if (param == null)
            {
                param = new RequestParams() { Key = key, Value = value };
                Params.Add(param);
            }
            else
            {
                param.Value = value;
                param.Key = key;
            }
            return this;
        }

        public class RequestParams
        {
            [JsonName("K")]
            public string Key { get; set; }

            [JsonName("V")]
            public string Value { get; set; }
        }
    }

    public class SyncAllianceResult
    {
        public SyncAllianceResult()
        {
            MainPageResult = new AlliancePageDataResult();
            MemberList = new AllianceMemberListResult();
        }

        [JsonName("MR")]
        public AlliancePageDataResult MainPageResult { get; set; }

        [JsonName("ML")]
        public AllianceMemberListResult MemberList { get; set; }
    }
}
