// Stands in for the JSON library org.vxwo.csharp.json: one JSON value (object, array, string,
// number, bool or null), held as a Newtonsoft.Json token.
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace org.vxwo.csharp.json
{
    /// <summary>
    /// A JSON value. A new value is null; setting a member by name turns it into an object.
    /// </summary>
    public class JsonValue
    {
        private JToken mToken;

        public JsonValue()
        {
            mToken = JValue.CreateNull();
        }

        internal JsonValue(JToken token)
        {
            mToken = token;
        }

        internal JToken Token
        {
            get { return mToken; }
        }

        /// <summary>
        /// True when this is an object that has a member of that name.
        /// </summary>
        public bool IsMember(string name)
        {
            JObject obj = mToken as JObject;
            return obj != null && obj.ContainsKey(name);
        }

        /// <summary>
        /// Reading a missing member (or a member of a non-object) gives a null value.
        /// </summary>
        public JsonValue this[string name]
        {
            get
            {
                JObject obj = mToken as JObject;
                JToken child = obj != null ? obj[name] : null;
                return new JsonValue(child ?? JValue.CreateNull());
            }
            set
            {
                if (!(mToken is JObject))
                {
                    mToken = new JObject();
                }
                ((JObject)mToken)[name] = value != null ? value.mToken : JValue.CreateNull();
            }
        }

        /// <summary>
        /// A number, or a string holding one; null reads as 0.
        /// </summary>
        public int AsInt()
        {
            if (mToken.Type == JTokenType.Null)
            {
                return 0;
            }
            return System.Convert.ToInt32(((JValue)mToken).Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A string as it is, null as null, any other value as its JSON text.
        /// </summary>
        public string AsString()
        {
            if (mToken.Type == JTokenType.Null)
            {
                return null;
            }
            if (mToken.Type == JTokenType.String)
            {
                return (string)mToken;
            }
            return mToken.ToString(Newtonsoft.Json.Formatting.None);
        }

        public static implicit operator JsonValue(string value)
        {
            return new JsonValue(value != null ? new JValue(value) : JValue.CreateNull());
        }
    }
}
