/*
 * Turns keyboard, mouse and clipboard input into caret, selection, formatting and scrolling
 * changes on the rich-text editor. Key presses go through OnKeyDown, and PreProcessMessage first
 * diverts Tab and the arrow keys so the control sees them. Mouse handlers move the caret, extend a
 * drag selection, count clicks into word or paragraph selection, and open one of two context
 * menus. The shared state is the Caret (Position, SelectionStart and a signed SelectionLength)
 * plus the drag and click-count fields. ClipboardPaste reads content through GetClipboardContent
 * and wraps the paste and its reversal as one entry in History.
 */
using Pelvira.WinForms.Controls;
using Renlelia;
using System.Drawing;
using System.Drawing.Drawing2D;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.WinForms;
using Pelvira.DatabaseServices;
using Pelvira.Text;
using Pelvira.Text.RTF;
using Pelvira.Geometry;
using Pelvira.DatabaseServices.StandardObjects;

namespace Pelvira.WinForms.Controls
{
  public partial class RichEdit : UserControl, IDisposable
  {
    /// <summary>
    /// Нажатие клавиши на клавиатуре
    /// </summary>
    /// <param name="e">Аргумент события</param>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e == null)
        return;

      // The base handler raises KeyDown first, so outside subscribers get the key before the
      // editor does.
      base.OnKeyDown(e);

      // Up and Down get Handled reset to false, so the second switch still processes them even if
      // a KeyDown subscriber marked them handled.
      switch (e.KeyCode)
      {
        case Keys.Up:  
        case Keys.Down:
          e.Handled = false;    // пропустить по дереву обработки клавиши (пусть main forum)
          break;
        default:
          break;
      }

      if (e.Handled)
        return;

      switch (e.KeyCode)
      {
        case Keys.A:
          if (e.Control)
            Caret.SelectAllText();
          break;
        case Keys.End:
          {
            // Shift is read from the static ModifierKeys rather than from e, so keys replayed from
            // PreProcessMessage without modifier bits still extend selections.
            bool bShift = (ModifierKeys & Keys.Shift) != 0;

            if (!bShift && Caret.SelectionLength != 0)
            {
              Caret.SelectionLength = 0;
              Invalidate();
            }

            // The anchor is the existing SelectionStart, or the caret if nothing is selected.
            // Example: caret at 4 with no selection, Shift+End moves to 12, giving SelectionStart
            // 4 and SelectionLength 8.
            int iEndPos = Caret.SelectionStart;
            if (Caret.SelectionLength == 0)
              iEndPos = Caret.Position;

            // Ctrl+End jumps to the end of the whole text; plain End only moves within the current
            // element, and only when there is one.
            if ((ModifierKeys & Keys.Control) != 0)
              Caret.Position = Caret.GetEndTextPosition();
            else if (Caret.CurrentElement != null)
              Caret.SetCursorToEnd();

            if (bShift)
            {
              Caret.SelectionStart = iEndPos;
              Caret.SelectionLength = Caret.Position - iEndPos;

              Refresh();
            }
          }
          break;
        case Keys.Home:
          {
            bool bShift = (ModifierKeys & Keys.Shift) != 0;

            if (!bShift && Caret.SelectionLength != 0)
            {
              Caret.SelectionLength = 0;
              Invalidate();
            }

            // Mirrors End: the anchor stays fixed and the length becomes negative when the caret
            // moves before it. Example: caret at 9, Shift+Home to 2, giving start 9 and length -7.
            int iHomePos = Caret.SelectionStart;
            if (Caret.SelectionLength == 0)
              iHomePos = Caret.Position;

            if ((ModifierKeys & Keys.Control) != 0)
              Caret.Position = 0;
            else if (Caret.CurrentElement != null)
              Caret.SetCursorToHome();

            if (bShift)
            {
              Caret.SelectionStart = iHomePos;
              Caret.SelectionLength = Caret.Position - iHomePos;

              Refresh();
            }
          }
          break;
        case Keys.V:
          if (e.Control)
            ClipboardPaste();
          break;
        case Keys.X:
          if (e.Control)
            Cut();
          break;
        case Keys.C:
          if (e.Control)
            Copy();
          break;
        case Keys.Z:
          // Undo and Redo test the live ModifierKeys, while Ctrl+A/V/X/C test e.Control.
          if ((ModifierKeys & Keys.Control) != 0)
            history.Undo();
          break;
        case Keys.Y:
          if ((ModifierKeys & Keys.Control) != 0)
            history.Redo();
          break;
        case Keys.Left:
          {
            bool bShift = (ModifierKeys & Keys.Shift) != 0;

            if (!bShift && Caret.SelectionLength != 0)
            {
              Caret.SelectionLength = 0;
            }

            // Ctrl+Left extends the selection by the signed distance moved. Example: caret 15,
            // previous word start 10, no selection, giving start 15 and length -5.
            if ((ModifierKeys & Keys.Control) != 0)
            {
              int iPrevCaretPos = Caret.Position;

              Caret.SetCursorToPrevWordBeginning();
              if (bShift)
              {
                if (Caret.SelectionLength == 0)
                  Caret.SelectionStart = iPrevCaretPos;

                Caret.SelectionLength += Caret.Position - iPrevCaretPos;
              }
            }
            else
            {
              /////////////////Special for left arrow selection with shift key/////////////////////
              int iPrevCaretPos = Caret.Position;
              bool bProceed = false;
              bool bSelectionFinalize = true;

              // Special case: the caret sits at offset 0 of an element and the element before it
              // is a ParagraphDelimiter with visible text.
              if (Caret.PositionInElement == 0 && Caret.CurrentElementIndex > 0 && Caret.CurrentElementIndex < Document.Elements.Count)
              {
                var par = (Document.Elements[Caret.CurrentElementIndex - 1]) as ParagraphDelimiter;
                if (par != null && par.HasVisibleText())
                  bProceed = true;
              }
              if (bProceed)
              {
                // Without Shift the selection was already cleared above, so in practice this
                // branch runs only while Shift is held.
                if (bShift || Caret.SelectionLength != 0)
                {
                  int aStart = 0;
                  int aEnd = 0;
                  Caret.GetSelectionPositions(out aStart, out aEnd);

                  int newPosition = Caret.Position - 1;
                  int newEndSelPosition = Caret.Position;

                  // If the one-character step [Position-1, Position] lies inside the current
                  // selection and the length is positive, the caret stays where it is
                  // (bSelectionFinalize false). Otherwise a positive length is first grown by one,
                  // and a zero or negative length also keeps the caret still.
                  if (newPosition >= aStart && newEndSelPosition <= aEnd)
                  {
                    if (Caret.SelectionLength > 0)
                      bSelectionFinalize = false;
                  }
                  else
                  {
                    if (Caret.SelectionLength > 0)
                      Caret.SelectionLength++;

                    if (Caret.SelectionLength <= 0)
                      bSelectionFinalize = false;
                  }
                }
              }

              // The caret is clamped at 0, so Left at the very start of the text never produces a
              // negative position.
              if (bSelectionFinalize)
                Caret.Position = Caret.Position > 0 ? Caret.Position - 1 : 0;

              if (bShift)
              {
                if (Caret.SelectionLength == 0)
                  Caret.SelectionStart = iPrevCaretPos;

                // Shift+Left always shrinks the signed length by one, starting from the old caret
                // position when nothing was selected.
                Caret.SelectionLength--;
              }

            }
            Invalidate();
            e.Handled = true;
          }
          break;
        case Keys.Right:
          {
            bool bShift = (ModifierKeys & Keys.Shift) != 0;

            if (!bShift && Caret.SelectionLength != 0)
            {
              Caret.SelectionLength = 0;
            }

            if ((ModifierKeys & Keys.Control) != 0)
            {
              int iPrevCaretPos = Caret.Position;

              // Ctrl+Right moves to the next word start. With Shift the signed length grows by the
              // distance moved. Example: caret 10 to 15 with no selection gives start 10 and
              // length 5.
              Caret.SetCursorToNextWordBeginning();
              if (bShift)
              {
                if (Caret.SelectionLength == 0)
                  Caret.SelectionStart = iPrevCaretPos;

                Caret.SelectionLength += Caret.Position - iPrevCaretPos;
              }
            }
            else
            {
              int iPrevCaretPos = Caret.Position;
              // Plain Right steps one position, and Shift adds exactly one to the length whether
              // or not the caret actually advanced.
              Caret.Position++;
              if (bShift)
              {
                if (Caret.SelectionLength == 0)
                  Caret.SelectionStart = iPrevCaretPos;

                Caret.SelectionLength++;
              }
            }
            Invalidate();
            e.Handled = true;
          }
          break;
        case Keys.Down:
          {
            // Ctrl+Down applies subscript instead of moving, unless a paragraph is selected.
            if ((ModifierKeys & Keys.Control) != 0)
            {
              if (!IsAnyParagraphSelected())
              {
                SetEffect(Effects.Subscript);
                Refresh();
              }
            }
            else
            {
              bool bShift = (ModifierKeys & Keys.Shift) != 0;

              if (!bShift && Caret.SelectionLength != 0)
              {
                Caret.SelectionLength = 0;
                Invalidate();
              }

              int iPrevCaretPos = Caret.Position;

              // The selection grows only when moveDownToPoint reports that the caret moved, by the
              // signed distance between the old and new positions.
              if (moveDownToPoint(Caret.Location, true) && bShift)
              {
                if (Caret.SelectionLength == 0)
                  Caret.SelectionStart = iPrevCaretPos;

                Caret.SelectionLength += Caret.Position - iPrevCaretPos;

                Invalidate();
              }
            }
            e.Handled = true;
          }
          break;
        case Keys.Up:
          {
            // Ctrl+Up is the superscript counterpart of Ctrl+Down.
            if ((ModifierKeys & Keys.Control) != 0)
            {
              if (!IsAnyParagraphSelected())
              {
                SetEffect(Effects.Superscript);
                Refresh();
              }
            }
            else
            {
              bool bShift = (ModifierKeys & Keys.Shift) != 0;

              if (!bShift && Caret.SelectionLength != 0)
              {
                Caret.SelectionLength = 0;
                Invalidate();
              }

              int iPrevCaretPos = Caret.Position;

              if (moveUpToPoint(Caret.Location, true) && bShift)
              {
                if (Caret.SelectionLength == 0)
                  Caret.SelectionStart = iPrevCaretPos;

                Caret.SelectionLength += Caret.Position - iPrevCaretPos;

                Invalidate();
              }
            }
            e.Handled = true;
          }
          break;
        case Keys.U:
          // The modifiers must be exactly Control, so Ctrl+Shift+U does nothing. _bAllowUnderline
          // gates the effect.
          if (ModifierKeys == (Keys.Control) && _bAllowUnderline)
          {
            SetEffect(Effects.Underline);
            Refresh();
          }
          break;
        case Keys.Oemplus:
          // Ctrl+Shift+= gives superscript and Ctrl+= gives subscript, both skipped when a
          // paragraph is selected.
          if ((ModifierKeys & Keys.Control) != 0 && !IsAnyParagraphSelected())
          {
            if ((ModifierKeys & Keys.Shift) != 0)
              SetEffect(Effects.Superscript);
            else
              SetEffect(Effects.Subscript);
            Refresh();
          }
          break;
        case Keys.D5:
          // Ctrl+5 with no other modifier toggles strikeout, gated by _bAllowStrikeline.
          if (ModifierKeys == (Keys.Control) && _bAllowStrikeline)
          {
            SetEffect(Effects.Strikeout);
            Refresh();
          }
          break;
        case Keys.Back:
          {
            // Ctrl+Backspace first extends the selection from the caret back to the previous word
            // start, and then Backspace is called with that selection in place.
            if ((ModifierKeys & Keys.Control) != 0)
            {
              int iPrevCaretPos = Caret.Position;
              Caret.SetCursorToPrevWordBeginning();

              if (Caret.SelectionLength == 0)
                Caret.SelectionStart = iPrevCaretPos;

              Caret.SelectionLength += Caret.Position - iPrevCaretPos;
            }
            Backspace();
          }
          break;
        case Keys.Delete:
          {
            // Ctrl+Delete does the same toward the next word start before Delete is called.
            if ((ModifierKeys & Keys.Control) != 0)
            {
              int iPrevCaretPos = Caret.Position;
              Caret.SetCursorToNextWordBeginning();

              if (Caret.SelectionLength == 0)
                Caret.SelectionStart = iPrevCaretPos;

              Caret.SelectionLength += Caret.Position - iPrevCaretPos;
            }
            Delete();
          }
          break;
        case Keys.PageDown:
          // PageDown is ignored while Ctrl is held. Otherwise it uses the same
          // anchor-and-signed-length pattern as the arrow keys.
          if ((ModifierKeys & Keys.Control) == 0)
          {
            bool bShift = (ModifierKeys & Keys.Shift) != 0;

            if (!bShift && Caret.SelectionLength != 0)
            {
              Caret.SelectionLength = 0;
              Invalidate();
            }

            int iPrevCaretPos = Caret.Position;
            PageDown();
            if (bShift)
            {
              if (Caret.SelectionLength == 0)
                Caret.SelectionStart = iPrevCaretPos;

              Caret.SelectionLength += Caret.Position - iPrevCaretPos;

              Invalidate();
            }
          }
          break;
        case Keys.PageUp:
          // PageUp follows the same pattern as PageDown, in the opposite direction.
          if ((ModifierKeys & Keys.Control) == 0)
          {
            bool bShift = (ModifierKeys & Keys.Shift) != 0;

            if (!bShift && Caret.SelectionLength != 0)
            {
              Caret.SelectionLength = 0;
              Invalidate();
            }

            int iPrevCaretPos = Caret.Position;
            PageUp();
            if (bShift)
            {
              if (Caret.SelectionLength == 0)
                Caret.SelectionStart = iPrevCaretPos;

              Caret.SelectionLength += Caret.Position - iPrevCaretPos;

              Invalidate();
            }
          }
          break;
        case Keys.Space:
          // Ctrl+Shift+Space inserts U+00A0, the no-break space, instead of an ordinary space.
          if ((ModifierKeys & Keys.Control) != 0 && (ModifierKeys & Keys.Shift) != 0)
            InsertTextFromPressedKey("\u00A0");
          break;
        case Keys.Insert:
          // Shift+Insert pastes and Ctrl+Insert copies. Shift wins when both are held.
          if (e.Shift)
            ClipboardPaste();
          else if (e.Control)
            Copy();
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Событие нажатия кнопки мыши
    /// </summary>
    /// <param name="e">Аргумент</param>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (e == null)
        return;

      // A right click moves the caret only when it lands on an McEmbededBlock; the general context
      // menu opens without moving the caret.
      if (e.Button == MouseButtons.Right)
      {
        PrintElement embdBlock = getElemetByPoint(e.Location);

        if (embdBlock != null && embdBlock is McEmbededBlock)
        {
          changeCursorPositionByMouseDown(e);
          CreateAndShowLinkContextMenu(embdBlock as McEmbededBlock);
        }
        else
        {
          CallContextMenu();
        }
      }
      else if (e.Button == MouseButtons.Left)
      {
        // A left press positions the caret through changeCursorPositionByMouseDown.
        changeCursorPositionByMouseDown(e);
      }

      base.OnMouseDown(e);
    }

    /// <summary>
    /// Событие двигания мыши
    /// </summary>
    /// <param name="e">Аргумент</param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      // If the left button is no longer down while a drag selection is still flagged, the drag is
      // ended here.
      if ((e.Button & MouseButtons.Left) == 0 && _bMouseSelectionProcess)
      {
        _bMouseSelectionProcess = false;
      }

      if ((e.Button & MouseButtons.Left) != 0 && _bMouseSelectionProcess)
      {
        bool bTemp = false;

        // bTemp records whether the pointer has left _ptStartSel on either axis, as judged by
        // Util.FNE.
        if (Util.FNE(_ptStartSel.X, e.Location.X) || Util.FNE(_ptStartSel.Y, e.Location.Y))
        {
          bTemp = true;
        }

        bool isInLastSpace = false;
        int iNewPos = pointToTextpos(e.Location, out isInLastSpace);

        // When the point falls in the trailing space, the caret is placed one past the computed
        // position. The selection length is still measured from iNewPos.
        if (isInLastSpace)
          Caret.Position = iNewPos + 1;
        else
          Caret.Position = iNewPos;

        Caret.SelectionLength = iNewPos - Caret.SelectionStart;

        // Only on the first move of a drag, after the pointer has moved, is the trailing-space
        // case widened by one more character. A forward selection moves its start back by one
        // (never below 0), and a backward selection grows by one.
        if (isInLastSpace && bTemp && Caret.SelectionLength != 0 && _bFirstSelMoving)
        {
          if (Caret.SelectionLength > 0 && Caret.SelectionStart > 0)
            Caret.SelectionStart -= 1;

          if (Caret.SelectionLength < 0)
            Caret.SelectionLength -= 1;
        }

        _bFirstSelMoving = false;
        Invalidate();
      }

      // The cursor shape is updated on every move, not just during a drag.
      var element = getElemetByPoint(e.Location);

      setCursorType(element);

      base.OnMouseMove(e);
    }

    /// <summary>
    /// Событие щелчка мыши.
    /// ВНИМАНИЕ!!! для обработки случая, когда в тексте есть линк, а пользователь кликнул в нем
    /// </summary>
    /// <param name="e"></param>
    protected override void OnMouseClick(MouseEventArgs e)
    {
      if (e == null)
        return;

      // The element lookup runs only when ElementClick has subscribers, and the event fires only
      // if an element is under the point.
      if (ElementClick != null)
      {
        PrintElement pe = getElemetByPoint(e.Location);

        if (pe != null)
        {
          ElementClick(this, new EventArgs<PrintElement>(pe));
        }
      }

      base.OnMouseClick(e);
    }

    /// <summary>
    /// Событие отжатия кнопки мыши
    /// </summary>
    /// <param name="e">Аргумент</param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      if ((e.Button & MouseButtons.Left) != 0)
      {
        _bMouseSelectionProcess = false;
        _timer.Stop();
        // Releases of the left button are counted. The 500 ms timer's Tick resets the count, so
        // only releases that follow each other within that interval reach 2 or 3.
        _iClicksCount++;

        // The third release selects the current paragraph (NonNumeratedParsMode.Exclude) and
        // resets the count to 0. The branch below then restarts the timer.
        if (_iClicksCount == 3)
        {
          SelectCurrentParagraph(NonNumeratedParsMode.Exclude);
          Invalidate();
          _iClicksCount = 0;
        }

        // The second release selects the word at the caret and restarts the reset timer.
        if (_iClicksCount == 2)
        {
          _timer.Interval = 500;
          _timer.Start();
          // doubleclick event occurred
          _timer.Tick += (s, t) => 
          { 
            _timer.Stop();
            _iClicksCount = 0;
          };

          Caret.SelectCurrentWord();
          Invalidate();
        }

        if (_iClicksCount < 2)
        {
          _timer.Interval = 500;
          _timer.Start();
          _timer.Tick += (s, t) =>
          {
            _timer.Stop();
            _iClicksCount = 0;
          };
        }
      }
      
      base.OnMouseUp(e);
    }

    protected List<float> getDocLineSpacings()
    {
      var result = new List<float>();

      // Walks the paragraph chain from Document.Elements[0] through NextParagraph, adding one
      // LineSpacing per paragraph. If the first element is not a ParagraphDelimiter, the list
      // comes back empty.
      for (ParagraphDelimiter parDelimiter = Document.Elements[0] as ParagraphDelimiter; parDelimiter != null; parDelimiter = parDelimiter.NextParagraph)
      {
        float spacing = parDelimiter.Properties.LineSpacing;
        result.Add(spacing);
      }

      return result;
    }

    /// <summary>
    ///  Показать контекстное меню на основе простых rtf команд
    /// </summary>
    public void CallContextMenu()
    {
      InitializeContextMenu();

      // The menu is shown only if InitializeContextMenu produced a strip with at least one item.
      if (MainContextMenu != null && MainContextMenu.MainMenuStrip != null && MainContextMenu.MainMenuStrip.Items != null && MainContextMenu.MainMenuStrip.Items.Count > 0)
      {
        this.ContextMenuStrip = MainContextMenu.MainMenuStrip;
        this.ContextMenuStrip.Show(System.Windows.Forms.Cursor.Position);
      }

      //что бы контроль не добавлял свое контекстное меню
      this.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
    }

    /// <summary>
    /// Создание и отображение пользовательского контекстного меню
    /// </summary>
    /// <param name="embdBlock">блок, вокруг которого было вызвано меню по правому клику</param>
    public void CreateAndShowLinkContextMenu(McEmbededBlock embdBlock)
    {
      if (embdBlock == null)
        return;

      // Only embedded blocks of type McdGeom get a menu; for any other EmbedType nothing is shown.
      if (embdBlock.EmbedType == McEmbedType.McdGeom)
      {
        RichEditGeometryObjectContextMenu menuGeomObj = null;

        // The edit-link flag is set when the block's Source has a non-empty "mcclass" field. It is
        // passed to the menu along with the zoom, style-override and alignment states.
        bool bEditedLink = !string.IsNullOrEmpty(McEmbedHelper.GetEmbedFieldInfo(embdBlock.Source, "mcclass"));
        bool bExpanded = embdBlock.Zoomed == ZoomState.Zoomed ? true : false;
        bool bUseOwnStyle = embdBlock.UseOwnStyle == StyleOverriding.StyleOverride ? true : false;
        VerticalAlignment aligment = embdBlock.Alignment;

        menuGeomObj = new RichEditGeometryObjectContextMenu(bEditedLink, bExpanded, bUseOwnStyle, aligment);

        //Редактирование встроенного объекта
        menuGeomObj.EditObjectToolStripMenuItem.Click += (sen, args) => EditEmbedGeometry(embdBlock);
        //размеры по строке или как в оригинале
        menuGeomObj.FitInRowToolStripMenuItem.Click += (sen, args) =>
        {
          // The handler reads the item's Checked state after the click, and that value is passed
          // on as the new setting.
          bool bValue = menuGeomObj.FitInRowToolStripMenuItem.Checked;
          setZoomStateToEmbedObject(embdBlock, bValue);
        };
        //применять свои настройки
        menuGeomObj.UseOriginalStyleMenuItem.Click += (sen, args) =>
        {
          bool bValue = menuGeomObj.UseOriginalStyleMenuItem.Checked;
          setStyleOverridingToEmbedObject(embdBlock, bValue);
        };
        //Извлечь объекты в пространство документа
        menuGeomObj.ExtractObjectToolStripMenuItem.Click += (sen, args) => { extractEmbeddedObject(embdBlock); };
        //Выравнивание вертикальное
        menuGeomObj.AlignBottomToolStripRadioButtonMenuItem.Click += (sen, args) => setVerticalAlignmemtToEmbedObject(embdBlock, VerticalAlignment.Bottom);
        menuGeomObj.AlignCenterToolStripRadioButtonMenuItem.Click += (sen, args) => setVerticalAlignmemtToEmbedObject(embdBlock, VerticalAlignment.Center);
        menuGeomObj.AlignTopToolStripRadioButtonMenuItem.Click += (sen, args) => setVerticalAlignmemtToEmbedObject(embdBlock, VerticalAlignment.Top);
        //Удаление объекта
        menuGeomObj.DeleteObjectToolStripMenuItem.Click += (sen, args) => 
        {
          // The caret is moved to the start of the embedded object first, so that Delete acts on
          // the object itself.
          int iStartObjPos = Caret.GetStartEmbeddedObjectPosition(embdBlock);
          if (Caret.Position != iStartObjPos)
            Caret.Position = iStartObjPos;
          Delete();
        };

        menuGeomObj.MainMenuStrip.Show(System.Windows.Forms.Cursor.Position);
      }
    }

    /// <summary>
    /// Сгенерировать ключ нумератора
    /// </summary>
    /// <returns></returns>
    public int GenerateUniqueNumDescriptorID()
    {
      Random dice = new Random();
      // dice.Next(0xffffff) returns 0 to 0xfffffe, so the ID falls in 1 to 0xffffff and is never
      // 0.
      int result = 1 + dice.Next(0xffffff);

      if (Document.NumerationDescriptors == null || Document.NumerationDescriptors.Count < 1)
        return result;

      // Draws again until the value is not already a key in NumerationDescriptors.
      while (Document.NumerationDescriptors.ContainsKey(result))
        result = 1 + dice.Next(0xffffff);

      return result;
    }

    /// <summary>
    /// Пролистать текст до позиции Caret
    /// </summary>
    public
    void ScrollToCaret()
    {
      if (Document == null || hScrollBar == null || vScrollBar == null)
        return;

      try
      {
        // Layout is refreshed first so that Caret.Location reflects the current text.
        updateLocations(false);
        Size size = this.ClientSize;
        Point ptLocation = new Point((int)Math.Round(Caret.Location.X), (int)Math.Round(Caret.Location.Y));

        int iOffsetX = hScrollBar.Value;

        // Horizontal scrolling keeps a 10 px margin. Example: scroll 100 and caret X 50 give 100 -
        // (100 - 50 + 10) = 40, leaving the caret 10 px from the left edge.
        if (ptLocation.X < iOffsetX)
        {
          iOffsetX -= (iOffsetX - ptLocation.X + 10);
        }
        else
        {
          // The visible right edge excludes the vertical scrollbar. Example: scroll 0, width 500,
          // bar 17 give an edge of 483; a caret at 600 scrolls to 600 - 483 + 10 = 127.
          int iRightEdge = iOffsetX + size.Width - vScrollBar.Width;

          if (ptLocation.X > iRightEdge)
          {
            iOffsetX += (ptLocation.X - iRightEdge + 10);
          }
        }

        if (hScrollBar.Value != iOffsetX)
          hScrollBar.Value = iOffsetX >= 0 ? iOffsetX : 0;

        int iMartinUp = 0;
        if (Font != null)
        {
          float fHeight = Font.GetHeight();
          // The vertical margin is the font height rounded to pixels, plus one more pixel when
          // Util.FEQ does not accept the rounded value within 0.1.
          iMartinUp = (int)Math.Round(fHeight);

          if (!Util.FEQ(fHeight, iMartinUp, 0.1))
            iMartinUp += 1;
        }

        int iOffsetY = vScrollBar.Value;
        // Example: scroll 200, margin 15, caret Y 190. Since 190 < 215, the offset becomes 200 -
        // (200 - 190 + 15) = 175, so the caret sits 15 px below the top.
        if (ptLocation.Y < iOffsetY + iMartinUp)
        {
          iOffsetY -= (iOffsetY - ptLocation.Y + iMartinUp);
        }
        else
        {
          // The bottom edge excludes the horizontal scrollbar height and the margin, and the
          // scroll goes one margin past the caret.
          int iDownEdge = iOffsetY + size.Height - hScrollBar.Height - iMartinUp;

          if (ptLocation.Y > iDownEdge)
          {
            iOffsetY += (ptLocation.Y - iDownEdge + iMartinUp);
          }
        }

        if (vScrollBar.Value != iOffsetY)
          vScrollBar.Value = iOffsetY >= 0 ? iOffsetY : 0;
      }
      catch (Exception ex)
      {
        // Any exception during scrolling is logged and swallowed, leaving the scrollbars partly
        // updated.
        McContext.DebugOutputMessage(ex);
      }
    }

    /// <summary>
    /// Возвращает текст с тегами RTF для выделенного блока текста
    /// </summary>
    public
    string GetSelectedTextRtf()
    {
      string strResult = "";
      if (Caret.SelectionLength == 0)
        return strResult;

      // The signed selection is normalized. Example: start 10 and length -4 give selStart 6 and
      // selEnd 10.
      int selStart = Math.Min(Caret.SelectionStart, Caret.SelectionStart + Caret.SelectionLength);
      int selEnd = Math.Max(Caret.SelectionStart, Caret.SelectionStart + Caret.SelectionLength);

      int selLength = Caret.SelectionLength;
      int selStartBkup = Caret.SelectionStart;
      int iPosBkup = Caret.Position;

      // Splitting at both bounds moves the caret, so the selection and caret are saved first and
      // restored afterward. GetRtf then receives positions that fall on element boundaries.
      Caret.Position = selStart;
      Caret.Split();

      Caret.Position = selEnd;
      Caret.Split();

      Caret.SelectionStart = selStartBkup;
      Caret.SelectionLength = selLength;
      Caret.Position = iPosBkup;

      strResult = Document.GetRtf(selStart, selEnd);
      return strResult;
    }

    /// <summary>
    /// Возвращает чистый текст для выделенного блока текста
    /// /// </summary>
    public
    string GetSelectedText()
    {
      // Plain text is obtained by parsing the RTF from GetSelectedTextRtf, so an empty selection
      // yields the plain text of an empty string.
      return Pelvira.Text.RTF.Node.Parse(GetSelectedTextRtf()).PlainText;
    }

    /// <summary>
    /// Метод, заменяющий ProcessDialogKey чтобы получать IsInputKey dkey для PapreviewKeys.
    /// Переопределяем так как UserControl это запрещает
    /// </summary>
    /// <param name="msg"></param>
    /// <returns></returns>
    public
    override bool PreProcessMessage(ref Message msg)
    {
      if (msg.Msg == Util.Const.Win.WM_KEYDOWN)
      {
        // For WM_KEYDOWN the WParam holds the virtual-key code.
        var key = (Keys)(int)msg.WParam;
        if (key == Keys.Tab)
        {
          // Tab is delivered as a KeyPress carrying the tab character, and WParam is cleared so
          // the base handling no longer sees Tab.
          msg.WParam = IntPtr.Zero;
          OnKeyPress(new KeyPressEventArgs((char)Keys.Tab));
        }
        else if (key == Keys.Up || key == Keys.Down || key == Keys.Left || key == Keys.Right)
        {
          // Arrows go straight to OnKeyDown before WParam is cleared. The KeyEventArgs carries no
          // modifier bits, which is why the arrow handlers read ModifierKeys.
          OnKeyDown(new KeyEventArgs(key));
          msg.WParam = IntPtr.Zero;
        }
      }

      return base.PreProcessMessage(ref msg);
    }

    /// <summary>
    /// Обновление спиоска параграфов, виртуального контента
    /// Спускает сообщение базовому контролу для перерисовки
    /// </summary>
    public override
    void Refresh()
    {
      // While SuspendRefresh is set, layout, caret acceptance and repainting are all skipped.
      if (SuspendRefresh)
        return;

      // Layout is recomputed before the caret re-accepts its position, so the caret is placed
      // against the updated lines.
      updateLocations(true);
      Caret.AcceptPosition(Caret.Position);
      base.Refresh();
    }

    /// <summary>
    /// Перегрузка для вызова диспоузов компонентов
    /// </summary>
    public
    new void Dispose()
    {
      // The new modifier hides the base method, so Caret is disposed only when Dispose is called
      // through a RichEdit reference.
      base.Dispose();
      Caret.Dispose();
    }

    public
    void Paste(string text)
    {
      // The text goes straight to Caret.Paste, without the History wrapping that ClipboardPaste
      // adds.
      Caret.Paste(text);
    }

    public virtual string GetClipboardContent()
    {
      string sContent = "";
      try
      {
        var iData = Clipboard.GetDataObject();

        // Formats are tried in priority order: the editor's own "RichEditFormat", then RTF (only
        // when no HTML is also present, converted by RichEditContentConverter), then Unicode text
        // with tabs removed, then plain text.
        if (iData.GetDataPresent("RichEditFormat"))
        {
          var reformat = Clipboard.GetData("RichEditFormat") as RichEditTextFormat;
          sContent = reformat.Content;
        }
        else if (iData.GetDataPresent(DataFormats.Rtf) && !iData.GetDataPresent(DataFormats.Html))
        {
          sContent = RichEditContentConverter.Convert(iData.GetData(DataFormats.Rtf).ToString());
        }
        else if (iData.GetDataPresent(DataFormats.UnicodeText))
        {
          sContent = iData.GetData(DataFormats.UnicodeText).ToString();
          sContent = sContent.Replace("\t", "");
        }
        else if (iData.GetDataPresent(DataFormats.Text))
        {
          sContent = iData.GetData(DataFormats.Text).ToString();
        }
      }
      catch (Exception ex)
      {
        McContext.DebugOutputMessage(ex);
      }

      // Returns "" when no listed format is present or reading the clipboard throws.
      return sContent;
    }

    /// <summary>
    /// Вставить из буфера
    /// </summary>
    public virtual
    void ClipboardPaste()
    {
      int iPos = Caret.Position;
      int iPastedSelLength = 0;
      int iCurrentSelLength = Caret.SelectionLength;
      int iCurrentSelStart = Caret.SelectionStart;

      // State needed for undo is captured before anything changes: caret, selection, reference
      // objects and the current fraction size.
      var dictRefsToPar = GetRefObjectsFromPoints();

      List<Element> elemsToDel = new List<Element>();
      string clipboardContent = GetClipboardContent();

      //информация об дробном разделителе
      bool bHasFractions = HasSubscript() || HasSuperscript();
      // These tests look for the RTF sub, super, up and dn control words in the clipboard text.
      bool bClipboardHasFractions = clipboardContent.Contains("\\sub") || clipboardContent.Contains("\\super") || clipboardContent.Contains("\\up") || clipboardContent.Contains("\\dn");
      var ftzCurrentFractionSize = Document.FractionSize;

      // добавляем действие в историю
      History.ExecuteAndStore(
      () =>
      {// отмена
        // Undo relies on iPastedSelLength and elemsToDel, which the redo closure below assigns
        // through the captured variables, so redo must run before undo.
        RestoreSelectedText(iPos, iPastedSelLength, iCurrentSelStart, iCurrentSelLength, elemsToDel);

        // The fraction size is restored only under the same three conditions under which redo
        // changed it.
        if (bClipboardHasFractions && !bHasFractions && !FractionSizeWasChanged)
          Document.FractionSize = ftzCurrentFractionSize;

        if (dictRefsToPar != null)
          SetRefObjectsToPoints(dictRefsToPar);

        Refresh();
      },
      () =>
      {// повтор
        // Any selected text is removed first, and iPos may be updated by that removal before the
        // paste happens at it.
        RemoveSelectedText(ref iPos, out elemsToDel);
        if (iPos != Caret.Position)
          Caret.Position = iPos;
        Caret.Paste(clipboardContent);

        //если нужно применить размер дробей
        if (bClipboardHasFractions && !bHasFractions && !FractionSizeWasChanged)
        {
          string sKey = @"\mcfts";
          int iIndex = clipboardContent.IndexOf(sKey);
          if (iIndex > -1 && (iIndex + sKey.Length) < clipboardContent.Length)
          {
            int iFractionSize = -1;
            // Only the single character after "\mcfts" is read. Example: "\mcfts2" gives
            // OneStepLess, "1" gives Basic, and any other digit gives Default. A non-digit leaves
            // the size unchanged, and a missing key or nothing after it gives Default.
            if (int.TryParse(clipboardContent[iIndex + sKey.Length].ToString(), out iFractionSize))
            {
              if (iFractionSize == 1)
              {
                Document.FractionSize = FractionTextSize.Basic;
              }
              else if (iFractionSize == 2)
              {
                Document.FractionSize = FractionTextSize.OneStepLess;
              }
              else
              {
                Document.FractionSize = FractionTextSize.Default;
              }
            }
          }
          else
          {
            Document.FractionSize = FractionTextSize.Default;
          }
        }

        // The pasted length is the distance the caret advanced from iPos, and undo uses it to
        // remove exactly that span.
        iPastedSelLength = Caret.Position - iPos;
        Refresh();
      });

      Refresh();
      return;
    }
  }
}
