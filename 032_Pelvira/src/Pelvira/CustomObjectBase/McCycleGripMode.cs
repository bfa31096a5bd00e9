using System.Linq;


using Pelvira;
using Pelvira.CustomObjectBase;
using Pelvira.Symbol;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;


namespace Pelvira.CustomObjectBase
{
  /// <summary>
  /// Defines grip mode for dynamic modifiers like cycle grips. 
  /// PLEASE NOTE: 
  /// it's name is 'McCycleGripMode' although it is used by dynamic modifier object and
  /// not by cycle grips object.
  /// 
  /// <LeftMouseClickToChangeDynamicModifierGripModes>
  /// Setting two modes like in example below CYCLE GRIPS can change dynamic modifier grip mode 
  /// by Left-Mouse Click:
  /// 
  ///   // In OnMcSerialization()
  ///   list.Add( new McCycleGripMode( Id_ModeLines, GripCursor.CrosshairMinus, GripAction.Immediate, null));
  ///   list.Add( new McCycleGripMode( Id_ModeCurve, GripCursor.CrosshairCurve, GripAction.Immediate, null));
  ///   
  /// Setting a mode with not null text DisplayText = "Toggle Lines/Curve Mode" IN ADDITION TO THE ABOVE
  /// CYCLE GRIPS WILL CHANGE DYNAMIC MODIFIER GRIP MODE by [Left-Mouse Click]+[Ctrl].   
  /// 
  ///   list.Add( new McCycleGripMode( Id_ModeCurve, GripCursor.CrosshairCurve, GripAction.Immediate, "Toggle Lines/Curve Mode"));
  /// 
  /// </LeftMouseClickToChangeDynamicModifierGripModes>
  /// 
  /// <DynamicModifierGripModesDefaults>
  /// Dynamic modifier object may have its own grip modes, different from McCycleGripMode.
  /// It should be specified as a default in the class declaration.
  /// 
  ///   [McDefaultListOfModifyerObjectProperty(typeof(McCycleGripMode[]), "TargetPolylineOrSpline")]
  /// </DynamicModifierGripModesDefaults>
  ///  
  /// <DynamicModifierGripModesChangeByCommand>
  /// This grip mode can be changed to pre-defined values of the dynamic modifier object by command:
  /// 
  ///   [Command( "Dynamic Modifier Changes Grip Mode by Command ....")]
  ///   [CommandAliases( "MOD1")]
  ///   [McCheckProperty(typeof(McCycleGripMode[]), "Pelvira.CustomObjectBase.McCycleGripMode[]")]
  ///   [McGetProperty(typeof(McDynamicModifierExample), "TargetGripMode,Pelvira.CustomObjectBase.McCycleGripMode[]")]
  ///   [McSetProperty(typeof(McDynamicModifierExample), "TargetGripMode,pelvira.cycleGripMode[]")]
  ///   [CommandCategory("Pelvira.CustomObjectBase.ExamplesOfDynamicObjects.BothModifyerAndCycleGrips1")]
  /// </DynamicModifierGripModesChangeByCommand>  
  /// </summary>
  public class McCycleGripMode
  {
    #region GripActions
    /// <summary>
    /// Numeric values are fixed explicitly, so they remain stable if stored or exchanged as
    /// integers.
    /// </summary>
    public enum GripAction
    {
      DragOn=0,
      Immediate=1, 
      Command=2
    };
    #endregion
    
    #region GripCursors
    public enum GripCursor
    {
      None=0,
      CrosshairPlus=1,
      CrosshairMinus=2,
      CrosshairCurve=3,
      CrosshairLine=4
    };
    #endregion

    private uint m_id;
    private GripCursor m_CursorType;
    private GripAction m_ActionType;
    private string m_sDysplayText;

    public McCycleGripMode( uint id, GripCursor cursorType, GripAction actionType, string sDysplayText)
    {
      m_id = id;
      m_CursorType = cursorType;
      m_ActionType = actionType;
      m_sDysplayText = sDysplayText;
    }

    /// <summary>
    /// Just for compilation of code? Else code will not be compild.
    /// </summary>
    public McCycleGripMode() 
    {
      m_id = 0;
      m_CursorType = GripCursor.None;
      m_ActionType = GripAction.DragOn;
      m_sDysplayText  = "";
    }

    public uint Id {
      get { return m_id; }
      set { m_id = value; }
    }
    public GripCursor CursorType
    {
      get { return m_CursorType; }
      set { m_CursorType = value; }
    }
    public GripAction ActionType
    {
      get { return m_ActionType; }
      set { m_ActionType = value; }
    }
    public string DysplayText
    {
      get { return m_sDysplayText; }
      set { m_sDysplayText = value; }
    }
  }
}
