/*
 * Holds one run's character formatting: effect flags, vertical offset, font, brush and visibility.
 * The FontEffects setter keeps the font's Bold, Italic, Underline and Strikeout styles in step
 * with the matching flags, fetching restyled fonts through FontCacher. Each setter raises Changed
 * only when its value actually changes.
 */
using System;
using System.Drawing;
using Renlelia.GUI;

namespace Pelvira.WinForms.Controls
{
    public partial class RichEdit
    {
        public class TextProperties
        {
            private Effects _fontEffects;
            private float _offset;
            private Font _font;
            private SolidBrush _brush;
            private bool _isVisible;

            public virtual Effects FontEffects
            {
                get => _fontEffects;
                set
                {
                    if (_fontEffects != value)
                    {
                        // ChangeFontEffects toggles a style, so it is called only where the flag
                        // and the font disagree. This brings each style into line with the flag.
                        // For example, a bold font given Italic alone loses Bold and gains Italic.
                        // Other flags, such as Superscript, never touch the font.
                        if ((value & Effects.Bold) != 0 && !_font.Bold || (value & Effects.Bold) == 0 && _font.Bold)
                            ChangeFontEffects(FontStyle.Bold);
                        if ((value & Effects.Italic) != 0 && !_font.Italic || (value & Effects.Italic) == 0 && _font.Italic)
                            ChangeFontEffects(FontStyle.Italic);
                        if ((value & Effects.Underline) != 0 && !_font.Underline || (value & Effects.Underline) == 0 && _font.Underline)
                            ChangeFontEffects(FontStyle.Underline);
                        if ((value & Effects.Strikeout) != 0 && !_font.Strikeout || (value & Effects.Strikeout) == 0 && _font.Strikeout)
                            ChangeFontEffects(FontStyle.Strikeout);
                        // The font is replaced directly without its own event, so one Changed
                        // fires after the flags are stored.
                        _fontEffects = value;
                        OnChanged(this, EventArgs.Empty);
                    }
                }
            }

            public virtual float Offset
            {
                get => _offset;
                set
                {
                    if (_offset != value)
                    {
                        _offset = value;
                        OnChanged(this, EventArgs.Empty);
                    }
                }
            }

            public virtual Font Font
            {
                get => _font;
                set
                {
                    // Fonts are compared with !=, so assigning the same instance raises nothing.
                    if (_font != value)
                    {
                        _font = value;
                        OnChanged(this, EventArgs.Empty);
                    }
                }
            }

            public virtual SolidBrush Brush
            {
                get => _brush;
                set
                {
                    // A null brush is ignored, so the brush can never be cleared through this
                    // property.
                    if (value == null)
                        return;
                    if (_brush == null || _brush.Equals(value) == false)
                    {
                        _brush = value;
                        OnChanged(this, EventArgs.Empty);
                    }
                }
            }

            public virtual bool IsVisible
            {
                get => _isVisible;
                set
                {
                    if (_isVisible != value)
                    {
                        _isVisible = value;
                        OnChanged(this, EventArgs.Empty);
                    }
                }
            }

            internal TextProperties()
            {
                // Set through the property while Changed has no subscribers yet; the effect flags
                // start empty.
                IsVisible = true;
                _brush = RichEdit.RtfDocumentState.DefaultBrush; //black
                _font = FontCacher.GetFont(new Renlelia.GUI.FontDescriptor("CS Standard") { Size = 10 });
            }

            public void ChangeFontEffects(FontStyle value)
            {
                FontStyle oldStyle = _font.Style;
                // If none of the requested style bits are on, they are all added; otherwise they
                // are all removed. For example, value Bold|Italic on a font that is only Bold
                // removes both.
                EffectMode mode = (_font.Style & value) == 0 ? EffectMode.ModeOn : EffectMode.ModeOff;
                switch (mode)
                {
                    case EffectMode.ModeOn:
                        _font = FontCacher.GetFont(new FontDescriptor(_font) { Style = oldStyle | value });
                        break;

                    case EffectMode.ModeOff:
                        _font = FontCacher.GetFont(new FontDescriptor(_font) { Style = oldStyle & ~value });
                        break;
                }
            }

            public void CopyFrom(TextProperties textProperties)
            {
                // FontEffects is applied first and adjusts the current font, then Font replaces it
                // with the source's font, so the final font is the source's. IsVisible is not
                // copied. Each changed property raises its own Changed event.
                this.FontEffects = textProperties.FontEffects;
                this.Offset = textProperties.Offset;
                this.Font = textProperties.Font;
                this.Brush = textProperties.Brush;
            }

            public event EventHandler Changed;

            /// <summary>
            /// The sender is passed through unchanged to the handlers.
            /// </summary>
            public virtual void OnChanged(object sender, EventArgs e)
            {
                if (Changed != null)
                    Changed(sender, e);
            }
        }
    }
}
