using System;
using System.Text;
using System.Drawing;

namespace Renlelia.GUI
{
    /// <summary>
    /// Измерение текста
    /// </summary>
    /// <remarks>
    /// Примечания к реализации:
    /// По умолчанию используется ф-я Graphics.MeasureString. Но эта ф-я,
    /// по непонятеым причинам, не может измерить длину строки больше 32768 символов.
    /// Подходящих альтернатив у Graphics.MeasureString н аданный момент нет, 
    /// поэтому используеться данный способ.
    /// В отличии от принятых соглашений об именах переменных, -, в целях ускорения доступа к полям,
    /// имена переменных начинаються с маленькой буквы.
    /// </remarks>
    /// <threadsafety static="false" instance="false"/>
    public sealed class TextMeasurer
    {
        /// <summary>
        /// Длины символов шрифта
        /// </summary>
        private float[] sizes;

        private float tabStep;

        /// <summary>
        /// Extra width per character as a fraction of the font size, for example 10pt gives 0.67
        /// added per glyph.
        /// </summary>
        private const float _degreeOfPadding = 0.067f;

        public float TabStep
        {
            get { return this.tabStep; }

            set
            {
                if (tabStep != value)
                {
                    // Only checked when the value differs from the current step; NaN never equals
                    // itself, so it always reaches this check.
                    if (float.IsInfinity(value) || float.IsNaN(value))
                        throw new ArgumentException();

                    if (value < 0)
                        throw new ArgumentOutOfRangeException();

                    this.tabStep = value;
                }
            }
        }

        public TextMeasurer(Graphics g, Font font, float tabStep)
        {
            this.TabStep = tabStep;

            StringFormat format = new StringFormat(StringFormat.GenericTypographic) { FormatFlags = StringFormatFlags.MeasureTrailingSpaces | StringFormatFlags.NoClip | StringFormatFlags.FitBlackBox };
            float padding = font.Size * _degreeOfPadding;
            // Indexes cover 0..65534; the char U+FFFF is outside the table and throws in GetWidth.
            this.sizes = new float[ushort.MaxValue];
            // Measures every char once up front, which is costly, so build one instance per font
            // and reuse it.
            for (int i = 0; i < ushort.MaxValue; i++)
                this.sizes[i] = g.MeasureString(((char)i).ToString(), font, int.MaxValue, format).Width + padding;
        }

        /// <summary>
        /// Возвращает длину строки.
        /// </summary>
        public float GetWidth(string text)
        {
            float width = 0;
            int index = -1;
            // Scans from left to right, so a tab rounds up the width of the text before it.
            while (++index < text.Length)
            {
                if (text[index] == '\t' && this.tabStep != 0.0f)
                    width = ((int)(width / this.tabStep) + 1) * this.tabStep;
                else
                    width += this.sizes[text[index]];
            }
            return width;
        }

        /// <summary>
        /// Возвращает длину строки.
        /// </summary>
        internal float GetWidth(StringBuilder text)
        {
            float width = 0;

            int index = -1;

            while (++index < text.Length)
            {
                if (text[index] == '\t' && this.tabStep != 0.0f)
                    width = ((int)(width / this.tabStep) + 1) * this.tabStep;
                else
                    width += this.sizes[text[index]];
            }

            return width;
        }

        /// <summary>
        /// Возвращает длину символа.
        /// </summary>
        /// <param name="c">Символ для которого ищется длина.</param>
        public float GetWidth(char c)
        {
            return this.sizes[c];
        }
    }
}
