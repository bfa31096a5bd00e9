/*
 * Palette tool node built on CatalogItem, whose flyout, shape and execute members do no logging
 * and keep no state.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace HostMgd.Windows.ToolPalette
{
    using Teigha.Runtime;

    public class Tool: CatalogItem
    {
        /// <summary>
        /// Returns null for every instance.
        /// </summary>
        public Object CreateAcadTool()
        {
            return null;
        }

        /// <summary>
        /// The flag is not stored, so IsFlyoutEnabled stays false after any call.
        /// </summary>
        public void EnableFlyout([MarshalAs(UnmanagedType.U1)]bool useFlyout)
        {
        }

        public void Execute(Int32 flag, IWin32Window window, Point point, Int32 keyState)
        {
        }

        /// <summary>
        /// Null rather than an empty array, so callers must check it before iterating.
        /// </summary>
        public Tool[] GetActiveShapes()
        {
            return null;
        }

        /// <summary>
        /// The setters of CurrentShape, CurrentShapeGuid and ShapePackage discard the value, and
        /// their getters yield null or Guid.Empty.
        /// </summary>
        public Tool CurrentShape
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        public System.Guid CurrentShapeGuid
        {
            get
            {
                return Guid.Empty;
            }
            set
            {
            }
        }

        public bool IsFlyoutEnabled
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
        }

        public CatalogItem ShapePackage
        {
            get
            {
                return null;
            }
            set
            {
            }
        }
    }
}
