/*
 * Registers the Xbind command, whose handler opens the XbindUI window as a modal dialog.
 */
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;
using HostMgd.EditorInput;
using static HostMgd.ApplicationServices.Application;


namespace lanrovo
{
    public class XbindCmd
    {
        /// <summary>
        /// 构造
        /// </summary>
        public XbindCmd()
        {
        }

        #region 绑定外部参照
        /// <summary>
        /// 执行命令
        /// </summary>
        [CommandMethod("Xbind")]
        [HostMgd.Native.Licensing.ProtectedMethod("QUZHcjAxI1U=")]
        public void b()
        {
            // Shown modally, so the command handler returns only after the user closes the XbindUI
            // dialog.
            HostMgd.ApplicationServices.Application.ShowModalDialog(new XbindUI());
        }
        #endregion
    }
}
