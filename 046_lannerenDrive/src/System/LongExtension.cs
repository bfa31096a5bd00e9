namespace System
{
    public static class LongExtension
    {
        /// <summary>
        /// Представляет размер в читаемом формате с двумя цифрами после запятой
        /// </summary>
        /// <param name="value">Размер в байтах</param>
        /// <param name="addUnits">True - если нужно добавить ед. измерения (B, KB и т.д.)</param>
        public static string ToSizeString(this long value, bool addUnits = true)
        {
            //FileSize limits
            string result;
            if (value < 1024L)
                result = addUnits ? $"{value} B" : value.ToString();
            else if (value >= 1024L && value < 1048576L)
                result = addUnits ? $"{value / 1024f:0.00} KB" : (value / 1024f).ToString("0.00");
            else if (value >= 1048576L && value < 1073741824L)
                result = addUnits ? $"{value / 1048576f:0.00} MB" : (value / 1048576f).ToString("0.00");
            else if (value >= 1073741824L && value < 1099511627776L)
                result = addUnits ? $"{value / 1073741824f:0.00} GB" : (value / 1073741824f).ToString("0.00");
            else
                result = addUnits ? $"{value / 1099511627776f:0.00} TB" : (value / 1099511627776f).ToString("0.00");

            return result;
        }
    }
}
