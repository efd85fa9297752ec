using System;
using System.Data;
using System.Reflection;

namespace Jalsano.Framework
{
    /// <summary>
    /// Lists the members of an enum that carry the given attribute, as rows of Name and Value, for binding.
    /// </summary>
    public static class EnumConvertor
    {
        public static DataTable ToDataTable(Type enumType, Type attributeType)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Value", typeof(int));
            foreach (FieldInfo field in enumType.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (Attribute.IsDefined(field, attributeType))
                {
                    Enum value = (Enum)field.GetValue(null);
                    table.Rows.Add(EnumToHumanReadable.StringFor(value), Convert.ToInt32(value));
                }
            }
            return table;
        }
    }
}
