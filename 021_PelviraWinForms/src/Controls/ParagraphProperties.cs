/*
 * Holds the formatting of one paragraph, owned by a ParagraphDelimiter. Every setter that changes
 * a value calls OnChanged, which updates the owner and then raises Changed. An indent stored as
 * NaN is not set locally; it resolves through the owner's document from the paragraph's numbering
 * level, then the document default, then a constant. Spacing values are stored in scaled units,
 * and the Raw getters expose them as integers.
 */
using System;
using System.ComponentModel;
using Pelvira.Text;

namespace Pelvira.WinForms.Controls
{
    public partial class RichEdit
    {
        public sealed class ParagraphProperties: ICloneable
        {
            private ParagraphDelimiter _owner;
            /// <summary>
            /// A value of 0 means the paragraph is not in a list. Non-zero values are keys into the
            /// document's NumerationDescriptors.
            /// </summary>
            private int _iNumDescriptorId; // id хранится отдельно во избежание мусора при очистке
            private int _iNumerationLevel; // номер уровеня. Хранится так же отдельно.
            private ParagraphType _type;
            /// <summary>
            /// NaN in either indent field means the value is inherited. The getters resolve it.
            /// </summary>
            private float _firstLineIndent; // отступ 1-й строки, относительно общего отступа
            private float _lineIndent; // отступ остальных строк
            private float? _tabIndent;  // отступ для позиции табуляции в начале текста
            private float _lineSpacing;
            private float _spacingBefore;
            private float _spacingAfter;
            private bool _lineSpacingMult;
            private HorizontalAlignment _halign;
            private FontType _fontType;

            public ParagraphDelimiter Owner
            {
                get => _owner;
                // Only the first assignment takes effect once a non-null owner is stored. The
                // owner must be set before any setter runs, because OnChanged and the
                // inherited-indent getters dereference it.
                internal set
                {
                    if (_owner != null)
                        return;
                    _owner = value;
                }
            }
            public int NumerationDescriptorID
            {
                get => this._iNumDescriptorId;
                set
                {
                    if (value == this._iNumDescriptorId)
                        return;
                    // Values from -5 to -1 are rejected without any change.
                    if (value >= -5 && value <= -1) // прежде хранили значения со словарко
                        return;
                    // Leaving an existing list resets both indents to NaN so they follow the new
                    // descriptor. Coming from id 0 keeps explicit indents. Either way the level
                    // goes back to 0 and the tab indent is cleared.
                    if (_iNumDescriptorId != 0)
                    {
                        // сбрасываем обычные отступы, которые привязаны к типу
                        _firstLineIndent = float.NaN;
                        _lineIndent = float.NaN;
                    }
                    this._iNumDescriptorId = value;
                    this._iNumerationLevel = 0;
                    this._tabIndent = null;
                    OnChanged(EventArgs.Empty);
                }
            }
            public int NumerationLevel
            {
                get
                {
                    // Without a descriptor the level always reads as 0, whatever is stored.
                    if (_iNumDescriptorId == 0)
                        return 0;
                    return this._iNumerationLevel;
                }
                set
                {
                    if (this._iNumerationLevel != value)
                    {
                        // Values from 9 upward are ignored, which keeps descriptor.Levels[level]
                        // in range for the nine-level descriptors.
                        if (value >= 0x09)
                            return;
                        // A negative level takes the paragraph out of its list by zeroing the
                        // descriptor id, but keeps explicit indents. A level from 0 to 8 makes
                        // both indents inherit from the list again.
                        if (value < 0)
                        {
                            this._iNumDescriptorId = 0;
                        }
                        else
                        {
                            // сбрасываем обычные отступы, которые привязаны к типу
                            _firstLineIndent = float.NaN;
                            _lineIndent = float.NaN;
                        }
                        this._iNumerationLevel = value;
                        this._tabIndent = null;
                        OnChanged(EventArgs.Empty);
                    }
                }
            }
            public ParagraphType Type
            {
                get => _type;
                set
                {
                    if (value != _type)
                    {
                        _type = value;
                        OnChanged(EventArgs.Empty);
                    }
                }
            }
            public float FirstLineIndent
            {
                get
                {
                    if (float.IsNaN(_firstLineIndent))
                    {
                        // NaN means the value is inherited from the list level, then from the
                        // document default, and finally from the constant -18.
                        if (_iNumDescriptorId != 0 && _owner.Parent != null && _owner.Parent.NumerationDescriptors.TryGetValue(_iNumDescriptorId, out NumerationDescriptor descriptor))
                            return descriptor.Levels[this._iNumerationLevel].FirstLineIndent;
                        if (_owner.Parent != null)
                            return _owner.Parent.FirstLineIndentDefault;
                        return -18;
                    }
                    return _firstLineIndent;
                }
                set
                {
                    // Because NaN never equals itself, assigning NaN always raises OnChanged, even
                    // when the indent is already inherited.
                    if (_firstLineIndent != value)
                    {
                        _firstLineIndent = value;
                        OnChanged(EventArgs.Empty);
                    }
                }
            }
            public float LineIndent
            {
                get
                {
                    if (float.IsNaN(_lineIndent))
                    {
                        // Same chain as FirstLineIndent, with 36 as the final fallback.
                        if (_iNumDescriptorId != 0 && _owner.Parent != null && _owner.Parent.NumerationDescriptors.TryGetValue(_iNumDescriptorId, out NumerationDescriptor descriptor))
                            return descriptor.Levels[this._iNumerationLevel].LineIndent;
                        if (_owner.Parent != null)
                            return _owner.Parent.LineIndentDefault;
                        return 36;
                    }
                    return _lineIndent;
                }
                set
                {
                    if (_lineIndent != value)
                    {
                        _lineIndent = value;
                        OnChanged(EventArgs.Empty);
                    }
                }
            }
            public float? TabIndent
            {
                get => _tabIndent;
                set
                {
                    if (_tabIndent != value)
                    {
                        _tabIndent = value;
                        OnChanged(EventArgs.Empty);
                    }
                }
            }
            public float LineSpacing
			{
                get
                {
                    // The raw value is not rescaled when LineSpacingMult flips. For example, 240
                    // reads as 1 line in multiple mode and as about 4.72 otherwise.
                    if (_lineSpacingMult)
                        return _lineSpacing / 240f; // 240 - one line
                    return _lineSpacing / 50.8f; // 50.8 - one .25mm
                }
                set
                {
                    // The change test uses the same factor as the one the value is stored with:
                    // 240 - one line, 50.8 - one .25mm.
                    float lineSpacing = value * (_lineSpacingMult ? 240f : 50.8f);
                    if (_lineSpacing != lineSpacing)
                    {
                        _lineSpacing = lineSpacing;
                        OnChanged(EventArgs.Empty);
                    }
                }
			}
			public int SpacingBeforeRaw { get { return (int)_spacingBefore; } }
            public float SpacingBefore
            {
                get => _spacingBefore / 240f; // 240 - one line
                set
                {
                    // Values whose scaled amount is below -50, that is below about -0.21 of a
                    // line, are rejected.
                    if (_spacingBefore != value * 240f && value * 240f >= -50)
                    {
                        _spacingBefore = value * 240f; // 240 - one line
                        OnChanged(EventArgs.Empty);
                    }
                }
            }
            /// <summary>
            /// The raw getters truncate the stored float to an int, dropping any fraction.
            /// </summary>
            public int SpacingAfterRaw { get { return (int)_spacingAfter; } }
            public float SpacingAfter
            {
                get => _spacingAfter / 240f;
                set
                {
                    // Unlike SpacingBefore, no lower bound is applied here.
                    if (_spacingAfter != value * 240f)
                    {
                        _spacingAfter = value * 240f;
                        OnChanged(EventArgs.Empty);
                    }
                }
            }
			
            /// <summary>
            /// Holds the stored value in the units of the current mode: 240 per line when
            /// LineSpacingMult is true.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Never)]
            public int LineSpacingRaw => (int)_lineSpacing; // RTF-формат имеет множитель 1 контектсной строки. 
            public bool LineSpacingMult
            {
                get => _lineSpacingMult;
                set
                {
                    if (_lineSpacingMult != value)
                    {
                        _lineSpacingMult = value;
                        OnChanged(EventArgs.Empty);
                    }
                }
            }                
            public HorizontalAlignment HorizontalAlignment
            {
                get => _halign;
                set
                {
                    if (value != _halign)
                    {
                        _halign = value;
                        OnChanged(EventArgs.Empty);
                    }
                }
            }
            public FontType FontType
            {
                get => _fontType;
                set
                {
                    if (value != _fontType)
                    {
                        _fontType = value;
                        OnChanged(EventArgs.Empty);
                    }
                }
            }

            internal ParagraphProperties()
            {
                // New paragraphs start with explicit indents of 36 and -18 rather than NaN, so
                // they inherit nothing until a numbering id or level change resets them. Single
                // line spacing is stored as 240 with multiple mode on.
                _lineIndent = 36f;
                _firstLineIndent = -18;
                _lineSpacing = 240; // one line
                _spacingBefore = 0;
                _spacingAfter = 0;
                _tabIndent = null;
                _lineSpacingMult = true;
            }

            public object Clone()
            {
                // The copy has no owner and no Changed subscribers, and its tab indent is cleared.
                // Owner must be assigned before any of its setters are used.
                ParagraphProperties wlProperties = new ParagraphProperties
                {
                    _fontType = this._fontType,
                    _halign = this._halign,
                    _lineIndent = this._lineIndent,
                    _firstLineIndent = this._firstLineIndent,
                    _lineSpacing = this._lineSpacing,
                    _lineSpacingMult = this._lineSpacingMult,
                    _spacingAfter = this._spacingAfter,
                    _spacingBefore = this._spacingBefore,

                    _tabIndent = null,
                    _type = this._type,
                    _iNumDescriptorId = this._iNumDescriptorId,
                    _iNumerationLevel = this._iNumerationLevel,
                };
                return wlProperties;
            }

            public event EventHandler Changed;
            public void OnChanged(EventArgs e)
            {
                _owner.Update(); // когда считаем абзац, то деть принадлежности должны обновиться. Иначе до триггера может пройти перерисовка.
                if (Changed != null)
                    Changed(this, e);
            }
        }
    }
}
