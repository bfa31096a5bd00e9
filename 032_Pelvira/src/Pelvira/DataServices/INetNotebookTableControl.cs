/*
 * Disposable notebook table control that is created, given a callback, sized, shown and filled
 * with string content.
 */
using Pelvira.Geometry;
using System;
using System.Windows.Forms;

namespace Pelvira.DataServices
{
    public interface INetNotebookTableControl : IDisposable
    {
        IntPtr GetHandle();
        void CreateControl();
        void InitCallBack(McNetNotebookTableService pCallBack);
        DialogResult ResizeControl(int x, int y, int width, int height);
        DialogResult Show(IWin32Window owner);
        DialogResult SetContent(string sContent);
    }
}
