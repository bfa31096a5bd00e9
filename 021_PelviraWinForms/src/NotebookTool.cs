/*
 * Implements INetNotebook around at most one NotebookForm, which is created on demand and rebuilt
 * once the previous one is disposed. Record selection and form closing are passed to the callback
 * service set by InitCallBack. Content is cached on closing so GetRecordText still answers after
 * the form is gone. The content is built from the form according to the return-type flags, which
 * default to note text plus tables.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Pelvira;
using Pelvira.DataServices;

namespace Pelvira.WinForms
{
    public class NotebookTool : INetNotebook, IDisposable
    {
        NotebookForm _notebookForm;
        string _recordToPass = string.Empty;
        McNetNotebookService _callbackService;
        NotebookReturnType _returnType;
        bool _disposed;

        public NotebookTool()
        {
            _returnType = NotebookReturnType.NoteText | NotebookReturnType.NoteTables;
        }

        private void ClearNotebookForm()
        {
            if (_notebookForm != null)
            {
                // Handlers are removed before disposal so the disposed form no longer calls into
                // this object.
                _notebookForm.RecordSelected -= NotebookForm_RecordSelected;
                _notebookForm.FormClosed -= NotebookForm_FormClosed;
                _notebookForm.FormClosing -= NotebookForm_FormClosing;
                _notebookForm.Dispose();
                _notebookForm = null;
            }
        }

        private void EnsureNotebookForm()
        {
            if (_notebookForm != null && !_notebookForm.IsDisposed)
                return;

            // Reached with either no form or a disposed one; a disposed form is released before a
            // new one is created and wired.
            ClearNotebookForm();
            _notebookForm = new NotebookForm();
            _notebookForm.FormClosing += NotebookForm_FormClosing;
            _notebookForm.FormClosed += NotebookForm_FormClosed;
            _notebookForm.RecordSelected += NotebookForm_RecordSelected;
        }

        private void NotebookForm_RecordSelected(object sender, EventArgs e)
        {
            _recordToPass = _notebookForm.GetNotebookContent(_returnType);
            if (_callbackService != null)
            {
                _callbackService.OnSelectRecord(_recordToPass);
            }
            // Focus returns to the notebook after the callback runs.
            _notebookForm.Focus();
        }

        private void NotebookForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Skips caching when an earlier FormClosing handler has already cancelled the close.
            if (e.Cancel) 
                return;
            
            var content = _notebookForm.GetNotebookContent(_returnType);
            // A modal form is disposed right after ShowDialog returns, and a modeless form on Close.
            // Its content must therefore be kept here for GetRecordText.
            _recordToPass = content;
            
        }

        private void NotebookForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_callbackService != null)
            {
                _callbackService.OnCloseBook();
            }
        }

        public virtual void CloseBook()
        {
            if (_notebookForm != null)
            {
                if (_notebookForm.Modal)
                {
                    // A modal form is closed by setting DialogResult, which ends ShowDialog; a
                    // modeless one is closed with Close. With no form, nothing happens.
                    _notebookForm.DialogResult = DialogResult.Cancel;
                }
                else
                {
                    _notebookForm.Close();
                }
            }
        }

        public virtual IntPtr GetHandle()
        {
            // Creates the form if needed; reading Handle creates its window, after which ShowModal
            // returns None.
            EnsureNotebookForm();
            return _notebookForm.Handle;
        }

        public virtual void GetNotebookTables(out List<NotebookTableInfo> listTables)
        {
            EnsureNotebookForm();
            listTables = _notebookForm.GetNotebookTables();
        }

        public virtual string GetRecordText()
        {
            // A live form gives its current content; otherwise this returns the last content
            // cached at selection or closing, which starts empty.
            return _notebookForm != null && !_notebookForm.IsDisposed ? _notebookForm.GetNotebookContent(_returnType) : _recordToPass;
        }

        public virtual void InitCallBack(McNetNotebookService pCallBack)
        {
            _callbackService = pCallBack;
        }

        public virtual void SetEnableArrows(bool EnableArrows)
        {
            
        }

        public virtual void SetReturnType(NotebookReturnType retType)
        {
            _returnType = retType;
        }

        public virtual void Show(IWin32Window owner)
        {
            EnsureNotebookForm();
            if (!_notebookForm.Visible)
            {
                _notebookForm.Show(owner);
            }
        }

        public virtual DialogResult ShowModal(IWin32Window owner)
        {
            EnsureNotebookForm();
            // If the window already exists, for example after Show or GetHandle, the dialog is not
            // shown and None is returned.
            if (_notebookForm.IsHandleCreated)
                return DialogResult.None;

            var result = _notebookForm.ShowDialog(owner);
            // The dialog is disposed and forgotten once it closes, so the next call builds a fresh
            // form.
            ClearNotebookForm();
            return result;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_disposed) 
                return;

            if (disposing)
            {
                ClearNotebookForm();
            }

            _disposed = true;
        }

        ~NotebookTool()
        {
            // Passing false leaves the form untouched from the finalizer; only an explicit Dispose
            // releases it.
            Dispose(false);
        }

    }

}
