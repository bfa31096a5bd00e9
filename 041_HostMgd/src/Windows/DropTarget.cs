/*
 * Base class for drag-and-drop receivers; each handler is virtual and empty, so a subclass
 * overrides only the events it needs.
 */
using System.Windows.Forms;
using HostMgd.Internal.API;

namespace HostMgd.Windows
{
    public abstract class DropTarget
    {
        public DropTarget() {}

        public virtual void OnDragEnter(DragEventArgs e) {}

        public virtual void OnDragLeave() {}

        public virtual void OnDragOver(DragEventArgs e) {}

        public virtual void OnDrop(DragEventArgs e) {}
    }
}
