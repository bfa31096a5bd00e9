/*
 * Contract for a disposable notebook window: a service callback and return-type flags are set, the
 * window is shown modeless or modal, and record text and table info are read back.
 */
using Pelvira.Geometry;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Pelvira.DataServices
{
    public interface INetNotebook : IDisposable
    {
        void InitCallBack(McNetNotebookService pCallBack);
        void SetReturnType(NotebookReturnType retType);
        void SetEnableArrows(bool EnableArrows);
        string GetRecordText();
        IntPtr GetHandle();
        void Show(IWin32Window owner);
        DialogResult ShowModal(IWin32Window owner);
        void GetNotebookTables(out List<NotebookTableInfo> tables);
        void CloseBook();
    }
}
