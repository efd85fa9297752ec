using System;

namespace Jalsano.Framework
{
    /// <summary>
    /// The text shown to the user for an enum member.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class HumanReadableAttribute : Attribute
    {
        public HumanReadableAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; private set; }
    }
}
