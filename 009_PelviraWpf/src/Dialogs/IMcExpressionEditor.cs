using System;
using System.Collections.Generic;
using Pelvira.ApplicationServices;

namespace Pelvira.Wpf.Dialogs
{
    /// <summary>The expression editor as its callers see it: edit an expression with the objects it refers to.</summary>
    public interface IMcExpressionEditor
    {
        event EventHandler<McExpressionEditorExpressionValidatingEventArgs> ExpressionValidating;
        event EventHandler<McExpressionEditorObjectsSelectingEventArgs> ObjectsSelecting;
        event EventHandler<McExpressionEditorPropertiesSelectingEventArgs> PropertiesSelecting;
        bool EditExpression(ref string expression, McObjectId thisObject, ref Dictionary<string, McObjectId> attachedObjects, IntPtr hWndOwner);
    }
}
