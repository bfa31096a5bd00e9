using System;
using System.Collections;
using Teigha.Geometry;
using HostMgd.Internal;
using HostMgd.Runtime;

namespace HostMgd.EditorInput
{
  /// <summary>
  /// This class lets you specify that the rubber-band from the GetCorner()
  /// prompt start from a fixed base point.
  /// For example, in the case of the CIRCLE command the first point is shown 
  /// as a center from which the rubber-band circle is stretched when you specify 
  /// the second point.
  /// </summary>
  public class PromptCornerOptions : PromptEditorOptions
  {
    private Point3d m_basePoint;

    internal unsafe PromptCornerOptions(OdGePoint3d* pointIn,
                                       char* promptString, int initGetFlags, char* pKeywords)
      : base(promptString, initGetFlags, pKeywords)
    {
      // A null native point leaves the base point at the origin.
      if(pointIn != null)
      {
        // The value is copied out of native memory, so later changes to that memory are not seen.
        var dPoint = (Point3d)(*pointIn);
        m_basePoint = dPoint;
      }
      // Keeps this object alive until construction is done while native pointers are still in use.
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Constructs a PromptCornerOptions.
    /// </summary>
    public PromptCornerOptions(string messageAndKeywords, string globalKeywords, Point3d basePoint)
      : base(messageAndKeywords, globalKeywords)
    {
      // Only stores the base point; the flags stay at the base default of 1, so empty input is
      // rejected.
      m_basePoint = basePoint;
    }

    /// <summary>
    /// Constructs a PromptCornerOptions.
    /// </summary>
    public PromptCornerOptions(string message, Point3d basePoint)
      : base(message)
    {
      m_basePoint = basePoint;
    }

    /// <summary>
    /// Gets and sets the bool value that controls whether the point with the coordinates 
    /// outside the drawing limits is allowed.
    /// If the argument is true, any real points are allowed. 
    /// If the argument is false(default), only the points whose X and Y values 
    /// are between drawing limits are returned.
    /// </summary>
    public bool AllowArbitraryInput
    {
      get { return base.AllowArbitraryInput; }
      set { base.AllowArbitraryInput = value; }
    }

    /// <summary>
    /// Gets and sets the bool value that controls whether the command input can be empty.
    /// If the argument is true, an empty data input is allowed. 
    /// If the argument is false(default), an empty data input is not accepted.
    /// </summary>
    public bool AllowNone
    {
      get { return base.AllowNone; }
      set { base.AllowNone = value; }
    }

    /// <summary>
    /// Gets and sets the point that represents the reference point of the rubber-band.
    /// </summary>
    public Point3d BasePoint
    {
      get { return m_basePoint;}
      set { m_basePoint = value;}
    }

    /// <summary>
    /// Gets and sets the bool value that controls whether the limits are checked.
    /// If the argument is true(default), checks the drawing limits when user enters the second point.
    /// If the argument is false, no drawing limits check will be performed.
    /// </summary>
    public bool LimitsChecked
    {
      get { return base.LimitsChecked; }
      set { base.LimitsChecked = value; }
    }

    /// <summary>
    /// Gets and sets the bool value that controls whether the dashed line is drawn during the
    /// rubber-band operation.
    /// If the argument is true, dashed line is drawn. 
    /// If the argument is false(default), no dashed line is drawn.
    /// </summary>
    public bool UseDashedLine
    {
      get { return base.UseDashedLine; }
      set { base.UseDashedLine = value; }
    }
  }

  /// <summary>
  /// This class stores the options that are used with the GetPoint() prompt,
  /// including whether the rubber-band starts from a fixed base point.
  /// </summary>
  /// <seealso cref="Editor.GetCorner(PromptCornerOptions)"/>
  /// <seealso cref="Editor.GetPoint(PromptPointOptions)"/>
  /// <seealso cref="Editor.GetRectangle(out Point3d, out Point3d)"/>
  /// <seealso cref="Editor.GetDistance(PromptDistanceOptions)"/>
  public class PromptPointOptions : PromptCornerOptions
  {
    private bool m_UseBasePoint;

    public PromptPointOptions(string message) : base(message, new Point3d()) { }

    public PromptPointOptions(string messageAndKeywords, string globalKeywords) : base(messageAndKeywords, globalKeywords, new Point3d()) { }

    /// <summary>
    /// Gets and sets the bool value that controls whether the base point is used.
    /// </summary>
    public bool UseBasePoint
    {
      get { return m_UseBasePoint; }
      set { m_UseBasePoint = value;}
    }
  }


  /// <summary>
  /// This class stores the options that are used with the Editor.GetAngle() method.
  /// </summary>
  public sealed class PromptAngleOptions : PromptEditorOptions
  {
    private Point3d m_basePoint;
    private bool m_UseAngleBase;
    private bool m_UseBasePoint;

    /// <summary>
    /// Constructs a PromptAngleOptions.
    /// </summary>
    public PromptAngleOptions(string messageAndKeywords, string globalKeywords)
      : base(messageAndKeywords, globalKeywords)
    {
      // The angle base is used by default and the base point is not, so angles are measured
      // without a rubber-band origin unless enabled.
      m_UseAngleBase = true;
      m_UseBasePoint = false;
    }

    /// <summary>
    /// Constructs a PromptAngleOptions.
    /// </summary>
    public PromptAngleOptions(string message)
      : base(message)
    {
      m_UseAngleBase = true;
      m_UseBasePoint = false;
    }

    /// <summary>
    /// Gets and sets the bool value that controls whether the point with the coordinates 
    /// outside the drawing limits is allowed.
    /// If the argument is true, any real points are allowed. 
    /// If the argument is false(default), only the points whose X and Y values 
    /// are between drawing limits are returned.
    /// </summary>
    public bool AllowArbitraryInput
    {
      get { return base.AllowArbitraryInput; }
      set { base.AllowArbitraryInput = value; }
    }

    /// <summary>
    /// Gets and sets the bool value that controls whether the command input can be empty.
    /// If the argument is true, an empty data input is allowed. 
    /// If the argument is false(default), an empty data input is not accepted.
    /// </summary>
    public bool AllowNone
    {
      get { return base.AllowNone; }
      set { base.AllowNone = value; }
    }

    /// <summary>
    /// Gets and sets the bool value that controls whether the zero coordinates data are allowed.
    /// If the argument is true, coordinates are accepted even if they are set to 0.
    /// If the argument is false(default), the value returned for each coordinate must be non-zero.
    /// </summary>
    public bool AllowZero
    {
      get { return base.AllowZero; }
      set { base.AllowZero = value; }
    }

    /// <summary>
    /// Gets and sets the bool value that controls whether the dashed line is drawn during the
    /// rubber-band operation.
    /// If the argument is true, dashed line is drawn. 
    /// If the argument is false(default), no dashed line is drawn.
    /// </summary>
    public bool UseDashedLine
    {
      get { return base.UseDashedLine; }
      set { base.UseDashedLine = value; }
    }

    /// <summary>
    /// Gets and sets the Point3d that represents the first end-point of an angle.
    /// </summary>
    public Point3d BasePoint
    {
      get { return m_basePoint; }
      set { m_basePoint = value;}
    }

    /// <summary>
    /// Gets and sets the default value. The default value will be used when
    /// UseDefaultValue is set to true. You have to provide the value using this
    /// property before calling Editor.GetAngle(). 
    /// </summary>
    public double DefaultValue
    {
      get { return (double)DefaultValueWorker; }
      // Boxes the double; this throws InvalidOperationException on read-only options.
      set { DefaultValueWorker = value;}
    }

    /// <summary>
    /// Gets and sets the bool value that controls whether the angle base used.
    /// Set this value to true if the AngleBase() should be used
    /// to determine the base direction.
    /// </summary>
    public bool UseAngleBase
    {
      get { return m_UseAngleBase; }
      set { m_UseAngleBase = value;}
    }

    /// <summary>
    /// Gets and sets the bool value that controls whether the base point is used when
    /// determining the angle value.
    /// Set this value to true if the BasePoint
    /// should be used as the starting point of the angle vector, and false
    /// to use the center of the current view.
    /// </summary>
    public bool UseBasePoint
    {
      get { return m_UseBasePoint; }
      set { m_UseBasePoint = value;}
    }

    /// <summary>
    /// Gets and sets the bool value that controls whether to use the default value value.
    /// Set this value to true when the default value is provided and
    /// should be returned if the user input only an Enter.
    /// </summary>
    public bool UseDefaultValue
    {
      get { return base.UseDefaultValue; }
      set { base.UseDefaultValue = value; }
    }

    /// <summary>
    /// Formats in the current angular units; -1 is passed through to the converter unchanged.
    /// </summary>
    internal sealed override string GetDefaultValueString()
    {
      // Throws NullReferenceException when no default has been set.
      var dDefaultValue = (double)DefaultValueWorker;
      return Converter.AngleToString(dDefaultValue, AngularUnitFormat.Current, -1);
    }
  }

  /// <summary>
  /// This class stores the options passed as an argument to the
  /// Editor.GetEntity() prompt method.
  /// </summary>
  public sealed class PromptEntityOptions : PromptEditorOptions
  {
    /// <summary>
    /// Constructs a PromptEntityOptions.
    /// </summary>
    public PromptEntityOptions(string messageAndKeywords, string globalKeywords)
      : base(messageAndKeywords, globalKeywords)
    {
      // The type and exact-match lists run in parallel, sharing one index per allowed class.
      m_AllowObjectOnLockedLayer = false;
      m_arrayBool = new ArrayList();
      m_arrayType = new ArrayList();
      // Every public constructor starts with this reject message.
      m_RejectMessage = "Inadmissible type";
    }

    /// <summary>
    /// Constructs a PromptEntityOptions.
    /// </summary>
    public PromptEntityOptions(string message)
      : base(message)
    {
      m_AllowObjectOnLockedLayer = false;
      m_arrayBool = new ArrayList();
      m_arrayType = new ArrayList();
      m_RejectMessage = "Inadmissible type";
    }

    /// <summary>
    /// The native path starts with empty type lists and the default reject message.
    /// </summary>
    internal unsafe PromptEntityOptions(char* promptString,
                                       int initGetFlags, char* pKeywords, bool allowObjectOnLockedLayer)
      : base(promptString, initGetFlags, pKeywords)
    {
      m_AllowObjectOnLockedLayer = allowObjectOnLockedLayer;
      m_arrayBool = new ArrayList();
      m_arrayType = new ArrayList();
      m_RejectMessage = "Inadmissible type";
    }

    /// <summary>
    /// Gets and sets the bool value that controls whether the PickAnywhere check box is 
    /// checked in the entity selection dialog box.
    /// If the value is set to "true", the user has the option of specifying a position
    /// anywhere in the display when the user dialog box is active. The position is returned
    /// by the GetEntity() method as PickedPoint and used by some commands when the user 
    /// then presses ENTER to dismiss the dialog box.
    /// If the value is "false" (default), the user has to pick an entity to exit the dialog.
    /// </summary>
    public bool AllowNone
    {
      get { return base.AllowNone; }
      set { base.AllowNone = value; }
    }

    /// <summary>
    /// Gets and sets the bool value that specifies that the detected objects
    /// on the locked layers are be displayed in the selection process along with the
    /// filtering being done only on the selectable layers - entities on locked layers
    /// are shown with the locked icon.
    /// </summary>
    public bool AllowObjectOnLockedLayer
    {
      get { return m_AllowObjectOnLockedLayer; }
      set { m_AllowObjectOnLockedLayer = value;}
    }

    /// <summary>
    /// Adds the allowed class of the entity to be selected to the existing list.
    /// </summary>
    /// <param name="type"> The allowed entity type.
    /// </param>
    /// <param name="exactMatch"> If "true", only the exact class is accepted.
    /// If "false", a subclass of the class is accepted as well.
    /// </param>
    public void AddAllowedClass(Type type, bool exactMatch)
    {
      // Adding a type again updates its exact-match flag instead of adding a second entry.
      var index = m_arrayType.IndexOf(type);
      if(index < 0)
      {
        m_arrayType.Add(type);
        m_arrayBool.Add(exactMatch);
      } else m_arrayBool[index] = exactMatch;
    }

    /// <summary>
    /// Removes the allowed class of the entity from the list.
    /// </summary>
    public void RemoveAllowedClass(Type type)
    {
      var index = m_arrayType.IndexOf(type);
      if(index >= 0)
      {
        // Both lists must be changed together to keep their indexes aligned.
        m_arrayType.RemoveAt(index);
        m_arrayBool.RemoveAt(index);
      }
    }

    /// <summary>
    /// Sets the prompt message shown when the user selects an object of a type that is not allowed.
    /// The default message is "Inadmissible type".
    /// </summary>
    public void SetRejectMessage(string message)
    {
      m_RejectMessage = message;
    }

    internal string getRejectMessage()
    {
      return m_RejectMessage;
    }

    internal bool hasType(Type type)
    {
      // An empty list means every entity type is accepted.
      if(m_arrayType.Count == 0)
        return true;
      // An exact listed type is accepted whatever its exact-match flag.
      if(m_arrayType.IndexOf(type) >= 0)
        return true;
      for(var i = 0; i < m_arrayType.Count; ++i)
      {
        // A subclass is accepted only when its listed base was added with exactMatch false.
        if(type.IsSubclassOf((Type)m_arrayType[i]) && !((bool)m_arrayBool[i]))
        {
          return true;
        }
      }
      return false;
    }

    private bool m_AllowObjectOnLockedLayer;
    private ArrayList m_arrayType;
    private ArrayList m_arrayBool;
    private string m_RejectMessage;
  }

  /// <summary>
  /// This class stores the option that are used with the keyword prompt methods such as
  /// GetKeywords().
  /// </summary>
  public sealed class PromptKeywordOptions : PromptEditorOptions
  {
    internal unsafe PromptKeywordOptions(char* promptString,
                                        int initGetFlags, char* pKeywords) : base(promptString, initGetFlags, pKeywords) { }

    /// <summary>
    /// Constructs a PromptKeywordOptions.
    /// </summary>
    public PromptKeywordOptions(string messageAndKeywords, string globalKeywords)
      : base(messageAndKeywords, globalKeywords) { }

    /// <summary>
    /// Constructs a PromptKeywordOptions.
    /// </summary>
    public PromptKeywordOptions(string message)
      : base(message) { }

    /// <summary>
    /// Gets and sets the bool value that controls whether the point with the coordinates 
    /// outside the drawing limits is allowed.
    /// If the argument is true, any real points are allowed. 
    /// If the argument is false(default), only the points whose X and Y values 
    /// are between drawing limits are returned.
    /// </summary>
    public bool AllowArbitraryInput
    {
      get { return base.AllowArbitraryInput; }
      set { base.AllowArbitraryInput = value; }
    }

    /// <summary>
    /// Gets and sets the bool value that controls whether the command input can be empty.
    /// If the argument is true, an empty data input is allowed. 
    /// If the argument is false(default), an empty data input is not accepted.
    /// </summary>
    public bool AllowNone
    {
      get { return base.AllowNone; }
      set { base.AllowNone = value; }
    }
  }
}
