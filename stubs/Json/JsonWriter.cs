// Stands in for the JSON library org.vxwo.csharp.json: a JsonValue to JSON text, or into a new
// object of a given type. The text writing is Newtonsoft.Json's.
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace org.vxwo.csharp.json
{
    public static class JsonWriter
    {
        /// <summary>
        /// Compact JSON text, no indents.
        /// </summary>
        public static string Write(JsonValue value)
        {
            return value.Token.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// Builds an object of the type and fills its public fields and its public settable
        /// properties from the members of the same name (JsonName, else the member's own name;
        /// JsonIgnore members skipped). Members absent from the JSON keep their initial values.
        /// </summary>
        public static object Write(Type type, JsonValue value)
        {
            return FromToken(value.Token, type);
        }

        public static T Write<T>(JsonValue value)
        {
            return (T)Write(typeof(T), value);
        }

        private static object FromToken(JToken token, Type type)
        {
            if (token.Type == JTokenType.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                type = underlying;
            }
            if (type == typeof(string))
            {
                return token.Type == JTokenType.String ? (string)token : token.ToString(Newtonsoft.Json.Formatting.None);
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, Convert.ToInt64(((JValue)token).Value, CultureInfo.InvariantCulture));
            }
            if (type == typeof(DateTime))
            {
                // A number is taken as UTC seconds since 1970, text as an ISO 8601 date.
                if (token.Type == JTokenType.Integer)
                {
                    return DateTimeOffset.FromUnixTimeSeconds((long)token).UtcDateTime;
                }
                return DateTime.Parse((string)token, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(((JValue)token).Value, type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray)
            {
                JArray items = (JArray)token;
                Type elementType = type.GetElementType();
                Array array = Array.CreateInstance(elementType, items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(FromToken(items[i], elementType), i);
                }
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                IList list = (IList)Activator.CreateInstance(type);
                Type elementType = type.GetGenericArguments()[0];
                foreach (JToken item in (JArray)token)
                {
                    list.Add(FromToken(item, elementType));
                }
                return list;
            }

            JObject obj = (JObject)token;
            object result = Activator.CreateInstance(type, true);
            JToken member;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!JsonIgnore.IsOn(field) && obj.TryGetValue(JsonName.Of(field), out member))
                {
                    field.SetValue(result, FromToken(member, field.FieldType));
                }
            }
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetSetMethod() != null && property.GetIndexParameters().Length == 0
                    && !JsonIgnore.IsOn(property) && obj.TryGetValue(JsonName.Of(property), out member))
                {
                    property.SetValue(result, FromToken(member, property.PropertyType), null);
                }
            }
            return result;
        }
    }
}
