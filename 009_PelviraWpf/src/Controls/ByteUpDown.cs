/*
 * Byte version of CommonNumericUpDown: it gives the base byte.Parse, decimal.ToByte and
 * less/greater comparisons, and each step adds or subtracts with a narrowing cast back to byte.
 */
namespace Pelvira.Wpf.Controls
{
    public class ByteUpDown : CommonNumericUpDown<byte>
    {
        static ByteUpDown() { UpdateMetadata(typeof(ByteUpDown), 1, 0, 255); }
        public ByteUpDown() : base(byte.Parse, decimal.ToByte, (v1, v2) => v1 < v2, (v1, v2) => v1 > v2) { }
        protected override byte IncrementValue(byte value, byte increment) { return (byte)(value + increment); }
        protected override byte DecrementValue(byte value, byte increment) { return (byte)(value - increment); }
    }
}
