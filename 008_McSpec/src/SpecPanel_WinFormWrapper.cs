/*
 * Hosts a WPF specification panel inside a WinForms user control and keeps its view model in step
 * with the document. Document open, close and activation events all call _Synchronize. Change
 * notifications also call it, but only when they touch specification objects or their leaders.
 * _Synchronize refreshes the view model and then resets the WPF control's properties, and it does
 * so only while the window is visible. A hidden panel skips updates, and the first WM_PAINT after
 * it becomes visible again triggers one catch-up sync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DataServices;
using Pelvira.Symbols.Specification;
using Pelvira.Wpf.ViewModels;

using McSpec.Resources;
using McSpec.ViewModels;
namespace McSpec
{
    public class SpecPanel_WinFormWrapper : UserControl, IMgdBaseDialog
    {
        #region Private fields
        private SpecProjectManager_ViewModel m_SpecProjectManager_VM = null;
        /// <summary>
        /// Type IDs whose appending, change or erasure makes ChangesCompleted resynchronize the
        /// panel; changes to objects of any other type are ignored.
        /// </summary>
        private static List<Guid> monitoredObjects = new List<Guid>() 
        {
            McSpecificationObject.TypeID,
            McSpecLeader.TypeID
        };
        #endregion
        #region windows messages
        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);
        private static int WM_PAINT = 0x000F;
        #endregion
        public SpecPanel_WinFormWrapper()
        {
            // InitializeComponent creates elementHost2 with no child, so it must run before the
            // WPF control is attached to it below.
            InitializeComponent();

            m_SpecProjectManager_VM = new SpecProjectManager_ViewModel();
            specWPFControl1 = new SpecPanelControl(m_SpecProjectManager_VM);
            this.elementHost2.Child = specWPFControl1;

            // These handlers are static events that are unsubscribed in Dispose, so the panel
            // stays reachable from them only until it is disposed.
            GlobalEvents.ChangesCompleted += GlobalEvents_ChangesCompleted;
            GlobalEvents.DocumentClosed += GlobalEvents_DocumentClosed;
            GlobalEvents.DocumentOpened += GlobalEvents_DocumentOpened;
            GlobalEvents.ActivateDocument += GlobalEvents_ActivateDocument;
        }
        /// <summary>
        /// Gets the SpecPanel's view model.
        /// </summary>
        public SpecProjectManager_ViewModel SpecPMVM
        {
            get { return m_SpecProjectManager_VM; }
        }

        void GlobalEvents_ActivateDocument(object sender, DocumentEventArgs e)
        {
            _Synchronize();
        }

        void GlobalEvents_DocumentOpened(object sender, DocumentEventArgs e)
        {
            _Synchronize();
        }

        void GlobalEvents_DocumentClosed(object sender, StringEventArgs e)
        {
            _Synchronize();
        }

        void GlobalEvents_ChangesCompleted(object sender, ChangesEventsArgs e)
        {
            // Ids from the appended, changed and erased lists are merged into one set, so an
            // object reported in more than one list is tested only once.
            HashSet<McObjectId> idHashSet = new HashSet<McObjectId>();

            _AddChangedObjectsID(ref idHashSet, e.getAppended());
            _AddChangedObjectsID(ref idHashSet, e.getChanged());
            _AddChangedObjectsID(ref idHashSet, e.getErased());

            bool bNeedSync = false; 
            // One id matching any monitored type is enough to set the flag, and the panel then
            // syncs once however many ids match.
            foreach (McObjectId id in idHashSet)
            {
                foreach (Guid guid in monitoredObjects) 
                {
                    if (id.IdentifiesObjectOfTypeID(guid)) 
                    {
                        bNeedSync = true;
                        break;
                    }
                }
            }

            if (bNeedSync)
            {
                _Synchronize();
            }
        }

        /// <summary>
        /// Adds the non-null ids from appendList to idHashSet; a null set or a null list leaves the
        /// set unchanged.
        /// </summary>
        private void _AddChangedObjectsID(ref HashSet<McObjectId> idHashSet, IEnumerable<McObjectId> appendList)
        {
            if (idHashSet == null) { return; }
            if (appendList == null) { return; }

            foreach (McObjectId id in appendList)
            {
                if (id.IsNull) { continue; }
                if (!idHashSet.Contains(id)) { idHashSet.Add(id); }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Force host element to redraw when resized.
            if (null != this.elementHost2)
            {
                this.elementHost2.Invalidate(true);
            }
        }

        public IntPtr GetHandle()
        {
            return this.Handle;
        }

        /// <summary>
        /// The cached visibility is read before VerifyVisibile refreshes it, so only a
        /// hidden-to-visible transition synchronizes, and later paints while visible do not. The
        /// sync runs before base.WndProc handles the paint.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (WM_PAINT == m.Msg)
            {
                bool bVisible = m_bIsVisible;
                VerifyVisibile();
                if (!bVisible && m_bIsVisible) { _Synchronize(); }
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Last visibility seen by VerifyVisibile; it starts false, so the first paint of a visible
        /// window counts as a transition and synchronizes.
        /// </summary>
        private bool m_bIsVisible = false;
        private bool VerifyVisibile()
        {
            // IsWindowVisible also takes parent windows into account, so a panel inside a hidden
            // container counts as hidden.
            bool bCurIsVisible = IsWindowVisible(this.Handle);
            if (m_bIsVisible != bCurIsVisible)
            {
                m_bIsVisible = bCurIsVisible;
            }
            return m_bIsVisible;
        }

        private bool VerifyNeedUpdateNow()
        {
            return this.VerifyVisibile();
        }

        /// <summary>
        /// Event 4 synchronizes and reports the event as handled; every other event number returns
        /// false and does nothing.
        /// </summary>
        public bool OnEvent(int Event, object param1, object param2)
        {
            // Synchronize
            if (4 == Event)
            {
                this._Synchronize();
                return true;
            }
            return false;
        }

        public void ResetProperties()
        {
            if (null != this.specWPFControl1)
            {
                specWPFControl1.ResetProperties();
            }
        }

        /// <summary>
        /// Updates skipped here while hidden are not queued; the WM_PAINT handler runs this again
        /// when the panel next becomes visible. ResetProperties comes after Synchronize so the WPF
        /// control reflects the refreshed view model.
        /// </summary>
        private void _Synchronize()
        {
            if (!this.VerifyNeedUpdateNow())
            {
                return;
            }

            m_SpecProjectManager_VM.Synchronize();

            this.ResetProperties();
        }

        #region WinForm Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private ElementHost elementHost2;
        private SpecPanelControl specWPFControl1;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                GlobalEvents.ChangesCompleted -= GlobalEvents_ChangesCompleted;
                GlobalEvents.DocumentClosed -= GlobalEvents_DocumentClosed;
                GlobalEvents.DocumentOpened -= GlobalEvents_DocumentOpened;
                GlobalEvents.ActivateDocument -= GlobalEvents_ActivateDocument;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.elementHost2 = new ElementHost();

            this.SuspendLayout();

            // elementHost2
            //
            this.elementHost2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elementHost2.Location = new System.Drawing.Point(8, 8);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(235, 475);
            this.elementHost2.TabIndex = 0;
            this.elementHost2.Text = "elementHost2";
            this.elementHost2.Child = null;

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.elementHost2);
            this.Name = "SpecPanel";
            this.Size = new System.Drawing.Size(246, 486);

            this.ResumeLayout(false);
        }

        #endregion

        #endregion
    }
}
