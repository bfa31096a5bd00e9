/*
 * Part of the document class. It holds the element list, word-wrap mode and width, the measuring
 * delegate, and access to the numbering descriptors keyed by id. Setters notify only when a value
 * changes, except MeasureDelegate, which always refreshes the print elements.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvira.Geometry;

namespace Pelvira.WinForms.Controls
{
    public partial class RichEdit
    {
        public sealed partial class RTFDocument
        {
            /// <summary>
            /// Static, so every RTFDocument instance shares these values.
            /// </summary>
            static Dictionary<string, tagProcessor> processors;
            static int _currentNumDescrID = -1;
            private FractionTextSize _fractionTextSize = FractionTextSize.FRACTION_TEXT_SIZE_FORMATTING;

                    private WordWrapMode wordWrap = WordWrapMode.None;

                    public List<RichEdit.Element> Elements { get; private set; }

                    private float wordWrapWidth;

                    public bool HasHeader
                    {
                        get
                        {
                            // A null or empty element list counts as having no header.
                            if (this.Elements == null || this.Elements.Count() == 0)
                                return false;
                            // True as soon as any ParagraphDelimiter has a Header paragraph type;
                            // other element kinds are skipped.
                            return this.Elements.FindIndex(x => (x is ParagraphDelimiter) ? (x as ParagraphDelimiter).Properties.Type == ParagraphType.Header : false) > -1;
                        }
                    }
                    public FractionTextSize FractionSize
                    {
                        get => _fractionTextSize;
                        set => _fractionTextSize = value;
                    }
                    public WordWrapMode WordWrap
                    {
                        get => this.wordWrap;
                        set
                        {
                            // The notification fires only on an actual change.
                            if (this.wordWrap != value)
                            {
                                this.wordWrap = value;
                                this.onWordWrapChanged(System.EventArgs.Empty);
                            }
                        }
                    }
                    public float WordWrapWidth
                    {
                        get => this.wordWrapWidth;
                        set
                        {
                            if (this.wordWrapWidth != value)
                            {
                                this.wordWrapWidth = value;
                                this.onWordWrapWidthChanged(System.EventArgs.Empty);
                            }
                        }
                    }

                    private MeasureDelegate measureDelegate = null;               
                    public MeasureDelegate MeasureDelegate
                    {
                        get => this.measureDelegate;
                        set
                        {
                            this.measureDelegate = value;
                            // Every assignment, even of the same delegate, calls Update on each
                            // PrintElement. Elements must be non-null at that point.
                            for (int i = 0; i < Elements.Count; i++)
                            {
                                if (Elements[i] is PrintElement)
                                    (Elements[i] as PrintElement).Update();
                            }
                        }
                    }

                    /// <summary>
                    /// Returns the backing dictionary itself, ordered by id. ParagraphProperties
                    /// resolves its NumerationDescriptorID here for inherited indents.
                    /// </summary>
                    public SortedDictionary<int, RichEdit.NumerationDescriptor> NumerationDescriptors
                    {
                        get => this.dictNumerationDescriptors;
                    }
        }
    }
}
