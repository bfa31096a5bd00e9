/*
 * Base class for palette tool implementations, offering virtual hooks for editing sessions, drag
 * and drop, context menus, property browsing and persistence, plus non-virtual factory helpers and
 * properties. The members keep no state: each writes an error entry to the host logger, tagged
 * with its own name taken from reflection, and any result is a default of null, 0, false or an
 * empty Guid. A derived tool gets other behaviour only for the virtual members it overrides, while
 * the non-virtual Create methods and properties always take the logging path. Disposal follows the
 * standard pattern, with Dispose() running Dispose(true) and then suppressing finalization.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;
using HostMgd.ApplicationServices;

namespace HostMgd.Windows.ToolPalette
{
    using API = HostMgd.Internal.API;

    using Teigha.DatabaseServices;
    using Teigha.Geometry;

    /// <summary>
    /// Base class that provides basic implementation for deriving custom tools.
    /// </summary>
    public class CustomToolBase : IDisposable
    {
        /// <summary>
        ///  Base constructor for custom tool.
        /// </summary>
        public CustomToolBase()
        {          
        }

        /// <summary>
        ///  Notification that a tool editing session is beginning.
        /// </summary>
        public virtual void BeginEdit()
        {
            // MethodBase.GetCurrentMethod().Name yields the name of the running member, here
            // BeginEdit; for the property accessors below it yields the get_ or set_ form, such as
            // get_CurrentShapeId.
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        ///  Notification that a multiple tools editing session is beginning.
        /// </summary>
        public virtual void BeginMultipleEdit(Object tools, Object stockToolIds)
        {
            // Both arguments are typed as object and are not inspected, so any value, including
            // null, is accepted without error.
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public Tool CreateCommandTool(Package palette, String toolName, ImageInfo bitmapName, string macro)
        {
            // Non-virtual, so a derived tool cannot replace it; every caller gets null and must
            // check it before using the Tool.
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return null;
        }
        
        public Tool CreateFlyoutTool(Package palette, Package shapePackage, String toolNameOverride)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            // Returns null whatever packages and name are passed; a null shapePackage or
            // toolNameOverride raises nothing.
            return null;
        }

        public Palette CreatePalette(Catalog catalogName, String paletteName)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            // Returns null for any catalog and name, so building a palette through this helper
            // yields no Palette.
            return null;
        }

        public Package CreateShapeCatalog(String shapeName)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return null;
        }

        public Catalog CreateStockTool(String catalogName) 
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            // Despite the Catalog return type, the value is null for any catalog name.
            return null;
        }

        public Tool CreateTool(Package palette, String toolNameOverride, ImageInfo toolImageOverride)
        { 
            // This three-argument overload is non-virtual; the parameterless CreateTool below is
            // the overridable one and also yields null unless overridden.
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return null;
        }

        /// <summary>
        /// Override point for tools that produce their own object; the base result is null.
        /// </summary>
        public virtual object CreateTool()
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return null;
        }
        
        public System.Guid CurrentShapeId
        {
            get 
            {
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                // new Guid() equals Guid.Empty, and the setter below discards whatever is
                // assigned, so reading after a write still yields this value.
                return new Guid();
            }
            set
            {
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);  
            } 
        }

        /// <summary>
        /// The string pointer is never read or written, so the caller's string reference is
        /// unchanged on return; the call site must be in an unsafe context.
        /// </summary>
        public virtual unsafe void DoModal(string* propertyValue, ObjectIdCollection activeShapes)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);            
        }

        public virtual uint Customize(int contextFlag, uint menuHandle, uint idCommandFirst, uint idCommandLast, Guid paletteId)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            // Returns 0 for any menu handle, command range and palette Guid.
            return 0;
        }

        /// <summary>
        /// The drag members take POINTL, a reference type, so null is accepted; none of DragEnter,
        /// DragLeave, DragOver or Drop reads its arguments.
        /// </summary>
        public virtual void DragEnter(System.Windows.Forms.IDataObject data, uint keyState, POINTL point, uint effect)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual void DragLeave()
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual void DragOver(uint keyState, POINTL pt, uint effect)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        /// U1 marshals the bool as a single byte across an unmanaged boundary; the base result is
        /// false for any entity.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool DropCallback(Entity entity)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return false;
        }

        public virtual void Dropped(string url)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        /// The two Edit overloads differ only in the window parameter, int or IntPtr; both ignore
        /// success, which is passed by value, so nothing can be reported back through it.
        /// </summary>
        public virtual void Edit(object property, int parentWindow, [MarshalAs(UnmanagedType.U1)]bool success)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual void Edit(object property, IntPtr parentWindow, [MarshalAs(UnmanagedType.U1)]bool success)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Non-virtual and separate from the Edit overloads: it does not forward to either of them,
        /// so overriding Edit does not change this method.
        /// </summary>
        public void EditPropertyInWindow(object property, int parentWindow, [MarshalAs(UnmanagedType.U1)]bool success)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);  
        }
        
        /// <summary>
        ///  Notification that the specified tool is editable.
        /// </summary>
        public virtual void Editable(int dispatchId, int editable)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Read-only and virtual; the base getter yields 0.
        /// </summary>
        public virtual int EditMode
        {
            get 
            {
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return 0;
            }
        }

        /// <summary>
        ///  Notification that a tool editing session was ended.
        /// </summary>
        public  virtual void EndEdit([MarshalAs(UnmanagedType.U1)]bool bEditCancelled)
        {
            // The cancellation flag is not consulted, so cancelled and completed sessions take the
            // same path.
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        ///  Notification that a group tool editing session was ended.
        /// </summary>
        public virtual void EndMultipleEdit(Object tools, Object stockToolIds, [MarshalAs(UnmanagedType.U1)]bool editCancelled)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Window, point and key state arrive as raw uint values here, unlike Tool.Execute, which
        /// takes an IWin32Window and a Point.
        /// </summary>
        public virtual void Execute(int flag, uint window, uint point, uint keyState)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ExecuteCallback()
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return false;
        }

        /// <summary>
        /// Behaves like CurrentShapeId: the getter yields Guid.Empty and the setter stores nothing.
        /// </summary>
        public System.Guid FlayoutPackageID
        {
            get
            {
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return new Guid();
            }
            set
            {
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            }
        }
                
        /// <summary>
        /// Null, not an empty string, is returned for every command id, so callers formatting the
        /// text must handle null.
        /// </summary>
        public virtual string GetCommandString(uint idCommand)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return null;
        }

        public virtual uint GetContextMenu(int contextFlag, uint menu, uint idCommandFirst, uint idCommandLast)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return 0;
        }

        /// <summary>
        /// Returns null, so there is no drop target unless a derived tool supplies one.
        /// </summary>
        public virtual Object GetDropTarget()
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return null;
        }

        public virtual string GetMenuHelp(uint idCmd)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return null;
        }

        /// <summary>
        /// The weight arrives as a by-value int, so this method cannot hand a weight back; the same
        /// holds for textColor in GetPropTextColor.
        /// </summary>
        public virtual void GetPropertyWeight(Object id, int pPropertyWeight)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual void GetPropTextColor(Object id, uint textColor)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        /// GetStockTool and GetToolProperties both return null, and SetToolProperties ignores its
        /// argument, so properties that are set are never read back.
        /// </summary>
        public virtual Object GetStockTool()
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return null;
        }

        public virtual Object GetToolProperties()
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return null;
        }        

        public virtual string GetUnspecifiedString(Object id)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return null;
        }

        public virtual void InvokeCommand(uint idCommand, uint window)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Returns 0 for every command id, palette Guid and window handle.
        /// </summary>
        public virtual uint InvokeMenuCommand(uint idCmd, System.Guid paletteId, uint windowHandle)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return 0;
        }

        /// <summary>
        /// The visible and integralHeight arguments are by-value and not read, and the method
        /// returns nothing.
        /// </summary>
        public virtual void IsFullView(Object id, [MarshalAs(UnmanagedType.U1)]bool visible, uint integralHeight)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        /// IsUnspecifiedAllowed and IsValueUnspecified both ignore the bool argument and return 0
        /// for any id.
        /// </summary>
        public virtual int IsUnspecifiedAllowed(Object id, [MarshalAs(UnmanagedType.U1)]bool returnValue)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return 0;
        }

        public virtual int IsValueUnspecified(Object id, [MarshalAs(UnmanagedType.U1)]bool returnValue)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
            return 0;
        }       

        /// <summary>
        /// Load and Save accept the XML element as object and leave it untouched, so a round trip
        /// through them persists no tool state.
        /// </summary>
        public virtual void Load(Object xmlElement)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        /// The mapping from dispatch id to page Guid is not recorded anywhere.
        /// </summary>
        public virtual void MapPropertyToPage(int dispatchId, Guid clsid)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual void MultipleEdit(Object tools, Object stockToolIds, int parentWindow, [MarshalAs(UnmanagedType.U1)]bool success)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual void New()
        { 
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual void Refreshed(string url)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual void Save(Object xmlElement)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Both SetEditorWindow overloads call the two-argument Report, logging only the method
        /// name without the message constant the other members pass.
        /// </summary>
        public virtual void SetEditorWindow(int editorWindow, Object propertyInspector)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name);
        }

        public virtual void SetEditorWindow(IntPtr editorWindow, Object propertyInspector)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name);
        }
         
        /// <summary>
        /// Flyout tool ids passed as object are not stored, and nothing later reads them.
        /// </summary>
        public virtual void SetFlyoutTools(Object flyoutToolIds)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual void SetToolProperties(Object toolProperties)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }  

        public virtual void SetUnspecified(Object id, [MarshalAs(UnmanagedType.U1)]bool isUnspecified)
        { 
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual void ShowProperty(int dispatchId, int show)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        /// ToolGuid, ToolImage and ToolName are get-only and non-virtual, returning Guid.Empty,
        /// null and null.
        /// </summary>
        public System.Guid ToolGuid
        {
            get 
            {
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return new Guid();
            }
        }

        public String ToolImage
        {
            get 
            {
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return null;
            }
        }

        public String ToolName
        {
            get 
            {
                API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
                return null;
            }
        }

        public virtual void ValidateEditChanges()
        {
            // No exception is thrown, whatever edits are pending.
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual unsafe void GetCustomPropertyCtrl(Object id, uint lcid, string* programId)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Both object pointers stay unwritten, so the caller's static and dynamic property
        /// references keep the values they had before the call.
        /// </summary>
        public virtual unsafe void GetData(Object* staticProperties, Object* dynamicProperties)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual unsafe void GetDisplayName(int dispatchId, string* propertyName)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual unsafe void GetDisplayString(int dispatchId, string* value)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual unsafe void GetDragDropContextInfo(Object pIUnknown, string* toolName, uint flag)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual unsafe void GetPredefinedValue(int dispatchId, uint cookie, Object* value)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual unsafe void GetPropertyIcon(Object id, Object* icon)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        public virtual void Drop(System.Windows.Forms.IDataObject data, uint keyState, POINTL pt, uint effect)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        /// tagCALPOLESTR and tagCADWORD arrive by value and are not filled in.
        /// </summary>
        public virtual void GetPredefinedStrings(int dispatchId, tagCALPOLESTR value, tagCADWORD cookie)
        {
            API.Logger.Report(API.Logger.Error, MethodBase.GetCurrentMethod().Name, API.Logger.MsgNotImplemented);
        }

        /// <summary>
        /// Empty in the base; a derived tool overrides it to release its own resources, with
        /// disposing true when reached from Dispose().
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Suppressing finalization after Dispose(true) means a finalizer in a derived class
            // will not run again for an already disposed object.
            GC.SuppressFinalize(this);
        }
    }
}
