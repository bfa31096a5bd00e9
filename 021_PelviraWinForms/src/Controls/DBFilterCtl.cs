using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using System.Diagnostics;
using Pelvira.WinForms.Forms;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Test;

using Pelvira.ComponentModel;
using Pelvira.AplicationServices;
using Pelvira.Projects;
using Pelvira.DataServices;

namespace Pelvira.WinForms.Controls
{
  /// <summary>
  /// Interface for filter class. Official API.
  /// </summary>
  public partial class DBFilterCtl : UserControl, INetDbCtl
  {
    /// <summary>
    /// Class representing item on main ListView. If item is a rooted for tree structure then 
    /// ImageIndex, GroupIndex, xElement (XmlElement) and SubItems (HashSet<SubItem>) properties valid.
    /// </summary>
    private class ItemInfo
    {
      //*************** Public properties and method *****************
      //*************** Public properties and method *****************

      /// <summary>
      /// Creates new ItemInfo objects with all properties are null.
      /// </summary>
      public ItemInfo() { }

      /// <summary>
      /// Parent ListViewItem in tree structure. If value is null, item is root item.
      /// </summary>
      public ListViewItem Parent;

      /// <summary>
      /// ImageList image index for Item.
      /// </summary>
      public int ImageIndex;

      /// <summary>
      /// Technological group index
      /// </summary>
      public int GroupIndex;

      /// <summary>
      /// Objects items
      /// </summary>
      public HashSet<SubItem> SubItems = new HashSet<SubItem>();

      /// <summary>
      /// Private field which contains information about object represents with this item. 
      /// Normally it is XmlElement object but may contains any item type.
      /// Property xElement returns this field as XmlElement object.
      /// </summary>
      public object xTag = null;

      /// <summary>
      /// Provides access to Tag field as XmlElement object.
      /// </summary>
      public XmlElement xElement { get { return this.xTag as XmlElement; } }

      /// <summary>
      /// Indicates items childs are expanded.
      /// </summary>
      public Boolean ExpandState
      {
        // Reads the "expand" attribute. Only the value 1 means expanded, and a missing attribute
        // or a non-XML tag reads as collapsed. A value that is not numeric makes Convert.ToInt16
        // throw.
        get
        {
          int expand = 0;
          XmlElement xElm = xElement;

          if (xElm != null && xElm.HasAttribute(saExpand))
            expand = Convert.ToInt16(xElm.Attributes[saExpand].Value);

          if (expand == 1)
            return true;
          else
            return false;
        }
        // Has no effect for project-node tags, because only XmlElement tags store the state.
        set
        {
          XmlElement xElm = xElement;
          if (xElm != null)
          {
            if (value)
              xElm.SetAttribute(saExpand, "1");
            else
              xElm.SetAttribute(saExpand, "0");
          }
        }
      }

      /// <summary>
      /// XML element attribute name, contains expand state.
      /// </summary>
      private string saExpand = "expand";
    }


    /// <summary>
    /// Class to help integrate objects of type ItemInfo into the .NET framework.
    /// Implements ICompare.
    /// </summary>
    private class ListViewItemComparer : System.Collections.IComparer
    {
      /// <summary>
      /// Creates new ListViewItemComparer objects.
      /// </summary>
      public ListViewItemComparer() { }

      /// <summary>
      /// Compares items and return integer value which shows difference between them.
      /// If integer value is grater then zero, first item grater then second.
      /// Almost equivalent CompareStrDigit() function.
      /// </summary>
      /// <param name="x">Item 1 for compare.</param>
      /// <param name="y">Item 2 for compare.</param>
      /// <returns>Comparison result.</returns>
      public int Compare(Object x, Object y)
      {
        // Subitem rows copy the Name of their root row, so rows with equal Name form one tree. The
        // root sorts first and its children follow it, ordered by text. Rows with different names
        // are ordered by group header, then by Name. This keeps each tree together inside its
        // folder group.
        ListViewItem px = (ListViewItem)x;
        ListViewItem py = (ListViewItem)y;

        // Only the two mixed root/child cases set the order. The other two branches both compare
        // text, so 443 is reached only if a branch is removed.
        if (px.Name == py.Name)
        {
          if (isTreeRootItem(px) && !isTreeRootItem(py))
            return -1;

          if (!isTreeRootItem(px) && isTreeRootItem(py))
            return 1;

          if (!isTreeRootItem(px) && !isTreeRootItem(py))
            return Util.CompareStrDigit(px.Text, py.Text);

          if (isTreeRootItem(px) && isTreeRootItem(py))
            return Util.CompareStrDigit(px.Text, py.Text);

          return 0;
        }

        if (px.Group != null && py.Group != null)
          if (px.Group.Header != py.Group.Header) // if we have different groups, compare it
          {
            int r = Util.CompareStrDigit(px.Group.Header, py.Group.Header);
            if (r != 0)
              return r;
          }

        return Util.CompareStrDigit(px.Name, py.Name);
      }
    }

    /// <summary>
    /// Class which represents one object and list of its subobjects.
    /// </summary>
    private class SubItem
    {
      /// <summary>
      /// Name of element.
      /// </summary>
      public String name = string.Empty;

      /// <summary>
      /// Iternal object, XmlElement or McPrjNode.
      /// </summary>
      public Object xElement = null;

      /// <summary>
      /// Compare.
      /// </summary>
      /// <param name="obj">Object to compare.</param>
      /// <returns></returns>
      public override bool Equals(object obj)
      {
        SubItem item = obj as SubItem;
        return item != null && item.name == name;
      }

      /// <summary>
      /// Compare.
      /// </summary>
      /// <returns>Hash code</returns>
      public override int GetHashCode()
      {
        return name.GetHashCode();
      }
    }

    /// <summary>
    /// Tag of toolbar button which switches search to the database.
    /// </summary>
    private const int toolButtonData = -1;

    /// <summary>
    /// Tag of toolbar button which switches search to the project.
    /// </summary>
    private const int toolButtonProject = -2;

    /// <summary>
    /// Technics index of custom toolbar button.
    /// </summary>
    private const int toolButtonCustom = 1000;

    /// <summary>
    /// Creates control. Not graphycal part.
    /// </summary>
    public DBFilterCtl()
    {
      // The same technics image list feeds both list icons and toolbar buttons, so button
      // ImageIndex values index into it.
      ImageList technicsImages = Pelvira.AplicationServices.McContext.GetImageList(true);

      m_CurrentTechIndex = 0;

      base.SetStyle(ControlStyles.ContainerControl, true);

      InitializeComponent();
      listView1.Columns.Add(Mapiforms.Resources.DbFilter_ListView_NameColumnTitle, 200);

      // Item groups and items
      listView1.UseCompatibleStateImageBehavior = false;
      // The state images are in the order collapsed then expanded, so StateImageIndex 0 means
      // collapsed and 1 means expanded.
      m_StateList.Images.Add(Pelvira.AplicationServices.McContext.CommonImageList[171]);
      m_StateList.Images.Add(Pelvira.AplicationServices.McContext.CommonImageList[172]);
      listView1.SmallImageList = technicsImages;
      listView1.StateImageList = m_StateList;

      toolStrip1.ImageList = technicsImages;
    }

    /// <summary>
    /// Shows progress dialog for current control
    /// </summary>
    /// <param name="val">Current progress value</param>
    public void SetProgressValue(int val)
    {
      toolStripProgressBar1.Enabled = true;
      toolStripProgressBar1.Visible = true;
      toolStripProgressBar1.Value = val;
    }

    /// <summary>
    /// Hides progress dialog
    /// </summary>
    public void Stop()
    {
      toolStripProgressBar1.Visible = false;
      toolStripProgressBar1.Enabled = false;
    }

    /// <summary>
    /// Should invoke control as a dialog form (modal or modeless). 
    /// Called by the control host.
    /// </summary>
    /// <param name="owner">Owner window object.</param>
    /// <param name="title">Dialog title.</param>
    /// <param name="edSvc">Dialog editor service.</param>
    /// <returns>Dialog result.</returns>
    public System.Windows.Forms.DialogResult ShowCtlAsDialog(System.Windows.Forms.IWin32Window owner, String title, IWindowsFormsEditorService edSvc)
    {
      using (DBFilterForm df = new DBFilterForm(this))
      {
        df.Text = title;

        if (edSvc != null)
        {
          // invoke control as property editor via ShowDialog
          return edSvc.ShowDialog(df);
        }
        else
        {
          DialogResult r = df.ShowDialog(owner);
          df.RemoveControl();

          return r;
        }
      }
    }

    /// <summary>
    /// Called before ShowCtlAsDialog/InvokeCtl
    /// </summary>
    public void CreateCtl()
    {
    }

    /// <summary>
    /// Returns active technology index.
    /// </summary>
    /// <returns>Technology index.</returns>
    public int GetCurrentTechIndex()
    {
      return m_CurrentTechIndex;
    }

    /// <summary>
    /// Returns window handle of the control.
    /// </summary>
    /// <returns>Window handle.</returns>
    public IntPtr GetHandle()
    {
      return base.Handle;
    }

    /// <summary>
    /// Sets the host callback object.
    /// </summary>
    /// <param name="pCallBack">Callback object.</param>
    public void Init(McNetDBElementFilterCtrl pCallBack)
    {
      wrCallBak.Target = pCallBack;
    }

    /// <summary>
    /// Returns the host callback object.
    /// </summary>
    /// <returns>Callback object or null.</returns>
    public McNetDBElementFilterCtrl CallBack()
    {
      return (McNetDBElementFilterCtrl)wrCallBak.Target;
    }

    private Pelvira.Projects.McPrjNode m_PrjNode = null;

    //*****Filter values******
    private System.Xml.XmlDocument m_XmlFull = new System.Xml.XmlDocument();             // Reference to XML of full DB
    private System.Xml.XmlDocument SearchArea { get { return m_XmlCache; } }             // Reference to XML of "shadow" DB

    /// <summary>Current XML "shadow" DB.</summary>
    System.Xml.XmlDocument m_XmlCache = null;

    /// <summary>Full or profile side. Used instead m_xml when searching in project. </summary>
    string m_SideLetter;

    /// <summary>
    /// Fully support properties using. 
    /// In ads3, If m_SearchInProject is true, m_sourceProperties is property source of selected item in project.
    /// Elseware is a property source of filter element from XML.
    /// </summary>
    private McPropertySource m_PrjFilterPropertySource = null;
    private McPropertySource m_DbFilterPropertySource = null;
    private McPropertiesUnion m_FilterProperties = new McPropertiesUnion();

    private McPropertySource m_PresetNode = null;
    // Mapping local names for additional values
    private Dictionary<String, String> m_AdditionalNames = new Dictionary<String, String>();   

    // Current additional filters
    private String m_AdditionalElementFilter = String.Empty;
    private String m_AdditionalFilter = String.Empty;
    private String m_AdditionalFilter4SubItems = String.Empty;
    private String m_ExQuery = String.Empty;
    private List<String> m_SubDbItems = new List<string>();
    ToolStripButton m_toolButtonCustom = null;

    
    /// <summary>
    /// Takes string value for subitem filtering procedure for defined subitem.
    /// sKeyName is a name of property which represents string value of subitem.
    /// But subitem query request set on this sKeyName also.
    /// </summary>
    /// <param name="sKeyName">Specified property name.</param>
    /// <returns></returns>
    private string getSubFilter(string sKeyName)
    {
      string queryMainItem = string.Empty;
      string queryExceptionItem = string.Empty;
      string queryExceptionComplete = string.Empty;

      Dictionary<string, QueryStringUnit> conditionsByName = new Dictionary<string, QueryStringUnit>();

      foreach (ListViewItem item in listView2.CheckedItems)
      {
        if (sKeyName == item.Name)
          continue;

        if (!conditionsByName.ContainsKey(item.Name))
        {
          // Values of one property are OR-ed together, and different properties are AND-ed.
          // Example: checked A=x, A=y and B=z give " and prop[@name="A" and (text()="x" or
          // text()="y")]" plus a similar B clause.
          String clause = String.Format("prop[@name=\"{0}\" and (text()=\"{1}\"", item.Name, item.Text);
          conditionsByName.Add(item.Name, new QueryStringUnit(clause, item.Tag));
        }
        else
        {
          String clause = String.Format(" or text()=\"{0}\"", item.Text);
          conditionsByName[item.Name].condition += clause;
        }
      }

      foreach (KeyValuePair<String, QueryStringUnit> unit in conditionsByName)
      {
        if (unit.Value.IsMainItem)
        {
          queryMainItem += " and ";
          queryMainItem += unit.Value.condition;
          queryMainItem += ")]";
        }
        else
        {
          queryExceptionItem += " and ";
          queryExceptionItem += unit.Value.condition;
          queryExceptionItem += ")]";
        }
      }

      if (!string.IsNullOrEmpty(queryMainItem) || !string.IsNullOrEmpty(queryExceptionItem))
      {
        // Main-item conditions test the element's props. Other conditions and m_ExQuery test its
        // subitem. Example for key K: .//element[@chk=1 and prop[...]]/subitem[ex and
        // prop[...]]/prop[@name="K"]. Without m_ExQuery there are no subitems: K is read from the
        // element's props.
        if (string.IsNullOrEmpty(m_ExQuery))
          queryExceptionComplete = String.Format(".//element[@chk=1{0}]/prop[@name=\"{1}\"]", queryMainItem, sKeyName);
        else
          queryExceptionComplete = String.Format(".//element[@chk=1{0}]/subitem[{1}{2}]/prop[@name=\"{3}\"]",
            queryMainItem, m_ExQuery, queryExceptionItem, sKeyName);
      }

      return queryExceptionComplete;
    }


    //******* Additional plugins load management and data *******
    int m_CurrentTechIndex;
    private Dictionary<string, OptionalValueInfo> m_OptionalValues = new Dictionary<string, OptionalValueInfo>();
    private class OptionalValueInfo
    {
      public bool MainItem;
      public List<string> values;
      public OptionalValueInfo()
      {
        MainItem = false;
        values = new List<string>();
      }
    }

    //recovery information
    bool m_ObjectsHaveSubitems = false;
    bool m_MainListViewUpdating = false;
    bool m_ShowSearchArea;
    bool m_SearchInProject = true;
    bool m_IsTechInsertion = false;
    bool m_SingleSelection = false;
    bool m_AllTechnics = true;
    String saNodeType = "DBTechnics";

    System.WeakReference wrCallBak = new WeakReference(null);

    /// <summary>
    /// Builds toolbar and fills lists when control is loaded.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void DBFilterCtl_Load(object sender, EventArgs e)
    {
      if (m_IsTechInsertion)
        tableLayoutPanel1.RowStyles[0].Height = 0;

      if (m_ShowSearchArea)
      {
        ToolStripButton button = new ToolStripButton();
        button.ImageIndex = 433;
        button.ToolTipText = Mapiforms.Resources.DbFilter_FromDataBaseButtonToolTip;
        button.Click += new EventHandler(toolStripButton_Click);
        button.Tag = toolButtonData;
        toolStrip1.Items.Add(button);

        button = new ToolStripButton();
        button.ImageIndex = 476;
        button.ToolTipText = Mapiforms.Resources.DbFilter_FromProjectButtonToolTip;
        button.Click += new EventHandler(toolStripButton_Click);
        button.Tag = toolButtonProject;
        toolStrip1.Items.Add(button);

        toolStrip1.Items.Add(new ToolStripSeparator());
      }

      if (m_AllTechnics && m_XmlFull != null)
      {
        foreach (XmlNode xTech in m_XmlFull.SelectNodes("//technics[not(@internal) or @internal!=\"yes\"]"))
        {
          ToolStripButton button = new ToolStripButton();
          button.ImageIndex = Convert.ToInt32(xTech.Attributes["image"].Value);
          button.ToolTipText = xTech.Attributes["name"].Value;
          button.Click += new EventHandler(toolStripButton_Click);
          button.Tag = Convert.ToInt32(xTech.Attributes["index"].Value);

          if (m_CurrentTechIndex == (int)button.Tag)
            button.Checked = true;

          toolStrip1.Items.Add(button);
        }
      }

      // The null check keeps a second load from adding the custom button again.
      if (m_ShowSearchArea && m_toolButtonCustom == null)
      {
        XmlElement xCustom = (XmlElement)m_XmlFull.SelectSingleNode(String.Format("//technics[@index={0}]", toolButtonCustom));
        if (xCustom != null)
        {
          m_toolButtonCustom = new ToolStripButton();
          m_toolButtonCustom.ImageIndex = Util.ToInt32Ex(xCustom.GetAttribute("image"), 0);
          m_toolButtonCustom.ToolTipText = xCustom.GetAttribute("name");
          m_toolButtonCustom.Click += new EventHandler(toolStripButton_Click);
          m_toolButtonCustom.Tag = toolButtonCustom;
          toolStrip1.Items.Add(m_toolButtonCustom);
        }
      }

      listView1.MultiSelect = !m_SingleSelection;

      // The grip check comes before the progress bar and label are appended, so it sees only the
      // buttons.
      if (toolStrip1.Items.Count == 0)
        toolStrip1.GripStyle = ToolStripGripStyle.Hidden;

      toolStrip1.Items.Add(toolStripProgressBar1);
      toolStrip1.Items.Add(toolStripLabel1);

      // The weak reference lets the host be collected while the control is still alive, so
      // CallBack() can return null.
      if (wrCallBak == null)
        return;

      if (CallBack() == null)
        return;

      CallBack().SetTechIndex(m_CurrentTechIndex);
      propertyGrid1.SelectedObject = m_FilterProperties;

      UpdateFilterState();
      UpdateToolBarState();
      UpdateAllData();
    }

    /// <summary>
    /// Sets filter property source.
    /// </summary>
    /// <param name="src">Filter properties.</param>
    /// <returns></returns>
    public bool SetFilterProperties(McXmlPropertySrc src)
    {
      m_DbFilterPropertySource = src;
      UpdateFilterState();
      return true;
    }

    /// <summary>
    /// Initialize method. Required by interface.
    /// </summary>
    /// <param name="pXml">String of XML.</param>
    /// <returns></returns>
    public bool InitXML(String xml)
    {
      m_XmlFull.LoadXml(xml);
      return InitXML(m_XmlFull);
    }
    
    /// <summary>
    /// Initialize method. 
    /// </summary>
    /// <param name="pXml">XML of All DB.</param>
    /// <returns></returns>
    public bool InitXML(XmlDocument doc)
    {
      m_XmlFull = doc;
      m_AdditionalNames.Clear();
      return true;
    }

    /// <summary>
    /// Caching current XML
    /// </summary>
    /// <param name="xml"></param>
    /// <returns></returns>
    public bool SetContentXML(XmlDocument xml)
    {
      m_XmlCache = xml;
      return true;
    }

    /// <summary>
    /// Caching current XML
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public bool SetContentXML(String str)
    {
      return true;
    }

    /// <summary>
    /// Control config, provided by clients.
    /// </summary>
    /// <param name="node">Reference to project node.</param>
    /// <param name="AllTechnics">All Technics buttons are active.</param>
    /// <param name="TechIndex">Technics index for first search.</param>
    /// <param name="SingleSelection">Disables single click using only.</param>
    public void InitControl(McPrjNode node, Boolean AllTechnics, int TechIndex, bool SingleSelection)
    {
      m_PrjNode = node;
      m_AllTechnics = AllTechnics;
      m_CurrentTechIndex = TechIndex;
      
      m_ShowSearchArea = false;
      m_SingleSelection = SingleSelection;
      
      if (m_PrjNode != null)
      {
        m_ShowSearchArea = true;

        if (m_PrjNode.NodeType == saNodeType)
        {
          m_IsTechInsertion = true;
          m_SearchInProject = true;
          m_SingleSelection = true;
          m_ShowSearchArea = false;   // Temporary turn off this checkbox
          m_PrjFilterPropertySource = GetFilterNode(m_PrjNode);
          textBoxDesc.Text = getDesriptionText(m_PrjNode, (McPrjNode)m_PrjNode.GetChildNode("subitem"));
        }
        else if (m_PrjNode.NodeType == "preset")
        {
          m_PresetNode = m_PrjNode;
          m_PrjNode = null;
          m_ShowSearchArea = false;
          m_IsTechInsertion = false;
          m_SearchInProject = false;
        }
      }

      UpdateListControlColumns();
      UpdateFilterState();
    }

    /// <summary>
    /// Filter main data update procedure, official API.
    /// </summary>
    public Boolean UpdateAllData()
    {
      String sPath = string.Empty;
      m_AdditionalNames.Clear();

      sPath = String.Format("//technics[@index={0}]/sub_filter_props//prop", m_CurrentTechIndex);

      // Mapping local names
      foreach (XmlElement xAdd in m_XmlFull.SelectNodes(sPath))
      {
        string sName = xAdd.GetAttribute("name");
        if (!string.IsNullOrEmpty(sName))
        {
          string sAlias = xAdd.GetAttribute("alias");
          if (string.IsNullOrEmpty(sAlias))
            sAlias = sName;

          m_AdditionalNames[sName] = sAlias;
        }
      }

      m_OptionalValues.Clear();
      m_AdditionalElementFilter = m_AdditionalFilter = m_AdditionalFilter4SubItems = string.Empty;

      FillList(true);
      FillOptionalList();

      m_FilterProperties.UpdatePropSrc();

      propertyGrid1.Refresh();

      return true;
    }

    /// <summary>
    /// Returns 0 when the technics node or its image attribute is missing or cannot be parsed.
    /// </summary>
    private int GetItemImage(int TechIndex)
    {
      String sPath = String.Format("//technics[@index={0}]", TechIndex);
      XmlNode xNode = m_XmlFull.SelectSingleNode(sPath);

      int Image = 0;
      try
      {
        Image = Convert.ToInt32(xNode.Attributes["image"].Value);
      }
      catch (Exception ex) { }
      return Image;
    }

    /// <summary>
    /// Returns an empty string when the technics node has no SideLetter.
    /// </summary>
    private String GetSideLetter(int TechIndex)
    {
      String sPath = String.Format("//technics[@index={0}]", TechIndex);
      XmlNode xNode = m_XmlFull.SelectSingleNode(sPath);

      try
      {
        return xNode.Attributes["SideLetter"].Value;
      }
      catch (Exception ex) { }
      return string.Empty;
    }

    /// <summary>
    /// Reads the subitem property name and image from the group's output/db_sbuitems/prop. Returns
    /// false when that node or its attributes are missing. Image is -1 when "image" fails to parse.
    /// </summary>
    private bool GetSubItemImage(ref string name, ref int Image, int TechIndex, int GroupIndex)
    {
      String sPath = String.Format("//technics[@index={0}]/group[@index={1}]/output/db_sbuitems/prop",
        TechIndex, GroupIndex);

      XmlNode xNode = m_XmlFull.SelectSingleNode(sPath);
      if (xNode == null)
        return false;

      Image = -1;
      try
      {
        name = xNode.Attributes["name"].Value;
        Image = Convert.ToInt32(xNode.Attributes["image"].Value);
      }
      catch (Exception ex)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Fills list consisting of hashed set of SubItem objects.
    /// If FillOptionalValues is true, it collects all Optional values from searching database.
    /// If subItemName is not null, method looking for subItemName and it returns.
    /// </summary>
    /// <param name="element">Method source element which used for finding optional values.</param>
    /// <param name="subItemName">Subitem name which returned if exists.</param>
    /// <param name="FillOptionalValues">Indicates, additionally optional values are collecting.</param>
    /// <returns>List of SubItems.</returns>
    private SubItem CollectOptionValues(XmlElement element, String subItemName, bool FillOptionalValues)
    {
      SubItem rSubItem = null;

      foreach (XmlElement xProp in element.SelectNodes("prop"))
      {
        string propName = xProp.GetAttribute("name");

        if (!string.IsNullOrEmpty(subItemName) && subItemName == propName)
        {
          rSubItem = new SubItem();
          rSubItem.name = xProp.InnerText;
          rSubItem.xElement = element;
        }
        else
          if (m_AdditionalNames.ContainsKey(propName))
          {
            if (FillOptionalValues)
            {
              if (!m_OptionalValues.ContainsKey(propName))
              {
                m_OptionalValues.Add(propName, new OptionalValueInfo());
                m_OptionalValues[propName].MainItem = string.IsNullOrEmpty(subItemName);
              }
              // Duplicates are kept here and removed when the list is built.
              m_OptionalValues[propName].values.Add(xProp.InnerText);
            }
          }
      }
      return rSubItem;
    }

    /// <summary>
    /// Fills listView1 from the cached XML for the current technics index. Folders become groups,
    /// elements with chk=1 that pass the filters become root rows, and the subitems of expanded
    /// roots become child rows. Returns the child row that matches the preset node, or null. When
    /// bFirst is true it also collects the optional filter values.
    /// </summary>
    private ListViewItem FillListFromCache(bool bFirst)
    {
      if (SearchArea == null)
        return null;

      String sPath = String.Format("root/technics[@index={0}]/group", m_CurrentTechIndex);
      XmlNodeList xGroups = SearchArea.SelectNodes(sPath);
      Int32 IconImage = GetItemImage(m_CurrentTechIndex);

      // Reference to object item which will be edited
      ListViewItem focused = null;
      int iItems = 0; // All items
      int iFiltered = 0;  // Filtered items

      // For each group
      foreach (XmlNode xGroup in xGroups)
      {
        Int32 GroupIndex = Convert.ToInt32(xGroup.Attributes["index"].Value);

        String subItemName = string.Empty;

        Int32 SubImageIndex = -1;
        if (GetSubItemImage(ref subItemName, ref SubImageIndex, m_CurrentTechIndex, GroupIndex))
          m_ObjectsHaveSubitems = true;

        // Each group overwrites this, so after the loop m_ExQuery holds the last group's value,
        // and getSubFilter then uses that value.
        m_ExQuery = xGroup.Attributes["exquery"].Value;

        // Count number of all items which is not filtered too
        sPath = String.Format(".//element");
        XmlNodeList xTemp = xGroup.SelectNodes(sPath);
        iItems += xTemp.Count;

        // Now part string contains information about applicable additional filters
        sPath = String.Format(".//folder[element[@chk=1{0}{1}]]", m_AdditionalElementFilter, m_AdditionalFilter);
        xTemp = xGroup.SelectNodes(sPath);

        // Sort folder names in alphabetic order.
        List<string> folders = new List<string>();
        foreach (XmlNode xNode in xTemp)
        {
          String folder = xNode.Attributes["Name"].Value;
          folders.Add(folder);
          folders.Sort();
        }
        // Add folders in sorted order
        foreach (String folder in folders)
          listView1.Groups.Add(folder, folder);

        // Then add item of current folder
        foreach (XmlNode xFold in xTemp)
        {
          string sName = xFold.Attributes["Name"].Value;

          // A folder name that is already present, for example one from an earlier group, reuses
          // the existing ListViewGroup.
          if (listView1.Groups[sName] == null)
            listView1.Groups.Add(sName, sName);

          // A new text for using exact query support
          if (!string.IsNullOrEmpty(m_ExQuery))
            sPath = String.Format("element[@chk=1 {0} and subitem[{1}]{2}]", 
              m_AdditionalElementFilter, m_ExQuery, m_AdditionalFilter);
          else
            sPath = String.Format("element[@chk=1{0}{1}]", 
              m_AdditionalElementFilter, m_AdditionalFilter);
            
          // For each element in folder
          foreach (XmlElement xParts in xFold.SelectNodes(sPath))
          {
            String name = xParts.Attributes["Name"].Value;
            String image = xParts.GetAttribute("image");
            int ii = IconImage;

            if (!string.IsNullOrEmpty(image))
              ii = Convert.ToInt32(image);

            iFiltered++;

            ListViewItem item = listView1.Items.Add(name, ii);
            item.Group = listView1.Groups[sName];
            item.Name = name;

            ItemInfo iinfo = new ItemInfo();
            iinfo.xTag = xParts;
            iinfo.GroupIndex = GroupIndex;

            item.Tag = iinfo;

            if (iinfo.ExpandState)
              item.StateImageIndex = 1;
            else
              item.StateImageIndex = 0;

            // Element props are collected with no subitem name, so their values are marked as
            // main-item options.
            CollectOptionValues(xParts, null, bFirst);

            List<SubItem> subItems = new List<SubItem>();

            //  Do it only if we have technic with subitems! Look at xml.
            if (m_ExQuery.Length > 0 && !string.IsNullOrEmpty(subItemName))
            {
              // Work with "exception" filter
              // Here we find subitems!
              sPath = String.Format("subitem[{0}{1}]", m_ExQuery, m_AdditionalFilter4SubItems);
              foreach (XmlElement xSubItemElement in xParts.SelectNodes(sPath))
              {
                SubItem optval = CollectOptionValues(xSubItemElement, subItemName, bFirst);

                if (optval != null)
                  subItems.Add(optval);
              }
            }

            // Normally, we do not need in not unique strings.
            HashSet<SubItem> resultSet = new HashSet<SubItem>(subItems);

            iinfo.ImageIndex = SubImageIndex;
            iinfo.SubItems = resultSet;

            if (iinfo.ExpandState)
              foreach (SubItem resultLine in resultSet)
              {
                ListViewItem subItem = listView1.Items.Add(resultLine.name, SubImageIndex);
                subItem.Group = item.Group;
                subItem.Name = item.Name;
                subItem.StateImageIndex = -1;

                // Stupid code of filling tag
                ItemInfo subItemInfo = new ItemInfo();
                subItemInfo.xTag = resultLine.xElement;
                subItemInfo.Parent = item;

                subItem.Tag = subItemInfo;
                
                // Check preset node state
                if (m_PresetNode != null)
                {
                  // When opened on a preset, the child whose subitem property matches the preset's
                  // value is returned for focusing. Where several match, the last one wins.
                  Object o = m_PresetNode.ObjectProperties[subItemName];
                  if (o != null && resultLine.name == o.ToString())
                    focused = subItem;
                }
              }
          }
        }
      }

      // Set status bar info
      this.toolStripLabel1.Text = String.Format(Mapiforms.Resources.DbFilter_K_SelectedFrom_N_Format, 
        iFiltered, iItems);
      return focused;
    }

    static string sProcherk = "-";

    /// <summary>
    /// Adds a project node as a root row, always shown expanded, and adds its subitems as children.
    /// The board number goes in the second column. Returns the last row added. Any exception stops
    /// the filling quietly and leaves the rows added so far.
    /// </summary>
    private ListViewItem FillPrjNode(McPrjNode node)
    {
      ListViewItem focused = null;
      try
      {
        node.ObjectProperties.GetNames();
        Int32 IconImage = (int)node.ObjectProperties["image"];
        string sName = node.Name;
        McPrjNode prj = node.GetChildNode("DBTechPrjData");
        string sBoardNum = string.Empty;
        if (prj != null)
          sBoardNum = (string)prj.ObjectProperties["SideNumber"] ?? string.Empty;
        ListViewItem item = listView1.Items.Add(sName, IconImage);
        item.SubItems.Add(sBoardNum);
        item.Name = sName;

        List<McPrjNode> itemSubItems = node.SelectNodes("[node-type=\"subitem\"]", false);

        ItemInfo iinfo = new ItemInfo();
        iinfo.xTag = node;
        iinfo.GroupIndex = 0;
        item.Tag = iinfo;
        focused = item;

        item.StateImageIndex = 1;
        if (itemSubItems.Count > 0)
        {
          List<SubItem> subItems = new List<SubItem>();

          int SubImageIndex = -1;
          string subItemName = string.Empty;
          if (GetSubItemImage(ref subItemName, ref SubImageIndex, m_CurrentTechIndex, 0))
          {
            m_ObjectsHaveSubitems = true;

            iinfo.ImageIndex = SubImageIndex;
            foreach (McPrjNode subItem in itemSubItems)
            {
              SubItem optval = new SubItem();

              // Children are named by the subitem property that db_sbuitems declares for group 0.
              // Subitems whose names match collapse into one row.
              optval.name = Util.ObjectToString(subItem.ObjectProperties[subItemName]);
              optval.xElement = subItem;

              subItems.Add(optval);
            }
            
            // Normally, we do not need in not unique strings.
            HashSet<SubItem> resultSet = new HashSet<SubItem>(subItems);

            iinfo.SubItems = resultSet;

            foreach (SubItem resultLine in resultSet)
            {
              ListViewItem subItem = listView1.Items.Add(resultLine.name, SubImageIndex);
              focused = subItem;
              subItem.Group = item.Group;
              subItem.Name = item.Name;
              subItem.StateImageIndex = -1;

              // Stupid code of filling tag
              ItemInfo iinfo1 = new ItemInfo();
              iinfo1.xTag = resultLine.xElement;
              iinfo1.Parent = item;

              subItem.Tag = iinfo1;
            }
          }
        }
      }
      catch (Exception e)
      {
      }
      return focused;
    }

    private ListViewItem FillListFromProject(bool bFirst)
    {
      if (this.m_PrjNode == null)
        return null;

      m_SideLetter = GetSideLetter(m_CurrentTechIndex);

      // In insertion mode, only the node that was passed in is listed, and the status text is
      // cleared.
      if (m_IsTechInsertion)
      {
        toolStripLabel1.Text = String.Empty;
        return FillPrjNode(m_PrjNode);
      }

      String sPath = String.Format("[node-type=\"DBTechnics\"] and [index={0}]", m_CurrentTechIndex);

      List<McPrjNode> nodelst = m_PrjNode.Project.SelectNodes(sPath, true);

      foreach (McPrjNode node in nodelst)
      {
        FillPrjNode(node);
      }

      // Set status bar info
      this.toolStripLabel1.Text = String.Format(Mapiforms.Resources.DbFilter_Selected_N_Elements_Format, nodelst.Count);

      return null;
    }

    /// <summary>
    /// List filling procedure
    /// </summary>
    /// <param name="bFirst">Its a first fill action</param>
    /// <returns>Status</returns>
    public Boolean FillList(bool bFirst)
    {
      this.toolStripLabel1.Text = String.Empty;
      m_MainListViewUpdating = true;

      listView1.BeginUpdate();
      listView1.Items.Clear();
      listView1.Groups.Clear();
      listView1.ListViewItemSorter = null;
      listView1.CheckBoxes = true;
      m_ObjectsHaveSubitems = false;
      
      ListViewItem focused = null;
      
      if (m_SearchInProject)
        focused = FillListFromProject(bFirst);
      else
        focused = FillListFromCache(bFirst);

      // Subitems presens is flag which indicates necessary of checkbox on the left
      if (listView1.CheckBoxes != m_ObjectsHaveSubitems)
        listView1.CheckBoxes = m_ObjectsHaveSubitems;

      listView1.ListViewItemSorter = new ListViewItemComparer();
            
      listView1.EndUpdate();

      if(bFirst)
        listView1.Select();

      if (listView1.Items.Count > 0)
      {
        if (focused != null)
        {
          focused.Selected = true;
          focused.Focused = true;
          listView1.EnsureVisible(focused.Index);
        }
        else
        {
          // With no preset match, the top row is selected. If that row is a root while subitems
          // exist, the second row of its group is selected instead, which is its first child when
          // the root is expanded.
          ListViewItem item = listView1.TopItem;
          if (item != null)
          {
            if (m_ObjectsHaveSubitems && isTreeRootItem(item))
            {
              if (item.Group != null && item.Group.Items.Count > 1)
              {
                item.Group.Items[1].Selected = true;
                item.Group.Items[1].Focused = true;
              }
            }
            else
            {
              item.Selected = true;
              item.Focused = true;
            }
          }
        }
      }

      m_MainListViewUpdating = false;

      return true;
    }

    /// <summary>
    /// Fills Second ListView of key objects.
    /// </summary>
    /// <returns>Status</returns>
    public Boolean FillOptionalList()
    {
      m_MainListViewUpdating = true;

      listView2.BeginUpdate();
      listView2.Items.Clear();
      listView2.Groups.Clear();

      foreach (String OptField in m_OptionalValues.Keys)
      {
        if (listView2.Groups[OptField] == null)
        {
          listView2.Groups.Add(OptField, m_AdditionalNames[OptField]);
          listView2.Groups[OptField].Tag = m_OptionalValues[OptField].MainItem;
        }

        m_OptionalValues[OptField].values.Sort(new Comparison<String>(Util.CompareStrDigit));
        HashSet<string> set = new HashSet<string>(m_OptionalValues[OptField].values);
        
        foreach (String s in set)
        {
          ListViewItem item = listView2.Items.Add(s);
          item.Group = listView2.Groups[OptField];
          item.Name = OptField;
          item.Tag = m_OptionalValues[OptField].MainItem;
        }
      }

      if (m_OptionalValues.Count == 0)
        splitContainer2.Panel1Collapsed = true;
      else
      {
        splitContainer2.Panel1Collapsed = false;
        listView2.Columns[0].AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
      }
      listView2.EndUpdate();
      m_MainListViewUpdating = false;

      return true;
    }

    

    /// <summary>
    /// Filter changes apply only to the database search, where the host recalculates before the
    /// lists are refilled.
    /// </summary>
    private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
    {
      if (m_SearchInProject)
        return;

      CallBack().Recalculate();
      this.UpdateAllData();
    }

    /// <summary>
    /// Control buttons update staff
    /// </summary>
    private void UpdateFilterState()
    {
      if (m_SearchInProject)
        m_FilterProperties.SetSource(m_PrjFilterPropertySource);
      else
        m_FilterProperties.SetSource(m_DbFilterPropertySource);

      if (m_SearchInProject)
        propertyGrid1.Enabled = false;
      else
        propertyGrid1.Enabled = true;

      // Setting null first forces the grid to rebuild for the new source. Reassigning the same
      // object alone does not reload the grid.
      propertyGrid1.SelectedObject = null;
      propertyGrid1.SelectedObject = m_FilterProperties;
      // With one category or none, category headers add nothing, so properties are left unsorted.
      if (m_FilterProperties.CategoryCount <= 1)
        propertyGrid1.PropertySort = PropertySort.NoSort;
      else
        propertyGrid1.PropertySort = PropertySort.Categorized;

      propertyGrid1.Refresh();
    }

    /// <summary>
    /// Update list according to current control configuration
    /// </summary>
    private void UpdateListControlColumns()
    {
      if (m_SearchInProject)
      {
        if (listView1.Columns.Count == 1)
          listView1.Columns.Add(Mapiforms.Resources.DbFilter_ListView_BoardNumberColumnTitle, 200);
      }
      else
        if (listView1.Columns.Count == 2)
        {
          listView1.Columns.RemoveAt(1);
        }
    }

    /// <summary>
    /// Control buttons update staff
    /// </summary>
    private void UpdateToolBarState()
    {
      foreach (var item in toolStrip1.Items)
      {
        ToolStripButton button = item as ToolStripButton;
        if (button != null)
        {
          // Every ToolStripButton in the strip must carry an int Tag, because it is unboxed here.
          if ((int)button.Tag >= 0)
          {
            if (m_CurrentTechIndex == (int)button.Tag)
              button.Checked = true;
            else
              button.Checked = false;
          }
          else
            if ((int)button.Tag == toolButtonData)
              button.Checked = !m_SearchInProject;
            else 
              button.Checked = m_SearchInProject;
        }
      }

      // The custom technics button is shown only while searching in the project.
      if (m_toolButtonCustom != null)
        m_toolButtonCustom.Visible = m_SearchInProject;
    }

    /// <summary>
    /// Sets active technology index
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void toolStripButton_Click(object sender, EventArgs e)
    {
      ToolStripButton b = (ToolStripButton)sender;
      int tag = (int)b.Tag;

      if (tag >= 0)
      {
        m_CurrentTechIndex = (int)b.Tag;
        m_PrjFilterPropertySource = null;
        textBoxDesc.Text = string.Empty;
        CallBack().SetTechIndex(m_CurrentTechIndex);
      }
      else
      {
        if (tag == toolButtonData)
          m_SearchInProject = false;
        else
          m_SearchInProject = true;

        UpdateListControlColumns();

        textBoxDesc.Text = string.Empty;

        if (!m_SearchInProject && m_CurrentTechIndex == toolButtonCustom)
          m_CurrentTechIndex = 0;
      }

      UpdateToolBarState();
      // The data is refilled before the grid source is chosen, so the filter sources read at that
      // point are those set by the refill.
      this.UpdateAllData();
      UpdateFilterState();
    }

    private static bool isTreeRootItem(ListViewItem item)
    {
      ItemInfo xItem = (ItemInfo)item.Tag;
      if(xItem.Parent == null)
        return true;

      return false;
    }

    /// <summary>
    /// On a root row, the checkbox works as an expand toggle. Checking it inserts that root's
    /// subitems directly below it. Unchecking removes them. Child rows are forced to Indeterminate
    /// and get state image -1, which hides their checkbox.
    /// </summary>
    private void listView1_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      
      // This flag marks changes the control makes itself. Without it, inserting or removing rows,
      // or setting check state in code, would re-enter these handlers.
      if (m_MainListViewUpdating)
        return;

      ListViewItem pItem = listView1.Items[e.Index];

      if (!isTreeRootItem(pItem))
      {
        m_MainListViewUpdating = true;
        e.NewValue = CheckState.Indeterminate;
        pItem.StateImageIndex = -1;
        m_MainListViewUpdating = false;
        return;
      }

      m_MainListViewUpdating = true;
      if (e.NewValue == CheckState.Checked)
      {
        ItemInfo itemInfo = (ItemInfo)pItem.Tag;
        int offset = 0;

        foreach (SubItem subItem in itemInfo.SubItems)
        {
          ListViewItem item = new ListViewItem(subItem.name, itemInfo.ImageIndex);
          item.Group = pItem.Group;
          item.Name = pItem.Name;

          ItemInfo iinfo = new ItemInfo();
          iinfo.xTag = subItem.xElement;
          iinfo.Parent = pItem;

          item.Tag = iinfo;
          // Children go right after the root, at e.Index + 1, + 2, and so on, in the HashSet's
          // order. The sorter then places them among the items.
          listView1.Items.Insert(e.Index + 1 + offset, item).StateImageIndex = -1;
          offset++;
        }

        // The expand state is written to the XML element, so the next FillListFromCache over the
        // same document shows this root expanded again.
        itemInfo.ExpandState = true;
      }
      else
      {
        ((ItemInfo)pItem.Tag).ExpandState = false;

        // Normalize index value because item may be moved
        for (int i = 0; i < listView1.Items.Count; ++i)
        {
          if (!isTreeRootItem(listView1.Items[i]))
            if (listView1.Items[i].Name == pItem.Name)
            {
              listView1.Items.RemoveAt(i);
              // This steps back so the row that moved into slot i after RemoveAt is not skipped.
              i--;
            }
        }
      }

      m_MainListViewUpdating = false;
    }

    /// <summary>
    /// Optional ListView update procedure
    /// </summary>
    /// <param name="name2Ignore"></param>
    /// <returns></returns>
    public bool UpdateOptionalList(string name2Ignore)
    {
      m_MainListViewUpdating = true;

      listView2.BeginUpdate();

      foreach (ListViewGroup grp in listView2.Groups)
      {
        string s = getSubFilter(grp.Name);

        HashSet<string> set = new HashSet<string>();
        if (s.Length != 0)
        {
          foreach (XmlNode node in SearchArea.SelectNodes(s))
          {
            set.Add(node.InnerText);
          }
        }

        foreach (ListViewItem item in grp.Items)
        {
          Color c = Color.Gray;

          if (s.Length == 0 || set.Contains(item.Text))
            c = Color.Black;

          item.ForeColor = c;
        }
      }
      listView2.EndUpdate();
      m_MainListViewUpdating = false;

      return true;
    }

    private class QueryStringUnit
    {
      public string condition;
      public Boolean IsMainItem;

      /// <summary>
      /// Used with ListViewItem.Tag. Any Tag that is not a boxed bool throws InvalidCastException.
      /// </summary>
      public QueryStringUnit(string _condition, object type)
      {
        condition = _condition;
        IsMainItem = (bool)type;
      }

      public QueryStringUnit(string _condition, bool type)
      {
        condition = _condition;
        IsMainItem = type;
      }
    }

    /// <summary>
    /// Control buttons work
    /// </summary>
    /// <param name="s"></param>
    /// <param name="e"></param>
    private void listView2_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
      if (m_MainListViewUpdating)
        return;

      m_AdditionalElementFilter = string.Empty;
      m_AdditionalFilter = string.Empty;
      m_AdditionalFilter4SubItems = string.Empty;

      // Handle xml data config file setting: no multiselect
      String sPath = String.Format("//technics[@index={0}]/sub_filter_props//prop[@name=\"{1}\"]",
        m_CurrentTechIndex, e.Item.Name);
      XmlElement xFilter = m_XmlFull.SelectSingleNode(sPath) as XmlElement;

      if (xFilter != null)
      {
        //Read single select mode from xml config
        m_MainListViewUpdating = true;

        // For a prop marked single="yes", checking a value unchecks every other checked value in
        // the same group. The guard stops those unchecks from triggering this handler again.
        if (xFilter.GetAttribute("single") == "yes")
        {
          foreach (ListViewItem item in listView2.CheckedItems)
            if (e.Item == item)
            {
              item.Selected = true;
              item.Focused = true;
            }

            else if (e.Item.Group == item.Group)
            {
              item.Checked = false;
              item.Selected = false;
              item.Focused = false;
            }
        }
        m_MainListViewUpdating = false;
      }

      Dictionary<string, QueryStringUnit> conditionsByName = new Dictionary<string, QueryStringUnit>();

      foreach (ListViewItem item in listView2.CheckedItems)
      {
        if (!conditionsByName.ContainsKey(item.Name))
        {
          String clause = String.Format("prop[@name=\"{0}\" and (text()=\"{1}\"", item.Name, item.Text);
          // Item.Tag must be a bool here, because the object constructor of QueryStringUnit casts
          // it. FillOptionalList sets it from OptionalValueInfo.MainItem.
          conditionsByName.Add(item.Name, new QueryStringUnit(clause, item.Tag));
        }
        else
        {
          String clause = String.Format(" or text()=\"{0}\"", item.Text);
          conditionsByName[item.Name].condition += clause;
        }
      }

      // Add main or exception expression to filter string
      foreach (KeyValuePair<String, QueryStringUnit> unit in conditionsByName)
      {
        if (unit.Value.IsMainItem)
        {
          m_AdditionalElementFilter += " and ";
          m_AdditionalElementFilter += unit.Value.condition;
          m_AdditionalElementFilter += ")]";
        }
        else
        {
          m_AdditionalFilter += " and subitem/";
          m_AdditionalFilter += unit.Value.condition;
          m_AdditionalFilter += ")]";

          m_AdditionalFilter4SubItems += " and ";
          m_AdditionalFilter4SubItems += unit.Value.condition;
          m_AdditionalFilter4SubItems += ")]";
        }
      }

      // Fill not changed part of filter list because changed item may be in this not changed part
      FillList(false);
      // Update optional list
      UpdateOptionalList(e.Item.Name);
    }


    /// <summary>
    /// Returns PrjNode of current selection.
    /// </summary>
    /// <returns>PrjNode</returns>
    public List<Pelvira.Projects.McPrjNode> GetSelectedAsPNodes()
    {
      List<McPrjNode> lNodes = new List<McPrjNode>();

      if (m_SearchInProject)
      {
        // Identify subitem
        foreach (ListViewItem i in listView1.SelectedItems)
        {
          if (!m_ObjectsHaveSubitems || !isTreeRootItem(i))
          {
            ItemInfo item = i.Tag as ItemInfo;
            if (item.Parent != null)
              item = item.Parent.Tag as ItemInfo;

            McPrjNode pn = item.xTag as McPrjNode;
            if (pn != null)
              lNodes.Add(pn);
          }
        }
      }
      else
      {
        McPrjNode pTemp = Pelvira.Projects.McProjectManager.GetTempNode("temp");

        // itemTag + genObjNode
        foreach (ListViewItem item in listView1.SelectedItems)
        {
          if (!m_ObjectsHaveSubitems || !isTreeRootItem(item))
          {
            McPrjNode node = pTemp.Create("DBTechnics");
            node.ObjectProperties["index"] = m_CurrentTechIndex;

            if (setItemInfo2PrjNode(node, item))
              lNodes.Add(node);
          }
        }
      }

      if (lNodes.Count > 0)
        return lNodes;
      else
        return null;
    }

    /// <summary>
    /// Always returns null value !
    /// </summary>
    /// <param name="bUpdatePreviously"></param>
    /// <returns></returns>
    public List<Pelvira.Projects.McPrjNode> GetAllAsPNodes(bool bUpdatePreviously)
    {
      return null;
    }

    /// <summary>
    /// Part of Drug-and-drop procedure
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void listView1_ItemDrag(object sender, ItemDragEventArgs e)
    {
      List<Pelvira.Projects.McPrjNode> mNodes = GetSelectedAsPNodes();
      if (mNodes != null)
        McProjectManager.SetNodesToClipboard(mNodes, DragDropEffects.Copy);
    }

    /// <summary>
    /// McObject preparation for design procedure
    /// </summary>
    /// <param name="node">destination TempNode</param>
    /// <param name="item"></param>
    /// <returns></returns>
    private bool setItemInfo2PrjNode(McPrjNode node, ListViewItem item)
    {
      ItemInfo itemSubItemInfo = item.Tag as ItemInfo;
      ItemInfo itemExtParent = null;
      if (itemSubItemInfo == null) // Parent is Null!
        return false;

      if (itemSubItemInfo.Parent != null)
       {
        // For a child row, the image is taken from the parent ListViewItem.
        node.ObjectProperties["image"] = itemSubItemInfo.Parent.ImageIndex;
        itemExtParent = itemSubItemInfo.Parent.Tag as ItemInfo;
       }
      else // itemSubItemInfo.Parent is Null
      {
        node.ObjectProperties["image"] = item.ImageIndex;
        itemExtParent = itemSubItemInfo;
        itemSubItemInfo = null;
      }

      node.ObjectProperties["Name"] = itemExtParent.xElement.GetAttribute("Name");
      node.ObjectProperties["Comment"] = itemExtParent.xElement.GetAttribute("Comment");
      node.ObjectProperties["MCSUID"] = itemExtParent.xElement.GetAttribute("MCSUID");

      node.ObjectProperties["index"] = m_CurrentTechIndex;
      node.ObjectProperties["groupindex"] = itemExtParent.GroupIndex;
      node.ObjectProperties["SideLetter"] = m_SideLetter;

      // Fill props
      McXmlPropertySrc propsrc = new McXmlPropertySrc();
      propsrc.init(itemExtParent.xElement);
      foreach (string propName in propsrc.ObjectProperties.GetNames())
        node.ObjectProperties[propName] = propsrc.ObjectProperties[propName];

      // Fill subitem props if subitems element selected and assign this selection to prjnode's childs
      if (itemSubItemInfo != null)
      {
        McPrjNode subItemNode = node.Create("subitem");
        propsrc.init(itemSubItemInfo.xElement);
        foreach (string propName in propsrc.ObjectProperties.GetNames())
          subItemNode.ObjectProperties[propName] = propsrc.ObjectProperties[propName];
      }

      McPrjNode filterNode = node.Create("filter");
      foreach (string propName in m_FilterProperties.m_propSrc.GetNames())
        filterNode.ObjectProperties[propName] = m_FilterProperties.m_propSrc[propName];

      return true;
    }

    private void listView1_BeforeLabelEdit(object sender, LabelEditEventArgs e)
    {
    }


    private void listView1_ItemChecked(object sender, ItemCheckedEventArgs e)
    {
      if (m_MainListViewUpdating)
        return;

      if (!isTreeRootItem(e.Item))
      {
        m_MainListViewUpdating = true;
        e.Item.StateImageIndex = -1;
        m_MainListViewUpdating = false;
        return;
      }
      return;
    }

    private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      listView1.BeginUpdate();
      ListViewHitTestInfo hti = listView1.HitTest(e.Location);

      if (hti.Item != null)
      {
        if (!isTreeRootItem(hti.Item))
        {
          m_MainListViewUpdating = true;
          hti.Item.StateImageIndex = -1;
          m_MainListViewUpdating = false;
        }
      }
      listView1.EndUpdate();
    }

    /// <summary>
    /// Takes the technics filter_props as a template and overwrites each value with the one stored
    /// in the node's "filter" child. Returns null when the node has no such child.
    /// </summary>
    private McPropertySource GetFilterNode(McPrjNode node)
    {
      if (node == null)
        return null;

      McPrjNode fNode = node.GetChildNode("filter") as McPrjNode;
      if (fNode == null)
        return null;

      //1. XML Source Property Node
      String strFullPath = String.Format("//technics[@index={0}]/filter_props", m_CurrentTechIndex);
      XmlNode xFilterNode = m_XmlFull.SelectSingleNode(strFullPath);
      McXmlPropertySrc src = new McXmlPropertySrc();
      src.init(xFilterNode);

      // 2. Project Property Node
      foreach (string strKey in src.ObjectProperties.GetNames())
      {
        src.ObjectProperties[strKey] = fNode.ObjectProperties[strKey];
      }
      
      return src;
    }

    private void listView1_SelectedIndexChanged(object sender, EventArgs e)
    {
      String stPtype = String.Empty;
      String stCrane = String.Empty;
      ItemInfo item = null;
      ItemInfo subItemInfo = null;

      // When subitems exist, only child rows count toward the number passed to the host. A lone
      // selected root gives 0.
      int iSel = listView1.SelectedItems.Count;

      if (listView1.SelectedItems.Count == 1)
      {
        item = listView1.SelectedItems[0].Tag as ItemInfo;
        if (item == null)
          return;

        stPtype = listView1.SelectedItems[0].Text;

        // For a child row, the description and type come from its root. The child supplies only
        // the subitem part.
        if (item.Parent != null)
        {
          stPtype = item.Parent.Text;
          subItemInfo = item;
          item = item.Parent.Tag as ItemInfo;
        }

        if (m_ObjectsHaveSubitems && subItemInfo == null)  // root item selected, do not calc prices
          iSel = 0;
      }
      else if (m_ObjectsHaveSubitems)
      {
        iSel = 0;
        foreach (ListViewItem selectedItem in listView1.SelectedItems)
        {
          if (!isTreeRootItem(selectedItem))
            iSel++;
        }
      }

      // In insertion mode, the description and filter were fixed by InitControl and are not
      // changed by selection.
      if (m_SearchInProject)
      {
        if (!m_IsTechInsertion)
        {
          if (item != null)
          {
            McPrjNode node = item.xTag as McPrjNode;
            if (node != null)
            {
              object oType = node.ObjectProperties["strCraneType"];
              if (oType != null)
                stCrane = Util.ObjectToString(oType);

              m_PrjFilterPropertySource = GetFilterNode(node);

              McPrjNode subItemNode = null;
              if (subItemInfo != null)
                subItemNode = (McPrjNode)subItemInfo.xTag;
              else
                subItemNode = (McPrjNode)node.GetChildNode("subitem");

              textBoxDesc.Text = getDesriptionText(node, subItemNode);
            }
            else
            {
              m_PrjFilterPropertySource = null;
              textBoxDesc.Text = string.Empty;
            }
          }
          else
          {
            m_PrjFilterPropertySource = null;
            textBoxDesc.Text = string.Empty;
          }

          UpdateFilterState();
        }
      }
      else
      {
        if (item != null)
        {
          McXmlPropertySrc src = new McXmlPropertySrc();
          src.init(item.xElement);
          object oType = src.ObjectProperties["strCraneType"];
          if (oType != null)
            stCrane = Util.ObjectToString(oType);

          McXmlPropertySrc src1 = null;

          if (subItemInfo != null)
          {
            src1 = new McXmlPropertySrc();
            src1.init(subItemInfo.xElement);
          }

          textBoxDesc.Text = getDesriptionText(src, src1);
        }
        else
          textBoxDesc.Text = String.Empty;
      }

      CallBack().CallBack(iSel, stPtype, stCrane);
    }

    /// <summary>
    /// Splices the subitem block into "fulldescription". The text between the "include_subitem" and
    /// "end_include_subitem" markers is a template. Each subitem property name found in it is
    /// replaced by that property's value, and a null value becomes "-". The result is inserted
    /// where the block stood. With no subitem source, the whole block, markers included, is
    /// dropped.
    /// </summary>
    private string getDesriptionText(McPropertySource srcItem, McPropertySource srcSubItem)
    {
      String description = string.Empty;

      description = (string)srcItem.ObjectProperties["fulldescription"] ?? string.Empty;
      // This finds the first "include_subitem". The end marker also contains that text, so the
      // opening marker must come before it in the description.
      int begin = description.IndexOf("include_subitem");

      if(begin >= 0)
      {
        int end = description.IndexOf("end_include_subitem", begin);
        // 15 is the length of "include_subitem". Example: begin = 10 and end = 40 give a template
        // that starts at 25 and is 15 characters long.
        String subItemDescr = description.Substring(begin + 15, end - begin - 15);
        // 19 is the length of "end_include_subitem". With begin = 10 and end = 40, this removes 49
        // characters, from index 10 through the end marker's last character at 58.
        description = description.Remove(begin, end - begin + 19);

        if (srcSubItem != null)
        {
          foreach (string name in srcSubItem.ObjectProperties.GetNames())
          {
            Object o = srcSubItem.ObjectProperties[name] ?? sProcherk;
            // This is a plain substring replace in the order GetNames returns. A property name
            // that is contained in another name, or in the template text, gets replaced there as
            // well.
            subItemDescr = subItemDescr.Replace(name, Util.ObjectToString(o));
          }

          description = description.Insert(begin, subItemDescr);
        }
      }

      // The stored text uses bare "\n". The RichTextBox is given "\r\n" line breaks.
      description = description.Replace("\n", "\r\n");

      return description;
    }

    private void textBoxDesc_LinkClicked(object sender, LinkClickedEventArgs e)
    {
      Process.Start(e.LinkText); 
    }

    private void DBFilterCtl_ParentChanged(object sender, EventArgs e)
    {
    }

  }

}
