/*
 * Holds one rule query as a data object: identity strings, a Type, and two mirrored sides, left
 * and right. Each side has check flags, object type names, a FilterSet and collected object ids.
 * IFC objects are kept per string key as sets of IfcIdSet, while other objects are referenced by
 * long ids whose data sits in one set of dictionaries for both sides. Collection properties are
 * get-only and created with the instance, so callers fill them in place; only ObjectTypesLeft and
 * ObjectTypesRight can be swapped for new sets.
 */
using SeldaRia.FilterClasses;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Runtime;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace SeldaRia.RuleClasses
{
  public class JsRuleQuery
  {
    private string m_sysName;
    private string m_name;
    private string m_type;
    private bool? m_isSingleObjectList;
    /// <summary>
    /// The six check flags are public fields that default to true and are also exposed through
    /// matching properties, so writing either way changes the same value.
    /// </summary>
    public bool m_isCheckIfcObjectsLeft = true;
    public bool m_isCheckIfcObjectsRight = true;
    public bool m_isCheckFlatGeometryLeft = true;
    public bool m_isCheckFlatGeometryRight = true;
    public bool m_isCheckOtherObjectsLeft = true;
    public bool m_isCheckOtherObjectsRight = true;
    private bool m_isNotIfcObjectsSelectedLeft = false;
    private bool m_isNotIfcObjectsSelectedRight = false;
    private HashSet<string> m_objectTypesLeft = new HashSet<string>();
    private HashSet<string> m_objectTypesRight = new HashSet<string>();
    private FilterSet m_filterSetLeft = new FilterSet();
    private FilterSet m_filterSetRight = new FilterSet();
    /// <summary>
    /// Per side, maps a string key to a set of IfcIdSet entries; the HashSet drops duplicates by
    /// the equality IfcIdSet provides.
    /// </summary>
    private Dictionary<string, HashSet<IfcIdSet>> m_ifcObjectIdsLeft = new Dictionary<string, HashSet<IfcIdSet>>();
    private Dictionary<string, HashSet<IfcIdSet>> m_ifcObjectIdsRight = new Dictionary<string, HashSet<IfcIdSet>>();
    /// <summary>
    /// Long ids of non-IFC objects per side; duplicates collapse in the HashSet.
    /// </summary>
    private HashSet<long> m_notIfcObjectIdsLeft = new HashSet<long>();
    private HashSet<long> m_notIfcObjectIdsRight = new HashSet<long>();
    /// <summary>
    /// These three dictionaries are not split by side, and their long keys share the type of the
    /// ids in NotIfcObjectIdsLeft and NotIfcObjectIdsRight. Centre lines are raw double arrays
    /// whose length is not fixed here.
    /// </summary>
    private Dictionary<long, NotIfcObject> m_notIfcObjects = new Dictionary<long, NotIfcObject>();
    private Dictionary<long, Dictionary<string, string>> m_notIfcObjectsProperties = new Dictionary<long, Dictionary<string, string>>();
    private Dictionary<long, double[]> m_notIfcObjectsCenterLines = new Dictionary<long, double[]>();
    /// <summary>
    /// Each pair is a string array whose length this class does not constrain.
    /// </summary>
    private List<string[]> m_pairs = new List<string[]>();
    private ObservableCollection<JsRuleQueryParameter> m_parameters = new ObservableCollection<JsRuleQueryParameter>();

    public string SysName
    {
      get
      {
        return m_sysName;
      }
      set
      {
        // Whichever branch runs, the field equals value afterwards; the check only skips rewriting
        // an equal string.
        if (m_sysName == null || m_sysName != value)
        {
          m_sysName = value;
        }
      }
    }

    public string Name
    {
      get
      {
        return m_name;
      }
      set
      {
        // Same rule as SysName.
        if (m_name == null || m_name != value)
        {
          m_name = value;
        }
      }
    }

    public string Type
    {
      get
      {
        return m_type;
      }
      set
      {
        if (m_type != value)
        {
          m_type = value;
        }
      }
    }

    public bool? IsSingleObjectList
    {
      get
      {
        return m_isSingleObjectList;
      }
      set
      {
        m_isSingleObjectList = value;
      }
    }

    public bool IsCheckIfcObjectsLeft
    {
      get
      {
        return m_isCheckIfcObjectsLeft;
      }
      set
      {
        m_isCheckIfcObjectsLeft = value;
      }
    }

    public bool IsCheckIfcObjectsRight
    {
      get
      {
        return m_isCheckIfcObjectsRight;
      }
      set
      {
        m_isCheckIfcObjectsRight = value;
      }
    }

    public bool IsCheckFlatGeometryLeft
    {
      get
      {
        return m_isCheckFlatGeometryLeft;
      }
      set
      {
        m_isCheckFlatGeometryLeft = value;
      }
    }

    public bool IsCheckFlatGeometryRight
    {
      get
      {
        return m_isCheckFlatGeometryRight;
      }
      set
      {
        m_isCheckFlatGeometryRight = value;
      }
    }

    public bool IsCheckOtherObjectsLeft
    {
      get
      {
        return m_isCheckOtherObjectsLeft;
      }
      set
      {
        m_isCheckOtherObjectsLeft = value;
      }
    }

    public bool IsCheckOtherObjectsRight
    {
      get
      {
        return m_isCheckOtherObjectsRight;
      }
      set
      {
        m_isCheckOtherObjectsRight = value;
      }
    }

    public bool IsNotIfcObjectsSelectedLeft
    {
      get
      {
        return m_isNotIfcObjectsSelectedLeft;
      }
      set
      {
        m_isNotIfcObjectsSelectedLeft = value;
      }
    }

    public bool IsNotIfcObjectsSelectedRight
    {
      get
      {
        return m_isNotIfcObjectsSelectedRight;
      }
      set
      {
        m_isNotIfcObjectsSelectedRight = value;
      }
    }

    public HashSet<string> ObjectTypesLeft
    {
      get
      {
        return m_objectTypesLeft;
      }
      set
      {

        // SequenceEqual checks items in enumeration order, so a set with the same items may still
        // be replaced. A set whose items match in order is not stored: the old instance stays, and
        // later edits to the passed set will not reach this query. A null value throws
        // ArgumentNullException from SequenceEqual unless the field is already null.
        if (m_objectTypesLeft == null || !m_objectTypesLeft.SequenceEqual(value))
        {
          m_objectTypesLeft = value; 
        }
      }
    }

    public HashSet<string> ObjectTypesRight
    {
      get
      {
        return m_objectTypesRight;
      }
      set
      {

        // Same rule as ObjectTypesLeft.
        if (m_objectTypesRight == null || !m_objectTypesRight.SequenceEqual(value))
        {
          m_objectTypesRight = value;
        }
      }
    }

    /// <summary>
    /// Created with the query and get-only, so filters are added to this FilterSet rather than
    /// replacing it.
    /// </summary>
    public FilterSet FilterSetLeft
    {
      get
      {
        return m_filterSetLeft;
      }
    }

    public FilterSet FilterSetRight
    {
      get
      {
        return m_filterSetRight;
      }
    }

    public Dictionary<string, HashSet<IfcIdSet>> IfcObjectIdsLeft
    {
      get
      {
        return m_ifcObjectIdsLeft;
      }
    }

    public Dictionary<string, HashSet<IfcIdSet>> IfcObjectIdsRight
    {
      get
      {
        return m_ifcObjectIdsRight;
      }
    }

    public HashSet<long> NotIfcObjectIdsLeft
    {
      get
      {
        return m_notIfcObjectIdsLeft;
      }
    }

    public HashSet<long> NotIfcObjectIdsRight
    {
      get
      {
        return m_notIfcObjectIdsRight;
      }
    }

    public Dictionary<long, NotIfcObject> NotIfcObjects
    {
      get
      {
        return m_notIfcObjects;
      }
    }

    public Dictionary<long, Dictionary<string, string>> NotIfcObjectsProperties
    {
      get
      {
        return m_notIfcObjectsProperties;
      }
    }

    public Dictionary<long, double[]> NotIfcObjectsCenterLines
    {
      get
      {
        return m_notIfcObjectsCenterLines;
      }
    }

    public List<string[]> Pairs
    {
      get
      {
        return m_pairs;
      }
    }

    public ObservableCollection<JsRuleQueryParameter> Parameters
    {
      get
      {
        return m_parameters;
      }
    }
  }
}
