/*
 * Base for tool palette catalog nodes: both constructors ignore their arguments and disposal does
 * nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace HostMgd.Windows.ToolPalette
{
    using Teigha.Runtime;

    public class CatalogItem : DisposableWrapper
    {
        protected CatalogItem(IntPtr unmanagedPointer,
            [MarshalAs(UnmanagedType.U1)]bool autoDelete)
        {
        }

        protected CatalogItem()
        {
        }

        protected override void DeleteUnmanagedObject()
        {
        }

        public int AddChild(HostMgd.Windows.ToolPalette.CatalogItem newItem)
        {
            // Returns -1 for any item, including null, and keeps no reference to it.
            return -1;
        }
    }
}
