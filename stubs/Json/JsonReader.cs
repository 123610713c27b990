// Stands in for the JSON library org.vxwo.csharp.json: JSON text, or an object's public members,
// to a JsonValue. The text parsing is Newtonsoft.Json's.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace org.vxwo.csharp.json
{
    public static class JsonReader
    {
        /// <summary>
        /// Parses JSON text. Strings that look like dates stay strings. Bad or empty text throws.
        /// </summary>
        public static JsonValue Read(string text)
        {
            using (StringReader stringReader = new StringReader(text))
            using (Newtonsoft.Json.JsonTextReader reader = new Newtonsoft.Json.JsonTextReader(stringReader))
            {
                reader.DateParseHandling = Newtonsoft.Json.DateParseHandling.None;
                return new JsonValue(JToken.ReadFrom(reader));
            }
        }

        /// <summary>
        /// Turns an object into a JSON tree: strings, numbers and bools as they are, enums as
        /// numbers, DateTime as ISO 8601 text, lists and arrays as arrays, any other object as an
        /// object of its public fields and its public get/set properties (by JsonName, else by
        /// member name; JsonIgnore members left out).
        /// </summary>
        public static JsonValue Read(object value)
        {
            return new JsonValue(ToToken(value));
        }

        private static JToken ToToken(object value)
        {
            if (value == null)
            {
                return JValue.CreateNull();
            }
            Type type = value.GetType();
            if (value is string)
            {
                return new JValue((string)value);
            }
            if (type.IsEnum)
            {
                return new JValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (value is DateTime)
            {
                return new JValue(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
            }
            if (type.IsPrimitive || value is decimal)
            {
                return new JValue(value);
            }
            IList list = value as IList;
            if (list != null)
            {
                JArray array = new JArray();
                foreach (object item in list)
                {
                    array.Add(ToToken(item));
                }
                return array;
            }

            JObject obj = new JObject();
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!JsonIgnore.IsOn(field))
                {
                    obj[JsonName.Of(field)] = ToToken(field.GetValue(value));
                }
            }
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetGetMethod() != null && property.GetSetMethod() != null
                    && property.GetIndexParameters().Length == 0 && !JsonIgnore.IsOn(property))
                {
                    obj[JsonName.Of(property)] = ToToken(property.GetValue(value, null));
                }
            }
            return obj;
        }
    }
}
