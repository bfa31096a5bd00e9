/*
 * Implements embedded-object editing, focus handling, text measuring and the caret for the
 * RichEdit control, including its nested CaretManager. The three edit methods read an embed's RTF
 * fields ("mcclass", "mcstream" or "mcobj") and rebuild an object from them. They let the user
 * edit it, then hand history a restore action and an apply action holding the old and new field
 * values. CaretManager owns the Win32 caret: focus events create and destroy it, Location changes
 * move it, and the selection length shows or hides it. It also tracks the caret's position,
 * current element and selection. It exposes the character flags of the current element and the
 * paragraph formatting of the current paragraph or of every selected paragraph.
 */
using Renlelia;
using Pelvira.DatabaseServices;
using Pelvira.Text;
using Pelvira.Text.RTF;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Pelvira.WinForms.Controls
{
    partial class RichEdit
    {
        #region Embeded 
        // Установить/снять масштабирование для встроенного объекта
        private void setZoomStateToEmbedObject(McEmbededBlock embdBlock, bool bZoomed)
        {
            // Null blocks and embeds other than MECT_MIMAGE are left unchanged, so zoom is applied
            // only to image embeds.
            if (embdBlock == null)
                return;
            if (embdBlock.EmbedType != McEmbedType.MECT_MIMAGE)
                return;

            // The current zoom is captured before the history call so the restore action can put
            // it back; the apply action maps bZoomed to Zoomed or None.
            var zsOld = embdBlock.Zoomed;
            history.ExecuteAndStore(() => { embdBlock.Zoomed = zsOld; }, () => { embdBlock.Zoomed = bZoomed ? ZoomState.Zoomed : ZoomState.None; });
        }

        /// <summary>
        /// Редактирование MMaterial
        /// </summary>
        private void editEmbeddedMaterial(McEmbededBlock embeddedBlock)
        {
            // The element index is taken before any editing so that both history actions can put a
            // freshly built block back into the same slot of Document.Elements.
            int nEmbedIndex = Document.Elements.IndexOf(embeddedBlock);
            Pelvira.Text.RTF.Node nodeEmbeddedBlock = embeddedBlock.Source;

            System.Guid clsidMmaterial = System.Guid.Empty;
            string strGuid = Pelvira.Text.McEmbedHelper.GetEmbedFieldInfo(nodeEmbeddedBlock, "mcclass");
            if (string.IsNullOrEmpty(strGuid))
                return;
            // Backslashes are removed because the class id is stored with RTF-escaped braces, as
            // editEmbeddedObjectDeprecated writes it; stripping them leaves a braced form that the
            // Guid constructor accepts.
            clsidMmaterial = new System.Guid(Util.ObjectToString(strGuid.Replace(@"\", "")));

            // Достаем исходную запись в поле
            string sOldStream = Pelvira.Text.McEmbedHelper.GetEmbedFieldInfo(nodeEmbeddedBlock, "mcstream");
            if (string.IsNullOrEmpty(sOldStream))
                return;

            // The stored stream is turned back into an object of the recorded class; a missing
            // field or a null result ends the edit before the form is hidden.
            var srcEntity = (GeometrySerializator.DeserializeObject(clsidMmaterial, sOldStream));
            if (srcEntity == null)
                return;

            // Only parametric objects flagged as materials are edited here; anything else returns
            // without change.
            var mmatr = srcEntity.Cast<Pelvira.Objects.McParametricObject>(); ;
            if (mmatr == null || !mmatr.IsMaterial)
                return;

            string sNewStream = string.Empty;
            Guid clsidNew = Guid.Empty;
            string sNewName = string.Empty;
            string strOldMaterialValue = string.Empty;

            string strMaterial = string.Empty;
            {
                // The material text comes from the entity's Material property when it has one,
                // otherwise from the object's name; McParseMaterial turns it into the visible
                // value that the restore action shows again.
                var p = srcEntity.DbEntity.ObjectProperties.GetProperty("Material");
                if (p != null)
                    strMaterial = p.GetValue().ToString();
                else
                    strMaterial = mmatr.Name;
            }
            strOldMaterialValue = NativeMethods.McParseMaterial(strMaterial);

            // The form is hidden while the native material dialog runs and is shown again at the
            // end, whatever the dialog returns.
            Helpers.HideForm(this);

            // srcEntity is passed by ref, so the dialog may hand back a different object; that is
            // why it is serialized and cast again below instead of reusing the earlier mmatr.
            hresult res = NativeMethods.McCreateMaterial(ref srcEntity, this.Handle);
            if (res == hresult.S_OK)
            {
                if (GeometrySerializator.SerializeObject( srcEntity , null, out sNewStream, out clsidNew, out sNewName))
                {
                    mmatr = srcEntity.Cast<Pelvira.Objects.McParametricObject>(); 
                    // Если результат - MMaterial, сохраняем изменение в истории
                    if (mmatr != null && mmatr.IsMaterial)
                    {
                        // Both actions rewrite the mcstream field, build a new McEmbededBlock over
                        // the same RTF node, set its visible text, replace the element at
                        // nEmbedIndex and repaint. The first restores the old stream and text, the
                        // second applies the new ones. mmatr is captured by the closure, so the
                        // new visible text is derived from its name each time the apply action
                        // runs.
                        history.ExecuteAndStore(() =>
                        {
                            Pelvira.Text.McEmbedHelper.SetEmbedFieldInfo(nodeEmbeddedBlock, "mcstream", sOldStream);
                            McEmbededBlock block = new McEmbededBlock(Document, nodeEmbeddedBlock);
                            block.UpdateVisibleValue(strOldMaterialValue);
                            Document.Elements[nEmbedIndex] = block;
                            Refresh();
                        }, () => {
                            Pelvira.Text.McEmbedHelper.SetEmbedFieldInfo(nodeEmbeddedBlock, "mcstream", sNewStream);
                            string strNewMaterialValue = NativeMethods.McParseMaterial(mmatr.Name);
                            McEmbededBlock block = new McEmbededBlock(Document, nodeEmbeddedBlock);
                            block.UpdateVisibleValue(strNewMaterialValue);
                            Document.Elements[nEmbedIndex] = block;
                            Refresh();
                        });
                    }
                }
            }

            // Reached on every path after HideForm, including a cancelled dialog or failed
            // serialization, so the form is never left hidden.
            Helpers.ShowForm(this);
        }

        /// <summary>
        /// Редактирование встроенного объекта
        /// </summary>
        private void editEmbeddedObject(McEmbededBlock embeddedBlock)
        {
            // Same lookup as editEmbeddedMaterial: element index, class id with backslashes
            // stripped, and stored stream; any missing field returns without change.
            int nEmbedIndex = Document.Elements.IndexOf(embeddedBlock);
            Pelvira.Text.RTF.Node nodeEmbeddedBlock = embeddedBlock.Source;

            System.Guid clsidObject = System.Guid.Empty;
            string strGuid = Pelvira.Text.McEmbedHelper.GetEmbedFieldInfo(nodeEmbeddedBlock, "mcclass");
            if (string.IsNullOrEmpty(strGuid))
                return;
            clsidObject = new System.Guid(Util.ObjectToString(strGuid.Replace(@"\", "")));

            // Достаем исходную запись в поле
            string sOldStream = Pelvira.Text.McEmbedHelper.GetEmbedFieldInfo(nodeEmbeddedBlock, "mcstream");
            if (string.IsNullOrEmpty(sOldStream))
                return;

            var draftObject = (GeometrySerializator.DeserializeObject(clsidObject, sOldStream));
            if (draftObject == null)
                return;

            // ММатериалы обрабатываются отдельно
            var draftmatr = draftObject.Cast<Pelvira.Objects.McParametricObject>();
            // Materials are handed to editEmbeddedMaterial, which reads the fields again from the
            // block and uses its own native dialog.
            if (draftmatr != null && draftmatr.IsMaterial)
            {
                editEmbeddedMaterial(embeddedBlock);
                return;
            }

            string sNewStream = string.Empty;
            Guid clsidNew = Guid.Empty;
            string sNewName = string.Empty;

            // The draft is registered with the object manager before OnEdit and removed from both
            // document and container after the edit, whether it succeeded or not.
            McObjectManager.Add2Container(draftObject);

            // History is recorded only for an S_OK edit followed by successful serialization;
            // otherwise the field keeps its old stream.
            hresult res = draftObject.OnEdit();
            if (res == hresult.S_OK)
            {
                if (GeometrySerializator.SerializeObject(draftObject, null, out sNewStream, out clsidNew, out sNewName) ) 
                {
                    // Here only the mcstream field is swapped; unlike the material path, the
                    // element in Document.Elements is not rebuilt.
                    history.ExecuteAndStore(
                        () => { 
                            McEmbedHelper.SetEmbedFieldInfo(nodeEmbeddedBlock, "mcstream", sOldStream);
                        },
                        () => { 
                            McEmbedHelper.SetEmbedFieldInfo(nodeEmbeddedBlock, "mcstream", sNewStream);
                        });
                }
            }

            // ShowForm runs whatever the edit returned, before the draft object is released.
            Helpers.ShowForm(this);

            McObjectManager.RemoveFromDocument(draftObject);
            McObjectManager.RemoveFromContainer(draftObject.ID);
        }

        /// <summary>
        /// Edits an embed that refers to a database object through the mcobj field. A clone of the
        /// referenced entity is edited, so the stored object itself is not changed. On success the
        /// embed is switched to the stream form: the new stream and class id are written and mcobj
        /// is removed.
        /// </summary>
        private void editEmbeddedObjectDeprecated(McEmbededBlock embeddedBlock)
        {
            Pelvira.Text.RTF.Node nodeEmbeddedBlock = embeddedBlock.Source;

            // Достаем ID объекта из поля
            string strEmbedObjectId = Pelvira.Text.McEmbedHelper.GetEmbedFieldInfo(nodeEmbeddedBlock, "mcobj");
            if( string.IsNullOrEmpty(strEmbedObjectId) )
                return;
            // The mcobj field holds the id used to look up the database object.
            McObjectId objId = new McObjectId(new System.Guid(Util.ObjectToString(strEmbedObjectId)));

            // Both the fetched object and its clone are disposed by the using blocks when the
            // method leaves, including on the early returns.
            using (var embeddedObject = objId.GetObject())
            {
                if (embeddedObject == null)
                    return;

                using (var clonedObj = embeddedObject.Cast<Pelvira.DatabaseServices.McDbEntity>().Clone() as Pelvira.DatabaseServices.McDbEntity)
                {
                    if (clonedObj == null)
                        return;
                    // The clone is placed in the container for OnEdit to work on, and is removed
                    // by ID after the form is shown again.
                    McObjectManager.Add2Container(clonedObj);

                    Helpers.HideForm(this);

                    hresult res = clonedObj.Entity.OnEdit();
                    if (res == hresult.S_OK)
                    {
                        // Достаем исходную запись в поле
                        string sOldStream = Pelvira.Text.McEmbedHelper.GetEmbedFieldInfo(nodeEmbeddedBlock, "mcstream");
                        string sOldGuid = Pelvira.Text.McEmbedHelper.GetEmbedFieldInfo(nodeEmbeddedBlock, "mcclass");
                        string sOldObjectId = Pelvira.Text.McEmbedHelper.GetEmbedFieldInfo(nodeEmbeddedBlock, "mcobj");

                        string sNewStream = string.Empty;
                        Guid guidNew = Guid.Empty;
                        string sNewName = string.Empty;
                        if (GeometrySerializator.SerializeObject(clonedObj.Entity, null, out sNewStream, out guidNew, out sNewName))
                        {
                            history.ExecuteAndStore(
                                () => {
                                    Pelvira.Text.McEmbedHelper.SetEmbedFieldInfo(nodeEmbeddedBlock, "mcstream", sOldStream);
                                    Guid clsid = Guid.Empty;
                                    // Escape backslashes are stripped before parsing. A missing or
                                    // unparsable old class id removes the class field.
                                    Guid.TryParse((sOldGuid ?? string.Empty).Replace(@"\", ""), out clsid);
                                    if (clsid != Guid.Empty) {
                                        Pelvira.Text.McEmbedHelper.SetEmbedFieldInfo(nodeEmbeddedBlock, "mcclass", sOldGuid);
                                    }
                                    else {
                                        Pelvira.Text.McEmbedHelper.DeleteEmbedFieldInfo(nodeEmbeddedBlock, "mcclass");
                                    }

                                    Guid objectId = Guid.Empty;
                                    // A null or malformed old object id ends the restore action
                                    // here, after the stream and class have already been restored;
                                    // an all-zero id leaves mcobj absent.
                                    try { objectId = new Guid(sOldObjectId); } catch { return; }
                                    if (objectId != Guid.Empty) {
                                        Pelvira.Text.McEmbedHelper.SetEmbedFieldInfo(nodeEmbeddedBlock, "mcobj", sOldObjectId);
                                    }                        
                                },
                                () => {
                                    Pelvira.Text.McEmbedHelper.SetEmbedFieldInfo(nodeEmbeddedBlock, "mcstream", sNewStream);
                                    if (guidNew != Guid.Empty) {
                                        // The new class id is written in braced, upper-case form
                                        // with its braces escaped for RTF, so {0a1b...} becomes
                                        // \{0A1B...\}; the other edit methods strip these
                                        // backslashes before parsing.
                                        string sGuidRepl = guidNew.ToString("B").ToUpper().Replace("{", "\\{").Replace("}", "\\}");
                                        Pelvira.Text.McEmbedHelper.SetEmbedFieldInfo(nodeEmbeddedBlock, "mcclass", sGuidRepl);
                                    }
                                    // Removing mcobj leaves only the mcclass and mcstream fields,
                                    // which are the ones editEmbeddedObject reads.
                                    Pelvira.Text.McEmbedHelper.DeleteEmbedFieldInfo(nodeEmbeddedBlock, "mcobj");                        
                                });
                        }
                    }

                    // HideForm above and this ShowForm bracket the edit on every path after the
                    // clone is registered.
                    Helpers.ShowForm(this);

                    McObjectManager.RemoveFromContainer(clonedObj.ID);
                }
            }
        }

        #endregion

        public event PrintElementClickEventHandler ElementClick;

        /// <summary>
        /// The Win32 caret is a single per-thread resource, so it is created when the control gains
        /// focus and destroyed when it loses it; CreateCaret also checks Focused itself.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Caret.CreateCaret();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            // DestroyCaret does nothing if no caret was created.
            Caret.DestroyCaret();
        }

        /// <summary>
        /// Only a disposing call releases the caret manager and the designer components; the base
        /// call runs in either case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Caret.Dispose();
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the scroll bars dock to the bottom and right edges and share
        /// ScrollBars_ValueChanged; UpdateCaretPosition subtracts their values from the caret
        /// location.
        /// </summary>
        private void InitializeComponent()
        {
            this.hScrollBar = new System.Windows.Forms.HScrollBar();
            this.vScrollBar = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // hScrollBar
            // 
            this.hScrollBar.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.hScrollBar.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.hScrollBar.Location = new System.Drawing.Point(0, 133);
            this.hScrollBar.Name = "hScrollBar1";
            this.hScrollBar.Size = new System.Drawing.Size(133, 17);
            this.hScrollBar.TabIndex = 0;
            this.hScrollBar.ValueChanged += new System.EventHandler(this.ScrollBars_ValueChanged);
            // 
            // vScrollBar
            // 
            this.vScrollBar.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.vScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.vScrollBar.Location = new System.Drawing.Point(133, 0);
            this.vScrollBar.Name = "vScrollBar1";
            this.vScrollBar.Size = new System.Drawing.Size(17, 150);
            this.vScrollBar.TabIndex = 1;
            this.vScrollBar.ValueChanged += new System.EventHandler(this.ScrollBars_ValueChanged);
            // 
            // RichEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.hScrollBar);
            this.Controls.Add(this.vScrollBar);
            this.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.Name = "RichEdit";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Forwards a print-element click to ClickOnLink with the same arguments.
        /// </summary>
        private void PrintElement_Click(object sender, EventArgs<PrintElement> args)
        {
            ClickOnLink(args);
        }

        /// <summary>
        /// Re-raises the caret's font change as the control's own FontChanged, passing the caret's
        /// event arguments on.
        /// </summary>
        private void Caret_FontChanged(object sender, EventArgs<Font> args)
        {
            OnFontChanged(args);
        }

        /// <summary>
        /// Measures the string with the given font (the caret font if none is given)
        /// </summary>
        private SizeF MeasureString(string str, Font font)
        {
            // A null font falls back to the caret's font: the current text element's font, or the
            // default font.
            font = font ?? Caret.Font;
            try
            {
                // An empty string has zero width but still the font's line height, so an empty
                // line keeps its height; a null str throws here and is logged and rethrown below.
                if (str.Length == 0)
                    return new SizeF(0f, font.Height);

                System.Windows.Forms.Control tempControl = null;
                // If this control is already disposed, a temporary Control supplies the Graphics
                // and is disposed after measuring.
                if (IsDisposed)
                    tempControl = new System.Windows.Forms.Control();

                System.Drawing.Graphics graphics = tempControl != null ? tempControl.CreateGraphics() : CreateGraphics();
                graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                graphics.CompositingQuality = CompositingQuality.Default;
                graphics.SmoothingMode = SmoothingMode.AntiAlias;

                // int.MaxValue on both axes gives the measurement an unbounded area; MeasureText
                // writes the measured size back through ref.
                System.Drawing.Size textSize = new System.Drawing.Size(int.MaxValue, int.MaxValue);
                Win32Text.MeasureText(graphics, font, str, ref textSize);
                graphics.Dispose();
                if (tempControl != null)
                    tempControl.Dispose();

                // The height is never below the font height: a measured height of 9 with a
                // 13-pixel font gives 13.
                return new SizeF(textSize.Width, Math.Max(textSize.Height, font.Height));
            }
            catch (Exception ex)
            {
                // Failures are written to the console and rethrown unchanged to the caller.
                Console.WriteLine(ex);
                throw;
            }
        }

        public sealed partial class CaretManager : IDisposable
        {
            /// <summary>
            /// True only while a Win32 caret exists; UpdateCaretPosition and DestroyCaret do
            /// nothing while it is false.
            /// </summary>
            private bool _bCaretCreated;

            /// <summary>
            /// Monochrome bitmap for the slanted caret; it is deleted and rebuilt on each
            /// CreateCaret call when the width is positive.
            /// </summary>
            private IntPtr _hbmItalicCaret = default;
            /// <summary>
            /// A positive width selects the slanted bitmap caret; zero selects a plain caret one
            /// pixel wide and _nCaretHeight tall.
            /// </summary>
            private int _nCaretWidth = 0;        
            private int _nCaretHeight = 0;

            #region Caret Properties
            /// <summary>
            /// Starts true so that the first created caret is shown.
            /// </summary>
            private bool m_bShowCaret = true;
            private int m_position = 0;
            
            private PointF m_point;
            private int m_posInElement = 0;
            private int m_idxCurrentElement = 0;

            public ParagraphDelimiter CurrentParagraph { get; private set; }

            public RichEdit Parent { get; private set; }
            
            /// <summary>
            /// Signed: a negative length means the selection runs backwards from SelectionStart, as
            /// GetSelectionPositions resolves.
            /// </summary>
            private int m_selectionLength = 0;
            private int m_selectionStart = 0;

            private System.Collections.Generic.Stack<state> m_states;
            private Pelvira.Text.HorizontalAlignment m_horizontalAlignnment;
            internal bool m_programSelection;
            #endregion

            #region Caret Methods
            /// <summary>
            /// The parent supplies the window handle, focus state, scroll offsets and document that
            /// every caret operation reads.
            /// </summary>
            public CaretManager(RichEdit parent)
            {
                Parent = parent;
            }

            public void CreateCaret()
            {
                // Creation is skipped unless the control has focus; OnGotFocus calls this again
                // when focus arrives.
                if (!Parent.Focused)
                    return;

                int nResult = 0;
                if (_nCaretWidth > 0)
                {
                    Win32.DeleteObject(_hbmItalicCaret);
                    _hbmItalicCaret = IntPtr.Zero;

                    // Each bitmap row is padded to a whole 16-bit word: (width + 15) >> 4 words,
                    // << 1 converts to bytes. For width 3 and height 16 that is 2 bytes per row
                    // and 32 bytes in total.
                    int nBitmapSize = (_nCaretWidth + 15 >> 4 << 1) * _nCaretHeight;
                    byte[] baBitmap = new byte[nBitmapSize];

                    int nBytesOnLine = nBitmapSize / _nCaretHeight;
                    int xFrom = 0;
                    int xTo = _nCaretWidth - 1;
                    int yUpper = _nCaretHeight - 1;
                    int yLower = 0;
                    // Integer slope from the bottom-left to the top-right corner; for width 3 and
                    // height 16 it is (0 - 15) / 2 = -7, truncated toward zero.
                    int coefficient = (yLower - yUpper) / (xTo - xFrom);

                    // points[x] is the starting row of column x, and points[width] is one row past
                    // the bottom so the last column's run reaches row 0; the example gives 15, 8,
                    // 1, -1.
                    int[] points = new int[_nCaretWidth + 1];
                    points[_nCaretWidth] = yLower < yUpper ? yLower - 1 : yLower + 1;
                    for (int xCurrent = xFrom; xCurrent <= xTo; ++xCurrent)
                        points[xCurrent] = coefficient * (xCurrent - xFrom) + yUpper;

                    for (int i = 0; i < _nCaretWidth; ++i)
                    {
                        int yBeg = points[i];
                        int yEnd = points[i + 1];
                        int iSign = Math.Sign(yEnd - yBeg);

                        // Sets rows from points[i] up to, but not including, points[i + 1]. In the
                        // example column 0 gets rows 15 to 9, column 1 rows 8 to 2 and column 2
                        // rows 1 to 0, which draws a slanted stroke.
                        for (int y = yBeg; y != yEnd; y += iSign)
                        {
                            int cur = y * nBytesOnLine + i / 8;
                            // Pixels are packed most significant bit first, so column 0 is bit 7
                            // of the row's first byte and column 8 is bit 7 of the next byte.
                            baBitmap[cur] |= (byte)(1 << (7 - i % 8));
                        }
                    }
                    // A one-plane, one-bit-per-pixel bitmap; when a bitmap is passed, Win32
                    // CreateCaret takes the caret size from it and ignores the width and height
                    // arguments.
                    _hbmItalicCaret = Win32.CreateBitmap(_nCaretWidth, _nCaretHeight, 1, 1, baBitmap);
                    
                    nResult = Win32.CreateCaret(Parent.Handle, _hbmItalicCaret, 0, 0);
                }
                else
                {
                    // A null bitmap asks Windows for a solid caret, one pixel wide and
                    // _nCaretHeight tall.
                    nResult = Win32.CreateCaret(Parent.Handle, IntPtr.Zero, 1, _nCaretHeight);
                }

                // A zero return means creation failed, and the caret is then treated as absent
                // until the next CreateCaret.
                _bCaretCreated = nResult != 0;
                if (_bCaretCreated)
                {
                    // The new caret is moved to Location before it is shown; it stays hidden while
                    // ShowCaret is false, as during a selection.
                    UpdateCaretPosition();
                    if (ShowCaret)
                        Win32.ShowCaret(Parent.Handle);
                }
            }

            public void DestroyCaret()
            {
                if (_bCaretCreated)
                {
                    // Win32 DestroyCaret takes no window handle; it destroys the caret owned by
                    // the current thread.
                    Win32.DestroyCaret();
                    _bCaretCreated = false;
                }
            }

            public void UpdateCaretPosition()
            {
                if (_bCaretCreated)
                {
                    // Location is in document coordinates with Y at the caret's bottom. Scroll
                    // offsets are subtracted, the caret height is taken off Y, and both results
                    // are clamped at 0. For Location (120.6, 300), scroll values 20 and 100 and
                    // height 16, the caret goes to (101, 184).
                    int newX = Math.Max(0, (int)Math.Round(Location.X) - Parent.hScrollBar.Value);
                    int newY = Math.Max(0, (int)Math.Round(Location.Y) - Parent.vScrollBar.Value - _nCaretHeight);
                    Win32.SetCaretPos(newX, newY);
                }
            }

            /// <summary>
            /// Gets selection bounds ordered from the lower position to the higher one
            /// </summary>
            public void GetSelectionPositions(out int selStart, out int selEnd)
            {
                // For start 10 and length 4 this gives 10 and 14; for length -4 it gives 6 and 10;
                // for length 0 both are 10.
                if (SelectionLength > 0)
                {
                    selStart = SelectionStart;
                    selEnd = selStart + SelectionLength;
                }
                else
                {
                    selStart = SelectionStart + SelectionLength;
                    selEnd = SelectionStart;
                }
            }

            #endregion

            #region Element Position

            /// <summary>
            /// Gets and sets element position inside current rich edit
            /// </summary>
            public int Position
            {
                get { return m_position; }
                set
                {
                    // The old paragraph is kept so the code below can decide whether the
                    // paragraph-changed notification is needed.
                    var oldCurrentParagraph = CurrentParagraph;
                    var oldPosition = m_position;
                    try
                    {
                        // A negative position beeps and leaves the setter without raising any
                        // event; an unchanged value returns silently, also without events.
                        if (value < 0)
                        {
                            System.Media.SystemSounds.Beep.Play();
                            return;
                        }

                        if (value == m_position)
                        {
                            return;
                        }
                            
                        // PositionChanging is raised before AcceptPosition is called, so its
                        // handlers run while the old position is still in place.
                        if (PositionChanging != null)
                            PositionChanging(this, new EventArgs());

                        AcceptPosition(value);
                    }
                    catch
                    {
                        // Exceptions from the move are swallowed with a beep; the code after the
                        // catch still runs and raises PositionChanged.
                        System.Media.SystemSounds.Beep.Play();
                    }

                    if (oldCurrentParagraph != CurrentParagraph)
                    {

                        // leftMouse is true when the left button is not pressed. The paragraph
                        // notification and refresh are therefore skipped only when the button is
                        // up, a selection exists and Shift is not held.
                        bool leftMouse = (System.Windows.Forms.Control.MouseButtons & MouseButtons.Left) == 0;
                        bool leftShift = (System.Windows.Forms.Control.ModifierKeys & Keys.Shift) != 0;

                        if (!leftMouse || this.SelectionLength == 0 || leftShift)
                        {
                            OnCurrentParagraphChanged(this, EventArgs.Empty);
                            Parent.Refresh();
                        }
                    }
                    if (PositionChanged != null)
                        PositionChanged(this, new EventArgs());
                }
            }

            #endregion

            #region Element Position in Element

            /// <summary>
            /// Gets position in current element
            /// </summary>
            public int PositionInElement => m_posInElement;

            #endregion

            #region Visible Position

            /// <summary>
            /// Get position in document. This position is equal to the number of text symbols,
            /// in the elements above the current element
            /// </summary>
            public int VisiblePosition
            {
                get
                {
                    int itemIndex = 0;
                    // Returns 0 when there is no valid current element.
                    if (CurrentElementIndex < 0 || CurrentElement == null)
                        return itemIndex;

                    int i = 0;
                    // Adds up the visible symbols of the PrintElement items before the current
                    // one, then the offset inside the current element. For elements of 5 symbols,
                    // a non-print element and 3 symbols, with current index 2 and offset 1, the
                    // result is 6.
                    for (i = 0; i < CurrentElementIndex && i < Parent.Document.Elements.Count; ++i)
                        if(Parent.Document.Elements[i] is PrintElement)
                                itemIndex += (Parent.Document.Elements[i] as PrintElement).VisibleSymbolsCount;

                    if (i == CurrentElementIndex && CurrentElement != null)
                        itemIndex += m_posInElement;

                    return itemIndex;
                }
            }

            #endregion

            #region Current Element Index

            /// <summary>
            /// Gets index of current element. Only the caret itself can change it
            /// </summary>
            public int CurrentElementIndex
            {
                get { return m_idxCurrentElement; }
                private set
                {
                    // Out-of-range values are ignored without error, and CurrentElementChanged
                    // fires only on an actual change.
                    if (m_idxCurrentElement != value)
                    {
                        if (value < 0)
                            return;
                        
                        if (value >= Parent.Document.Elements.Count)
                            return;
                        
                        m_idxCurrentElement = value;
                        if (CurrentElementChanged != null)
                            CurrentElementChanged(this, new EventArgs());
                    }
                }
            }

            #endregion

            #region Current Element

            /// <summary>
            /// Gets current element
            /// </summary>
            public Element CurrentElement
            {
                get {
                    // Returns null for an index outside the document's element list.
                    if (CurrentElementIndex >= 0 && CurrentElementIndex < Parent.Document.Elements.Count)
                        return Parent.Document.Elements[CurrentElementIndex];
                    return null;
                }
            }

            #endregion

            #region Blink Time

            /// <summary>
            /// Gets or sets blink time of caret in milliseconds
            /// </summary>
            public int BlinkTime { get; set; }

            #endregion

            #region Point

            /// <summary>
            /// Gets or sets current caret location point
            /// </summary>
            public PointF Location
            {
                get { return m_point; }
                private set
                {
                    // PointChanged and the Win32 caret move happen only when the point actually
                    // changes; handlers see the new value before the caret is moved.
                    if (m_point != value)
                    {
                        m_point = value;
                        if (this.PointChanged != null)
                            PointChanged(this, new EventArgs<PointF>(value));

                        UpdateCaretPosition();
                    }
                }
            }

            #endregion

            #region Font

            /// <summary>
            /// Gets and sets current font in current element
            /// </summary>
            public Font Font
            {
                get
                {
                    // Only PrintText elements carry a font here; any other element, or none,
                    // yields a cached default font of size 10.
                    if (CurrentElementIndex >= 0)
                    {
                        if(CurrentElementIndex >= 0 && CurrentElementIndex < Parent.Document.Elements.Count)
                            if(Parent.Document.Elements[CurrentElementIndex] is PrintText)
                                return (Parent.Document.Elements[CurrentElementIndex] as PrintText).TextProperties.Font;
                    }
                    return Renlelia.GUI.FontCacher.GetFont(new Renlelia.GUI.FontDescriptor("CS Standard") { Size = 10 });
                }
                set
                {
                    // A null font is ignored; the font is applied and onFontChanged called only
                    // when the current element is PrintText.
                    if (value == null)
                        return;
                    
                    if (CurrentElementIndex >= 0)
                    { 
                        if (CurrentElementIndex >= 0 && CurrentElementIndex < Parent.Document.Elements.Count)
                            if (Parent.Document.Elements[CurrentElementIndex] is PrintText)
                            {
                                (Parent.Document.Elements[CurrentElementIndex] as PrintText).TextProperties.Font = value; 
                                onFontChanged( value );
                            }
                    }
                }
            }

            #endregion

            #region SelectionLength
            /// <summary>
            /// Gets or sets selection length inside current element
            /// </summary>
            public int SelectionLength
            {
                get { return m_selectionLength; }
                set
                {
                    if (m_selectionLength != value)
                    {
                        // Any non-zero length, forward or backward, hides the caret, and returning
                        // to 0 shows it again.
                        m_selectionLength = value;
                        //Убираем каретку при выделении
                        this.ShowCaret = (m_selectionLength == 0);
                        if(SelectionLengthChanged != null)
                            SelectionLengthChanged(this, new EventArgs());
                    }
                }
            }

            #endregion

            #region SelectionStart
            /// <summary>
            /// Gets and sets selection start position
            /// </summary>
            public int SelectionStart
            {
                get { return m_selectionStart; }
                set { m_selectionStart = value; }
            }

            #endregion

            #region ProgramSelection
            /// <summary>
            /// Gets or sets flag of programm switch of caret on text
            /// </summary>
            public bool ProgramSelection
            {
                get { return m_programSelection; }
                set { m_programSelection = value; }
            }

            #endregion

            #region HorizontalAlignment

            /// <summary>
            /// Gets and sets horizontal alignment in current paragraph
            /// </summary>
            public Pelvira.Text.HorizontalAlignment HorizontalAlignment
            {
                get {
                    // The getter refreshes the cached field from the current paragraph on each
                    // read; both accessors need CurrentParagraph to be set.
                    m_horizontalAlignnment = CurrentParagraph.Properties.HorizontalAlignment;
                    return m_horizontalAlignnment; 
                }
                set {
                    CurrentParagraph.Properties.HorizontalAlignment = value;
                    m_horizontalAlignnment = value; 
                }
            }
            #endregion

            #region ShowCaret
            /// <summary>
            /// Gets and sets show caret
            /// </summary>
            public bool ShowCaret
            {
                get { return m_bShowCaret; }
                set
                {
                    // Win32 caret hiding is cumulative, so ShowCaret and HideCaret are called only
                    // when the flag changes, which keeps the calls paired.
                    if (m_bShowCaret != value)
                    {
                        m_bShowCaret = value;
                        if (m_bShowCaret)
                            Win32.ShowCaret(Parent.Handle);
                        else
                            Win32.HideCaret(Parent.Handle);
                    }
                }
            }

            #endregion

            #region TextProperties
            public bool IsSuperscript
            {
                get {
                    // Each flag property tests one bit of the current PrintElement's FontEffects
                    // and is false when the current element is not a PrintElement.
                    return CurrentElement != null && CurrentElement is PrintElement && (((CurrentElement as PrintElement).TextProperties.FontEffects & Effects.Superscript) != 0);
                }
            }
            public bool IsSubscript
            {
                get
                {
                    return CurrentElement != null && CurrentElement is PrintElement && (((CurrentElement as PrintElement).TextProperties.FontEffects & Effects.Subscript) != 0);
                }
            }
            public bool IsStrikeout
            {
                get
                {
                    return CurrentElement != null && CurrentElement is PrintElement && (((CurrentElement as PrintElement).TextProperties.FontEffects & Effects.Strikeout) != 0);
                }
            }
            public bool IsBold
            {
                get
                {
                    return CurrentElement != null && CurrentElement is PrintElement && (((CurrentElement as PrintElement).TextProperties.FontEffects & Effects.Bold) != 0);
                }
            }
            public bool IsItalic
            {
                get
                {
                    return CurrentElement != null && CurrentElement is PrintElement && (((CurrentElement as PrintElement).TextProperties.FontEffects & Effects.Italic) != 0);
                }
            }
            public bool IsUnderline
            {
                get
                {
                    return CurrentElement != null && CurrentElement is PrintElement && (((CurrentElement as PrintElement).TextProperties.FontEffects & Effects.Underline) != 0);
                }
            }
            #endregion

            #region Parametres
            /// <summary>
            /// Gets and sets current line spacing
            /// </summary>
            public float LineSpacing
            {
                get { return CurrentParagraph.Properties.LineSpacing; }
                set
                {
                    // With no selection only the current paragraph changes. With a selection every
                    // selected paragraph changes, but not while the left mouse button is held, as
                    // during a drag selection.
                    if (this.SelectionLength == 0)
                    {
                        if (value != CurrentParagraph.Properties.LineSpacing)
                        {
                            CurrentParagraph.Properties.LineSpacing = value;
                        }
                    }
                    else
                    {
                        if ((System.Windows.Forms.Control.MouseButtons & MouseButtons.Left) != MouseButtons.Left)
                        {
                            foreach (var paragraph in GetSelectedParagraphs())
                                if (value != paragraph.Properties.LineSpacing)
                                {
                                    paragraph.Properties.LineSpacing = value;
                                }
                        }
                    }
                }
            }

            /// <summary>
            /// Gets and sets current line indentation
            /// </summary>
            public float LineIndent
            {
                get { return CurrentParagraph.Properties.LineIndent; }
                set
                {
                    if (this.SelectionLength == 0)
                    {
                        if (value != CurrentParagraph.Properties.LineIndent)
                        {
                            // FirstLineIndent - LineIndent < FirstLineIndent holds when the
                            // current LineIndent is positive, and FirstLineIndent is then moved
                            // opposite to the indent change. For LineIndent 10, FirstLineIndent 15
                            // and a new value of 20, FirstLineIndent becomes 5 and LineIndent 20.
                            if (CurrentParagraph.Properties.FirstLineIndent - CurrentParagraph.Properties.LineIndent < CurrentParagraph.Properties.FirstLineIndent)
                            {
                                CurrentParagraph.Properties.FirstLineIndent -= value - CurrentParagraph.Properties.LineIndent;
                            }
                            CurrentParagraph.Properties.LineIndent = value;
                        }
                    }
                    else
                    {
                        // With a selection, the same adjustment is applied to every selected
                        // paragraph, without the mouse-button check that LineSpacing uses.
                        foreach (var paragraph in GetSelectedParagraphs())
                            if (value != paragraph.Properties.LineIndent)
                            {
                                if (paragraph.Properties.FirstLineIndent - paragraph.Properties.LineIndent < paragraph.Properties.FirstLineIndent)
                                {
                                    paragraph.Properties.FirstLineIndent -= value - paragraph.Properties.LineIndent;
                                }
                                paragraph.Properties.LineIndent = value;
                            }
                    }
                }
            }

            /// <summary>
            /// Gets and sets current first line indentation from (line indentation minus some unit) + line indentation
            /// </summary>
            public float FirstLineIndent
            {
                // The getter returns the stored value, while the setter stores the given value
                // minus LineIndent: with LineIndent 10, a value of 25 is stored as 15.
                get { return CurrentParagraph.Properties.FirstLineIndent; }
                set
                {
                    if (this.SelectionLength == 0)
                    {
                        // The change is skipped only when the given value equals the stored
                        // FirstLineIndent.
                        if (value != CurrentParagraph.Properties.FirstLineIndent && CurrentParagraph.Properties.FirstLineIndent != value)
                        {
                            CurrentParagraph.Properties.FirstLineIndent = value - CurrentParagraph.Properties.LineIndent;
                        }
                    }
                    else
                    {
                        foreach (var paragraph in GetSelectedParagraphs())
                            if (value != paragraph.Properties.FirstLineIndent && paragraph.Properties.FirstLineIndent != value)
                            {
                                paragraph.Properties.FirstLineIndent = value - paragraph.Properties.LineIndent;
                            }
                    }
                }
            }

            /// <summary>
            /// Gets and sets current tabulation stop from (first line indentation minus some unit) + first line indentation
            /// </summary>
            public float? TabIndent
            {
                get { return CurrentParagraph.Properties.TabIndent; }
                set
                {
                    if (this.SelectionLength == 0)
                    {
                        // Only numbered paragraphs keep a tab stop. A differing value is stored
                        // for a numbered paragraph, and a paragraph that is not numbered always
                        // gets null, whatever value was passed.
                        if (value != CurrentParagraph.Properties.TabIndent && CurrentParagraph.IsNumerated())
                            CurrentParagraph.Properties.TabIndent = value;
                        if (!CurrentParagraph.IsNumerated())
                            CurrentParagraph.Properties.TabIndent = null;
                    }
                    else
                    {
                        // The same numbered-paragraph rule is applied to each selected paragraph.
                        foreach (var paragraph in GetSelectedParagraphs())
                        {
                            if (value != paragraph.Properties.TabIndent && paragraph.IsNumerated())
                                paragraph.Properties.TabIndent = value;
                            if (!paragraph.IsNumerated())
                                paragraph.Properties.TabIndent = null;
                        }
                    }
                }
            }
            #endregion
        }
    }
}
