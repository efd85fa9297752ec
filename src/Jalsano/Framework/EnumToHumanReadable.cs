using System;

namespace Jalsano.Framework
{
    /// <summary>
    /// The human-readable text of an enum member, or its name when it has none.
    /// </summary>
    public static class EnumToHumanReadable
    {
        /// <summary>
        /// A flag combination or a number with no member has no matching field, so its ToString
        /// text is returned.
        /// </summary>
        public static string StringFor(Enum value)
        {
            System.Reflection.FieldInfo field = value.GetType().GetField(value.ToString());
            HumanReadableAttribute attribute = field == null ? null : (HumanReadableAttribute)Attribute.GetCustomAttribute(field, typeof(HumanReadableAttribute));
            return attribute == null ? value.ToString() : attribute.Text;
        }
    }
}
