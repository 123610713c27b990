// Stands in for the JSON library org.vxwo.csharp.json: the attribute that leaves a member out.
using System;
using System.Reflection;

namespace org.vxwo.csharp.json
{
    /// <summary>
    /// The member is neither written to JSON nor read from it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonIgnore : Attribute
    {
        internal static bool IsOn(MemberInfo member)
        {
            return Attribute.IsDefined(member, typeof(JsonIgnore));
        }
    }
}
