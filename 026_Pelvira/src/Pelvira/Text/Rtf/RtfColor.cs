#define USE_WPF

#if USE_WPF
 using WinMedia = System.Windows.Media;
#else
 using WinMedia = System.Drawing;
#endif

namespace Pelvira.Text.Rtf
{
    public struct RtfColor
    {
        static public RtfColor Default = new RtfColor { _drgb = RtfColor.DefMask };

        const int DefMask = ~int.MaxValue;
        int _drgb;

        public RtfColor(byte r, byte g, byte b)
        {
            _drgb = (r << 16) | (g << 8) | b;
        }

        public RtfColor(int drgb)
        {
            _drgb = drgb;
        }

        public byte R
        {
            get { return (byte)(_drgb >> 16); }
            set { _drgb = (_drgb & 0xFFFF) | (value << 16); }
        }

        public byte G
        {
            get { return (byte)(_drgb >> 8); }
            set { _drgb = (_drgb & 0xFF00FF) | (value << 8); }
        }

        public byte B
        {
            get { return (byte)_drgb; }
            set { _drgb = (_drgb & 0xFFFF00) | value; }
        }


        public bool IsDefault
        {
            get { return (this._drgb & DefMask) != 0; }
            set
            {
                if (value)
                    this._drgb = DefMask;
                else
                    this._drgb = this._drgb & int.MaxValue;
            }
        }

        public static implicit operator WinMedia.Color(RtfColor color)
        {
            return WinMedia.Color.FromRgb(color.R, color.G, color.B);
        }

        public static implicit operator RtfColor(WinMedia.Color color)
        {
            return new RtfColor(color.R, color.G, color.B);
        }

        public static bool operator ==(RtfColor color1, RtfColor color2)
        {
            return (color1._drgb == color2._drgb);
        }

        public static bool operator !=(RtfColor color1, RtfColor color2)
        {
            return (color1._drgb != color2._drgb);
        }

        public override bool Equals(object obj)
        {
            return obj is RtfColor && _drgb == ((RtfColor)obj)._drgb;
        }

        public override int GetHashCode()
        {
            return _drgb;
        }

        public void Set(byte r, byte g, byte b)
        {
            _drgb = (r << 16) | (g << 8) | b;
        }

        public int ToInt()
        {
            return _drgb;
        }

        public string ToRtf()
        {
            if (IsDefault)
                return string.Empty;
            
            return "\\red" + this.R.ToString() +
                   "\\green" + this.G.ToString() +
                   "\\blue" + this.B.ToString();
        }

        public override string ToString()
        {
            if (IsDefault)
                return "Default";
            return "R:" + this.R.ToString() + " G:" + this.G.ToString() + " B:" + this.B.ToString();
        }
    }
}
