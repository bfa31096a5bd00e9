/*
 * Base class for drop handlers bound to a control. Subclasses override the four drag callbacks,
 * which DropTargetImpl calls after setting the allowed effects, and use GetDropData to pull typed
 * data from the drag payload.
 */
using Avalonia.Input;
using System.Linq;
using Avalonia.Controls;

namespace HostMgdAvalonia.Windows
{
    public abstract class DropTarget
    {
        protected internal readonly Control _targetControl;

        public DropTarget(Control targetControl)
        {
            _targetControl = targetControl;
        }

        public static bool GetDropData<T>(DragEventArgs e, out T dropData)
        {
            dropData = default(T);
            var dataObject = e.Data;

            // The custom format wins only when its value is already a T; otherwise lookup falls
            // through, so with T as string and a non-string custom value the plain text is tried
            // next.
            if (dataObject.Contains("CustomData"))
            {
                var customData = dataObject.Get("CustomData");
                if (customData is T customValue)
                {
                    dropData = customValue;
                    return true;
                }
            }

            if (typeof(T) == typeof(string))
            {
                var text = dataObject.GetText();
                if (text != null)
                {
                    dropData = (T)(object)text;
                    return true;
                }
            }

            else if (typeof(T) == typeof(string[]))
            {
                // Files become their local file-system paths; a null file list leaves dropData at
                // default and returns false.
                var fileNames = dataObject.GetFiles()?.Select(f => f.Path.LocalPath).ToArray();
                if (fileNames != null)
                {
                    dropData = (T)(object)fileNames;
                    return true;
                }
            }

            return false;
        }

        public virtual void OnDragEnter(DragEventArgs e) { }
        public virtual void OnDragLeave() { }
        public virtual void OnDragOver(DragEventArgs e) { }
        public virtual void OnDrop(DragEventArgs e) { }
    }
}
