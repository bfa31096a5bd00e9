/*
 * Holds one candidate string together with its score. Any weight below 0.000001, including the -1
 * given for empty text, counts as zero, and the converters filter such candidates out.
 */
namespace DWGConverter
{
    public struct ConvertingString
    {
        #region Fields

        public readonly double Weight;

        public readonly string ConvStr;
        
        #endregion // Fields

        #region Constructors

        public ConvertingString(string source)
        {            
            this.ConvStr = source;
            this.Weight = 0.0;
        }

        public ConvertingString(string source, double weight) : this(source)
        {
            this.Weight = weight;
        }

        #endregion // Constructors

        #region Methods

        public bool IsZero()
        {
            if (Weight < 0.000001)
            {
                return true;
            }
            return false;
        }

        #endregion // Methods
    }
}
