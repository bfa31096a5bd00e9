/*
 * Formats a byte count with binary units, dividing by powers of 1024 and showing two decimals
 * above bytes. For example, 1536 gives "1.50 KB", and 500 gives "500 B". Negative values fall into
 * the bytes branch. The decimal separator follows the current culture. When addUnits is false,
 * only the number is returned.
 */
namespace lanneren.AttributesPropertySheet
{
    public static class LongExtension
    {
        public static string ToSizeString(this long value, bool addUnits = true)
        {
            string s;
            if (value < 1_024)
            {
                s = addUnits ? $"{value} B" : value.ToString();
            }
            else if (value < 1_048_576)
            {
                s = addUnits ? $"{value / 1_024f:0.00} KB" : (value / 1_024f).ToString("0.00");
            }
            else if (value < 1_073_741_824)
            {
                s = addUnits ? $"{value / 1_048_576f:0.00} MB" : (value / 1_048_576f).ToString("0.00");
            }
            else if (value < 1_099_511_627_776)
            {
                s = addUnits ? $"{value / 1_073_741_824f:0.00} GB" : (value / 1_073_741_824f).ToString("0.00");
            }
            else
            {
                s = addUnits ? $"{value / 1_099_511_627_776f:0.00} TB" : (value / 1_099_511_627_776f).ToString("0.00");
            }
            return s;
        }
    }
}
