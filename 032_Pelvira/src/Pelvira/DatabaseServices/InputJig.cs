/*
 * Defines the event-argument types and the InputJig class that pass interactive input between
 * native entity-monitor callbacks and managed handlers. Native code enters through the internal
 * Fire methods. Each builds an args object, runs the subscribed delegate and copies the handler's
 * answer back out: the highlight flag, the continue flag, the container or a handled flag. Input
 * options are bits in m_emCodes, changed by SetInputOptions, DashLine and ForceInputNumbers. The
 * keyword list is a single string in m_commands, which CommandBuilder assembles and Complete
 * writes. InputResult turns a native result code into a ResultCode.
 */
using System;
using Pelvira.AplicationServices;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using System.Text;

namespace Pelvira.DatabaseServices
{
// Определения параметров объекта ввода при интерактивной работе с графическими сущностями

  public partial class InputEventArgs:EventArgs
  {
    protected InputJig m_Owner;
    protected Point3d m_pnt;
    protected Point3d m_pntRaw;
    protected double m_Value;
    protected McObjectId m_ObjectId;
    protected McObjectId m_SnapedObjectId;
    protected EntityGeometry m_geom;
    protected McGeomParam m_geomPrm;
    protected Plane3d m_viewPlane;
    protected bool m_bAccept;
    protected bool m_bComputed;
    protected bool m_bSelectWholeObjectIfApplicable;

    /// <summary>
    /// The public constructor leaves every field at its default, so Accept starts false here,
    /// unlike the internal constructor below.
    /// </summary>
    public InputEventArgs()
    {
    }

    /// <summary>
    /// Args built from a value start with Accept true, so a result is accepted unless someone
    /// clears it; Computed and SelectWholeObjectIfApplicable start false.
    /// </summary>
    internal InputEventArgs(double val, InputJig owner)
    {
      m_Value = val;
      m_Owner = owner;
      m_bAccept = true;
      m_bComputed = false;
      m_bSelectWholeObjectIfApplicable=false;
    }

    /// <summary>
    /// Accept property
    /// </summary>
    public bool Accept
    {
      get { return m_bAccept; }
  set { m_bAccept = value; }
    }
    /// <summary>
    /// Point property
    /// </summary>
    public Point3d Point
    {
      get { return m_pnt; }
  set { m_pnt = value; }
    }
    /// <summary>
    /// RawPoint property
    /// </summary>
    public Point3d RawPoint
    {
      get { return m_pntRaw; }
  set { m_pntRaw = value; }
    }
    /// <summary>
    /// Value property
    /// </summary>
    public double Value
    {
      get { return m_Value; }
  set { m_Value = value; }
    }
    /// <summary>
    /// ObjectId property
    /// </summary>
    public McObjectId ObjectId
    {
      get { return m_ObjectId; }
      set { m_ObjectId = value; }
    }
    /// <summary>
    /// SnapedObjectId property
    /// </summary> 
    public McObjectId SnapedObjectId
    {
      get { return m_SnapedObjectId; }
      set { m_SnapedObjectId = value; }
    }
    /// <summary>
    /// GeomParam property
    /// </summary>
    public McGeomParam GeomParam
    {
      get { return m_geomPrm; }
      set { m_geomPrm = value; }
    }
    /// <summary>
    /// SnapedViewplane property
    /// </summary>
    public Plane3d ViewPlane
    {
      get { return m_viewPlane; }
      set { m_viewPlane = value; }
    }
    /// <summary>
    /// Geometry property
    /// </summary>
    public EntityGeometry Geometry
    {
      get { return m_geom; }
      set { m_geom = value; }
    }
    /// <summary>
    /// Computed property
    /// </summary>
    public bool Computed
    {
      // There is no setter, so only this class or a subclass such as InputResult can change it,
      // through m_bComputed.
      get { return m_bComputed; }
    }
    /// <summary>
    /// SelectWholeObjectIfApplicable property
    /// </summary>
    public bool SelectWholeObjectIfApplicable
    {
      get { return m_bSelectWholeObjectIfApplicable; }
    }

  }

  /// <summary>
  /// class CommandEventArgs
  /// </summary>
  public class CommandEventArgs : EventArgs
  {
    protected string m_userInput;
    protected int m_command;
    protected bool m_Continue;

    /// <summary>
    /// The native command text is converted with Module1.PointerToString, and Continue starts true,
    /// so a handler that never touches Continue lets input go on.
    /// </summary>
    internal unsafe CommandEventArgs(char* szCommand, uint iCmd)
    {
      m_Continue = true;
      m_command = (int)iCmd;
      m_userInput = Module1.PointerToString(szCommand);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// CommandID property
    /// </summary>
    public int CommandID
    {
      get { return m_command; }      
    }
    public string UserInput
    {
      get { return m_userInput; }
    }

    public bool Continue
    {
      get { return m_Continue; }
      set { m_Continue = value; }
    }
  }

  /// <summary>
  /// class SelectionChangedEventArgs
  /// </summary>
  public class SelectionChangedEventArgs : EventArgs
  {
    protected McObjectId m_ObjectId;
    protected bool m_Result;

    /// <summary>
    /// ObjectId property
    /// </summary>
    public McObjectId ObjectId
    {
      get { return m_ObjectId; }
      set { m_ObjectId = value; }
    }

    public bool Result
    {
      get { return m_Result; }
      set { m_Result = value; }
    }

  }
  /// <summary>
  /// class InputResult
  /// </summary>
  public class InputResult : InputEventArgs
  {
    /// <summary>
    /// Several names share a value: Ok, Success and Sccess equal Normal, KeyWord equals Keyword and
    /// HotKey equals Command, so a switch can list only one name per value. Point and SelectionCode
    /// follow Finish as 9002 and 9003.
    /// </summary>
    public enum ResultCode
    {
      Normal = 1,
      Cancel = 2,
      Enter = 3,
      Command = 4,
      None = 0,
      Ok = Normal,
      OnSubmit = 6,
      OnRightButton = 7,
      Keyword = 8
,
Success = Normal,
Sccess = Normal,
KeyWord = Keyword,
HotKey = Command,
Error = 9,
Failed = 10
    , Finish = 9001, Point, SelectionCode // names 012 uses
}
    protected ResultCode m_result;

    /// <summary>
    /// Maps the native hres: 0 gives Normal, 1 gives Enter, 0x4BA01 gives Command, and every other
    /// value, negative ones included, gives Cancel. Codes such as Keyword or Error can only be
    /// assigned later through Result.
    /// </summary>
    internal InputResult(double val, InputJig owner, int hres)
      : base(val, owner)
    {
      if (hres == 0)
        m_result = ResultCode.Normal;
      else if (hres == 1)
        m_result = ResultCode.Enter;
      else if (hres == 0x4BA01)
        m_result = ResultCode.Command;
      else 
        m_result = ResultCode.Cancel;
    }

    /// <summary>
    /// Uses the same hres mapping as the value constructor, after the base constructor has received
    /// the native entity info.
    /// </summary>
    unsafe internal InputResult(EM_Entity* eminfo, InputJig owner, int hres)
      : base(eminfo, owner)
    {
      if (hres == 0)
        m_result = ResultCode.Normal;
      else if (hres == 1)
        m_result = ResultCode.Enter;
      else if (hres == 0x4BA01)
        m_result = ResultCode.Command;
      else
        m_result = ResultCode.Cancel;
    }

    /// <summary>
    /// Result property
    /// </summary>
    public ResultCode Result
    {
      get { return m_result; }
      set { m_result = value; }
    }
  }

  public class DynamicDimensionContainerEventArgs : EventArgs 
  {
    protected McDynamicDimensionContainer m_DDC;

    /// <summary>
    /// The container starts null; FireGetDynamicDimensionContainer returns whatever a handler
    /// stored here, or null if none did.
    /// </summary>
    internal DynamicDimensionContainerEventArgs()
    {
      m_DDC = null;
    }

    public McDynamicDimensionContainer DynamicDimensionContainer
    {
      get { return m_DDC; }
      set { m_DDC = value; }
    }
  }

  public partial class DynamicDimensionValuesEventArgs : EventArgs
  {
    protected System.Collections.Generic.List<uint> m_listIDs;
    protected System.Collections.Generic.List<double> m_listValues;

    /// <summary>
    /// Only getters exist, but handlers still receive the list objects themselves and can change
    /// their contents.
    /// </summary>
    public System.Collections.Generic.List<uint> DimensionIDs
    {
      get { return m_listIDs; }
    }

    public System.Collections.Generic.List<double> DimensionValues
    {
      get { return m_listValues; }   
    }
  }

  /// <summary>
  /// class InputJig
  /// </summary>
  public partial class InputJig : IDisposable
  {
    /// <summary>
    /// ExcludeDims dereferences m_pParams directly, so that pointer must refer to a valid EM_Params
    /// block before the property is used.
    /// </summary>
    unsafe internal IEntityMonitor* m_pMonitor;
    unsafe internal EM_Params* m_pParams;
    unsafe internal MUniEntSink* m_pSink;
    /// <summary>
    /// A bit set holding the InputReturnMode bits, plus bit 5 (32) for DashLine and bit 9 (512) for
    /// ForceInputNumbers.
    /// </summary>
    internal int m_emCodes;

    internal string m_commands;
    public void SetInputOptions(InputJig.InputReturnMode mode)
    {
      // Clears only NotNull, NotZero, Noneg, Other and AllowSpaces (mask 0x1087) before OR-ing in
      // mode, so ReturnEachPoint, DynDimInput, DashLine and ForceInputNumbers bits set earlier
      // stay set. For example, 0x2021 with mode NotZero becomes 0x2020 and then 0x2022.
      m_emCodes = (m_emCodes & ~0x1087) | (int)mode;
    }

    /// <summary>
    /// These are plain public delegate fields rather than events, so assigning with = replaces all
    /// earlier handlers, while += chains a new one.
    /// </summary>
    public System.EventHandler<InputEventArgs> MouseMove;
    public System.EventHandler<CommandEventArgs> OnCommand;
    public System.EventHandler<DynamicDimensionContainerEventArgs> GetDynamicDimensionContainer;
    public System.EventHandler<DynamicDimensionValuesEventArgs> SetDynamicDimensionValues;
    public System.EventHandler<System.EventArgs> SwitchDynamicDimensionMode;
    public System.EventHandler<SelectionChangedEventArgs> SelectionAddFilter;
    public System.EventHandler<SelectionChangedEventArgs> SelectionRemoveFilter;

    /// <summary>
    /// Nothing happens without a subscriber, and *fHighlight is left as it was. With a subscriber,
    /// the native flag seeds Accept and the handler's final Accept is written back.
    /// </summary>
    unsafe internal void FireMouseMove(EM_Entity* eminfo, bool* fHighlight)
    {
      if (null != MouseMove)
      {
        InputEventArgs args = new InputEventArgs(eminfo, this);
        args.Accept = *fHighlight;
        MouseMove(this, args);
        *fHighlight = args.Accept;
      }
    }
    /// <summary>
    /// Returns the handler's Continue, which is true unless the handler cleared it. With no
    /// subscriber it returns false, so the caller sees the same value for no handler as for a
    /// handler that asked to stop.
    /// </summary>
    unsafe internal bool FireCommandEvent(char* szCommand, uint cmd)
    {
      if (null != OnCommand)
      {
        CommandEventArgs args = new CommandEventArgs(szCommand, cmd);
        OnCommand(this, args);
        return args.Continue;
      }
      return false;
    }
    /// <summary>
    /// Returns null both when nothing is subscribed and when the handler left the container unset.
    /// </summary>
    internal McDynamicDimensionContainer FireGetDynamicDimensionContainer()
    {
      if (null != GetDynamicDimensionContainer)
      {
        DynamicDimensionContainerEventArgs args = new DynamicDimensionContainerEventArgs();
        GetDynamicDimensionContainer(this, args);
        return args.DynamicDimensionContainer;
      }
      return null;
    }
    /// <summary>
    /// The native ID array, value array and count go to the args constructor. The result is true
    /// whenever a handler is subscribed, whatever the handler did, and false otherwise.
    /// </summary>
    unsafe internal bool FireSetDimValues(uint* pdwIDs, double* prValues, uint dwCount)
    {
      if (null != SetDynamicDimensionValues)
      {
        DynamicDimensionValuesEventArgs args = new DynamicDimensionValuesEventArgs(pdwIDs, prValues, dwCount);
        SetDynamicDimensionValues(this, args);
        return true;
      }
      return false;
    }
    internal void FireSwitchDynamicDimensionMode()
    {
      if (null != SwitchDynamicDimensionMode)
      {
        System.EventArgs args = new System.EventArgs();
        SwitchDynamicDimensionMode(this, args);
      }
    }

    /// <summary>
    /// The finalizer and Dispose both reach Release through Dispose(bool).
    /// </summary>
    ~InputJig() { Dispose(false); }

    protected virtual void Dispose(bool disposing)
    {
      Release();
    }

    public void Dispose()
    {
      Dispose(true);
      // Suppressing finalization after an explicit Dispose keeps the finalizer from calling
      // Release a second time.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// These overloads wrap the id in a new McObjectComplexId and forward to the four-argument
    /// CustomInput. This one and the two-argument form pass false for
    /// selectWholeObjectIfApplicable; the single-id forms pass McObjectId.Null as the viewport.
    /// </summary>
    static public bool CustomInput(McObjectId idViewport, McObjectComplexId objectId, bool exitLoop)
    {
      return CustomInput(idViewport, new McObjectComplexId(objectId), exitLoop
        , false);
    }
    static public bool CustomInput(McObjectId objectId, bool exitLoop, bool selectWholeObjectIfApplicable)
    {
      return CustomInput(McObjectId.Null, new McObjectComplexId(objectId), exitLoop
        , selectWholeObjectIfApplicable);
    }
    static public bool CustomInput(McObjectId objectId, bool exitLoop)
    {
      return CustomInput(McObjectId.Null, new McObjectComplexId(objectId), exitLoop
        , false);
    }
    /// <summary>
    /// The short forms forward null, 0, 0d or false to the fuller overloads.
    /// </summary>
    public InputResult GetPoint() { return GetPoint(null); }
    public InputResult GetAngle() { return GetAngle(null); }
    public InputResult GetDistance() { return GetDistance(null); }
    public bool GetIntNumber(string prompt, out int value) { return GetIntNumber(prompt, out value, 0); }
    public bool GetRealNumber(string prompt, out double value) { return GetRealNumber(prompt, out value, 0d); }
    public string GetText(string prompt) { return GetText(prompt, false); }

    public bool ExcludeDims
    {
      // Reads and writes a bool stored at the very start of the EM_Params block.
      get { unsafe { return *(bool*) m_pParams; } }
      set { unsafe { *(bool*)m_pParams = value; } }
    }

    public bool DashLine
    {
      // Bit 5 (value 32) of m_emCodes. The setter clears the bit first and sets it again only for
      // true, leaving all other bits unchanged.
      get { return ((m_emCodes >> 5) & 0x01)!=0; }
      set
      { 
        int iMask = ~32;
        m_emCodes &= iMask;
        if(true == value){
          m_emCodes |= 32;
        }
      }
    }

    public bool ForceInputNumbers
    {
      // Bit 9 (value 512) of m_emCodes, handled the same way as DashLine.
      get { return((m_emCodes >> 9) & 0x01) != 0; }
      set
      {
        int iMask = ~512;
        m_emCodes &= iMask;
        if (true == value)
        {
          m_emCodes |= 512;
        }
      }
    }
    public void SetCommands(string commands)
    {
      // Stores the string as given. A later CommandBuilder.Complete overwrites it, and this call
      // overwrites any completed list.
      m_commands = commands;
    }
    public CommandBuilder BuildCommand()
    {
      return new CommandBuilder(this);
    }
    /// <summary>
    /// Same as BuildCommand() but with the default and current command ids already recorded through
    /// State.
    /// </summary>
    public CommandBuilder BuildCommand(int defaultCmd, int currentCmd)
    {
      CommandBuilder cmdBuilder = new CommandBuilder(this);
      cmdBuilder.State(defaultCmd, currentCmd);
      return cmdBuilder;
    }

  //Describes input options
    [Flags]
    public enum InputReturnMode
    {
      NotNull             =0x0001,
      NotZero             =0x0002,
      Noneg               =0x0004,
      Other               =0x0080,
      AllowSpaces         =0x1000,
      ReturnEachPoint     =0x2000,
      DynDimInput         =0x4000
    }

    /// <summary>
    /// Command builder class
    /// </summary>
    public class CommandBuilder
    {
      /// <summary>
      /// Both stay -1 until State is called; Complete writes them as the second and third fields.
      /// </summary>
      internal int m_defaultCmd;
      internal int m_currentCmd;
      /// <summary>
      /// Each entry is kept already formatted as id/displayName/name; including its trailing
      /// semicolon.
      /// </summary>
      internal System.Collections.Generic.List<string> m_commands;
      internal InputJig m_owner;

      internal CommandBuilder(InputJig owner)
      {
        m_defaultCmd = -1;
        m_currentCmd = -1;
        m_commands = new System.Collections.Generic.List<string>();
        m_owner = owner;
      }

      public CommandBuilder Add(int id, string displayName, string name)
      {
        // Appends by inserting at the current count.
        return Insert(m_commands.Count, id, displayName, name);
      }
      public CommandBuilder Add(int id, string name)
      {
        return Add(id, name, name);
      }
      /// <summary>
      /// List.Insert throws ArgumentOutOfRangeException for an index below 0 or above the entry
      /// count. Ids are not checked for duplicates, so the same id can be added twice.
      /// </summary>
      public CommandBuilder Insert(int index, int id, string displayName, string name)
      {
        string cmd = string.Format("{0}/{1}/{2};", id, displayName, name);
        m_commands.Insert(index, cmd);
        return this;
      }
      public CommandBuilder Insert(int index, int id, string name)
      {
        return Insert(index, id, name, name);
      }
      public CommandBuilder Remove(int id)
      {
        // The trailing slash keeps id 1 from matching an entry that starts with 12/.
        string _id = id.ToString() + "/";
        int iIndex = 0;
        int iCount = m_commands.Count;
        if (0 < iCount)
        {
          // Stops at the first entry whose id matches. If none matches, iIndex reaches iCount; on
          // an empty list the loop is skipped with iIndex 0 equal to iCount. Either way nothing is
          // removed.
          while (false == m_commands[iIndex].StartsWith(_id))
          {
            ++iIndex;
            if (iIndex >= iCount)
              break;
          }
        }
        // Only the first match is removed, so later entries with the same id remain.
        if (iIndex < iCount)
          m_commands.RemoveAt(iIndex);

        return this;
      }

      /// <summary>
      /// Builds the header 2;default;current; followed by every entry in order. For example,
      /// State(1,1) with Add(1,"Yes") and Add(2,"No") gives 2;1;1;1/Yes/Yes;2/No/No;.
      /// </summary>
      public void Complete()
      {
        StringBuilder cmd = new StringBuilder();
        cmd.AppendFormat("{0};{1};{2};", 2, m_defaultCmd, m_currentCmd);
        foreach(string item in m_commands) {
          cmd.Append(item);
        }
        // The jig sees nothing from the builder until this assignment, which replaces any string
        // set by SetCommands or an earlier Complete.
        m_owner.m_commands = cmd.ToString();

      }

      /// <summary>
      /// Returns the builder to its freshly constructed state: no entries and both command ids -1.
      /// </summary>
      public CommandBuilder Reset()
      {
        m_commands.Clear();
        m_defaultCmd = -1;
        m_currentCmd = -1;
        return this;
      }
      public CommandBuilder State(int defaultCmd, int currentCmd)
      {
        m_defaultCmd = defaultCmd;
        m_currentCmd = currentCmd;
        return this;
      }
    }

    /// <summary>
    /// Each override value is a single bit from 1&lt;&lt;9 upward, and Current is 0 with no bit
    /// set.
    /// </summary>
    public enum Osnap3dOverrideMode
    {
      Current     = 0,
      Override    = 0x1 << 9,
      OverrideIfEmpty = 0x1 << 10,
      Add         = 0x1 << 11
      , eNoSnap   = 0x1 << 12 // 044's: no 3D object snap
    };
    /// <summary>
    /// Current is 0; the other values are single bits 0, 1, 3 and 6 and can be combined.
    /// </summary>
    public enum OsnapOverrideMode
    {
      Current     = (0x0 << 0),
      Override    = (0x1 << 0),
      OverrideIfEmpty = (0x1 << 1),
      Add         = (0x1 << 3),
      Ignore      = (0x1 << 6)
    }
    public partial class PropertyInpector
    {
    }
    public partial class AreaManager
    {
    }
  };

}
