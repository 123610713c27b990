// Stands in for the JSON library org.vxwo.csharp.json: the attribute giving a member's name on
// the wire.
using System;
using System.Reflection;

namespace org.vxwo.csharp.json
{
    /// <summary>
    /// The member's name in JSON text. A member without it goes by its own name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonName : Attribute
    {
        private string mName;

        public JsonName(string name)
        {
            mName = name;
        }

        internal static string Of(MemberInfo member)
        {
            JsonName attribute = (JsonName)Attribute.GetCustomAttribute(member, typeof(JsonName));
            return attribute != null ? attribute.mName : member.Name;
        }
    }
}
