/*
 * Decimal version of CommonNumericUpDown: it uses decimal.Parse, passes decimals through
 * unchanged, compares with less/greater, and steps by plain decimal addition or subtraction over
 * the full decimal range.
 */
namespace Pelvira.Wpf.Controls
{
    public class DecimalUpDown : CommonNumericUpDown<decimal>
    {
        static DecimalUpDown() { UpdateMetadata(typeof(DecimalUpDown), 1, decimal.MinValue, decimal.MaxValue); }
        public DecimalUpDown() : base(decimal.Parse, d => d, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2) { }
        protected override decimal IncrementValue(decimal value, decimal increment) { return value + increment; }
        protected override decimal DecrementValue(decimal value, decimal increment) { return value - increment; }
    }
}
