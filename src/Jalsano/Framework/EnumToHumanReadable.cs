using System;

namespace Jalsano.Framework
{
    /// <summary>
    /// The human-readable text of an enum member, or its name when it has none.
    /// </summary>
    public static class EnumToHumanReadable
    {
        public static string StringFor(Enum value)
        {
            HumanReadableAttribute attribute = (HumanReadableAttribute)Attribute.GetCustomAttribute(value.GetType().GetField(value.ToString()), typeof(HumanReadableAttribute));
            return attribute == null ? value.ToString() : attribute.Text;
        }
    }
}
