/*
 * Rebuilds the display elements of an embedded block from a new value and records that value in
 * the block's RTF source node. If the value parses as RTF, the elements are copied from a
 * temporary RichEdit that renders it. Otherwise the value is split into word and space text
 * elements. ToRtf writes the block back out, with a superscript/subscript switch added only when
 * the writer's current state differs. IsMcEmbededBlock recognises an embed node by its first
 * fragment.
 */
using System;
using System.Text;
using Pelvira.Text.RTF;

namespace Pelvira.WinForms.Controls
{
    public partial class RichEdit
    {
        public partial class McEmbededBlock : PrintBlock
        {
            public void UpdateVisibleValue(string sNewValue)
            {
                // Обновление видимого блока и разбивка на печатаемые блоки
                this.Elements = new System.Collections.Generic.List<Element>();
                // The flag is computed before Elements is refilled, because it decides both the
                // formatting passed to GetFormattedEmbdValue and whether each new element later
                // receives this block's text properties.
                bool isSuperSub = (this.TextProperties.FontEffects & Effects.Superscript) == Effects.Superscript || (TextProperties.FontEffects & Effects.Subscript) == Effects.Subscript;

                // A non-null result takes the RTF path; any other input is treated as plain text
                // and split on whitespace below.
                Pelvira.Text.RTF.Node vNode = Pelvira.Text.RTF.Node.Parse(sNewValue, true);
                if (vNode != null)
                {
                    string rtfsValue = sNewValue;
                    // Nested embeds are stripped from the copy loaded into the temporary editor;
                    // sNewValue itself is kept for the stored value below.
                    rtfsValue = RichEditContentConverter.RemoveEmbds(rtfsValue);
                    var embdValue = new RichEdit();
                    embdValue.Rtf = rtfsValue;
                    // Only leaf elements are kept: nested PrintBlocks and zero-length PrintText
                    // items are dropped, and each kept PrintElement has its location reset so the
                    // block's layout positions it again.
                    foreach (Element element in embdValue.Document.Elements)
                    {
                        if (element is PrintElement)
                            ((PrintElement)element).Location = System.Drawing.PointF.Empty;
                        bool isPrintBlock = element is PrintBlock ? true : false;
                        bool isEmptyString = false;
                        if ((element is PrintText) && ((element as PrintText).Text.Length == 0))
                            isEmptyString = true;
                        if (isPrintBlock == false && isEmptyString == false)
                            this.Elements.Add(element);
                    }

                    // The temporary editor is disposed only after its elements have been moved
                    // into this block.
                    embdValue.Dispose();
                    // The stored value is reformatted; the second argument is false when the block
                    // is superscript or subscript.
                    sNewValue = RichEdit.GetFormattedEmbdValue(sNewValue, !isSuperSub);
                }
                else
                {
                    // Every whitespace character, tab included, closes the current word and adds a
                    // single " " element, so runs of spaces give empty word elements. For example,
                    // "a  b" gives "a", " ", "", " ", "b".
                    StringBuilder sbValue = new StringBuilder();
                    for (int i = 0; i < sNewValue.Length; i++)
                    {
                        if (Char.IsWhiteSpace(sNewValue[i]))
                        {
                            PrintText ptWord = PrintText.CreateEmptyPrintText(this.Parent);
                            ptWord.Text = sbValue.ToString();
                            this.Elements.Add(ptWord);       // добавляем словно непечатаемый Element
                            PrintText ptSpace = PrintText.CreateEmptyPrintText(this.Parent);
                            ptSpace.Text = " ";
                            this.Elements.Add(ptSpace);
                            sbValue.Clear();                        // сразу очищаем буфер
                        }
                        else
                            sbValue.Append(sNewValue[i]);     // иначе набиваем буфер
                    }

                    // The trailing word is always added, so an empty input still yields one empty
                    // PrintText.
                    PrintText ptEndWord = PrintText.CreateEmptyPrintText(this.Parent);
                    ptEndWord.Text = sbValue.ToString();
                    this.Elements.Add(ptEndWord);
                    sbValue.Clear();
                }


                // Обновление значения блока для сохранения в RTF
                StringBuilder sbRtfValue = new StringBuilder();
                sbRtfValue.Append(@"{\mcval ");
                sbRtfValue.Append(sNewValue);
                sbRtfValue.Append("}");
                // The value is wrapped as {\mcval ...} and given one more pair of braces, so Parse
                // returns a group node holding it.
                vNode = Pelvira.Text.RTF.Node.Parse("{" + sbRtfValue.ToString() + "}", 0, true, false);
                if (vNode != null)
                {
                    // Any earlier visible value node is removed before the new one is appended, so
                    // Source holds at most one of them after this call.
                    Node oldValue = Pelvira.Text.McEmbedHelper.GetVisibleEmbedNode(this.Source);
                    if (oldValue != null)
                        this.Source.RemoveFragment(oldValue);
                    this.Source.Append(vNode);
                }

                // Если нужно обновить свойства элементов
                if (isSuperSub)
                {
                    // Copying the block's text properties makes every child render with the
                    // block's superscript or subscript formatting.
                    for (int i = 0; i < Elements.Count; i++)
                    {
                        PrintElement element = Elements[i] as PrintElement;
                        if (element != null)
                            element.TextProperties.CopyFrom(this.TextProperties);
                    }
                }

                this.Update();
            }

            /// <summary>
            /// Emits a \super, \sub or \nosupersub control word only when the writer state's
            /// superscript/subscript bits differ from this block's, then follows it with the raw
            /// Source RTF.
            /// </summary>
            internal override string ToRtf(RtfWriteHelper sstate)
            {
                string sResult = string.Empty;

                if ((sstate.FontEffects & (Effects.Superscript | Effects.Subscript)) != (this.TextProperties.FontEffects & (Effects.Superscript | Effects.Subscript)))
                {
                    if ((this.TextProperties.FontEffects & (Pelvira.WinForms.Controls.RichEdit.Effects.Superscript | Pelvira.WinForms.Controls.RichEdit.Effects.Subscript)) != 0)
                    {
                        // If both bits are set, superscript wins. For example, with a state of no
                        // effects and a superscript block, the result is "\super " + Source, and
                        // the state gains Superscript so later elements do not repeat it.
                        if ((this.TextProperties.FontEffects & Pelvira.WinForms.Controls.RichEdit.Effects.Superscript) != 0)
                        {
                            sResult = @"\super " + sResult;
                            sstate.FontEffects = sstate.FontEffects | Pelvira.WinForms.Controls.RichEdit.Effects.Superscript;
                        }
                        else if ((this.TextProperties.FontEffects & Pelvira.WinForms.Controls.RichEdit.Effects.Subscript) != 0)
                        {
                            sResult = @"\sub " + sResult;
                            sstate.FontEffects = sstate.FontEffects | Pelvira.WinForms.Controls.RichEdit.Effects.Subscript;
                        }
                    }
                    else
                    {
                        sResult = @"\nosupersub " + sResult;
                        // Both bits are cleared in the writer state so the next scripted element
                        // emits its control word again.
                        sstate.FontEffects = sstate.FontEffects & (~(Pelvira.WinForms.Controls.RichEdit.Effects.Superscript | Pelvira.WinForms.Controls.RichEdit.Effects.Subscript));
                    }
                }

                return sResult + Source.ToString();
            }

            /// <summary>
            /// Clears the active flag and switches the block back to its reference view before
            /// redrawing.
            /// </summary>
            public void MakeEmbdInactive()
            {
                _isActive = false;
                this.MakeReferenceView(_isActive);
                this.Update();
            }

            /// <summary>
            /// True only for a non-null node whose first fragment is a Tag named "mcembed". Null,
            /// fragment-less and empty nodes give false.
            /// </summary>
            public static bool IsMcEmbededBlock(Pelvira.Text.RTF.Node node)
            {
                bool isEmbd = false;

                if (node == null)
                    return isEmbd;

                if (node.Fragments == null || (node.Fragments.Count < 1))
                    return isEmbd;

                if ((node.Fragments[0] is Tag) && ((node.Fragments[0] as Tag).Name == "mcembed"))
                {
                    isEmbd = true;
                }

                return isEmbd;
            }
        }
    }
}
