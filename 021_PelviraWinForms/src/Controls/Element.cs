using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Pelvira;
using Pelvira.DatabaseServices;

namespace Pelvira.WinForms.Controls
{
    public partial class RichEdit
    {
        /// <summary>
        /// Базовый класс для простых типов. К простому типу относится PrintBlock, PrintText...
        /// </summary>
        public abstract class Element
        {
            /// <summary>
            /// Ссылка на родительский документ.
            /// </summary>
            public RichEdit.RTFDocument Parent { get; internal set; }

            /// <summary>
            /// Конструктор типов.
            /// </summary>
            /// <param name="parent">Ссылка на RTFDocument.</param>
            public Element(RichEdit.RTFDocument parent)
            {
                Parent = parent;
            }

            /// <summary>
            /// Вернуть представление объекта в формате RTF.
            /// </summary>
            internal abstract string ToRtf(RichEdit.RtfWriteHelper sstate);
        }

        /// <summary>
        /// Разделитель текста на параграфы.
        /// </summary>
        /// <remarks>
        /// Является наследником <see cref="PrintBlock"/> для того, чтобы иметь возможность хранить форматирование
        /// параграфа и вычислять координаты блоков.
        /// </remarks>
        public partial class ParagraphDelimiter : PrintBlock, ICloneable
        {
            #region PrivateFields

            /// <summary>
            /// Коллекция объектов, на которые ссылается параграф.
            /// </summary>
            private List<McObjectId> _listReferencedElems;

            #endregion PrivateFields

            #region PublicProperties

            /// <summary>
            /// Следующий параграф.
            /// </summary>
            public ParagraphDelimiter NextParagraph { get; private set; }

            /// <summary>
            /// Предыдущий параграф.
            /// </summary>
            public ParagraphDelimiter PrevParagraph { get; private set; }

            /// <summary>
            /// Свойства параграфа.
            /// </summary>
            public ParagraphProperties Properties { get; private set; }

            /// <summary>
            /// Размер параграфа: ширина - максимальная среди соседних параграфов
            /// с таким же количеством символов.
            /// </summary>
            public override SizeF Size
            {
                // The width is the widest PrintBlock among the unbroken run of neighbouring
                // paragraphs with the same symbol count, so those paragraphs line up. The height
                // is this paragraph's own height.
                get
                {
                    int iPrevCount = this._getSymbolsCount();
                    SizeF szCalculatedParagraph = this.GetPrintBlockSize();

                    float fMaxPrintBlockWidth = szCalculatedParagraph.Width;

                    ParagraphDelimiter pdNextOrPrevParagraph = this.PrevParagraph;

                    // Each direction stops at the first paragraph whose count differs, so only the
                    // unbroken run counts.
                    while (pdNextOrPrevParagraph != null && pdNextOrPrevParagraph._getSymbolsCount() == iPrevCount)
                    {
                        fMaxPrintBlockWidth = Math.Max(pdNextOrPrevParagraph.GetPrintBlockSize().Width, fMaxPrintBlockWidth);
                        pdNextOrPrevParagraph = pdNextOrPrevParagraph.PrevParagraph;
                    }
                    pdNextOrPrevParagraph = this.NextParagraph;
                    while (pdNextOrPrevParagraph != null && pdNextOrPrevParagraph._getSymbolsCount() == iPrevCount)
                    {
                        fMaxPrintBlockWidth = Math.Max(pdNextOrPrevParagraph.GetPrintBlockSize().Width, fMaxPrintBlockWidth);
                        pdNextOrPrevParagraph = pdNextOrPrevParagraph.NextParagraph;
                    }

                    return new SizeF(fMaxPrintBlockWidth, szCalculatedParagraph.Height);
                }
                protected set
                {
                    base.Size = value;
                }
            }

            #endregion PublicProperties

            #region Ctors

            /// <summary>
            /// Конструктор (не использовать напрямую).
            /// </summary>
            ParagraphDelimiter() : base(null) { }

            /// <summary>
            /// Конструктор разделителя параграфа.
            /// </summary>
            /// <param name="parent">Ссылка на RTFDocument.</param>
            public ParagraphDelimiter(RichEdit.RTFDocument parent) : base(parent)
            {
                Properties = new ParagraphProperties { Owner = this };

                _listReferencedElems = new List<McObjectId>();
            }

            /// <summary>
            /// Конструктор разделителя параграфа.
            /// </summary>
            /// <param name="parent">Ссылка на RTFDocument.</param>
            /// <param name="prev">Разделитель параграфа, после которого создаётся новый.</param>
            public ParagraphDelimiter(RichEdit.RTFDocument parent, ParagraphDelimiter prev) : base(parent)
            {
                // Если есть прошлый параграф - копируем значение форматирования в текущий...
                if (prev != null)
                {
                    // A new paragraph takes its formatting from the previous one. The clone keeps
                    // the two from sharing a properties object.
                    Properties = prev.Properties.Clone() as ParagraphProperties;
                }
                else
                {
                    Properties = new ParagraphProperties();
                }

                Properties.Owner = this;
                // Links the new delimiter after prev, with no next paragraph yet.
                MakeMiddle(prev, null);

                _listReferencedElems = new List<McObjectId>();
            }

            /// <summary>
            /// Конструктор разделителя параграфа.
            /// </summary>
            /// <param name="parent">Ссылка на RTFDocument.</param>
            /// <param name="type">Тип параграфа <see cref="ParagraphType"/>.</param>
            public ParagraphDelimiter(RichEdit.RTFDocument parent, ParagraphType type) : base(parent)
            {
                Properties = new ParagraphProperties { Owner = this };
                Properties.Type = type;

                _listReferencedElems = new List<McObjectId>();
            }

            #endregion Ctors

            /// <summary>
            /// Returns the live list, so changes made by the caller reach this paragraph. The list
            /// is never null.
            /// </summary>
            public List<McObjectId> GetReferencedElems()
            {
                if (_listReferencedElems == null)
                    _listReferencedElems = new List<McObjectId>();
                return _listReferencedElems;
            }

            /// <summary>
            /// Меняет атрибуты жесткой ссылки (на примитив или блок) местами для выбранного и текущего параграфов. 
            /// </summary>
            /// <param name="pdOther">Параграф, атрибуты жесткой ссылки которого требуется поменять с текущим.</param>
            public void SwapReferencedElems(ParagraphDelimiter pdOther)
            {
                if (pdOther == null)
                    return;

                if (pdOther == this)
                    return;

                // Self-swap and null are handled above. Two empty lists make the swap unnecessary.
                List<McObjectId> listOtherRef = pdOther.GetReferencedElems();
                if (this._listReferencedElems == null)
                    this._listReferencedElems = new List<McObjectId>();

                if (!listOtherRef.Any() && !this._listReferencedElems.Any())
                    return;

                // The copy keeps this paragraph's references after setReferencedElems replaces
                // them.
                List<McObjectId> oTmp = new List<McObjectId>(this._listReferencedElems);
                this.setReferencedElems(pdOther.GetReferencedElems());
                pdOther.setReferencedElems(oTmp);
            }
        }
    }
}
