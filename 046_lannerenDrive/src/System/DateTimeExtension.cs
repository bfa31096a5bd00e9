/*
 * Formats a DateTime as a text timestamp of the form 2020-01-31T14:05:09Z.
 */
namespace System
{
    public static class DateTimeExtension
    {
        /// <summary>
        /// The time is not converted. The quoted Z is literal text, so a local time is printed with
        /// its own clock value.
        /// </summary>
        private const string _FORMAT = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'";
        
        public static string ConvertToUniversalString(this DateTime dateTime)
        {
            return dateTime.ToString(_FORMAT);
        }
    }
}
