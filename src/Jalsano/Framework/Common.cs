using System;
using System.Globalization;

namespace Jalsano.Framework
{
    /// <summary>
    /// Conversions of text typed into the screens; text that is no number or date gives -1, 0 or DateTime.MinValue.
    /// </summary>
    public static class Common
    {
        public static int ConvertToInt(object value)
        {
            int result;
            return int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out result) ? result : -1;
        }

        public static double ConvertToDouble(string value)
        {
            double result;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public static DateTime ConvertToDateTime(string value)
        {
            DateTime result;
            return DateTime.TryParseExact(value, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out result) ? result : DateTime.MinValue;
        }
    }
}
