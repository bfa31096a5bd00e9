namespace McConnection
{
    // the global-namespace TreeNode of the engine stand-ins would hide the WinForms one
    using TreeNode = System.Windows.Forms.TreeNode;
    partial class UniversalObjectTemplateForm 
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UniversalObjectTemplateForm));
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.splitContainerProp = new System.Windows.Forms.SplitContainer();
            this.splitContainerTemplate2Prop = new System.Windows.Forms.SplitContainer();
            this.tabControlTemplatesMarkers = new System.Windows.Forms.TabControl();
            this.tabPageObjects = new System.Windows.Forms.TabPage();
            this.treeViewObject = new System.Windows.Forms.TreeView();
            this.toolStripObjectTop = new Renlelia.GUI.Controls.McToolStrip();
            this.toolStripButtonObjSaveAsTemplate = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSelectObjectGraphics = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonEraseObject = new System.Windows.Forms.ToolStripButton();
            this.tabPageTemplates = new System.Windows.Forms.TabPage();
            this.splitContainerTemplate2View = new System.Windows.Forms.SplitContainer();
            this.toolStripTemplateTop = new Renlelia.GUI.Controls.McToolStrip();
            this.toolStripButtonNewTemplate = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonEraseTemplate = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSelectTemplateGraphics = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonTemplatePreview = new System.Windows.Forms.ToolStripButton();
            this.treeViewTemplate = new System.Windows.Forms.TreeView();
            this.labelTemplateGeometry = new System.Windows.Forms.Label();
            this.tabPageMarkers = new System.Windows.Forms.TabPage();
            this.splitContainerMarker2View = new System.Windows.Forms.SplitContainer();
            this.toolStripMarkerTop = new Renlelia.GUI.Controls.McToolStrip();
            this.toolStripButtonMarkerPreview = new System.Windows.Forms.ToolStripButton();
            this.treeViewMarker = new System.Windows.Forms.TreeView();
            this.labelMarkerGeometry = new System.Windows.Forms.Label();
            this.tabControlObjects = new System.Windows.Forms.TabControl();
            this.tabPageConnectors = new System.Windows.Forms.TabPage();
            this.propertyGridConnector = new Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid();
            this.tabPageTraces = new System.Windows.Forms.TabPage();
            this.propertyGridTrace = new Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid();
            this.tabPageEquipment = new System.Windows.Forms.TabPage();
            this.propertyGridEquipment = new Renlelia.GUI.Controls.McsPropertyGrid.Base.McsPropertyGrid();
            this.toolStripFind = new Renlelia.GUI.Controls.McToolStrip();
            this.toolStripButtonBackResult = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonNextResult = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonEditLibrary = new System.Windows.Forms.ToolStripButton();
            this.treeViewLibrary = new McTreeViewEx();
            this.labelFoundResult = new System.Windows.Forms.Label();
            this.textBoxFindTemplate = new System.Windows.Forms.TextBox();
            this.labelFind = new System.Windows.Forms.Label();
            this.toolStripBottom = new Renlelia.GUI.Controls.McToolStrip();
            this.toolStripButtonHelp = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOptions = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonLibrary = new System.Windows.Forms.ToolStripButton();
            this.timerLibrary = new System.Windows.Forms.Timer(this.components);
            this.timerTreeviewObject = new System.Windows.Forms.Timer(this.components);
            this.timerTreeviewTemplate = new System.Windows.Forms.Timer(this.components);
            this.splitContainerProp.Panel1.SuspendLayout();
            this.splitContainerProp.Panel2.SuspendLayout();
            this.splitContainerProp.SuspendLayout();
            this.splitContainerTemplate2Prop.Panel1.SuspendLayout();
            this.splitContainerTemplate2Prop.Panel2.SuspendLayout();
            this.splitContainerTemplate2Prop.SuspendLayout();
            this.tabControlTemplatesMarkers.SuspendLayout();
            this.tabPageObjects.SuspendLayout();
            this.toolStripObjectTop.SuspendLayout();
            this.tabPageTemplates.SuspendLayout();
            this.splitContainerTemplate2View.Panel1.SuspendLayout();
            this.splitContainerTemplate2View.Panel2.SuspendLayout();
            this.splitContainerTemplate2View.SuspendLayout();
            this.toolStripTemplateTop.SuspendLayout();
            this.tabPageMarkers.SuspendLayout();
            this.splitContainerMarker2View.Panel1.SuspendLayout();
            this.splitContainerMarker2View.Panel2.SuspendLayout();
            this.splitContainerMarker2View.SuspendLayout();
            this.toolStripMarkerTop.SuspendLayout();
            this.tabControlObjects.SuspendLayout();
            this.tabPageConnectors.SuspendLayout();
            this.tabPageTraces.SuspendLayout();
            this.tabPageEquipment.SuspendLayout();
            this.toolStripFind.SuspendLayout();
            this.toolStripBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            resources.ApplyResources(this.buttonOk, "buttonOk");
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // splitContainerProp
            // 
            resources.ApplyResources(this.splitContainerProp, "splitContainerProp");
            this.splitContainerProp.Name = "splitContainerProp";
            // 
            // splitContainerProp.Panel1
            // 
            this.splitContainerProp.Panel1.Controls.Add(this.splitContainerTemplate2Prop);
            // 
            // splitContainerProp.Panel2
            // 
            this.splitContainerProp.Panel2.Controls.Add(this.toolStripFind);
            this.splitContainerProp.Panel2.Controls.Add(this.treeViewLibrary);
            this.splitContainerProp.Panel2.Controls.Add(this.labelFoundResult);
            this.splitContainerProp.Panel2.Controls.Add(this.textBoxFindTemplate);
            this.splitContainerProp.Panel2.Controls.Add(this.labelFind);
            // 
            // splitContainerTemplate2Prop
            // 
            resources.ApplyResources(this.splitContainerTemplate2Prop, "splitContainerTemplate2Prop");
            this.splitContainerTemplate2Prop.Name = "splitContainerTemplate2Prop";
            // 
            // splitContainerTemplate2Prop.Panel1
            // 
            this.splitContainerTemplate2Prop.Panel1.Controls.Add(this.tabControlTemplatesMarkers);
            // 
            // splitContainerTemplate2Prop.Panel2
            // 
            this.splitContainerTemplate2Prop.Panel2.Controls.Add(this.tabControlObjects);
            // 
            // tabControlTemplatesMarkers
            // 
            resources.ApplyResources(this.tabControlTemplatesMarkers, "tabControlTemplatesMarkers");
            this.tabControlTemplatesMarkers.Controls.Add(this.tabPageObjects);
            this.tabControlTemplatesMarkers.Controls.Add(this.tabPageTemplates);
            this.tabControlTemplatesMarkers.Controls.Add(this.tabPageMarkers);
            this.tabControlTemplatesMarkers.Name = "tabControlTemplatesMarkers";
            this.tabControlTemplatesMarkers.SelectedIndex = 0;
            // 
            // tabPageObjects
            // 
            this.tabPageObjects.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageObjects.Controls.Add(this.treeViewObject);
            this.tabPageObjects.Controls.Add(this.toolStripObjectTop);
            resources.ApplyResources(this.tabPageObjects, "tabPageObjects");
            this.tabPageObjects.Name = "tabPageObjects";
            // 
            // treeViewObject
            // 
            resources.ApplyResources(this.treeViewObject, "treeViewObject");
            this.treeViewObject.CheckBoxes = true;
            this.treeViewObject.Name = "treeViewObject";
            this.treeViewObject.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewObject_AfterSelect);
            this.treeViewObject.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewObject_MouseDown);
            // 
            // toolStripObjectTop
            // 
            this.toolStripObjectTop.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripObjectTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonObjSaveAsTemplate,
            this.toolStripButtonSelectObjectGraphics,
            this.toolStripButtonEraseObject});
            this.toolStripObjectTop.Location = new System.Drawing.Point(0, 0);
            this.toolStripObjectTop.Name = "toolStripObjectTop";
            resources.ApplyResources(this.toolStripObjectTop, "toolStripObjectTop");
            // 
            // toolStripButtonObjSaveAsTemplate
            // 
            this.toolStripButtonObjSaveAsTemplate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonObjSaveAsTemplate, "toolStripButtonObjSaveAsTemplate");
            this.toolStripButtonObjSaveAsTemplate.Name = "toolStripButtonObjSaveAsTemplate";
            this.toolStripButtonObjSaveAsTemplate.Click += new System.EventHandler(this.toolStripButtonSaveAsTemplate_Click);
            // 
            // toolStripButtonSelectObjectGraphics
            // 
            this.toolStripButtonSelectObjectGraphics.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonSelectObjectGraphics, "toolStripButtonSelectObjectGraphics");
            this.toolStripButtonSelectObjectGraphics.Name = "toolStripButtonSelectObjectGraphics";
            this.toolStripButtonSelectObjectGraphics.Click += new System.EventHandler(this.toolStripButtonSelectObjectGraphics_Click);
            // 
            // tabPageTemplates
            // 
            this.tabPageTemplates.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageTemplates.Controls.Add(this.splitContainerTemplate2View);
            resources.ApplyResources(this.tabPageTemplates, "tabPageTemplates");
            this.tabPageTemplates.Name = "tabPageTemplates";
            // 
            // splitContainerTemplate2View
            // 
            resources.ApplyResources(this.splitContainerTemplate2View, "splitContainerTemplate2View");
            this.splitContainerTemplate2View.Name = "splitContainerTemplate2View";
            // 
            // splitContainerTemplate2View.Panel1
            // 
            this.splitContainerTemplate2View.Panel1.Controls.Add(this.toolStripTemplateTop);
            this.splitContainerTemplate2View.Panel1.Controls.Add(this.treeViewTemplate);
            // 
            // splitContainerTemplate2View.Panel2
            // 
            this.splitContainerTemplate2View.Panel2.Controls.Add(this.labelTemplateGeometry);
            // 
            // toolStripTemplateTop
            // 
            this.toolStripTemplateTop.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripTemplateTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonNewTemplate,
            this.toolStripButtonEraseTemplate,
            this.toolStripButtonSelectTemplateGraphics,
            this.toolStripSeparator3,
            this.toolStripButtonTemplatePreview});
            this.toolStripTemplateTop.Location = new System.Drawing.Point(0, 0);
            this.toolStripTemplateTop.Name = "toolStripTemplateTop";
            resources.ApplyResources(this.toolStripTemplateTop, "toolStripTemplateTop");
            // 
            // toolStripButtonNewTemplate
            // 
            this.toolStripButtonNewTemplate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonNewTemplate, "toolStripButtonNewTemplate");
            this.toolStripButtonNewTemplate.Name = "toolStripButtonNewTemplate";
            this.toolStripButtonNewTemplate.Click += new System.EventHandler(this.toolStripButtonNewTemplate_Click);
            // 
            // toolStripButtonEraseTemplate
            // 
            this.toolStripButtonEraseTemplate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonEraseTemplate, "toolStripButtonEraseTemplate");
            this.toolStripButtonEraseTemplate.Name = "toolStripButtonEraseTemplate";
            this.toolStripButtonEraseTemplate.Click += new System.EventHandler(this.toolStripButtonEraseTemplate_Click);
            // 
            // toolStripButtonSelectTemplateGraphics
            // 
            this.toolStripButtonSelectTemplateGraphics.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonSelectTemplateGraphics, "toolStripButtonSelectTemplateGraphics");
            this.toolStripButtonSelectTemplateGraphics.Name = "toolStripButtonSelectTemplateGraphics";
            this.toolStripButtonSelectTemplateGraphics.Click += new System.EventHandler(this.toolStripButtonSelectTemplateGraphics_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolStripButtonTemplatePreview
            // 
            this.toolStripButtonTemplatePreview.Checked = true;
            this.toolStripButtonTemplatePreview.CheckOnClick = true;
            this.toolStripButtonTemplatePreview.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButtonTemplatePreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonTemplatePreview, "toolStripButtonTemplatePreview");
            this.toolStripButtonTemplatePreview.Name = "toolStripButtonTemplatePreview";
            this.toolStripButtonTemplatePreview.Click += new System.EventHandler(this.toolStripButtonTemplatePreview_Click);
            // 
            // treeViewTemplate
            // 
            resources.ApplyResources(this.treeViewTemplate, "treeViewTemplate");
            this.treeViewTemplate.CheckBoxes = true;
            this.treeViewTemplate.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this.treeViewTemplate.HideSelection = false;
            this.treeViewTemplate.Name = "treeViewTemplate";
            this.treeViewTemplate.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewTemplate_AfterCheck);
            this.treeViewTemplate.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.treeViewTemplate_DrawNode);
            this.treeViewTemplate.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewTemplate_AfterLabelEdit);
            this.treeViewTemplate.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewTemplate_AfterSelect);
            this.treeViewTemplate.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewTemplate_MouseDown);
            this.treeViewTemplate.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeViewTemplate_BeforeLabelEdit);
            this.treeViewTemplate.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeViewTemplate_KeyDown);
            // 
            // labelTemplateGeometry
            // 
            resources.ApplyResources(this.labelTemplateGeometry, "labelTemplateGeometry");
            this.labelTemplateGeometry.BackColor = System.Drawing.Color.White;
            this.labelTemplateGeometry.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelTemplateGeometry.Name = "labelTemplateGeometry";
            this.labelTemplateGeometry.Resize += new System.EventHandler(this.labelTemplateGeometry_Resize);
            // 
            // tabPageMarkers
            // 
            this.tabPageMarkers.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageMarkers.Controls.Add(this.splitContainerMarker2View);
            resources.ApplyResources(this.tabPageMarkers, "tabPageMarkers");
            this.tabPageMarkers.Name = "tabPageMarkers";
            // 
            // splitContainerMarker2View
            // 
            resources.ApplyResources(this.splitContainerMarker2View, "splitContainerMarker2View");
            this.splitContainerMarker2View.Name = "splitContainerMarker2View";
            // 
            // splitContainerMarker2View.Panel1
            // 
            this.splitContainerMarker2View.Panel1.Controls.Add(this.toolStripMarkerTop);
            this.splitContainerMarker2View.Panel1.Controls.Add(this.treeViewMarker);
            // 
            // splitContainerMarker2View.Panel2
            // 
            this.splitContainerMarker2View.Panel2.Controls.Add(this.labelMarkerGeometry);
            // 
            // toolStripMarkerTop
            // 
            this.toolStripMarkerTop.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripMarkerTop.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonMarkerPreview});
            this.toolStripMarkerTop.Location = new System.Drawing.Point(0, 0);
            this.toolStripMarkerTop.Name = "toolStripMarkerTop";
            resources.ApplyResources(this.toolStripMarkerTop, "toolStripMarkerTop");
            // 
            // toolStripButtonMarkerPreview
            // 
            this.toolStripButtonMarkerPreview.Checked = true;
            this.toolStripButtonMarkerPreview.CheckOnClick = true;
            this.toolStripButtonMarkerPreview.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButtonMarkerPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonMarkerPreview, "toolStripButtonMarkerPreview");
            this.toolStripButtonMarkerPreview.Name = "toolStripButtonMarkerPreview";
            this.toolStripButtonMarkerPreview.Click += new System.EventHandler(this.toolStripButtonMarkerPreviw_Click);
            // 
            // treeViewMarker
            // 
            resources.ApplyResources(this.treeViewMarker, "treeViewMarker");
            this.treeViewMarker.CheckBoxes = true;
            this.treeViewMarker.HideSelection = false;
            this.treeViewMarker.Name = "treeViewMarker";
            this.treeViewMarker.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewMarker_AfterCheck);
            this.treeViewMarker.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewMarker_AfterSelect);
            // 
            // labelMarkerGeometry
            // 
            resources.ApplyResources(this.labelMarkerGeometry, "labelMarkerGeometry");
            this.labelMarkerGeometry.BackColor = System.Drawing.Color.White;
            this.labelMarkerGeometry.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelMarkerGeometry.Name = "labelMarkerGeometry";
            this.labelMarkerGeometry.Resize += new System.EventHandler(this.labelMarkerGeometry_Resize);
            // 
            // tabControlObjects
            // 
            resources.ApplyResources(this.tabControlObjects, "tabControlObjects");
            this.tabControlObjects.Controls.Add(this.tabPageConnectors);
            this.tabControlObjects.Controls.Add(this.tabPageTraces);
            this.tabControlObjects.Controls.Add(this.tabPageEquipment);
            this.tabControlObjects.Name = "tabControlObjects";
            this.tabControlObjects.SelectedIndex = 0;
            this.tabControlObjects.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControlObjects_Selected);
            // 
            // tabPageConnectors
            // 
            this.tabPageConnectors.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageConnectors.Controls.Add(this.propertyGridConnector);
            resources.ApplyResources(this.tabPageConnectors, "tabPageConnectors");
            this.tabPageConnectors.Name = "tabPageConnectors";
            // 
            // propertyGridConnector
            // 
            this.propertyGridConnector.ActiveRowColor = System.Drawing.Color.LightSteelBlue;
            this.propertyGridConnector.AllowDrop = true;
            resources.ApplyResources(this.propertyGridConnector, "propertyGridConnector");
            this.propertyGridConnector.BackColor = System.Drawing.SystemColors.Control;
            this.propertyGridConnector.CategoryTitleColor = System.Drawing.Color.Lavender;
            this.propertyGridConnector.DescriptionPanelBorderColor = System.Drawing.SystemColors.Control;
            this.propertyGridConnector.DescriptionPanelColor = System.Drawing.SystemColors.Control;
            this.propertyGridConnector.DisplayCategories = true;
            this.propertyGridConnector.HelpVisible = false;
            this.propertyGridConnector.MainPanelBorderColor = System.Drawing.SystemColors.Window;
            this.propertyGridConnector.MainPanelColor = System.Drawing.SystemColors.Window;
            this.propertyGridConnector.Name = "propertyGridConnector";
            this.propertyGridConnector.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.propertyGridConnector.SelectedObject = null;
            this.propertyGridConnector.TimerIntervalOnTextChanged = 400;
            this.propertyGridConnector.ToolBarColor = System.Drawing.SystemColors.Control;
            this.propertyGridConnector.ToolbarVisible = false;
            this.propertyGridConnector.PropertyMouseUp += new Renlelia.GUI.Controls.McsPropertyGrid.Base.PropertyMouseUpEventHandler(this.propertyGrid_PropertyMouseUp);
            this.propertyGridConnector.PropertyMouseClick += new Renlelia.GUI.Controls.McsPropertyGrid.Base.PropertyMouseClickEventHandler(this.propertyGrid_PropertyMouseClick);
            this.propertyGridConnector.DragDrop += new System.Windows.Forms.DragEventHandler(this.propertyGridObject_DragDrop);
            this.propertyGridConnector.DragEnter += new System.Windows.Forms.DragEventHandler(this.propertyGridObject_DragEnter);
            this.propertyGridConnector.RowImageClick += new Renlelia.GUI.Controls.McsPropertyGrid.Base.RowImageClickEventHandler(this.propertyGrid_RowImageClick);
            // 
            // tabPageTraces
            // 
            this.tabPageTraces.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageTraces.Controls.Add(this.propertyGridTrace);
            resources.ApplyResources(this.tabPageTraces, "tabPageTraces");
            this.tabPageTraces.Name = "tabPageTraces";
            // 
            // propertyGridTrace
            // 
            this.propertyGridTrace.ActiveRowColor = System.Drawing.SystemColors.MenuBar;
            this.propertyGridTrace.AllowDrop = true;
            resources.ApplyResources(this.propertyGridTrace, "propertyGridTrace");
            this.propertyGridTrace.BackColor = System.Drawing.SystemColors.Control;
            this.propertyGridTrace.CategoryTitleColor = System.Drawing.SystemColors.MenuBar;
            this.propertyGridTrace.DescriptionPanelBorderColor = System.Drawing.SystemColors.Control;
            this.propertyGridTrace.DescriptionPanelColor = System.Drawing.SystemColors.Control;
            this.propertyGridTrace.DisplayCategories = true;
            this.propertyGridTrace.HelpVisible = false;
            this.propertyGridTrace.MainPanelBorderColor = System.Drawing.SystemColors.Window;
            this.propertyGridTrace.MainPanelColor = System.Drawing.SystemColors.Window;
            this.propertyGridTrace.Name = "propertyGridTrace";
            this.propertyGridTrace.SelectedObject = null;
            this.propertyGridTrace.TimerIntervalOnTextChanged = 400;
            this.propertyGridTrace.ToolBarColor = System.Drawing.SystemColors.Control;
            this.propertyGridTrace.ToolbarVisible = false;
            this.propertyGridTrace.PropertyMouseUp += new Renlelia.GUI.Controls.McsPropertyGrid.Base.PropertyMouseUpEventHandler(this.propertyGrid_PropertyMouseUp);
            this.propertyGridTrace.PropertyMouseClick += new Renlelia.GUI.Controls.McsPropertyGrid.Base.PropertyMouseClickEventHandler(this.propertyGrid_PropertyMouseClick);
            this.propertyGridTrace.DragDrop += new System.Windows.Forms.DragEventHandler(this.propertyGridObject_DragDrop);
            this.propertyGridTrace.DragEnter += new System.Windows.Forms.DragEventHandler(this.propertyGridObject_DragEnter);
            this.propertyGridTrace.RowImageClick += new Renlelia.GUI.Controls.McsPropertyGrid.Base.RowImageClickEventHandler(this.propertyGrid_RowImageClick);
            // 
            // tabPageEquipment
            // 
            this.tabPageEquipment.BackColor = System.Drawing.SystemColors.Control;
            this.tabPageEquipment.Controls.Add(this.propertyGridEquipment);
            resources.ApplyResources(this.tabPageEquipment, "tabPageEquipment");
            this.tabPageEquipment.Name = "tabPageEquipment";
            // 
            // propertyGridEquipment
            // 
            this.propertyGridEquipment.ActiveRowColor = System.Drawing.SystemColors.MenuBar;
            this.propertyGridEquipment.AllowDrop = true;
            resources.ApplyResources(this.propertyGridEquipment, "propertyGridEquipment");
            this.propertyGridEquipment.BackColor = System.Drawing.SystemColors.Control;
            this.propertyGridEquipment.CategoryTitleColor = System.Drawing.SystemColors.MenuBar;
            this.propertyGridEquipment.DescriptionPanelBorderColor = System.Drawing.SystemColors.Control;
            this.propertyGridEquipment.DescriptionPanelColor = System.Drawing.SystemColors.Control;
            this.propertyGridEquipment.DisplayCategories = true;
            this.propertyGridEquipment.HelpVisible = false;
            this.propertyGridEquipment.MainPanelBorderColor = System.Drawing.SystemColors.Window;
            this.propertyGridEquipment.MainPanelColor = System.Drawing.SystemColors.Window;
            this.propertyGridEquipment.Name = "propertyGridEquipment";
            this.propertyGridEquipment.SelectedObject = null;
            this.propertyGridEquipment.TimerIntervalOnTextChanged = 400;
            this.propertyGridEquipment.ToolBarColor = System.Drawing.SystemColors.Control;
            this.propertyGridEquipment.ToolbarVisible = false;
            this.propertyGridEquipment.PropertyMouseUp += new Renlelia.GUI.Controls.McsPropertyGrid.Base.PropertyMouseUpEventHandler(this.propertyGrid_PropertyMouseUp);
            this.propertyGridEquipment.PropertyMouseClick += new Renlelia.GUI.Controls.McsPropertyGrid.Base.PropertyMouseClickEventHandler(this.propertyGrid_PropertyMouseClick);
            this.propertyGridEquipment.DragDrop += new System.Windows.Forms.DragEventHandler(this.propertyGridObject_DragDrop);
            this.propertyGridEquipment.DragEnter += new System.Windows.Forms.DragEventHandler(this.propertyGridObject_DragEnter);
            this.propertyGridEquipment.RowImageClick += new Renlelia.GUI.Controls.McsPropertyGrid.Base.RowImageClickEventHandler(this.propertyGrid_RowImageClick);
            // 
            // toolStripFind
            // 
            resources.ApplyResources(this.toolStripFind, "toolStripFind");
            this.toolStripFind.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripFind.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonBackResult,
            this.toolStripButtonNextResult,
            this.toolStripSeparator1,
            this.toolStripButtonEditLibrary});
            this.toolStripFind.Location = new System.Drawing.Point(207, 0);
            this.toolStripFind.Name = "toolStripFind";
            // 
            // toolStripButtonBackResult
            // 
            this.toolStripButtonBackResult.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonBackResult, "toolStripButtonBackResult");
            this.toolStripButtonBackResult.Name = "toolStripButtonBackResult";
            this.toolStripButtonBackResult.Click += new System.EventHandler(this.toolStripButtonBackResult_Click);
            // 
            // toolStripButtonNextResult
            // 
            this.toolStripButtonNextResult.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonNextResult, "toolStripButtonNextResult");
            this.toolStripButtonNextResult.Name = "toolStripButtonNextResult";
            this.toolStripButtonNextResult.Click += new System.EventHandler(this.toolStripButtonNextResult_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // toolStripButtonEditLibrary
            // 
            this.toolStripButtonEditLibrary.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonEditLibrary, "toolStripButtonEditLibrary");
            this.toolStripButtonEditLibrary.Name = "toolStripButtonEditLibrary";
            this.toolStripButtonEditLibrary.Click += new System.EventHandler(this.toolStripButtonEditLibrary_Click);
            // 
            // treeViewLibrary
            // 
            resources.ApplyResources(this.treeViewLibrary, "treeViewLibrary");
            this.treeViewLibrary.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeViewLibrary.FullRowSelect = true;
            this.treeViewLibrary.HideSelection = false;
            this.treeViewLibrary.Name = "treeViewLibrary";
            this.treeViewLibrary.ShowNodeToolTips = true;
            this.treeViewLibrary.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeViewLibrary_ItemDrag);
            // 
            // labelFoundResult
            // 
            resources.ApplyResources(this.labelFoundResult, "labelFoundResult");
            this.labelFoundResult.Name = "labelFoundResult";
            // 
            // textBoxFindTemplate
            // 
            resources.ApplyResources(this.textBoxFindTemplate, "textBoxFindTemplate");
            this.textBoxFindTemplate.Name = "textBoxFindTemplate";
            this.textBoxFindTemplate.TextChanged += new System.EventHandler(this.textBoxFindTemplate_TextChanged);
            // 
            // labelFind
            // 
            resources.ApplyResources(this.labelFind, "labelFind");
            this.labelFind.Name = "labelFind";
            // 
            // toolStripBottom
            // 
            resources.ApplyResources(this.toolStripBottom, "toolStripBottom");
            this.toolStripBottom.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripBottom.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonHelp,
            this.toolStripButtonOptions,
            this.toolStripSeparator2,
            this.toolStripButtonLibrary});
            this.toolStripBottom.Location = new System.Drawing.Point(12, 668);
            this.toolStripBottom.Name = "toolStripBottom";
            // 
            // toolStripButtonHelp
            // 
            this.toolStripButtonHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonHelp, "toolStripButtonHelp");
            this.toolStripButtonHelp.Name = "toolStripButtonHelp";
            this.toolStripButtonHelp.Click += new System.EventHandler(this.toolStripButtonHelp_Click);
            // 
            // toolStripButtonOptions
            // 
            this.toolStripButtonOptions.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonOptions, "toolStripButtonOptions");
            this.toolStripButtonOptions.Name = "toolStripButtonOptions";
            this.toolStripButtonOptions.Click += new System.EventHandler(this.toolStripButtonOptions_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripButtonLibrary
            // 
            this.toolStripButtonLibrary.Checked = true;
            this.toolStripButtonLibrary.CheckOnClick = true;
            this.toolStripButtonLibrary.CheckState = System.Windows.Forms.CheckState.Checked;
            this.toolStripButtonLibrary.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonLibrary, "toolStripButtonLibrary");
            this.toolStripButtonLibrary.Name = "toolStripButtonLibrary";
            this.toolStripButtonLibrary.Click += new System.EventHandler(this.toolStripButtonLibrary_Click);
            // 
            // timerLibrary
            // 
            this.timerLibrary.Tick += new System.EventHandler(this.timerLibrary_Tick);
            // 
            // timerTreeviewObject
            // 
            this.timerTreeviewObject.Tick += new System.EventHandler(this.timerTreeviewObject_Tick);
            // 
            // timerTreeviewTemplate
            // 
            this.timerTreeviewTemplate.Tick += new System.EventHandler(this.timerTreeviewTemplate_Tick);
            // 
            // toolStripButtonEraseObject
            // 
            this.toolStripButtonEraseObject.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonEraseObject, "toolStripButtonEraseObject");
            this.toolStripButtonEraseObject.Name = "toolStripButtonEraseObject";
            this.toolStripButtonEraseObject.Click += new System.EventHandler(this.toolStripButtonEraseObject_Click);
            // 
            // UniversalObjectTemplateForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.Controls.Add(this.toolStripBottom);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.splitContainerProp);
            this.MinimizeBox = false;
            this.Name = "UniversalObjectTemplateForm";
            this.ShowInTaskbar = false;
            this.Load += new System.EventHandler(this.UniversalObjectTemplateForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.UniversalObjectTemplateForm_FormClosed);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.UniversalObjectTemplateForm_HelpRequested);
            this.splitContainerProp.Panel1.ResumeLayout(false);
            this.splitContainerProp.Panel2.ResumeLayout(false);
            this.splitContainerProp.Panel2.PerformLayout();
            this.splitContainerProp.ResumeLayout(false);
            this.splitContainerTemplate2Prop.Panel1.ResumeLayout(false);
            this.splitContainerTemplate2Prop.Panel2.ResumeLayout(false);
            this.splitContainerTemplate2Prop.ResumeLayout(false);
            this.tabControlTemplatesMarkers.ResumeLayout(false);
            this.tabPageObjects.ResumeLayout(false);
            this.tabPageObjects.PerformLayout();
            this.toolStripObjectTop.ResumeLayout(false);
            this.toolStripObjectTop.PerformLayout();
            this.tabPageTemplates.ResumeLayout(false);
            this.splitContainerTemplate2View.Panel1.ResumeLayout(false);
            this.splitContainerTemplate2View.Panel1.PerformLayout();
            this.splitContainerTemplate2View.Panel2.ResumeLayout(false);
            this.splitContainerTemplate2View.ResumeLayout(false);
            this.toolStripTemplateTop.ResumeLayout(false);
            this.toolStripTemplateTop.PerformLayout();
            this.tabPageMarkers.ResumeLayout(false);
            this.splitContainerMarker2View.Panel1.ResumeLayout(false);
            this.splitContainerMarker2View.Panel1.PerformLayout();
            this.splitContainerMarker2View.Panel2.ResumeLayout(false);
            this.splitContainerMarker2View.ResumeLayout(false);
            this.toolStripMarkerTop.ResumeLayout(false);
            this.toolStripMarkerTop.PerformLayout();
            this.tabControlObjects.ResumeLayout(false);
            this.tabPageConnectors.ResumeLayout(false);
            this.tabPageTraces.ResumeLayout(false);
            this.tabPageEquipment.ResumeLayout(false);
            this.toolStripFind.ResumeLayout(false);
            this.toolStripFind.PerformLayout();
            this.toolStripBottom.ResumeLayout(false);
            this.toolStripBottom.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
