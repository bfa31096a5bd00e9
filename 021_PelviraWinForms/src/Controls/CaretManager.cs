using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Renlelia;

using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Text;

namespace Pelvira.WinForms.Controls
{
    public partial class RichEdit
    {
        //Мы в CaretManeger может получать доступ ко всему Parent'у и нельзя
        // сделать его классом, вложенным в .Document
        public sealed partial class CaretManager : IDisposable
        {
            /// <summary>
            /// Состояние каретки.
            /// </summary>
            private struct state
            {
                /// <summary>
                /// Относительная позиция каретки в тексте.
                /// </summary>
                public int Position;

                /// <summary>
                /// Позиция выделения в тексте.
                /// </summary>
                public int SelectionStart;

                /// <summary>
                /// Длина выделения.
                /// </summary>
                public int SelectionLength;
            }

            #region PublicMethods

            /// <summary>
            /// Deletes the selected span of elements and repairs what the deletion leaves behind:
            /// an empty PrintText keeps font effects after a paragraph delimiter, and paragraph
            /// links are rebuilt when a delimiter is removed. Returns false and changes nothing
            /// when there is no selection.
            /// </summary>
            public bool RemoveSelection(bool redraw)
            {
                // An empty selection is the only case where the method returns false; callers can
                // use the result to tell whether the document changed.
                if (m_selectionLength == 0)
                    return false;

                // This is the document's own list, not a copy, so every RemoveAt and Insert below
                // edits the document directly and shifts the indices of later elements.
                List<RichEdit.Element> elements = Parent.Document.Elements;
                bool isParagraphDelimiterRemoved = false;
                bool isSuviveEffects = false;
                Effects afterEffects = Effects.None;
                Effects beforeEffects = Effects.None;

                // Определим эффекты шрифта текущего элемента.
                if (CurrentElement is RichEdit.PrintElement)
                {
                    // Effects captured before deletion are compared with the effects at the caret
                    // afterwards, so CurrentElementChanged is raised only when they really differ.
                    beforeEffects = (CurrentElement as RichEdit.PrintElement).TextProperties.FontEffects;
                }

                // Определим координаты границ выделения (начало и конец необходимо определить, потому что
                // при выделении в обратном порядке не будет работать splitting (по какой-то причине - загадка).
                // Поэтому после splitting'а двигаем текстовый курсор в начало выделенного куска и делим опять,
                // получая таким образом 2 куска.
                int startSelection = Math.Min(m_selectionStart, m_selectionStart + m_selectionLength);
                // The selection length can be negative for a backward selection. For example,
                // start 10 and length -4 give the range 6..10, the same as start 6 and length 4.
                int endSelection = Math.Max(m_selectionStart, m_selectionStart + m_selectionLength);
                // Moving off the target position and back again makes the Position setter
                // recompute CurrentElementIndex and m_posInElement, even when the caret already
                // sits at that position.
                if (Position == startSelection)
                    Position = startSelection - 1;
                Position = startSelection;
                // Index of the element that contains the selection start. It is adjusted below so
                // that it points at the first element to remove, not at the one left of the cut.
                int startElement = CurrentElementIndex;

                // Кусок, от начала которого мы будем удалять документ, должен быть PrintText, или, если CaretManager
                // расположен в конце PrintBlock'а - следующий за ним. Попытка начать удаление с ParagraphDelimiter'а
                // влечёт ошибки, даже ведущие к вылету программы. Проверяем эти условия.
                Effects effect;

                // The caret lies at or past the end of the current element, or strictly inside a
                // non-empty one. In both cases the first removable element is the next one,
                // because after Split the left part stays at this index.
                if (CurrentElement is RichEdit.PrintElement)
                {
                    // Много проверок, а всё почему? Потому что линии тоже наследуются от Print блоков, чтоб их...
                    RichEdit.PrintElement currPrintElement = CurrentElement as RichEdit.PrintElement;

                    // When the caret lies at the end of an element, nothing of that element is
                    // selected, so deletion starts at the element that follows it.
                    if (m_posInElement >= currPrintElement.Length)
                    {
                        startElement++;
                    }
                    else
                    {
                        // When the caret lies strictly inside a non-empty element, Split leaves
                        // the unselected left part at this index and the selected right part at
                        // the next one.
                        if (currPrintElement != null &&
                            m_posInElement > 0 &&
                            currPrintElement.Length > 0)
                        {
                            startElement++;
                        }
                    }
                }

                // Находим кусок начала выделения.
                Split();
                // The same move off and back again as at the start, so the split point for the end
                // of the selection is resolved freshly.
                if (Position == endSelection)
                    Position = endSelection - 1;
                Position = endSelection;
                // Index of the last element to remove, taken after the first Split has already
                // shifted the elements that follow it.
                int endElement = CurrentElementIndex;

                // Кусок, на котором кончается выделение, должен быть PrintText, или, если CaretManager
                // расположен в конце PrintBlock'а - следующий за ним. Попытка закончить удаление с ParagraphDelimiter'а
                // влечёт ошибки, даже ведущие к вылету программы. Проверяем эти условия.
                if (endElement > 1 && m_posInElement == 0 && elements[endElement - 1] is ParagraphDelimiter)
                    endElement--;
                // Splits at the end of the selection, so the text after it survives as its own
                // element outside the removed range.
                Split();

                // Если выделен только символ первого параграфа - удалять нечего.
                bool isNothingToRemove = false;

                // Если выделено символ параграфа или всего параграфа - начало и конец совпадают, и курсор нужно на 1 уменьшить
                if (SelectionLength == 1)
                {
                    // The selection holds only the first character of the document, which is the
                    // leading paragraph delimiter. That delimiter must stay, so nothing is
                    // removed.
                    if (startSelection == 0 && startElement == 1 &&
                        endElement == startElement && elements[startElement - 1] is ParagraphDelimiter)
                    {
                        // The removal block is skipped, but the selection and the caret are still
                        // reset below.
                        isNothingToRemove = true;
                    }
                    else if (endElement == startElement + 1 && elements[startElement] is ParagraphDelimiter)
                    {
                        // A single selected character that is a paragraph delimiter: only that
                        // delimiter is removed, not the element after it.
                        endElement = startElement;

                        // An empty PrintText right after the removed delimiter would be left alone
                        // in the merged paragraph, so it is removed together with the delimiter.
                        if (elements[startElement + 1] is PrintText &&
                            (elements[startElement + 1] as PrintText).Length == 0)
                            endElement = startElement + 1;
                    }
                }

                // Everything below edits the element list, so indices computed before this point
                // are valid only up to the first RemoveAt.
                if (!isNothingToRemove)
                {
                    // Если последний параграф не пустой (т.е. удаляется не всё), то обнаружив изменения свойств 
                    // текста в точке перехода запоминаем свойства (afterEffects).
                    if (endElement == elements.Count - 1 && startElement > 0 && startElement < elements.Count &&
                        elements[startElement - 1] is PrintElement &&
                        elements[startElement] is PrintElement)
                    {
                        // These are the effects of the element before the cut and of the first
                        // removed element. They are read only when the selection runs to the last
                        // element of the document.
                        Effects endEffects = (elements[startElement - 1] as PrintElement).TextProperties.FontEffects;
                        // afterEffects is kept so that text typed after the deletion continues
                        // with the effects of the first deleted character.
                        afterEffects = (elements[startElement] as PrintElement).TextProperties.FontEffects;
                        // Effects need special handling only when they change at the cut point. If
                        // they are equal, the surviving left element already carries them.
                        if (endEffects != afterEffects)
                            isSuviveEffects = true;
                    }

                    // Удаляяем...
                    for (int i = endElement; i >= startElement; --i)
                    {
                        // Any delimiter removed here merges paragraphs. The linked list of
                        // delimiters is repaired after the caret has been placed.
                        if (elements[i] is ParagraphDelimiter)
                            isParagraphDelimiterRemoved = true;

                        // Removal goes from the highest index to the lowest, so RemoveAt never
                        // shifts an element that is still to be removed.
                        elements.RemoveAt(i);
                    }

                    // Если elements[i-1] == ParagraphDelimiter, то cоздаём пустой PrintText для сохранения свойств шрифта.
                    if (startElement > 0 && elements.Count > 0 && elements[startElement - 1] is ParagraphDelimiter && !isSuviveEffects)
                    {
                        // A paragraph must not be left with no PrintText after its delimiter.
                        // Otherwise the font properties of that paragraph would have nothing to
                        // hold them.
                        if (elements.Count == startElement ||
                            (elements.Count > startElement && !(elements[startElement] is PrintText)))
                        {
                            // The inserted element holds no characters, so Position values stay
                            // the same.
                            RichEdit.PrintText emptyPrintText = PrintText.CreateEmptyPrintText(Parent.Document);
                            elements.Insert(startElement, emptyPrintText);
                        }
                    }

                    // When effects change at the cut, the new empty PrintText carries the effects
                    // of the first deleted character.
                    if (isSuviveEffects)
                    {
                        // This branch is exclusive with the one above (that one needs
                        // !isSuviveEffects), so at most one empty PrintText is inserted.
                        RichEdit.PrintText emptyPrintText = PrintText.CreateEmptyPrintText(this.Parent.Document);
                        emptyPrintText.TextProperties.FontEffects = afterEffects;
                        // Inserted at startElement, so the caret set below lands on it and new
                        // input takes over its effects.
                        elements.Insert(startElement, emptyPrintText);
                    }
                }

                // Считаем удаленным выделение...
                SelectionStart = startSelection;
                // The selection collapses to its lower bound, whichever direction it was made in.
                SelectionLength = 0;

                // Чистим CM...
                m_posInElement = 0;
                // When everything up to the end was removed, startElement points past the list, so
                // the caret falls back to the last remaining element.
                CurrentElementIndex = (startElement < elements.Count) ? startElement : startElement - 1;

                // Делаем его наследовать шрифт 1ого удалённого символа...
                effect = Effects.None;
                // The caret now sits on the element that follows the deleted range, or on the
                // inserted empty PrintText, and its effects are the effects of new input.
                if (CurrentElement is RichEdit.PrintElement)
                    effect = (CurrentElement as RichEdit.PrintElement).TextProperties.FontEffects;

                // Если эффекты шрифта меняются, то кидаем событие.
                if (effect != beforeEffects && CurrentElementChanged != null)
                    CurrentElementChanged(this, new EventArgs());

                // Setting Position again makes the element index and the in-element offset
                // consistent with the character position after the list changed.
                Position = startSelection;

                // Если параграф разделитель хоть один удалился...
                if (isParagraphDelimiterRemoved)
                {
                    // Finds the first delimiter after the cut. It becomes the next paragraph of
                    // the merged current paragraph, and null means the merged paragraph is now the
                    // last.
                    RichEdit.ParagraphDelimiter nextDelimiter = null;
                    for (int i = startElement; i < elements.Count; ++i)
                        if (elements[i] is RichEdit.ParagraphDelimiter)
                        {
                            nextDelimiter = elements[i] as RichEdit.ParagraphDelimiter;
                            break;
                        }
                    // Relinks the current paragraph between its previous paragraph and the found
                    // delimiter, which skips the delimiters that were deleted.
                    CurrentParagraph.MakeMiddle(CurrentParagraph.PrevParagraph, nextDelimiter);

                    // Обновить все параграфы...
                    while (nextDelimiter != null)
                    {
                        // Every paragraph from the cut onwards is updated, because merging changes
                        // the content and layout of all the paragraphs that follow.
                        nextDelimiter.Update();
                        nextDelimiter = nextDelimiter.NextParagraph;
                    }
                }
                // Passing redraw = false lets callers run several edits and update the caret only
                // once at the end.
                if (redraw)
                    this.UpdateCaretPosition();

                return true;
            }

            /// <summary>
            /// Saves the caret position and selection on a stack. Calls must pair with Pop, and
            /// nesting restores states in reverse order.
            /// </summary>
            public void Push()
            {
                // The stack is created on first use, so an editor that never uses Push allocates
                // nothing.
                if (m_states is null)
                {
                    m_states = new Stack<state>();
                }
                m_states.Push(new state
                {
                    Position = m_position,
                    SelectionLength = m_selectionLength,
                    SelectionStart = m_selectionStart
                });
            }

            /// <summary>
            /// A Pop with no matching Push does nothing, so unbalanced calls cannot throw.
            /// </summary>
            public void Pop()
            {
                if (m_states == null || m_states.Count == 0)
                    return;
                state st = m_states.Pop();
                // Goes through the property setters rather than the fields, so the element index
                // and offset are recomputed for the restored position.
                Position = st.Position;
                SelectionStart = st.SelectionStart;
                SelectionLength = st.SelectionLength;
            }

            /// <summary>
            /// Moves the caret to the start of the next word. When the caret reaches the end of its
            /// element, it skips the following delimiters and whitespace-only PrintTexts. Returns
            /// the new position.
            /// </summary>
            public int SetCursorToNextWordBeginning()
            {
                int newPos = Position;
                int posInElement = -1;

                // Если dist == false, то верён обратный алгоритм.
                if (getWordBound(false, ref newPos, out posInElement) || CurrentElementIndex == Parent.Document.Elements.Count - 1)
                {
                    Position = newPos;
                    m_posInElement = posInElement;
                    return Position;
                }

                int ind = CurrentElementIndex + 1;
                while (ind < Parent.Document.Elements.Count)
                {
                    bool isParDel = Parent.Document.Elements[ind] is ParagraphDelimiter;
                    // A PrintText with only whitespace counts as a gap between words and is
                    // skipped like a delimiter.
                    bool isEmp = Parent.Document.Elements[ind] is PrintText && (Parent.Document.Elements[ind] as PrintText).Text.IsNullOrWhiteSpace();
                    if (isParDel || isEmp)
                    {
                        // This assumes every skipped element is a PrintElement, which holds
                        // because ParagraphDelimiter derives from PrintBlock.
                        newPos += (Parent.Document.Elements[ind] as PrintElement).Length;
                    }
                    else
                        break;

                    ind++;
                }
                Position = newPos;
                // When the walk passes the end of the list, the caret stays on the last element.
                CurrentElementIndex = (ind < Parent.Document.Elements.Count) ? ind : ind - 1;
                
                // The caret is placed at the start of the first element that holds a word.
                m_posInElement = 0;
                return newPos;
            }

            /// <summary>
            /// Moves the caret to the start of the previous word. When the caret is at the start of
            /// its element, it walks back across delimiters and whitespace-only PrintTexts and
            /// finds the word start inside the first element with text.
            /// </summary>
            public int SetCursorToPrevWordBeginning()
            {
                int newPos = Position;
                int posInElement = m_posInElement;
                // Index of the element where the backward walk starts. It is decremented before
                // the walk begins.
                int ind = CurrentElementIndex;

                // Если dist == true, то верён прямой алгоритм.
                if (m_posInElement > 0 && getWordBound(true, ref newPos, out posInElement))
                {
                    Position = newPos;
                    m_posInElement = posInElement;
                    return Position;
                }

                ind--;
                // Index 0 is the leading paragraph delimiter, so there is no earlier word and the
                // position stays the same.
                if (ind < 1)
                {
                    m_posInElement = 0;
                    return Position;
                }

                // The element index and offset are saved, because the loop moves the caret into an
                // earlier element so that getWordBound can be run there.
                int curElI = CurrentElementIndex;
                int curElOffset = m_posInElement;

                // The walk stops before index 0, which is the leading delimiter.
                while (ind > 0)
                {
                    bool isParDel = Parent.Document.Elements[ind] is ParagraphDelimiter;
                    bool isEmp = Parent.Document.Elements[ind] is PrintText && (Parent.Document.Elements[ind] as PrintText).Text.IsNullOrWhiteSpace();
                    if (isParDel || isEmp)
                    {
                        // The length of each skipped element is subtracted, so newPos stays the
                        // character position of the caret as it moves left.
                        newPos -= (Parent.Document.Elements[ind] as PrintElement).Length;
                        ind--;
                    }
                    else
                    {
                        // getWordBound works on CurrentElement, so the caret is moved into the
                        // element found before the search starts.
                        CurrentElementIndex = ind;

                        // Если объект - print element, сетим osf на его длину (для search alg достаточно 'a'(length == 1).
                        if (CurrentElement is PrintElement)
                            m_posInElement = (CurrentElement as PrintElement).Length;

                        // The result is ignored. newPos and posInElement end at the word start, or
                        // at the start of the element.
                        getWordBound(true, ref newPos, out posInElement);
                        break;
                    }
                }
                // The saved state is restored before Position is assigned, so the setter
                // recalculates from consistent values.
                CurrentElementIndex = curElI;
                m_posInElement = curElOffset;
                Position = newPos;

                // After the Position setter runs, the element index and offset are set directly to
                // the values found by the search.
                CurrentElementIndex = ind;
                m_posInElement = posInElement;
                return Position;
            }

            /// <summary>
            /// Выделяет целое слово внутри которого находится курсор.
            /// </summary>
            public void SelectCurrentWord()
            {
                // Any existing selection is dropped first. The word selection is built up from the
                // caret position.
                if (SelectionLength != 0) SelectionLength = 0;

                // Если объекта нет или объект не PrintText или первый объект - ParDel.
                if (!(CurrentElement is PrintText) || CurrentElementIndex <= 0) return;

                // Here endPos moves left to the word start and startPos moves right to the word
                // end. The names run opposite to their roles, and the selection is [endPos,
                // startPos).
                int startPos = Position;
                int endPos = Position;

                PrintText pt;
                int ofset;
                int elemInd;

                // Если PosInElem == 0, то тогда начинаем искать слева. ...IndEl - 1, т.к., если 3+ объекта в
                // одном PrintText и PosInElem == 0, то нам нужно получить доступ к предыдущему объекту, что-
                // бы проверить, лежит ли на левой границе PrintText'а буква или нет. Остальные элементы кода
                // основаны на том, что мы идём от PosInElem влево до начала PrintText IndEl'ого PrintText'а
                // и считаем количество символов. Идём влево по тексту до тех пор, пока на пути встречаются
                // буквы или цифры. Смещаем Position влево на обратном пути до тех пор, пока не получим границу
                // начала слова или не достигнем начала текста. Затем идём вправо так же, смещая Pos вправо
                // от того элемента, с начала которого закончили предыдущий цикл (влево до начала слова).
                // Также идем до тех пор, пока или не достигаем границы PrintText или не пересекаем границу окончания
                // слова. Потом, выставляем селекцию.
                if (m_posInElement == 0)
                {
                    // At offset 0 the character left of the caret is the last character of the
                    // previous element, so the leftward scan starts there.
                    elemInd = CurrentElementIndex - 1;
                    // The index is never negative, because the method returned early when
                    // CurrentElementIndex <= 0.
                    pt = Parent.Document.Elements[elemInd] as PrintText;

                    // Если предыдущий объект PrintText, то запоминаем длину его текста (PosInElem), иначе
                    // берем длину CM (которая = 0).
                    if (pt != null)
                        ofset = pt.Text.Length - 1;
                    else
                    {
                        // The previous element is not text, so the scan starts in the current
                        // element at offset 0 and runs left from there.
                        elemInd = CurrentElementIndex;
                        pt = CurrentElement as PrintText;
                        ofset = m_posInElement;
                    }
                }
                else
                {
                    elemInd = CurrentElementIndex;
                    pt = CurrentElement as PrintText;
                    // With the caret inside the element, the character to its left is at
                    // m_posInElement - 1.
                    ofset = m_posInElement - 1;
                }
                // Scans left while letters or digits continue, crossing into earlier PrintTexts.
                // The scan stops at any element that is not a PrintText.
                while (pt != null && (ofset >= 0 && ofset < pt.Length && char.IsLetterOrDigit(pt.Text[ofset])))
                {
                    endPos--;
                    ofset--;

                    if (ofset < 0)
                    {
                        elemInd--;

                        // When the scan reaches the start of the list, the index goes to -1 and pt
                        // keeps its old value. The loop condition then ends the scan because ofset
                        // stays negative.
                        if (elemInd >= 0)
                        {
                            pt = Parent.Document.Elements[elemInd] as PrintText;

                            if (pt != null)
                                ofset = pt.Length - 1;
                        }
                    }
                }


                // Если позиция находится в конце текста, то нужно выделить слово с начала.
                // Если в одном объекте 2+ слов, то мы выделим только крайнее правое (мы идём
                // в первую очередь вправо начиная с курсора, после чего идём отдалённо от маркета,
                // пока не будет достигнута нижняя граница слова, после выходим и начинаем подниматься
                // вверх по строке до тех пор, пока не достигнем верхней границы этого слова). Тоже само
                // делаем и с другим словом, но оно находится справа от первого и ближе к маркету (виден
                // только конец слова) - если не зациклимся, то выделим его.
                pt = CurrentElement as PrintText;
                // A caret at the end of its element has the rest of the word in the next element,
                // so the rightward scan starts there.
                if (m_posInElement == (CurrentElement as PrintText).Text.Length)
                {
                    // There is no next element, so the word ends at the caret. The selection
                    // covers only the part to the left.
                    if (CurrentElementIndex + 1 == Parent.Document.Elements.Count)
                    {
                        SelectionStart = endPos;
                        SelectionLength = startPos - endPos;
                        return;
                    }
                    else
                    {
                        elemInd = CurrentElementIndex + 1;
                        pt = Parent.Document.Elements[elemInd] as PrintText;
                        // The scan starts at the first character of the next element.
                        ofset = 0;
                    }
                }
                else
                {
                    elemInd = CurrentElementIndex;
                    ofset = m_posInElement;
                }
                // Scans right while letters or digits continue, crossing into later PrintTexts.
                // The scan stops at any element that is not a PrintText.
                while (pt != null && (ofset >= 0 && ofset < pt.Length && char.IsLetterOrDigit(pt.Text[ofset])))
                {
                    startPos++;
                    ofset++;

                    if (ofset >= pt.Length)
                    {
                        // Moves on to the next element when the current one is used up, and stops
                        // at the end of the document.
                        elemInd++;

                        if (elemInd < Parent.Document.Elements.Count)
                        {
                            pt = Parent.Document.Elements[elemInd] as PrintText;
                            ofset = 0;
                        }
                        else
                            break;
                    }
                }

                // После десятка проверок, нам, наконец, нужно выставить селекцию!
                SelectionStart = endPos;
                // For example, a word that starts at 5 with the caret at 8 in "hello" gives start
                // 5 and length 5. The loops leave this length at zero or above.
                SelectionLength = startPos - endPos;
            }

            /// <summary>
            /// Получает стартовую позицию внедрённого объекта.
            /// </summary>
            /// <param name="embd">Внедрённый объект.</param>
            /// <returns>Позиция или -1, если объекта нет.</returns>
            public int GetStartEmbeddedObjectPosition(RichEdit.McEmbededBlock embd)
            {
                // Returns -1 when the block is not found. Otherwise the position is the sum of the
                // PrintElement lengths before the block.
                int retObjPos = -1;

                if (embd == null || Parent.Document == null || Parent.Document.Elements == null || Parent.Document.Elements.Count < 1)
                    return retObjPos;

                // Contains is checked first, so the block is known to be present before the scan.
                if (!Parent.Document.Elements.Contains(embd))
                    return retObjPos;

                int curPos = 0;

                // Elements that are not PrintElements add no length, so they take up no character
                // positions.
                for (int card = 0; card < Parent.Document.Elements.Count; ++card)
                {
                    // Если текущий элемент - объект, который мы ищем.
                    if (Parent.Document.Elements[card] == embd)
                        return curPos;

                    // Иначе, проверить длину текущего элемента, если он PrintElement.
                    if (Parent.Document.Elements[card] is RichEdit.PrintElement)
                        curPos += (Parent.Document.Elements[card] as RichEdit.PrintElement).Length;
                }

                return retObjPos;
            }

            /// <summary>
            /// Выделяет внедренный объект в редакторе.
            /// </summary>
            /// <param name="embd">Внедренный в редактор объект <see cref="McEmbededBlock"/></param>
            public void SelectEmbeddedObject(RichEdit.McEmbededBlock embd)
            {
                // These are the same guards as in GetStartEmbeddedObjectPosition, so the -1 result
                // cannot reach SelectionStart.
                if (embd == null || Parent.Document == null || Parent.Document.Elements == null || Parent.Document.Elements.Count < 1)
                    return;

                if (!Parent.Document.Elements.Contains(embd))
                    return;

                // The old selection is cleared first, so SelectionStart does not move a selection
                // that still has a length.
                SelectionLength = 0;
                SelectionStart = GetStartEmbeddedObjectPosition(embd);
                // An embedded block takes up a single character position.
                SelectionLength = 1;
            }

            /// <summary>
            /// Toggles a font effect. With no selection, a caret at a word boundary gets an empty
            /// PrintText that holds the effect for text typed next; a caret inside a word gets the
            /// whole word. With a selection, the effect goes on the selected elements. prewElements
            /// receives the selected content as it was before the change.
            /// </summary>
            public void ApplyEffect(Effects effect, out List<Element> prewElements)
            {
                // Always assigned, and left empty when no selection is processed.
                prewElements = new List<Element>();

                if (SelectionLength == 0)
                {
                    // Если текущий объект - print element.
                    RichEdit.PrintElement crnPrtElem = CurrentElement as RichEdit.PrintElement;
                    // With no selection, only a PrintElement can take the effect.
                    if (crnPrtElem == null)
                        return;

                    // Если объект - пустой PT	.
                    if (crnPrtElem is PrintText && (crnPrtElem as PrintText).Text == "")
                    {
                        // Toggles: the effect is turned on if it is absent, and turned off if it
                        // is present.
                        setEffectToElement(effect, CurrentElement as PrintElement,
                            (((CurrentElement as PrintElement).TextProperties.FontEffects & effect)
                                    == 0 ? EffectMode.ModeOn : EffectMode.ModeOff));
                        return;
                    }

                    // Если слева и на una posicion с левым текстом граница слова...
                    bool isLeftParagraph = false;
                    bool isRightParagraph = false;
                    bool isLetterOrDigit = false;
                    bool isPrevWordPrintText = false;

                    // Records whether the element to the left is text and whether its last
                    // character is a letter or digit, to find a word boundary at offset 0.
                    if (CurrentElementIndex > 0)
                    {
                        RichEdit.Element prewElem = Parent.Document.Elements[CurrentElementIndex - 1];
                        isPrevWordPrintText = (prewElem is RichEdit.PrintText);

                        if (prewElem is RichEdit.PrintText && ((prewElem as RichEdit.PrintText).Text.Length > 0))
                        {
                            isLetterOrDigit = char.IsLetterOrDigit((prewElem as RichEdit.PrintText).Text[(prewElem as RichEdit.PrintText).Text.Length - 1]);
                        }
                    }

                    // At the start of the element, the caret is at a boundary unless the previous
                    // text ends with a letter or digit.
                    if (m_posInElement == 0)
                    {
                        if (CurrentElementIndex == 0 || isPrevWordPrintText == false || (isPrevWordPrintText && isLetterOrDigit == false))
                            isLeftParagraph = true;
                    }

                    // Inside the element, a character before the caret that is not a letter or
                    // digit marks a boundary on the left side of the caret.
                    if (m_posInElement != 0 &&
                        CurrentElement is RichEdit.PrintText &&
                        !char.IsLetterOrDigit((CurrentElement as RichEdit.PrintText).Text[m_posInElement - 1]))
                    { isRightParagraph = true; }

                    //...или справа и на una posicion con textto derecho
                    //...или слева и под una posicion на границе слов.
                    var isCurPrintEl = false;
                    isCurPrintEl = (CurrentElement is RichEdit.PrintElement);

                    // Если существует элемент после текущего..
                    if (CurrentElementIndex < Parent.Document.Elements.Count && CurrentElementIndex + 1 < Parent.Document.Elements.Count)
                    {
                        RichEdit.Element nextElem = Parent.Document.Elements[CurrentElementIndex + 1];
                        // isPrevWordPrintText and isLetterOrDigit are reused here, now for the
                        // next element. isLetterOrDigit keeps its value from the left check when
                        // the next text is empty.
                        isPrevWordPrintText = (nextElem is RichEdit.PrintText);

                        if (nextElem is RichEdit.PrintText && (nextElem as RichEdit.PrintText).Text.Length > 0)
                        {
                            isLetterOrDigit = char.IsLetterOrDigit((nextElem as RichEdit.PrintText).Text[0]);
                        }
                    }

                    // At the end of the element, the caret is at a boundary unless the next text
                    // starts with a letter or digit.
                    if ((isCurPrintEl && (CurrentElement as RichEdit.PrintElement).Length == m_posInElement) ||
                        (!isCurPrintEl && m_posInElement > 0))
                    {
                        if (CurrentElementIndex + 1 == Parent.Document.Elements.Count ||
                            isPrevWordPrintText == false ||
                            (isPrevWordPrintText == true && isLetterOrDigit == false))
                            isRightParagraph = true;
                    }

                    // A character after the caret that is not a letter or digit also makes the
                    // caret a boundary.
                    if (CurrentElement is RichEdit.PrintText &&
                        m_posInElement != (CurrentElement as RichEdit.PrintText).Text.Length &&
                        !char.IsLetterOrDigit((CurrentElement as RichEdit.PrintText).Text[m_posInElement]))
                        isLeftParagraph = true;

                    // At a boundary, the effect goes on an empty element at the caret, so it
                    // reaches only the next typed text.
                    if (isLeftParagraph || isRightParagraph)
                    {
                        RichEdit.PrintText pt;

                        // Если текущий объект - пустой PT, то сетчим pt на него для дополнительного поиска.
                        if (CurrentElement is RichEdit.PrintText && (CurrentElement as RichEdit.PrintText).Text == "")
                            pt = CurrentElement as RichEdit.PrintText;
                        else
                        {
                            // Иначе создаём новый PT, пустой pro puesto.
                            Split();
                            // The new empty PrintText copies the current text properties and then
                            // has only the toggled effect changed.
                            pt = new RichEdit.PrintText(Parent.Document)
                            {
                                Text = ""
                            };
                            pt.TextProperties.CopyFrom(crnPrtElem.TextProperties);
                            Parent.Document.Elements.Insert(CurrentElementIndex + 1, pt);
                            // The caret moves onto the empty element, so setEffectToElement and
                            // later typing act on it.
                            CurrentElementIndex++;
                        }

                        // Присваиваем pt'ку переданные свойства или же нет.
                        setEffectToElement(effect, CurrentElement as PrintElement,
                            (((CurrentElement as PrintElement).TextProperties.FontEffects & effect)
                                == 0 ? EffectMode.ModeOn : EffectMode.ModeOff));
                        return;
                    }
                    else
                    {
                        // Если границ слов нет, выделяем слово (мы не будем потом возвращать границы выделения).
                        SelectCurrentWord();
                    }
                }

                // Если выделение включает селекцию и позиция в выделении не на начале строки и не на конце.
                if (SelectionLength != 0)
                {
                    int startPos;
                    int endPos;

                    // Получить позиции границ от выделения.
                    int currentPostiton = Position;
                    // startPos and endPos give the selection in ascending order.
                    GetSelectionPositions(out startPos, out endPos);

                    // Попробовать извлечь ктф (если нет - RTF == "").
                    RTFDocument prewDoc = new RTFDocument(Pelvira.Text.RTF.Node.Parse(Parent.Document.GetRtf(startPos, endPos)));
                    prewElements.Clear();
                    prewElements.AddRange(prewDoc.Elements);

                    Position = endPos;

                    // Поделить последний элемент для проверки на наличие start of the string - если да,
                    // то пофиг, иначе, сохраняем его эффекты.
                    Split();
                    // Comparing the element count after the second Split shows whether the start
                    // actually split an element.
                    int elemCount = Parent.Document.Elements.Count;

                    // Поделить первый элемент для проверки на наличие end of the string - если да,
                    // то пофиг.
                    Position = startPos;

                    // After this split, the selected part begins at the element after the caret,
                    // unless the start already fell on an element boundary.
                    Split();

                    int stElem = CurrentElementIndex;

                    // Проверка на то, что CurrentElementIndex != 0 - это если переданное выделение одно слово,
                    // и оно начинается с начала строки - split спилит только конец, и ему нужно вернуть 1.
                    bool isStrFirstWord = (stElem == 1 && startPos == 0);

                    // В случае, если стили не переходящего типа...
                    if (isStrFirstWord)
                        stElem = 0;

                    //And!!!Если объект к left'у от CE текущий объект является print element'ом и его длина...?
                    // = PosInElem и start pos = len до старта этого PE, значит мы находимся в начале текста и
                    // CurrentElement равен следующему от PE - его мы и получим
                    bool isStrFirstElement = (CurrentElementIndex < Parent.Document.Elements.Count - 1 &&
                        CurrentElement is PrintElement &&
                        (CurrentElement as PrintElement).Length == m_posInElement &&
                        Position == startPos);

                    // When the start split added an element, or the caret sits at the end of its
                    // element, the selection begins at the next element.
                    if (!(elemCount == Parent.Document.Elements.Count) || isStrFirstElement)
                        stElem++;

                    // Определяем, будем ли мы применять эффект ON или OFF.
                    RichEdit.Element firstEffect = Parent.Document.Elements[stElem];
                    // The first selected element sets the mode for the whole range, so a mixed
                    // selection ends up uniform.
                    EffectMode mode = EffectMode.ModeOn;

                    if (firstEffect is RichEdit.PrintElement)
                        mode = (((firstEffect as RichEdit.PrintElement).TextProperties.FontEffects & effect)
                                == 0 ? EffectMode.ModeOn : EffectMode.ModeOff);

                    // offset counts character positions from the selection start, so the loop
                    // stops once endPos is covered.
                    int offset = (isStrFirstWord ? 0 : Position);

                    while (offset < endPos)
                    {
                        // Если это не PrintElement, то заканчиваем применение эффекта.
                        if (!(firstEffect is RichEdit.PrintElement))
                            break;

                        // Накидываем на элемент или убираем эффект.
                        setEffectToElement(effect, firstEffect as RichEdit.PrintElement, mode);

                        // Length includes the delimiters, which are PrintBlocks, so the offset
                        // keeps step with character positions across paragraphs.
                        offset += (firstEffect as PrintElement).Length;

                        // Переходим к следующему элементу...
                        stElem++;
                        if (stElem >= Parent.Document.Elements.Count)
                            break;

                        firstEffect = Parent.Document.Elements[stElem];
                    }

                    // Backup position...
                    Position = currentPostiton;
                    SelectionStart = m_position;
                    SelectionLength = 0;
                }
            }

            /// <summary>
            /// Moves the caret to the start of the current paragraph by walking back to the nearest
            /// ParagraphDelimiter.
            /// </summary>
            public void SetCursorToHome()
            {
                RichEdit.Element curElement = CurrentElement;
                if (curElement != null)
                {
                    // This cast assumes the current element is a PrintElement. pos starts at the
                    // end of that element, and the loop subtracts the lengths of the elements it
                    // walks past.
                    int pos = m_position + (curElement as RichEdit.PrintElement).Length - m_posInElement;
                    m_posInElement = 0;
                    while (CurrentElement != null && !(CurrentElement is RichEdit.ParagraphDelimiter))
                    {
                        if (CurrentElement is RichEdit.PrintElement)
                            pos -= (CurrentElement as PrintElement).Length;
                        // The loop stops when it reaches a delimiter, so the caret ends on that
                        // delimiter with offset 0 and pos at its end.
                        CurrentElementIndex--;
                        // When no delimiter is found before index 0, the caret goes to the start
                        // of the document.
                        if (CurrentElementIndex < 0)
                        {
                            CurrentElementIndex = 0;
                            pos = 0;
                            break;
                        }
                    }
                    Position = pos;
                }
            }

            /// <summary>
            /// Moves the caret to the end of the visual line. Elements are summed while their Y
            /// does not exceed the Y of the current element.
            /// </summary>
            public void SetCursorToEnd()
            {
                RichEdit.PrintElement pel = CurrentElement as PrintElement;
                if (pel != null)
                {
                    // pos starts at the end of the current element.
                    int pos = m_position - m_posInElement;
                    pos += pel.Length;
                    float yy = pel.Location.Y;
                    int index = CurrentElementIndex + 1;
                    while (index < Parent.Document.Elements.Count)
                    {
                        RichEdit.PrintElement pe = Parent.Document.Elements[index] as PrintElement;
                        // Elements that are not PrintElements take no positions and have no
                        // location, so they are skipped.
                        if (pe == null)
                        {
                            ++index;
                            continue;
                        }
                        // The first element placed lower than the current one starts the next line
                        // and ends the sum. FGT is used as a float greater-than test.
                        if (Util.FGT(pe.Location.Y, yy))
                            break;
                        pos += pe.Length;
                        ++index;
                    }

                    Position = pos;
                }
            }

            /// <summary>
            /// Возвращает перечислитель ParagraphDelimiter текста, попавшие в выделенную область.
            /// </summary>
            /// <returns>Перечислитель.</returns>
            public IEnumerable<RichEdit.ParagraphDelimiter> GetSelectedParagraphs()
            {
                // Lists the paragraph delimiters that cover the selection. The first one is the
                // delimiter of the paragraph that holds the selection start.
                if (m_selectionLength == 0)
                {
                    yield break;
                }

                int iStartPos;
                int iEndPos;
                GetSelectionPositions(out iStartPos, out iEndPos);

                int iIndex = 0;
                int iCurPos = 0;
                ParagraphDelimiter pdDescreteParagraph = null;

                // Walks up to the selection start and remembers the last delimiter seen. That
                // delimiter owns the paragraph where the selection begins.
                while (iCurPos <= iStartPos && iIndex < Parent.Document.Elements.Count)
                {
                    if (Parent.Document.Elements[iIndex] is ParagraphDelimiter)
                    {
                        pdDescreteParagraph = Parent.Document.Elements[iIndex] as ParagraphDelimiter;
                    }

                    if (Parent.Document.Elements[iIndex] is PrintElement)
                    {
                        iCurPos += (Parent.Document.Elements[iIndex] as PrintElement).Length;
                    }

                    iIndex++;
                }

                if (pdDescreteParagraph != null) yield return pdDescreteParagraph;
                // Every delimiter before the selection end starts another selected paragraph.
                while (iCurPos < iEndPos && iIndex < Parent.Document.Elements.Count)
                {
                    if (Parent.Document.Elements[iIndex] is ParagraphDelimiter)
                    {
                        yield return Parent.Document.Elements[iIndex] as ParagraphDelimiter;
                    }

                    if (Parent.Document.Elements[iIndex] is PrintElement)
                    {
                        iCurPos += (Parent.Document.Elements[iIndex] as PrintElement).Length;
                    }

                    iIndex++;
                }
            }

            /// <summary>
            /// Проверяет, попала ли в выделенную область больше, чем одна строка.
            /// </summary>
            /// <returns>true - если попала больше одной строки, иначе - false.</returns>
            public bool TwoAndMoreParagraphsSelected()
            {
                // Возвращаемый флаг результата.
                bool retBool = false;

                // Если выделения нет...
                if (m_selectionLength == 0)
                {
                    return retBool;
                }

                int iStartPos;
                int iEndPos;
                GetSelectionPositions(out iStartPos, out iEndPos);

                int iIndex = 0;
                int iCurPos = 0;
                ParagraphDelimiter pdDescreteParagraph = null;

                // Пропускаем все не нужные нам ParagraphDelimiter'ы, ... 
                while (iCurPos <= iStartPos && iIndex < Parent.Document.Elements.Count)
                {
                    Element curElem = Parent.Document.Elements[iIndex];

                    if (curElem is ParagraphDelimiter)
                        pdDescreteParagraph = curElem as ParagraphDelimiter;

                    if (curElem is PrintElement)
                        iCurPos += (curElem as PrintElement).Length;

                    iIndex++;
                }

                // Если ParagraphDelimiter не найден на первом шаге, то возвращаем false.
                if (pdDescreteParagraph == null)
                    return retBool;

                // Иначе, сравниваем current pos + start pos...
                while (retBool == false && iCurPos < iEndPos && iIndex < Parent.Document.Elements.Count)
                {
                    Element curElem = Parent.Document.Elements[iIndex];

                    if (curElem is ParagraphDelimiter)
                    {
                        retBool = true;
                    }

                    if (curElem is PrintElement)
                    {
                        iCurPos += (curElem as PrintElement).Length;
                    }

                    iIndex++;
                }

                return retBool;
            }

            /// <summary>
            /// Устанавливает эффект в элемент.
            /// </summary>
            /// <param name="effect">Тип эффекта <see cref="Effects"/></param>
            /// <param name="elem">Элемент</param>
            /// <param name="mode">Добавить/удалить эффект в выделенные элементы.</param>
            void setEffectToElement(Effects effect, PrintElement elem, EffectMode mode)
            {
                if (elem == null)
                    return;

                // Если присутствуют надстрочные и подстрочные знаки.
                if ((effect & RichEdit.Effects.Superscript) != 0 &&
                    ((elem.TextProperties.FontEffects & RichEdit.Effects.Subscript) != 0))
                {
                    // The opposite effect is cleared even in ModeOff.
                    elem.TextProperties.FontEffects &= ~RichEdit.Effects.Subscript;
                }
                else if ((effect & RichEdit.Effects.Subscript) != 0 &&
                    ((elem.TextProperties.FontEffects & RichEdit.Effects.Superscript) != 0))
                {
                    elem.TextProperties.FontEffects &= ~RichEdit.Effects.Superscript;
                }

                // Применить эффект...
                switch (mode)
                {
                    // Only the given bits change. The other effects on the element stay as they
                    // are.
                    case EffectMode.ModeOn: elem.TextProperties.FontEffects |= effect; break;

                    case EffectMode.ModeOff: elem.TextProperties.FontEffects &= ~effect; break;
                }

                if (CurrentElementChanged != null)
                {
                    CurrentElementChanged(this, new EventArgs());
                }
            }

            /// <summary>
            /// Устанавливает позицию курсора в ближайший крайний элемент.
            /// </summary>
            /// <param name="findLeftBound">true-если нужно вернуть границу - левую, иначе - false.</param>
            /// <param name="newPos">Новая позиция.</param>
            /// <param name="newPosInElement">Новый оффсет в элементе.</param>
            /// <returns>true - если позиция успешно установлена, иначе - false.</returns>
            bool getWordBound(bool findLeftBound, ref int newPos, out int newPosInElement)
            {
                // Если мы ищем левую границу и позиция 0 - то возвращаем старт позу.
                // 1. Проверка на hasn't reached bounds(Position != 0) не нужна, т.к. это проверяется в SetCursorToNextWordBeginning.

                // 2. Если posInElement == 0, то смещаемся налево, чтобы проверить границу элементов.
                if (findLeftBound && m_posInElement == 0)
                {
                    // At offset 0 there is nothing to the left inside this element, so the
                    // position counts as a boundary and stays the same.
                    newPosInElement = m_posInElement;
                    return true;
                }

                newPosInElement = m_posInElement;

                // По умолчанию объявляем, что find bound в правую (осн).
                // Если мы ищем левую границу, то сначала сдвигаем курсор влево, чтобы проанализировть, какой
                // символ там находится (буква или цифра).
                int ofset = (findLeftBound) ? m_posInElement - 1 : m_posInElement;

                // Если элемент - PrintText (в Print Text'ах содержится Text - информация, которая даст искать
                // границу...
                if (CurrentElement is RichEdit.PrintText)
                {
                    // IsPrintText...
                    RichEdit.PrintText crnPrT = CurrentElement as RichEdit.PrintText;
                    // Если в конце текста и нужно искать вправо - то мы на границе текстов.
                    if (newPosInElement == crnPrT.Text.Length &&
                        findLeftBound == false)
                        return false;
                    // Весь алгоритм основан на интересе к первой букве (есть она или нет).
                    bool isLetterOrDigit = char.IsLetterOrDigit(crnPrT.Text[ofset]);

                    // Every pass moves one character, so the loop ends at a boundary or at an edge
                    // of the element.
                    while (true)
                    {
                        // Если ищем левую границу...
                        if (findLeftBound)
                        {
                            // Смещаемся влево...
                            newPos -= 1;
                            ofset--;
                            newPosInElement--;

                            // Если сдвинулись за начало текста, то возвращаем результат - true.
                            if (ofset < 0)
                                return true;
                        }
                        else
                        {
                            // Если ищем правую границу... (т.е. сдвигаемся вправо).
                            newPos++;
                            // On reaching the end of the text, the loop breaks and the method
                            // returns false, with newPos already at the element end.
                            ofset++;
                            newPosInElement++;

                            // Если сдвинулись за текст, то выходим из цикла.
                            if (ofset == crnPrT.Text.Length)
                                break;
                        }

                        // На каждой итерации выполняем check на наличие границ.
                        bool isWordBoundary = isLetterOrDigit == true ? char.IsLetterOrDigit(crnPrT.Text[ofset]) == false : char.IsLetterOrDigit(crnPrT.Text[ofset]) == true;

                        // Если нашли границу, то возвращаем и выходим...
                        // В случае если стоим на начале слова, поиск идёт почему-то до -1, в таком случае это последний условие в if.
                        // Это выделит +1 символ влево если left и +1 символ вправо если right.
                        if (isWordBoundary || (findLeftBound && ofset == 0))
                        {
                            // If - сдвигаем вернувшуюся позицию, если нашли границу справа от курсора (первое условие).
                            // detect - граница была на самом курсоре, т.к. мы сдвинулись вперёд до проверочной позиции (ofset).
                            newPos = (findLeftBound && !isWordBoundary) ? newPos - 1 : newPos;
                            // When searching left stops at index 0 without finding a boundary, the
                            // first character still belongs to the word, so the result moves one
                            // more to the left, onto the element start.
                            newPosInElement = (findLeftBound && !isWordBoundary) ? newPosInElement - 1 : newPosInElement;
                            return true;
                        }
                    }
                }
                else
                {
                    // A non-text element such as a block is a single unit, so the caret jumps to
                    // its start or to its end.
                    if (CurrentElement != null && CurrentElement is RichEdit.PrintElement)
                    {
                        // В случае если элемент не printtext.
                        if (findLeftBound)
                        {
                            // The new position is the element's start: the position minus the
                            // offset in the element, as findleftbound returns the start position.
                            newPos = newPos - m_posInElement;
                            newPosInElement = 0;
                        }
                        else
                        {
                            newPos = newPos + ((CurrentElement as RichEdit.PrintElement).Length - m_posInElement);
                            // Searching right sets the offset to 1, which is the end of a
                            // one-character element.
                            newPosInElement = 1;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Создаёт новую копию <see cref="McEmbededBlock" />объекта из буфера обмена, добавляет её в редактор и возвращает.
            /// </summary>
            /// <param name="embdBlock">Исходный объект из буфера обмена.</param>
            /// <returns>Непосредственно блок, вставленнный в текст.</returns>
            public RichEdit.McEmbededBlock MakeNewEmbedFromClipboard(RichEdit.McEmbededBlock embdBlock)
            {
                // The same block is updated and returned; no new copy is made.
                RichEdit.McEmbededBlock retBlock = embdBlock;

                if (embdBlock.EmbedType == McEmbedType.FormulaDocument)
                {
                    uint idRef = McEmbedHelper.GetEmbedReferenceID(embdBlock.Source);
                    // 0 means the block has no reference, so it is returned unchanged.
                    if (idRef == 0)
                    {
                        return retBlock;
                    }

                    // The reference data comes from the clipboard, so a pasted formula from
                    // another entity can be registered on this one.
                    Dictionary<uint, ReferenceInfo> refCollection = ReferenceInfoCollection.GetFromClipboard();

                    ReferenceInfo refInfo;
                    if (refCollection.TryGetValue(idRef, out refInfo) && Parent.EntityObject != null)
                    {
                        // The reference is re-targeted to this editor's property before it is
                        // added, so the new id belongs to this entity.
                        refInfo.TargetPropertyName = TargetPropertyName;
                        uint idNew = 0;
                        if (Parent.EntityObject.DbEntity.AddReference(refInfo, out idNew))
                        {
                            // The block keeps its old id when AddReference fails or the reference
                            // is not found.
                            McEmbedHelper.SetEmbedFieldInfo(retBlock.Source, "mcid", idNew.ToString());
                        }
                    }
                }

                return retBlock;
            }

            /// <summary>
            /// Создаёт новую копию <see cref="McEmbededBlock" />объекта, добавляет её в редактор и возвращает.
            /// </summary>
            /// <param name="embdBlock">Исходный объект.</param>
            /// <returns>Непосредственно блок, вставленнный в текст.</returns>
            public RichEdit.McEmbededBlock MakeNewEmbed(RichEdit.McEmbededBlock embdBlock)
            {
                // The same block is updated and returned; no new copy is made.
                RichEdit.McEmbededBlock retBlock = embdBlock;

                if (embdBlock.EmbedType == McEmbedType.FormulaDocument)
                {
                    uint idRef = McEmbedHelper.GetEmbedReferenceID(embdBlock.Source);
                    if (idRef == 0)
                    {
                        return retBlock;
                    }

                    ReferenceInfo refInfo;
                    // Unlike the clipboard variant, this one reads the reference from the entity's
                    // own references, so a copied block gets a separate reference id.
                    if (Parent.EntityObject != null && Parent.EntityObject.DbEntity.GetReferences().TryGetValue(idRef, out refInfo))
                    {
                        refInfo.TargetPropertyName = TargetPropertyName;
                        uint idNew = 0;
                        if (Parent.EntityObject.DbEntity.AddReference(refInfo, out idNew))
                        {
                            McEmbedHelper.SetEmbedFieldInfo(retBlock.Source, "mcid", idNew.ToString());
                        }
                    }
                }

                return retBlock;
            }

            #region Changes

            /// <summary>
            /// Обработчик изменения текущего параграфа.
            /// </summary>
            public void OnCurrentParagraphChanged(object sender, EventArgs e)
            {
                if (CurrentParagraphChanged != null)
                {
                    CurrentParagraphChanged(this, new EventArgs());
                }
            }

            /// <summary>
            /// Обработчик изменения свойств шрифта текущего примитивного блока
            /// (Стиль, Размер, Наклон)
            /// </summary>
            /// <param name="value">Шрифт.</param>
            void onFontChanged(System.Drawing.Font value)
            {
                if (FontChanged != null)
                {
                    FontChanged(this, new EventArgs<System.Drawing.Font>(value));
                }
            }
            #endregion Changes
            #endregion PublicMethods

            #region Events

            /// <summary>
            /// Событие изменения позиции строки вывода.
            /// </summary>
            public event PropertyChangedHandler<PointF> PointChanged;

            /// <summary>
            /// Событие изменения шрифта.
            /// </summary>
            public event PropertyChangedHandler<System.Drawing.Font> FontChanged;

            /// <summary>
            /// Событие изменения позиции курсора (определяющие).
            /// </summary>
            public event EventHandler PositionChanging;

            /// <summary>
            /// Событие изменения позиции курсоры (имплементирующие).
            /// </summary>
            public event EventHandler PositionChanged;

            /// <summary>
            /// Событие изменения текущего элемента (выделение однои буквы, к примеру)...
            /// </summary>
            public event EventHandler CurrentElementChanged;

            /// <summary>
            /// Событие изменения длины выделения.
            /// </summary>
            public event EventHandler SelectionLengthChanged;

            /// <summary>
            /// Событие изменения текущего параграфа.
            /// </summary>
            public event EventHandler CurrentParagraphChanged;

            #endregion Events
        }
    }
}
