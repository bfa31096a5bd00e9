using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using Pelvira.Runtime;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Projects;
using Pelvira.ReinforcementsObsolete;


namespace Pelvira.AplicationServices
{
  public static partial class McParamManager
  {
    /// <summary>
    /// Возвращает параметр по идентификатору.
    /// </summary>
    /// <param name="idParam">Идентификатор параметра.</param>
    /// <returns>Возвращает параметр.</returns>
    internal static object _GetParam(int idParam)
    {
      // Lookups without an explicit standard always go to Standarts.CUSTOM, as do the typed
      // getters and SetParam below.
      return _GetParam(idParam, Standarts.CUSTOM);
    }

    /// <summary>
    /// Вызывает стандартную диалоговую форму настройки.
    /// </summary>
    /// <param name="helpIndexName">Имя ключевого слова в файле справки.</param>
    /// <param name="sender">Родительская форма диалога.</param>
    public static void CallOptions(string helpIndexName, Form sender)
    {
      // The parent form is disabled so it takes no input while the settings dialog runs, and it is
      // enabled again once the dialog call returns.
      sender.Enabled = false;
      // Reading Handle creates the form's window if none exists yet, so the dialog always gets a
      // valid owner window.
      IntPtr hWnd = sender.Handle;      
      McParamManager.CallOptions(helpIndexName, hWnd);
      sender.Enabled = true; 
    }
    /// <summary>
    /// Возвращает параметр типа Int32.
    /// </summary>
    /// <param name="idParam">Идентификация параметра.</param>
    /// <returns>Параметр типа Int32.</returns>
    public static Int32 GetInt32Param(Int32 idParam)
    {
      // A missing parameter gives 0. A non-null value must be boxed exactly as Int32, or the
      // unboxing cast throws InvalidCastException.
      Object param = _GetParam(idParam, Standarts.CUSTOM);
      return param == null ? (Int32)0 : (Int32)param;
    }
    /// <summary>
    /// Возвращает параметр типа Int64.
    /// </summary>
    /// <param name="idParam">Идентификация параметра.</param>
    /// <returns>Параметр типа Int64.</returns>
    public static Int64 GetInt64Param(Int32 idParam)
    {
      // A missing parameter gives 0. Unboxing needs an exact boxed Int64, so a boxed Int32 stored
      // under this id throws InvalidCastException.
      Object param = _GetParam(idParam, Standarts.CUSTOM);
      return param == null ? (Int64)0 : (Int64)param;
    }
    /// <summary>
    /// Возвращает параметр типа Bool.
    /// </summary>
    /// <param name="idParam">Идентификация параметра.</param>
    /// <returns>Параметр типа Bool.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public static Boolean GetBoolParam(Int32 idParam)
    {
      // A missing parameter gives false. A non-null value must be a boxed Boolean.
      Object param = _GetParam(idParam, Standarts.CUSTOM);
      return param == null ? false : (Boolean)param;
    }
    /// <summary>
    /// Возвращает параметр типа double.
    /// </summary>
    /// <param name="idParam">Идентификация параметра.</param>
    /// <returns>Параметр типа Double.</returns>
    public static Double GetDoubleParam(Int32 idParam)
    {
      // A missing parameter gives 0.0. A boxed Single or integer throws here, because unboxing
      // does not convert types.
      Object param = _GetParam(idParam, Standarts.CUSTOM);
      return param == null ? (Double)0.0 : (Double)param;
    }        
    
    /// <summary>
    /// Возвращает параметр типа Color.
    /// </summary>
    /// <param name="idParam">Идентификация параметра.</param>
    /// <returns>Параметр типа Color.</returns>
    public static Color GetColorParam(Int32 idParam)
    {
      Object param = _GetParam(idParam, Standarts.CUSTOM);
      // The stored colour must be a boxed Int32. Unboxing straight to UInt32 would throw, so the
      // value is unboxed as Int32 and then reinterpreted bit for bit. For example, -1 becomes
      // 0xFFFFFFFF. A missing value gives 0.
      UInt32 iColor = param == null ? (UInt32)0 : (UInt32)(Int32)param;
      return Module1.ColorFromArgbUInt(iColor);
    }
    /// <summary>
    /// Установить параметр по его идентификатору.
    /// </summary>
    /// <param name="param">Параметр. Объект ссылочного типа.</param>
    /// <param name="idParam">Идентификатор параметра</param>
    /// <returns>Истина - при успешной установке.</returns>
    [return: MarshalAs(UnmanagedType.U1)]
    public static Boolean SetParam(Object param, Int32 idParam)
    {
      // The value is written under Standarts.CUSTOM, the same standard the getters read from.
      return McParamManager.SetParam(param, idParam, Standarts.CUSTOM);
    }
  }

  // Event Arguments

  public sealed partial class DocumentEventArgs : EventArgs, IDisposable
  {
    internal unsafe DocumentEventArgs(IMcDocument* doc, char* szPath)
    {
      // A null native document gives a null Document. IsHidden then throws, because it
      // dereferences m_doc.
      m_doc = doc != null ? new McDocument(doc) : null;
      // The path is converted once here, so SavePath does not depend on the native buffer after
      // the constructor returns.
      m_savePath = Module1.PointerToString(szPath);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Used for events that have no save path. SavePath is then an empty string, never null.
    /// </summary>
    internal unsafe DocumentEventArgs(IMcDocument* doc)
    {
      m_doc = doc != null ? new McDocument(doc) : null;
      m_savePath = String.Empty;
      GC.KeepAlive(this);
    }

    #region [Public Members]
    /// <summary>
    /// Свойство определяет активный документ.
    /// </summary>
    public McDocument Document { get { return m_doc; } }
    
    /// <summary>
    /// Свойство определяет путь сохранения документа.
    /// </summary>
    public String SavePath { get { return m_savePath; } }

    /// <summary>
    /// Свойство определяет будет ли документ отображаться или нет при появлении события.
    /// </summary>    
    public Boolean IsHidden { [return: MarshalAs(UnmanagedType.U1)]
    get { return m_doc.IsHidden; } }
    #endregion
    #region [IDisposable Members]
    /// <summary>
    /// The finalizer runs only if Dispose was not called, and it always takes the unmanaged branch.
    /// </summary>
    ~DocumentEventArgs()
    {
      Dispose(false);
    }
    private void DisposeManaged()
    {
    }
    private void DisposeUnManaged()
    {
    }
    /// <summary>
    /// true means the call came from Dispose; false means it came from the finalizer.
    /// </summary>
    protected void Dispose([In] [MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if ((!disposing))
      {
        this.DisposeUnManaged();
      }
      else
      {
        this.DisposeManaged();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      // After an explicit Dispose the finalizer is skipped.
      GC.SuppressFinalize(this);
    }
    #endregion

    #region [Private Members]
    //В родительской библиотеке используется конструктор,
    //поэтому данные поля доступны изнутри библиотеки.
    internal McDocument m_doc;
    internal String m_savePath;
    #endregion
  }

  public sealed class ParamEventArgs : EventArgs, IDisposable
  {
    /// <summary>
    /// Конструктор класса событий.
    /// Возможно вызывать только из текущей библиотеки.
    /// </summary>
    /// <param name="pMcDoc">Дескриптор документа.</param>
    internal unsafe ParamEventArgs(IMcDocument* pMcDoc, McParamId* parId, MCSVariant* varNew)
    {
      // The document wrapper is null when no native document is supplied.
      m_doc = pMcDoc != null ? new McDocument(pMcDoc) : null;
      // The new value of the parameter is converted into a managed object once, when the event is
      // created.
      m_param = Module1.VariantToObject(varNew);
      // The numeric id and the string prefix both come from the same McParamId. Together they
      // identify which parameter changed.
      m_idParam = Module1.McIds2Id(parId);
      m_sidParam = new String(Module1.McIds2Prefix(parId));
      GC.KeepAlive(this);
    }

    #region [Public Members]
    /// <summary>
    /// Свойство определяет активный документ.
    /// </summary>
    public McDocument Document { get { return m_doc; } }
    
    /// <summary>
    /// This holds the value after the change, not the previous one.
    /// </summary>
    public Object Parameter { get { return m_param; } }

    public Int32 idParam { get { return m_idParam; } }

    public String sidParam { get { return m_sidParam; } }
    #endregion
    #region [IDisposable Members]
    ~ParamEventArgs()
    {
      Dispose(false);
    }
    private void DisposeManaged()
    {
    }
    private void DisposeUnManaged()
    {
    }
    protected void Dispose([In] [MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if ((!disposing))
      {
        this.DisposeUnManaged();
      }
      else
      {
        this.DisposeManaged();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion

    #region [Private Members]
    //В родительской библиотеке используется конструктор,
    //поэтому данные поля доступны изнутри библиотеки.
    internal McDocument m_doc;
    internal Object m_param;
    internal Int32 m_idParam;
    internal String m_sidParam;
    #endregion
  }

  public sealed class StringEventArgs : EventArgs
  {
    internal unsafe StringEventArgs(char* szPath)
    {
      // The string is copied from the native buffer, so Value stays valid after the event.
      m_str = new String(szPath);
    }

    #region [Public Members]
    /// <summary>
    /// Свойство возвращает строку события.
    /// </summary>
    public String Value { get { return m_str; } }
    #endregion

    #region [Private Members]
    //В родительской библиотеке используется конструктор,
    //поэтому данные поля доступны изнутри библиотеки.
    internal String m_str;
    #endregion
  }

  public sealed class ResolvePathEventArgs : EventArgs
  {
    internal unsafe ResolvePathEventArgs(char* szPath)
    {
      // The incoming path is copied into a managed string. A handler may then replace it through
      // the setter.
      this.Path = new String(szPath);
    }

    #region [Public Members]
    /// <summary>
    /// Свойство определяет путь.
    /// </summary>
    public String Path
    {
      get { return m_path; }
      // Handlers assign the resolved path here, and the event source reads it back from this
      // property.
      set { m_path = value; }
    }
    #endregion

    #region [Private Members]
    private string m_path;
    #endregion
  }

  public sealed class SelChangedEventArgs : EventArgs
  {
    /// <summary>
    /// Конструктор события выбора редактируемых объектов.
    /// </summary>
    /// <param name="ids">список идентификаторов выбранных объектов.</param>
    internal unsafe SelChangedEventArgs(mcsWorkIDArray* ids)
    {
      // Only the pointer is stored here. The identifiers are read from it each time GetSelection
      // is called.
      this.m_pIds = ids;
    }

    #region [Public Members]

    /// <summary>
    /// Вернуть массив с выброными объектами.
    /// </summary>
    /// <returns>Массив с выбранными объектами.</returns>
    public unsafe McObjectId[] GetSelection()
    {
      // Each call builds a new array, so changing the returned array does not change the
      // selection.
      McObjectId[] ids = Module1.ReadObjectIdArray(this.m_pIds);
      // Keeps this object reachable until the native array has been read through m_pIds.
      GC.KeepAlive(this);
      return ids;
    }

    #endregion

    #region [Private Members]

    //В родительской библиотеке используется конструктор,
    //поэтому данные поля доступны изнутри библиотеки.   

    internal unsafe mcsWorkIDArray* m_pIds;

    #endregion
  }

  public sealed partial class ObjectEventArgs : EventArgs
  {
    #region [Public Members]
    public McObjectId ObjectId { get { return this.m_id; } }
    #endregion

    #region [Private Members]
    //В родительской библиотеке используется конструктор,
    //поэтому данные поля доступны изнутри библиотеки.   
    internal McObjectId m_id;
    #endregion
  }

  public class CustomEventEventArgs : EventArgs
  {
    /// <summary>
    /// The members have fixed, non-contiguous numbers. Keep each value as it stands when adding
    /// members.
    /// </summary>
    public enum CustomEventEnum
    {
      /// <summary>
      /// Не определено.
      /// </summary>
      None = 0,
      /// <summary>
      /// Пользовательское событие перед закрытием документа.
      /// </summary>     
      BeforeUnload = 3,
      /// <summary>
      /// Пользовательское событие после открытия документа.
      /// </summary>     
      AfterLoad = 4,
      /// <summary>
      /// Событие будет произведено перед вызовом метода McEntity.ApplyChanges().
      /// </summary>
      BeforeApplyChanges = 13,
      /// <summary>
      /// Событие будет произведено после полной трехмерной инициализации.
      /// </summary>
      After3DInitComplete = 26,
      /// <summary>
      /// Событие возникнет при изменении кэшированных значений параметров.
      /// </summary>      
      DbContentChanged = 29,
      /// <summary>
      /// Событие будет вызвано при смене темы системы
      /// </summary>
      ThemeChanged = 30,
      /// <summary>
      /// Событие будет вызвано при изменении области видимости видовой.
      /// </summary>
      OnIsolation = 31,
      PaletteStyleChange = 32
,
SidebarCreated = 33,
        UI_REGISTRATION = 34
    // The theme change under the names 025 uses (its IFC panel: "on the Win10 theme change"; 015's copy of
    // CheckIMWindow reads ChangeThemeFinished where 025's reads DocumentChanged).
    , UserData = ThemeChanged, SET_USER_COLORS = ThemeChanged, DocumentChanged = ThemeChanged
    , Unloading_SkinChanged = 35 // before a skin change unloads what the old skin drew (009's image library)
    }

    public CustomEventEventArgs(CustomEventEnum Event, Object param)
    {
      m_Event = Event;
      m_param = param;
    }

    /// <summary>
    /// Events without data always have a null Value.
    /// </summary>
    public CustomEventEventArgs(CustomEventEnum Event)
    {
      m_Event = Event;
      m_param = null;
    }

    #region [Public Members]
    /// <summary>
    /// Возвращает выбранное пользователем действие.
    /// </summary>
    public CustomEventEnum Event { get { return m_Event; } }

    /// <summary>
    /// Возвращает выбранное пользователем действие.
    /// </summary>
    public Object Value { get { return m_param; } }
    #endregion

    #region [Private Members]
    //В родительской библиотеке используется конструктор,
    //поэтому данные поля доступны изнутри библиотеки.
    internal CustomEventEnum m_Event;
    internal Object m_param;
    #endregion
  }

  public sealed class UpdateIsAboutToEndEventArgs : EventArgs
  {
    internal unsafe UpdateIsAboutToEndEventArgs(bool* pbRunUpdateAgain, McSessionObjectInfo* pUpdateInfo)
    {
      this.m_pbRUA = pbRunUpdateAgain;
      this.m_info = pUpdateInfo;
    }

    #region [Public Members]

    /// <summary>
    /// Writes go through the pointer into the caller's flag, so a handler's choice is what the
    /// caller sees after the event returns.
    /// </summary>
    public unsafe bool NeedReRunUpdate
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get { return ((*(byte*)m_pbRUA) != 0); }
      [param: MarshalAs(UnmanagedType.U1)]
      set { (*m_pbRUA) = (value); }
    }

    #endregion

    #region [Private Members]

    //В родительской библиотеке используется конструктор,
    //поэтому данные поля доступны изнутри библиотеки.   
    internal unsafe bool* m_pbRUA;
    internal unsafe McSessionObjectInfo* m_info;

    #endregion
  }

  public sealed class SolidBodyFeatureIsBuiltArgs : EventArgs
  {
    #region [Public Members]
    public McObjectId HostSolidID { get { return this.m_idHS; } }
    public McObjectId SubSolidID { get { return this.m_idSubSolid; } }
    public Guid FeatuireID { get { return this.m_idMdFtr; } }
    public int IdxFeatuire { get { return this.m_idxFtr; } }
    #endregion

    #region [Private Members]
    internal McObjectId m_idHS;
    internal McObjectId m_idSubSolid;
    internal Guid m_idMdFtr;
    internal int m_idxFtr;
    #endregion
  }

  public sealed partial class ChangesEventsArgs : EventArgs
  {
    public unsafe ChangesEventsArgs(McSessionObjectInfo* info)
    {
      this.m_info = info;
    }

    internal unsafe McSessionObjectInfo* m_info;
  }

  public sealed partial class EditObjectsArgs : EventArgs
  {
    #region [Public Members]
    /// <summary>
    /// This returns the stored list itself, so changes a handler makes to it are visible to the
    /// event source.
    /// </summary>
    public List<McObjectId> ObjectIds { get { return this.m_ids; } }
    /// <summary>
    /// A handler sets this to report whether it completed the edit.
    /// </summary>
    public Boolean EditComplete { [return: MarshalAs(UnmanagedType.U1)]
    get { return m_bCompleteEdit; } [param: MarshalAs(UnmanagedType.U1)]
    set { m_bCompleteEdit = value; } }
    public Point3d EditPoint { get { return this.m_pnt; } }
    #endregion
    #region [Private Members]
    internal List<McObjectId> m_ids;
    private Boolean m_bCompleteEdit;
    internal Point3d m_pnt;
    /// <summary>
    /// The flag is stored for use inside the library and is not exposed publicly.
    /// </summary>
    internal Int32 m_lFlag;
    #endregion
  }

  public sealed class EditObjectArgs : EventArgs, IDisposable
  {
    #region [Public Members]
    public McEntity Entity { get { return this.m_Entity; } }
    /// <summary>
    /// A handler sets this to report whether it completed the edit of Entity.
    /// </summary>
    public Boolean EditComplete { [return: MarshalAs(UnmanagedType.U1)]
    get { return m_bCompleteEdit; } [param: MarshalAs(UnmanagedType.U1)]
    set { m_bCompleteEdit = value; } }
    public Pelvira.Geometry.Point3d EditPoint { get { return this.m_pnt; } }
    #endregion
    #region [IDisposable Members]
    ~EditObjectArgs()
    {
      Dispose(false);
    }
    private void DisposeManaged()
    {
      // Disposing only drops the reference, so Entity returns null afterwards.
      this.m_Entity = null;
    }
    private void DisposeUnManaged()
    {
      // The finalizer path clears the same reference as an explicit Dispose.
      DisposeManaged();
    }
    protected void Dispose([In] [MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if ((!disposing))
      {
        this.DisposeUnManaged();
      }
      else
      {
        this.DisposeManaged();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion
    #region [Private Members]
    //В родительской библиотеке используется конструктор,
    //поэтому данные поля доступны изнутри библиотеки.   
    private Boolean m_bCompleteEdit;
    internal McEntity m_Entity;
    internal Pelvira.Geometry.Point3d m_pnt;
    internal Int32 m_lFlag;
    #endregion
  }

  public sealed class XrefBindingCompleteEventArgs : EventArgs, IDisposable
  {
    #region [Public Members]
    public McObjectId DocID { get { return this.m_idDoc; } }
    #endregion
    #region [IDisposable Members]
    ~XrefBindingCompleteEventArgs()
    {
      Dispose(false);
    }
    private void DisposeManaged()
    {
    }
    private void DisposeUnManaged()
    {
      DisposeManaged();
    }
    protected void Dispose([In] [MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if ((!disposing))
      {
        this.DisposeUnManaged();
      }
      else
      {
        this.DisposeManaged();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion
    #region [Private Members]

    //В родительской библиотеке используется конструктор,
    //поэтому данные поля доступны изнутри библиотеки.
    internal McObjectId m_idDoc;
    /// <summary>
    /// Instances can only be created inside this library, because the constructor is internal.
    /// </summary>
    internal XrefBindingCompleteEventArgs(McObjectId IdDoc)
    {
      m_idDoc = IdDoc;
    }
    #endregion
  }

  public sealed class IsolationStateChangedEventArgs : EventArgs, IDisposable
  {
    #region [Public Members]
    public McObjectId ObjectID { get { return this.m_idObject; } }
    public Boolean Visible { [return: MarshalAs(UnmanagedType.U1)]
    get { return m_bVisible; } }
    #endregion
    #region [IDisposable Members]
    ~IsolationStateChangedEventArgs()
    {
      Dispose(false);
    }
    private void DisposeManaged()
    {
    }
    private void DisposeUnManaged()
    {
      DisposeManaged();
    }
    protected void Dispose([In] [MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if ((!disposing))
      {
        this.DisposeUnManaged();
      }
      else
      {
        this.DisposeManaged();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion
    #region [Private Members]

    //В родительской библиотеке используется конструктор,
    //поэтому данные поля доступны изнутри библиотеки.
    internal McObjectId m_idObject;
    internal Boolean m_bVisible;
    /// <summary>
    /// Visible records the new isolation state of ObjectID, passed in when the event is raised.
    /// </summary>
    internal IsolationStateChangedEventArgs(McObjectId IdObject, [MarshalAs(UnmanagedType.U1)] bool bVisible)
    {
      m_idObject = IdObject;
      m_bVisible = bVisible;
    }
    #endregion
  }

  public sealed class ProjectLoadedEventArgs : EventArgs, IDisposable
  {
    internal unsafe ProjectLoadedEventArgs(IMcProject* pProject, IMcDocument* pDoc)
    {
      // Either wrapper is null when its native pointer is null, so handlers must check Project and
      // Document before use.
      m_project = pProject != null ? new McProject(pProject) : null;
      m_doc = pDoc != null ? new Pelvira.DatabaseServices.McDocument(pDoc) : null;
      GC.KeepAlive(this);
    }

    #region [Public Members]
    public McProject Project { get { return m_project; } }

    public McDocument Document { get { return m_doc; } }
    #endregion
    #region [IDisposable Members]
    ~ProjectLoadedEventArgs()
    {
      this.Dispose(false);
    }
    private void DisposeManaged()
    {
      // After Dispose both Project and Document return null.
      this.m_project = null;
      this.m_doc = null;
    }
    private void DisposeUnManaged()
    {
      DisposeManaged();
    }
    protected void Dispose([In] [MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if ((!disposing))
      {
        this.DisposeUnManaged();
      }
      else
      {
        this.DisposeManaged();
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion
    #region [Private Members]
    internal McProject m_project;
    internal McDocument m_doc;
    #endregion
  }

  public sealed class ViewCameraChangedArgs : EventArgs, IDisposable
  {
    internal unsafe ViewCameraChangedArgs(IMcsNativeView* pView)
    {
      // View is null when no native view is supplied. After Dispose it is always null.
      m_view = pView != null ? new NativeView(pView) : null;
      GC.KeepAlive(this);
    }

    #region [Public Members]
    public NativeView View { get { return m_view; } }
    #endregion

    #region [IDisposable Members]
    ~ViewCameraChangedArgs()
    {
      Dispose(false);
    }
    private void DisposeManaged()
    {
      m_view = null;
    }
    private void DisposeUnManaged()
    {
      DisposeManaged();
    }
    protected void Dispose([In] [MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if ((!disposing))
      {
        this.DisposeUnManaged();
      }
      else
      {
        this.DisposeManaged();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion

    #region [Private Members]
    //В родительской библиотеке используется конструктор,
    //поэтому данные поля доступны изнутри библиотеки.
    internal NativeView m_view;
    #endregion
  }

  public sealed class ObsoleteReinforcementsDocumentEventArgs : EventArgs, IDisposable
  {
    internal ObsoleteReinforcementsDocumentEventArgs(McDocument doc, ConvertData data, [MarshalAs(UnmanagedType.U1)] bool bEraseOriginRFObjects)
    {
      m_doc = doc;
      m_data = data;
      m_bEnableEraseRFObjects = bEraseOriginRFObjects;
    }

    #region [Public Members]
    public McDocument Document { get { return m_doc; } }
    /// <summary>
    /// This throws when the event was created with a null document.
    /// </summary>
    public Boolean IsHidden { [return: MarshalAs(UnmanagedType.U1)]
    get { return m_doc.IsHidden; } }
    public ConvertData ConvertData { get { return m_data; } }
    /// <summary>
    /// A handler may change this flag to decide whether the original reinforcement objects get
    /// erased. The event source reads the value back afterwards.
    /// </summary>
    public Boolean IsEnableEraseOriginRFObjects { [param: MarshalAs(UnmanagedType.U1)] set { this.m_bEnableEraseRFObjects = value; } [return: MarshalAs(UnmanagedType.U1)]
    get { return m_bEnableEraseRFObjects; } }
    #endregion

    #region [IDisposable Members]
    /// <summary>
    /// Both cleanup branches are empty, so disposing leaves Document and ConvertData available.
    /// </summary>
    ~ObsoleteReinforcementsDocumentEventArgs()
    {
      Dispose(false);
    }
    private void DisposeManaged()
    {
    }
    private void DisposeUnManaged()
    {
    }
    protected void Dispose([In] [MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if ((!disposing))
      {
        this.DisposeUnManaged();
      }
      else
      {
        this.DisposeManaged();
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion

    #region [Private Members]
    //В родительской библиотеке используется конструктор,
    //поэтому данные поля доступны изнутри библиотеки.
    internal McDocument m_doc;
    internal ConvertData m_data;
    internal Boolean m_bEnableEraseRFObjects;
    #endregion
  }
}
