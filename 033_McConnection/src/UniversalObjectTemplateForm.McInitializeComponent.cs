/*
 * Builds the form's nested split panels, tabs, trees, property grids and toolbars, applying
 * resource settings and wiring event handlers.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Renlelia.GUI.Controls;
using Renlelia.GUI.Controls.McsPropertyGrid.Base;

namespace McConnection {
  public partial class UniversalObjectTemplateForm : Form {
    #region Windows Form Designer generated code

    /// <summary>
    /// Layout stays suspended while children are added and resources applied, then resumes once all
    /// controls are placed.
    /// </summary>
    private void McInitializeComponent() {
      components = new Container();
      McCompResMan resources = new McCompResMan(typeof(UniversalObjectTemplateForm));
      buttonOk = new Button();
      buttonCancel = new Button();
      splitContainerProp = new SplitContainer();
      splitContainerTemplate2Prop = new SplitContainer();
      tabControlTemplatesMarkers = new TabControl();
      tabPageObjects = new TabPage();
      treeViewObject = new TreeView();
      toolStripObjectTop = new McToolStrip();
      toolStripButtonObjSaveAsTemplate = new ToolStripButton();
      toolStripButtonSelectObjectGraphics = new ToolStripButton();
      tabPageTemplates = new TabPage();
      splitContainerTemplate2View = new SplitContainer();
      toolStripTemplateTop = new McToolStrip();
      toolStripButtonNewTemplate = new ToolStripButton();
      toolStripButtonEraseTemplate = new ToolStripButton();
      toolStripButtonSelectTemplateGraphics = new ToolStripButton();
      toolStripSeparator3 = new ToolStripSeparator();
      toolStripButtonTemplatePreview = new ToolStripButton();
      treeViewTemplate = new TreeView();
      labelTemplateGeometry = new Label();
      tabPageMarkers = new TabPage();
      splitContainerMarker2View = new SplitContainer();
      toolStripMarkerTop = new McToolStrip();
      toolStripButtonMarkerPreview = new ToolStripButton();
      treeViewMarker = new TreeView();
      labelMarkerGeometry = new Label();
      tabControlObjects = new TabControl();
      tabPageConnectors = new TabPage();
      propertyGridConnector = new Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid();
      tabPageTraces = new TabPage();
      propertyGridTrace = new Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid();
      tabPageEquipment = new TabPage();
      propertyGridEquipment = new Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid();
      toolStripFind = new McToolStrip();
      toolStripButtonBackResult = new ToolStripButton();
      toolStripButtonNextResult = new ToolStripButton();
      toolStripSeparator1 = new ToolStripSeparator();
      toolStripButtonEditLibrary = new ToolStripButton();
      treeViewLibrary = new McTreeViewEx();
      labelFoundResult = new Label();
      textBoxFindTemplate = new TextBox();
      labelFind = new Label();
      toolStripBottom = new McToolStrip();
      toolStripButtonHelp = new ToolStripButton();
      toolStripButtonOptions = new ToolStripButton();
      toolStripSeparator2 = new ToolStripSeparator();
      toolStripButtonLibrary = new ToolStripButton();
      timerLibrary = new Timer(components);
      timerTreeviewObject = new Timer(components);
      timerTreeviewTemplate = new Timer(components);
      toolStripButtonEraseObject = new ToolStripButton();
      splitContainerProp.Panel1.SuspendLayout();
      splitContainerProp.Panel2.SuspendLayout();
      splitContainerProp.SuspendLayout();
      splitContainerTemplate2Prop.Panel1.SuspendLayout();
      splitContainerTemplate2Prop.Panel2.SuspendLayout();
      splitContainerTemplate2Prop.SuspendLayout();
      tabControlTemplatesMarkers.SuspendLayout();
      tabPageObjects.SuspendLayout();
      toolStripObjectTop.SuspendLayout();
      tabPageTemplates.SuspendLayout();
      splitContainerTemplate2View.Panel1.SuspendLayout();
      splitContainerTemplate2View.Panel2.SuspendLayout();
      splitContainerTemplate2View.SuspendLayout();
      toolStripTemplateTop.SuspendLayout();
      tabPageMarkers.SuspendLayout();
      splitContainerMarker2View.Panel1.SuspendLayout();
      splitContainerMarker2View.Panel2.SuspendLayout();
      splitContainerMarker2View.SuspendLayout();
      toolStripMarkerTop.SuspendLayout();
      tabControlObjects.SuspendLayout();
      tabPageConnectors.SuspendLayout();
      tabPageTraces.SuspendLayout();
      tabPageEquipment.SuspendLayout();
      toolStripFind.SuspendLayout();
      toolStripBottom.SuspendLayout();
      SuspendLayout();
      // 
      // buttonOk
      // 
      resources.ApplyResources(buttonOk, "buttonOk");
      buttonOk.Name = "buttonOk";
      buttonOk.UseVisualStyleBackColor = true;
      buttonOk.Click += buttonOk_Click;
      // 
      // buttonCancel
      // 
      resources.ApplyResources(buttonCancel, "buttonCancel");
      buttonCancel.Name = "buttonCancel";
      buttonCancel.UseVisualStyleBackColor = true;
      buttonCancel.Click += buttonCancel_Click;
      // 
      // splitContainerProp
      // 
      resources.ApplyResources(splitContainerProp, "splitContainerProp");
      splitContainerProp.Name = "splitContainerProp";
      // 
      // splitContainerProp.Panel1
      // 
      splitContainerProp.Panel1.Controls.Add(splitContainerTemplate2Prop);
      // 
      // splitContainerProp.Panel2
      // 
      splitContainerProp.Panel2.Controls.Add(toolStripFind);
      splitContainerProp.Panel2.Controls.Add(treeViewLibrary);
      splitContainerProp.Panel2.Controls.Add(labelFoundResult);
      splitContainerProp.Panel2.Controls.Add(textBoxFindTemplate);
      splitContainerProp.Panel2.Controls.Add(labelFind);
      // 
      // splitContainerTemplate2Prop
      // 
      resources.ApplyResources(splitContainerTemplate2Prop, "splitContainerTemplate2Prop");
      splitContainerTemplate2Prop.Name = "splitContainerTemplate2Prop";
      // 
      // splitContainerTemplate2Prop.Panel1
      // 
      splitContainerTemplate2Prop.Panel1.Controls.Add(tabControlTemplatesMarkers);
      // 
      // splitContainerTemplate2Prop.Panel2
      // 
      splitContainerTemplate2Prop.Panel2.Controls.Add(tabControlObjects);
      // 
      // tabControlTemplatesMarkers
      // 
      resources.ApplyResources(tabControlTemplatesMarkers, "tabControlTemplatesMarkers");
      tabControlTemplatesMarkers.Controls.Add(tabPageObjects);
      tabControlTemplatesMarkers.Controls.Add(tabPageTemplates);
      tabControlTemplatesMarkers.Controls.Add(tabPageMarkers);
      tabControlTemplatesMarkers.Name = "tabControlTemplatesMarkers";
      tabControlTemplatesMarkers.SelectedIndex = 0;
      // 
      // tabPageObjects
      // 
      tabPageObjects.BackColor = SystemColors.Control;
      tabPageObjects.Controls.Add(treeViewObject);
      tabPageObjects.Controls.Add(toolStripObjectTop);
      resources.ApplyResources(tabPageObjects, "tabPageObjects");
      tabPageObjects.Name = "tabPageObjects";
      // 
      // treeViewObject
      // 
      resources.ApplyResources(treeViewObject, "treeViewObject");
      treeViewObject.CheckBoxes = true;
      treeViewObject.Name = "treeViewObject";
      treeViewObject.AfterSelect += treeViewObject_AfterSelect;
      treeViewObject.MouseDown += treeViewObject_MouseDown;
      // 
      // toolStripObjectTop
      // 
      toolStripObjectTop.GripStyle = ToolStripGripStyle.Hidden;
      toolStripObjectTop.Items.AddRange(new ToolStripItem[] {toolStripButtonObjSaveAsTemplate,
        toolStripButtonSelectObjectGraphics, toolStripButtonEraseObject});
      toolStripObjectTop.Location = new Point(0, 0);
      toolStripObjectTop.Name = "toolStripObjectTop";
      resources.ApplyResources(toolStripObjectTop, "toolStripObjectTop");
      // 
      // toolStripButtonObjSaveAsTemplate
      // 
      toolStripButtonObjSaveAsTemplate.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(toolStripButtonObjSaveAsTemplate, "toolStripButtonObjSaveAsTemplate");
      toolStripButtonObjSaveAsTemplate.Name = "toolStripButtonObjSaveAsTemplate";
      toolStripButtonObjSaveAsTemplate.Click += toolStripButtonSaveAsTemplate_Click;
      // 
      // toolStripButtonSelectObjectGraphics
      // 
      toolStripButtonSelectObjectGraphics.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(toolStripButtonSelectObjectGraphics, "toolStripButtonSelectObjectGraphics");
      toolStripButtonSelectObjectGraphics.Name = "toolStripButtonSelectObjectGraphics";
      toolStripButtonSelectObjectGraphics.Click += toolStripButtonSelectObjectGraphics_Click;
      // 
      // tabPageTemplates
      // 
      tabPageTemplates.BackColor = SystemColors.Control;
      tabPageTemplates.Controls.Add(splitContainerTemplate2View);
      resources.ApplyResources(tabPageTemplates, "tabPageTemplates");
      tabPageTemplates.Name = "tabPageTemplates";
      // 
      // splitContainerTemplate2View
      // 
      resources.ApplyResources(splitContainerTemplate2View, "splitContainerTemplate2View");
      splitContainerTemplate2View.Name = "splitContainerTemplate2View";
      // 
      // splitContainerTemplate2View.Panel1
      // 
      splitContainerTemplate2View.Panel1.Controls.Add(toolStripTemplateTop);
      splitContainerTemplate2View.Panel1.Controls.Add(treeViewTemplate);
      // 
      // splitContainerTemplate2View.Panel2
      // 
      splitContainerTemplate2View.Panel2.Controls.Add(labelTemplateGeometry);
      // 
      // toolStripTemplateTop
      // 
      toolStripTemplateTop.GripStyle = ToolStripGripStyle.Hidden;
      toolStripTemplateTop.Items.AddRange(new ToolStripItem[] {toolStripButtonNewTemplate,
        toolStripButtonEraseTemplate, toolStripButtonSelectTemplateGraphics,
        toolStripSeparator3, toolStripButtonTemplatePreview});
      toolStripTemplateTop.Location = new Point(0, 0);
      toolStripTemplateTop.Name = "toolStripTemplateTop";
      resources.ApplyResources(toolStripTemplateTop, "toolStripTemplateTop");
      // 
      // toolStripButtonNewTemplate
      // 
      toolStripButtonNewTemplate.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(toolStripButtonNewTemplate, "toolStripButtonNewTemplate");
      toolStripButtonNewTemplate.Name = "toolStripButtonNewTemplate";
      toolStripButtonNewTemplate.Click += toolStripButtonNewTemplate_Click;
      // 
      // toolStripButtonEraseTemplate
      // 
      toolStripButtonEraseTemplate.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(toolStripButtonEraseTemplate, "toolStripButtonEraseTemplate");
      toolStripButtonEraseTemplate.Name = "toolStripButtonEraseTemplate";
      toolStripButtonEraseTemplate.Click += toolStripButtonEraseTemplate_Click;
      // 
      // toolStripButtonSelectTemplateGraphics
      // 
      toolStripButtonSelectTemplateGraphics.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(toolStripButtonSelectTemplateGraphics, "toolStripButtonSelectTemplateGraphics");
      toolStripButtonSelectTemplateGraphics.Name = "toolStripButtonSelectTemplateGraphics";
      toolStripButtonSelectTemplateGraphics.Click += toolStripButtonSelectTemplateGraphics_Click;
      // 
      // toolStripSeparator3
      // 
      toolStripSeparator3.Name = "toolStripSeparator3";
      resources.ApplyResources(toolStripSeparator3, "toolStripSeparator3");
      // 
      // toolStripButtonTemplatePreview
      // 
      toolStripButtonTemplatePreview.Checked = true;
      toolStripButtonTemplatePreview.CheckOnClick = true;
      toolStripButtonTemplatePreview.CheckState = CheckState.Checked;
      toolStripButtonTemplatePreview.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(toolStripButtonTemplatePreview, "toolStripButtonTemplatePreview");
      toolStripButtonTemplatePreview.Name = "toolStripButtonTemplatePreview";
      toolStripButtonTemplatePreview.Click += toolStripButtonTemplatePreview_Click;
      // 
      // treeViewTemplate
      // 
      resources.ApplyResources(treeViewTemplate, "treeViewTemplate");
      treeViewTemplate.CheckBoxes = true;
      treeViewTemplate.DrawMode = TreeViewDrawMode.OwnerDrawAll;
      treeViewTemplate.HideSelection = false;
      treeViewTemplate.Name = "treeViewTemplate";
      treeViewTemplate.AfterCheck += treeViewTemplate_AfterCheck;
      treeViewTemplate.DrawNode += treeViewTemplate_DrawNode;
      treeViewTemplate.AfterLabelEdit += treeViewTemplate_AfterLabelEdit;
      treeViewTemplate.AfterSelect += treeViewTemplate_AfterSelect;
      treeViewTemplate.MouseDown += treeViewTemplate_MouseDown;
      treeViewTemplate.BeforeLabelEdit += treeViewTemplate_BeforeLabelEdit;
      treeViewTemplate.KeyDown += treeViewTemplate_KeyDown;
      // 
      // labelTemplateGeometry
      // 
      resources.ApplyResources(labelTemplateGeometry, "labelTemplateGeometry");
      labelTemplateGeometry.BackColor = Color.White;
      labelTemplateGeometry.BorderStyle = BorderStyle.FixedSingle;
      labelTemplateGeometry.Name = "labelTemplateGeometry";
      labelTemplateGeometry.Resize += labelTemplateGeometry_Resize;
      // 
      // tabPageMarkers
      // 
      tabPageMarkers.BackColor = SystemColors.Control;
      tabPageMarkers.Controls.Add(splitContainerMarker2View);
      resources.ApplyResources(tabPageMarkers, "tabPageMarkers");
      tabPageMarkers.Name = "tabPageMarkers";
      // 
      // splitContainerMarker2View
      // 
      resources.ApplyResources(splitContainerMarker2View, "splitContainerMarker2View");
      splitContainerMarker2View.Name = "splitContainerMarker2View";
      // 
      // splitContainerMarker2View.Panel1
      // 
      splitContainerMarker2View.Panel1.Controls.Add(toolStripMarkerTop);
      splitContainerMarker2View.Panel1.Controls.Add(treeViewMarker);
      // 
      // splitContainerMarker2View.Panel2
      // 
      splitContainerMarker2View.Panel2.Controls.Add(labelMarkerGeometry);
      // 
      // toolStripMarkerTop
      // 
      toolStripMarkerTop.GripStyle = ToolStripGripStyle.Hidden;
      toolStripMarkerTop.Items.AddRange(new ToolStripItem[] {toolStripButtonMarkerPreview});
      toolStripMarkerTop.Location = new Point(0, 0);
      toolStripMarkerTop.Name = "toolStripMarkerTop";
      resources.ApplyResources(toolStripMarkerTop, "toolStripMarkerTop");
      // 
      // toolStripButtonMarkerPreview
      // 
      toolStripButtonMarkerPreview.Checked = true;
      toolStripButtonMarkerPreview.CheckOnClick = true;
      toolStripButtonMarkerPreview.CheckState = CheckState.Checked;
      toolStripButtonMarkerPreview.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(toolStripButtonMarkerPreview, "toolStripButtonMarkerPreview");
      toolStripButtonMarkerPreview.Name = "toolStripButtonMarkerPreview";
      toolStripButtonMarkerPreview.Click += toolStripButtonMarkerPreviw_Click;
      // 
      // treeViewMarker
      // 
      resources.ApplyResources(treeViewMarker, "treeViewMarker");
      treeViewMarker.CheckBoxes = true;
      treeViewMarker.HideSelection = false;
      treeViewMarker.Name = "treeViewMarker";
      treeViewMarker.AfterCheck += treeViewMarker_AfterCheck;
      treeViewMarker.AfterSelect += treeViewMarker_AfterSelect;
      // 
      // labelMarkerGeometry
      // 
      resources.ApplyResources(labelMarkerGeometry, "labelMarkerGeometry");
      labelMarkerGeometry.BackColor = Color.White;
      labelMarkerGeometry.BorderStyle = BorderStyle.FixedSingle;
      labelMarkerGeometry.Name = "labelMarkerGeometry";
      labelMarkerGeometry.Resize += labelMarkerGeometry_Resize;
      // 
      // tabControlObjects
      // 
      resources.ApplyResources(tabControlObjects, "tabControlObjects");
      tabControlObjects.Controls.Add(tabPageConnectors);
      tabControlObjects.Controls.Add(tabPageTraces);
      tabControlObjects.Controls.Add(tabPageEquipment);
      tabControlObjects.Name = "tabControlObjects";
      tabControlObjects.SelectedIndex = 0;
      tabControlObjects.Selected += tabControlObjects_Selected;
      // 
      // tabPageConnectors
      // 
      tabPageConnectors.BackColor = SystemColors.Control;
      tabPageConnectors.Controls.Add(propertyGridConnector);
      resources.ApplyResources(tabPageConnectors, "tabPageConnectors");
      tabPageConnectors.Name = "tabPageConnectors";
      // 
      // propertyGridConnector
      // 
      propertyGridConnector.ActiveRowColor = Color.LightSteelBlue;
      propertyGridConnector.AllowDrop = true;
      resources.ApplyResources(propertyGridConnector, "propertyGridConnector");
      propertyGridConnector.BackColor = SystemColors.Control;
      propertyGridConnector.CategoryTitleColor = Color.Lavender;
      propertyGridConnector.DescriptionPanelBorderColor = SystemColors.Control;
      propertyGridConnector.DescriptionPanelColor = SystemColors.Control;
      propertyGridConnector.DisplayCategories = true;
      propertyGridConnector.HelpVisible = false;
      propertyGridConnector.MainPanelBorderColor = SystemColors.Window;
      propertyGridConnector.MainPanelColor = SystemColors.Window;
      propertyGridConnector.Name = "propertyGridConnector";
      propertyGridConnector.PropertySort = PropertySort.Categorized;
      propertyGridConnector.SelectedObject = null;
      propertyGridConnector.TimerIntervalOnTextChanged = 400;
      propertyGridConnector.ToolBarColor = SystemColors.Control;
      propertyGridConnector.ToolbarVisible = false;
      propertyGridConnector.PropertyMouseUp += propertyGrid_PropertyMouseUp;
      propertyGridConnector.PropertyMouseClick += propertyGrid_PropertyMouseClick;
      propertyGridConnector.DragDrop += propertyGridObject_DragDrop;
      propertyGridConnector.DragEnter += propertyGridObject_DragEnter;
      propertyGridConnector.RowImageClick += propertyGrid_RowImageClick;
      // 
      // tabPageTraces
      // 
      tabPageTraces.BackColor = SystemColors.Control;
      tabPageTraces.Controls.Add(propertyGridTrace);
      resources.ApplyResources(tabPageTraces, "tabPageTraces");
      tabPageTraces.Name = "tabPageTraces";
      // 
      // propertyGridTrace
      // 
      propertyGridTrace.ActiveRowColor = SystemColors.MenuBar;
      propertyGridTrace.AllowDrop = true;
      resources.ApplyResources(propertyGridTrace, "propertyGridTrace");
      propertyGridTrace.BackColor = SystemColors.Control;
      propertyGridTrace.CategoryTitleColor = SystemColors.MenuBar;
      propertyGridTrace.DescriptionPanelBorderColor = SystemColors.Control;
      propertyGridTrace.DescriptionPanelColor = SystemColors.Control;
      propertyGridTrace.DisplayCategories = true;
      propertyGridTrace.HelpVisible = false;
      propertyGridTrace.MainPanelBorderColor = SystemColors.Window;
      propertyGridTrace.MainPanelColor = SystemColors.Window;
      propertyGridTrace.Name = "propertyGridTrace";
      propertyGridTrace.SelectedObject = null;
      propertyGridTrace.TimerIntervalOnTextChanged = 400;
      propertyGridTrace.ToolBarColor = SystemColors.Control;
      propertyGridTrace.ToolbarVisible = false;
      propertyGridTrace.PropertyMouseUp += propertyGrid_PropertyMouseUp;
      propertyGridTrace.PropertyMouseClick += propertyGrid_PropertyMouseClick;
      propertyGridTrace.DragDrop += propertyGridObject_DragDrop;
      propertyGridTrace.DragEnter += propertyGridObject_DragEnter;
      propertyGridTrace.RowImageClick += propertyGrid_RowImageClick;
      // 
      // tabPageEquipment
      // 
      tabPageEquipment.BackColor = SystemColors.Control;
      tabPageEquipment.Controls.Add(propertyGridEquipment);
      resources.ApplyResources(tabPageEquipment, "tabPageEquipment");
      tabPageEquipment.Name = "tabPageEquipment";
      // 
      // propertyGridEquipment
      // 
      propertyGridEquipment.ActiveRowColor = SystemColors.MenuBar;
      propertyGridEquipment.AllowDrop = true;
      resources.ApplyResources(propertyGridEquipment, "propertyGridEquipment");
      propertyGridEquipment.BackColor = SystemColors.Control;
      propertyGridEquipment.CategoryTitleColor = SystemColors.MenuBar;
      propertyGridEquipment.DescriptionPanelBorderColor = SystemColors.Control;
      propertyGridEquipment.DescriptionPanelColor = SystemColors.Control;
      propertyGridEquipment.DisplayCategories = true;
      propertyGridEquipment.HelpVisible = false;
      propertyGridEquipment.MainPanelBorderColor = SystemColors.Window;
      propertyGridEquipment.MainPanelColor = SystemColors.Window;
      propertyGridEquipment.Name = "propertyGridEquipment";
      propertyGridEquipment.SelectedObject = null;
      propertyGridEquipment.TimerIntervalOnTextChanged = 400;
      propertyGridEquipment.ToolBarColor = SystemColors.Control;
      propertyGridEquipment.ToolbarVisible = false;
      propertyGridEquipment.PropertyMouseUp += propertyGrid_PropertyMouseUp;
      propertyGridEquipment.PropertyMouseClick += propertyGrid_PropertyMouseClick;
      propertyGridEquipment.DragDrop += propertyGridObject_DragDrop;
      propertyGridEquipment.DragEnter += propertyGridObject_DragEnter;
      propertyGridEquipment.RowImageClick += propertyGrid_RowImageClick;
      // 
      // toolStripFind
      // 
      resources.ApplyResources(toolStripFind, "toolStripFind");
      toolStripFind.GripStyle = ToolStripGripStyle.Hidden;
      toolStripFind.Items.AddRange(new ToolStripItem[] {toolStripButtonBackResult,
        toolStripButtonNextResult, toolStripSeparator1, toolStripButtonEditLibrary});
      toolStripFind.Location = new Point(207, 0);
      toolStripFind.Name = "toolStripFind";
      // 
      // toolStripButtonBackResult
      // 
      toolStripButtonBackResult.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(toolStripButtonBackResult, "toolStripButtonBackResult");
      toolStripButtonBackResult.Name = "toolStripButtonBackResult";
      toolStripButtonBackResult.Click += toolStripButtonBackResult_Click;
      // 
      // toolStripButtonNextResult
      // 
      toolStripButtonNextResult.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(toolStripButtonNextResult, "toolStripButtonNextResult");
      toolStripButtonNextResult.Name = "toolStripButtonNextResult";
      toolStripButtonNextResult.Click += toolStripButtonNextResult_Click;
      // 
      // toolStripSeparator1
      // 
      toolStripSeparator1.Name = "toolStripSeparator1";
      resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
      // 
      // toolStripButtonEditLibrary
      // 
      toolStripButtonEditLibrary.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(toolStripButtonEditLibrary, "toolStripButtonEditLibrary");
      toolStripButtonEditLibrary.Name = "toolStripButtonEditLibrary";
      toolStripButtonEditLibrary.Click += toolStripButtonEditLibrary_Click;
      // 
      // treeViewLibrary
      // 
      resources.ApplyResources(treeViewLibrary, "treeViewLibrary");
      treeViewLibrary.DrawMode = TreeViewDrawMode.OwnerDrawText;
      treeViewLibrary.FullRowSelect = true;
      treeViewLibrary.HideSelection = false;
      treeViewLibrary.Name = "treeViewLibrary";
      treeViewLibrary.ShowNodeToolTips = true;
      treeViewLibrary.ItemDrag += treeViewLibrary_ItemDrag;
      // 
      // labelFoundResult
      // 
      resources.ApplyResources(labelFoundResult, "labelFoundResult");
      labelFoundResult.Name = "labelFoundResult";
      // 
      // textBoxFindTemplate
      // 
      resources.ApplyResources(textBoxFindTemplate, "textBoxFindTemplate");
      textBoxFindTemplate.Name = "textBoxFindTemplate";
      textBoxFindTemplate.TextChanged += textBoxFindTemplate_TextChanged;
      // 
      // labelFind
      // 
      resources.ApplyResources(labelFind, "labelFind");
      labelFind.Name = "labelFind";
      // 
      // toolStripBottom
      // 
      resources.ApplyResources(toolStripBottom, "toolStripBottom");
      toolStripBottom.GripStyle = ToolStripGripStyle.Hidden;
      toolStripBottom.Items.AddRange(new ToolStripItem[] {toolStripButtonHelp,
        toolStripButtonOptions, toolStripSeparator2, toolStripButtonLibrary});
      toolStripBottom.Location = new Point(12, 668);
      toolStripBottom.Name = "toolStripBottom";
      // 
      // toolStripButtonHelp
      // 
      toolStripButtonHelp.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(toolStripButtonHelp, "toolStripButtonHelp");
      toolStripButtonHelp.Name = "toolStripButtonHelp";
      toolStripButtonHelp.Click += toolStripButtonHelp_Click;
      // 
      // toolStripButtonOptions
      // 
      toolStripButtonOptions.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(toolStripButtonOptions, "toolStripButtonOptions");
      toolStripButtonOptions.Name = "toolStripButtonOptions";
      toolStripButtonOptions.Click += toolStripButtonOptions_Click;
      // 
      // toolStripSeparator2
      // 
      toolStripSeparator2.Name = "toolStripSeparator2";
      resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");
      // 
      // toolStripButtonLibrary
      // 
      toolStripButtonLibrary.Checked = true;
      toolStripButtonLibrary.CheckOnClick = true;
      toolStripButtonLibrary.CheckState = CheckState.Checked;
      toolStripButtonLibrary.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(toolStripButtonLibrary, "toolStripButtonLibrary");
      toolStripButtonLibrary.Name = "toolStripButtonLibrary";
      toolStripButtonLibrary.Click += toolStripButtonLibrary_Click;
      // 
      // timerLibrary
      // 
      timerLibrary.Tick += timerLibrary_Tick;
      // 
      // timerTreeviewObject
      // 
      timerTreeviewObject.Tick += timerTreeviewObject_Tick;
      // 
      // timerTreeviewTemplate
      // 
      timerTreeviewTemplate.Tick += timerTreeviewTemplate_Tick;
      // 
      // toolStripButtonEraseObject
      // 
      toolStripButtonEraseObject.DisplayStyle = ToolStripItemDisplayStyle.Image;
      resources.ApplyResources(toolStripButtonEraseObject, "toolStripButtonEraseObject");
      toolStripButtonEraseObject.Name = "toolStripButtonEraseObject";
      toolStripButtonEraseObject.Click += toolStripButtonEraseObject_Click;
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      AutoScaleMode = AutoScaleMode.Font;
      Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (204)));
      Controls.Add(toolStripBottom);
      Controls.Add(buttonCancel);
      Controls.Add(buttonOk);
      Controls.Add(splitContainerProp);
      MinimizeBox = false;
      Name = "UniversalObjectTemplateForm";
      ShowInTaskbar = false;
      Load += UniversalObjectTemplateForm_Load;
      FormClosed += UniversalObjectTemplateForm_FormClosed;
      HelpRequested += UniversalObjectTemplateForm_HelpRequested;
      splitContainerProp.Panel1.ResumeLayout(false);
      splitContainerProp.Panel2.ResumeLayout(false);
      splitContainerProp.Panel2.PerformLayout();
      splitContainerProp.ResumeLayout(false);
      splitContainerTemplate2Prop.Panel1.ResumeLayout(false);
      splitContainerTemplate2Prop.Panel2.ResumeLayout(false);
      splitContainerTemplate2Prop.ResumeLayout(false);
      tabControlTemplatesMarkers.ResumeLayout(false);
      tabPageObjects.ResumeLayout(false);
      tabPageObjects.PerformLayout();
      toolStripObjectTop.ResumeLayout(false);
      toolStripObjectTop.PerformLayout();
      tabPageTemplates.ResumeLayout(false);
      splitContainerTemplate2View.Panel1.ResumeLayout(false);
      splitContainerTemplate2View.Panel1.PerformLayout();
      splitContainerTemplate2View.Panel2.ResumeLayout(false);
      splitContainerTemplate2View.ResumeLayout(false);
      toolStripTemplateTop.ResumeLayout(false);
      toolStripTemplateTop.PerformLayout();
      tabPageMarkers.ResumeLayout(false);
      splitContainerMarker2View.Panel1.ResumeLayout(false);
      splitContainerMarker2View.Panel1.PerformLayout();
      splitContainerMarker2View.Panel2.ResumeLayout(false);
      splitContainerMarker2View.ResumeLayout(false);
      toolStripMarkerTop.ResumeLayout(false);
      toolStripMarkerTop.PerformLayout();
      tabControlObjects.ResumeLayout(false);
      tabPageConnectors.ResumeLayout(false);
      tabPageTraces.ResumeLayout(false);
      tabPageEquipment.ResumeLayout(false);
      toolStripFind.ResumeLayout(false);
      toolStripFind.PerformLayout();
      toolStripBottom.ResumeLayout(false);
      toolStripBottom.PerformLayout();
      ResumeLayout(false);
    }
    #endregion
  }
}
