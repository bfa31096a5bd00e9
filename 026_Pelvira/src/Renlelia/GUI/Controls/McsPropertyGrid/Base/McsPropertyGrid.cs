/*
 * Shows the properties of one or more objects as rows of editor controls, grouped into
 * McsVirtualControlsGrid categories that are stacked vertically on a PictureBox. Assigning
 * SelectedObject or SelectedObjects calls Initialize, which throws away all rows, reads
 * descriptors through TypeDescriptor, then filters and sorts them. It then picks an editor for
 * each property, adds rows through AddProperty, links children to parents, splits the name and
 * value columns, and paints everything into a bitmap. An edit comes back through an editor's
 * TargetPropertyChanged to SetPropertyValue, which writes the value, raises PropertiesValueChanged
 * and then writes each parent row in turn. Mouse, key and toolbar handlers share _categories,
 * _leftSide and the splitter state, and static DPI factors turn design pixels into device pixels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;

using Renlelia.GUI.Controls.McsPropertyGrid.Secondary;

using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.ComponentModel;

using Brilelio.Properties;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Base
{
	public class McsPropertyGrid : UserControl
    {
        /// <summary>
        /// Heights in design pixels, where one design pixel is one device pixel at 96 DPI.
        /// UpdateScaleFactors scales both into the static StandardControlHeight and
        /// StandardHeaderHeight.
        /// </summary>
        public const int DefaultControlHeight = 20;
        public const int DefaultHeaderHeight = 20;

        #region FIELDS

        // SIMPLE VARIABLES.
        private bool                   _ignoreBrowsableAttribute                = false;
        private bool                   _isUITypeEditorsEnabled                  = false;
        /// <summary>
        /// Nesting depth below which a property of a type that has no dedicated editor is expanded
        /// into child rows. InitializeWithStandartMcsEditors compares nestedLevel against it. With
        /// the constructor's value of 1, top-level objects are expanded one level and their
        /// children are not expanded further.
        /// </summary>
        private uint                   _mandatoryNestedLevel                    = 0;
        /// <summary>
        /// Only takes effect when a delegate has also been registered with
        /// RegisterGetMeasureMethod. float, double and decimal properties then get
        /// AlternativeDoubleMcsPropertyEditor instead of DoubleMcsPropertyEditor.
        /// </summary>
        private bool                   _useAlternativeGetDoubleMethod           = false;

        /// <summary>
        /// The two fields describe one selection. The SelectedObject setter stores its object in a
        /// one-slot _selectedObjects, and the SelectedObjects setter copies the first element into
        /// _selectedObject.
        /// </summary>
        private object                 _selectedObject                          = null;
        private object[]               _selectedObjects                         = null;
        /// <summary>
        /// Top-level property names to show when UseOnlyTargetProperties is true. If this list is
        /// null in that mode, no top-level property passes IsPropertyMustBeUsed.
        /// </summary>
        private List<string>           _targetPropertiesNames                   = null;
        /// <summary>
        /// Property names to hide when UseOnlyTargetProperties is false. They are compared with
        /// property.Name at every nesting level, so a nested property with the same name is hidden
        /// too.
        /// </summary>
        private HashSet<string>        _invisiblePropertiesNames                = null;

        /// <summary>
        /// Title color passed to createCategory, so only categories built after a change pick up
        /// the new value.
        /// </summary>
        private Color                  _titleColor                              = SystemColors.MenuBar;


        //CONTROLS.
        private List<McsVirtualControlsGrid> _categories                        = null;
        /// <summary>
        /// Three-pixel gray bar that follows the mouse while the column split is dragged.
        /// ClearProperties never disposes it, so DrawSplitLine can add it to panelProp again after
        /// a rebuild.
        /// </summary>
        private Panel _splitPanel                                               = null;

        // COMPONENTS
        private bool               _splitStarted                                = false;
        /// <summary>
        /// When false, getCategoryNumber places every row in a single untitled category at index 0.
        /// </summary>
        private bool               _displayCategories                           = false;
        /// <summary>
        /// Passed to McsPropertyManager.IsPropertyCommon. The SelectedObjects setter sets it and
        /// the SelectedObject setter clears it.
        /// </summary>
        private bool               _multiselect                                 = false;
        /// <summary>
        /// _leftSide is the X of the boundary between the name and value columns in panelProp
        /// pixels, and _lastCoordX is the last mouse or split-bar X. _lastPanelSizeX is the
        /// panelProp width at the last ResizeGrid, and _lastPanelWidth is the width at the last
        /// Panel1 paint. _maxNestedLevel is the deepest nesting level added so far, and _rowCount
        /// is the running number handed to each new row.
        /// </summary>
        private int                _leftSide                                    = 0,
                                   _lastCoordX                                  = 0,
                                   _lastPanelSizeX                              = 0,
                                   _lastPanelWidth                              = 0,
                                   _maxNestedLevel                              = 0,
                                   _rowCount                                    = 0;
        /// <summary>
        /// Fraction of the panelProp width given to the left column. Initialize sets _leftSide to
        /// the width times this value, and ResizeGrid moves the split by this fraction of any width
        /// change.
        /// </summary>
        private float              _widthConvertCoef                            = 0;
         

        /// <summary>
        /// Passed to each new category, and pushed to existing categories by the
        /// CategoriesEnabledButtonVisible setter, to show or hide the check box in category titles.
        /// </summary>
        private bool               _categoriesEnabledButtonVisible              = false;

        // SETTABLE PARAMETERS.
        private bool               _useOnlyTargetProperties                     = false;
        /// <summary>
        /// Delegate stored by RegisterGetMeasureMethod. CreateDoubleEditor hands it to the
        /// alternative double editor.
        /// </summary>
        private GetNewDoubleValue  _doubleAlternativeMethod                     = null;
        /// <summary>
        /// Passed to every AddRow call when a row is built. GetAllCheckedPropertiesNames returns an
        /// empty list unless this is true.
        /// </summary>
        private bool               _displayHeaderAsCheckBox                     = false;
        /// <summary>
        /// Passed to each BoolMcsPropertyEditor that is created afterwards.
        /// </summary>
        private bool               _showTextInBoolEditor                        = false;

        // TYPES OF PROPERTIES WHICH MUST NOT HAVE NESTED PROPERTIES.
        private List<Type>         _notNestedPropertiesTypes                    = null;  

        // PROPERTIES WITH STANDART VALUES.
        private List<string>       _propertiesWithStandartValuesNames           = null;
        //There is the same index as in previous list.
        private List<List<string>> _standartValuesNamesForProperties            = null;

        // GIVEN IMAGE LIST FOR GRID ROWS.
        private ImageList          _ImageList                                   = null;

        /// <summary>
        /// When true, InitializeFromMemberInfoArray also creates the categories of properties it
        /// filters out, so those categories exist even when they have no rows.
        /// </summary>
        private bool               showEmptyCategories                          = false;

        #region STANDAD STRINGS

        /// <summary>
        /// Category passed to the top-level InitializeFromMemberInfoArray call. A top-level
        /// property whose category equals this name, equals "Misc" or is null is placed in the
        /// caller's category instead of its own.
        /// </summary>
        private string             _standartCategoryName                        = Resources.mcsPrpGrid_Misc_str;

        /// <summary>
        /// Smallest left-column width that SplitGrid accepts. Smaller requests leave the current
        /// split unchanged.
        /// </summary>
        private int                _minimumLeftSize                             = 30;


        /// <summary>
        /// These two strings become the items of the sorting combo box. The first makes
        /// InitializeFromMemberInfoArray sort by name and the second keeps descriptor order. Any
        /// other text in the combo box is read as a list of sorting patterns.
        /// </summary>
        private string             _sortingSignDefault                          = Resources.mcsPrpGrid_ABC_str;
        private string             _noSortingSign                               = Resources.mcsPrpGrid_NoSorting_str;
        #endregion SRINGS

        private bool               _onlyOneCanBeChecked                         = true; // ONLY ONE ROW CAN HAVE CHECKED ROW MARKER.
        private HashSet<Control>   _descriptorEditorControls                    = new HashSet<Control>(); // CONTROLS OF EDITORS GIVEN BY DESCRIPTORS (REUSED, NOT DISPOSED).
        private bool               _toolBarVisible                              = true; // TOOL BAR VISIBLE ON THE CONTROL.

        /// <summary>
        /// RedrawGrid passes these pens and brushes to the DrawGrid call of each category. The
        /// defaults are the shared static objects from Pens, SystemBrushes and SystemColors.
        /// </summary>
        private Pen                _drawPen                                     = Pens.WhiteSmoke;
        private Pen                _drawPenMiddleLine                           = Pens.LightGray;
			
        private Brush              _activeRowBrush                              = SystemBrushes.MenuBar;
        private Color              _activeRowColor                              = SystemColors.MenuBar;
			
        private Brush              _extendedZoneBrush                           = SystemBrushes.MenuBar;

        /// <summary>
        /// Width in pixels of the left strip where a mouse down toggles nested rows open or closed.
        /// panelProp_MouseDown accepts X from 1 through 10.
        /// </summary>
        private int                _extendingZone                               = 10;

        /// <summary>
        /// Handed to every double editor created afterwards. The constructor leaves the -1 default
        /// in place.
        /// </summary>
        public  int                _precision                                   = -1;

        #region STATIC + CONST VARIABLES

        /// <summary>
        /// Device-pixel heights computed by UpdateScaleFactors. They are static, so every instance
        /// shares them.
        /// </summary>
        private static int         _standardControlHeight;
        private static int         _standardHeaderHeight;
        /// <summary>
        /// Screen DPI divided by 96, used by the conversion helpers below. They start at 1.0 before
        /// the static constructor reads the real DPI.
        /// </summary>
        private static float       _scaleFactorX;
        private static float       _scaleFactorY;

		/// <summary>
		/// Runs once per process, before any instance is created, so StandardControlHeight and
		/// StandardHeaderHeight are valid from the first row onward.
		/// </summary>
		static McsPropertyGrid()
		{
            _scaleFactorX = 1.0f;
            _scaleFactorY = 1.0f;
            UpdateScaleFactors();
		}
		#endregion

		#endregion FIELDS

		#region CONSTRUCTORS
		/// <summary>
		/// InitializeComponent has to run first, because the following steps read
		/// splitContainer_MainForm and refill comboBoxSorting. The defaults are then set through
		/// properties rather than fields, so their side effects run too, for example
		/// CategoryBtn.Checked and the splitter width.
		/// </summary>
		public McsPropertyGrid()
		{
			InitializeComponent();

            // AddProperty copies this value into each editor's TimerDelayOnTextChanged.
            TimerIntervalOnTextChanged = 400; // in millisec
            _categories                      = new List<McsVirtualControlsGrid>();
            _splitStarted                    = false;
            _leftSide                        = 10;
            _lastCoordX                      = 0;
            _lastPanelSizeX                  = splitContainer_MainForm.Panel1.Width;
            _lastPanelWidth                  = splitContainer_MainForm.Panel1.Width;
            _maxNestedLevel                  = 0;
            _rowCount                        = 0;

            // With the designer width of 314, Initialize places the split at (int)(314 ×
            // 0.47058824) = 147 pixels.
            _widthConvertCoef                = 0.47058824f;
            
            this.MandatoryNestedLevel = 1;
            this.IsUITypeEditorsEnabled = true;
            this.IgnoreBrowsableAttribute = false;

            // Paints the background during WM_PAINT instead of in a separate erase step. Together
            // with the designer's DoubleBuffered setting, this limits flicker when the bitmap is
            // replaced.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            this.DisplayCategories           = true;

            // Replaces the designer's items with the resource strings, so the text comparisons
            // against _sortingSignDefault and _noSortingSign match the list. Selecting index 0
            // raises SelectedIndexChanged, which assigns the still-null SelectedObject, so
            // ClearProperties and RedrawGrid already run at this point.
            this.comboBoxSorting.Items.Clear();
            this.comboBoxSorting.Items.Add(_sortingSignDefault);
            this.comboBoxSorting.Items.Add(_noSortingSign);
            this.comboBoxSorting.SelectedIndex = 0;

            this.UseOnlyTargetProperties     = false;

            // Has no effect here, because _toolBarVisible already starts as true and the setter
            // only acts on a change.
            this.ToolbarVisible              = true;
            // The setter turns categories on, selects the alphabetical sign and assigns
            // SelectedObject. With nothing selected yet, that assignment only clears and redraws.
            this.PropertySort                = PropertySort.CategorizedAlphabetical;

            _multiselect                     = false;
            // Shows the description panel and gives the splitter a width of 2.
            this.HelpVisible                 = true;

			_splitPanel = new Panel();

			#region COLOR INITIALIZATION

			_splitPanel.BackColor  = Color.Gray;

            this.DescriptionPanelBorderColor = SystemColors.Control;
            this.DescriptionPanelColor       = SystemColors.Control;
            this.MainPanelBorderColor        = SystemColors.Window;
            this.MainPanelColor              = SystemColors.Window;
            this.MiddleLineColor             = Color.LightGray;

			// Stays hidden until a splitter drag starts in panelProp_MouseDown.
			_splitPanel.Visible    = false;

            #endregion

            // _categories is already an empty list at this point, so this only stores the flag for
            // categories created later.
            this.CategoriesEnabledButtonVisible = false;

            // These are parallel lists. Entry i of the second list holds the standard values for
            // the property named at entry i of the first.
            _propertiesWithStandartValuesNames = new List<string>();
            _standartValuesNamesForProperties  = new List<List<string>>();
        }
        #endregion CONSTRUCTORS

        #region PROPERTIES

        //Properties list.
        [Category("Data"),
        DefaultValue("")]
		public object SelectedObject
		{
			get
			{
				return _selectedObject;
			}
			set
			{
				// Any assignment, even of the object that is already selected, rebuilds every row.
				// Several handlers use SelectedObject = _selectedObject as a reload for this
				// reason.
				_selectedObject = value;
				if (_selectedObject != null)
				{
					_multiselect = false;

                    // An existing one-slot array is reused. An array of any other length is
                    // replaced by a new one-slot array before the object is stored in it.
                    if (_selectedObjects == null || _selectedObjects.Length != 1)
                    {
                        _selectedObjects = new object[1];
                    }
                    _selectedObjects[0] = _selectedObject;
					Initialize(_selectedObjects);
				}
				else
				{
                    // Null removes all rows and editor controls and paints an empty bitmap.
                    ClearProperties();

                    RedrawGrid(true);
				}
			}
		}

        [Category("Data"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
		public object[] SelectedObjects
		{
			get
			{
				return _selectedObjects;
			}
			set
			{
				// The caller's array is stored as it is. An empty array causes no rebuild and
				// leaves the rows and _selectedObject unchanged, while null clears the grid.
				_selectedObjects = value;
                if (_selectedObjects != null)
                {
                    if (_selectedObjects.Length > 0)
                    {
                        // Reloads that assign SelectedObject = _selectedObject, such as the
                        // category button, the sort combo box and PropertySort, rebuild from this
                        // first element alone. Refresh keeps the whole array when it has more than
                        // one element.
                        _multiselect    = true;
                        _selectedObject = _selectedObjects[0];
                        Initialize(_selectedObjects);
                    }
                }
                else
                {
                    ClearProperties();

                    RedrawGrid(true);
                }
			}
		}

        [Category("Data"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Browsable(false)]
        public List<string> TargetPropertiesNames
        {
            get
            {
                return _targetPropertiesNames;
            }
            set
            {
                // The list is stored by reference, and the grid is not rebuilt. Changes take
                // effect at the next rebuild.
                _targetPropertiesNames = value;
            }
        }

        [Category("Data"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Browsable(false)]
        public HashSet<string> InvisiblePropertiesNames
        {
            get
            {
                return _invisiblePropertiesNames;
            }
            set
            {
                // The set is stored by reference, and the grid is not rebuilt. Changes take effect
                // at the next rebuild.
                _invisiblePropertiesNames = value;
            }
        }

        [Category("Data"),
            DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
            Browsable(false)]
        public List<Type> NotNestedPropertiesTypes
        {
            get
            {
                return _notNestedPropertiesTypes;
            }
            set
            {
                // IsPropertyCanHaveNested compares against these types with exact type equality,
                // so a type derived from a listed one can still expand.
                _notNestedPropertiesTypes = value;
            }
        }

        [Category("Behavior"),
        DefaultValue(false)]
        public bool ShowEmptyCategories
        {
            get
            {
                return showEmptyCategories;
            }
            set
            {
                // Rebuilds only when the value actually changes and an object array is selected.
                if (value != showEmptyCategories)
                {
                    showEmptyCategories = value;

                    if (_selectedObjects != null)
                    {
                        Initialize(_selectedObjects);
                    }
                }
            }
        }

        [Category("Behavior"),
        DefaultValue(false)]
        public bool  IgnoreBrowsableAttribute
        {
            get
            {
                return _ignoreBrowsableAttribute;
            }
            set
            {
                // Read by IsPropertyMustBeUsed when rows are built. The setter does not rebuild,
                // so the change appears at the next reload.
                _ignoreBrowsableAttribute = value;
            }
        }

        [Category("Behavior"),
        DefaultValue(true)]
        public bool IsUITypeEditorsEnabled
        {
            get
            {
                return _isUITypeEditorsEnabled;
            }
            set
            {
                // When false, properties that offer a UITypeEditor fall through to the standard
                // editors in InitializeFromMemberInfoArray.
                _isUITypeEditorsEnabled = value;
            }
        }

		[Category("Behavior"),
		DefaultValue(false)]
		public bool DisplayCategories
		{
			get
			{
				return _displayCategories;
			}
			set
			{
				// CategoryBtn.Checked follows the flag. Existing rows are not regrouped here, so
				// CategoryBtn_Click and the PropertySort setter assign SelectedObject afterwards
				// to rebuild.
				_displayCategories = value;
                CategoryBtn.Checked = value;
			}
		}

        [Category("Behavior"),
        DefaultValue(typeof(uint), "1")]
        public uint MandatoryNestedLevel
        {
            get
            {
                return _mandatoryNestedLevel;
            }
            set
            {
                _mandatoryNestedLevel = value;
            }
        }

        [Category("Behavior"),
        DefaultValue(false)]
        public bool UseOnlyTargetProperties
        {
            get
            {
                return _useOnlyTargetProperties;
            }
            set
            {
                _useOnlyTargetProperties = value;
            }
        }

        [Category("Behavior"),
        DefaultValue(PropertySort.CategorizedAlphabetical)]
        public PropertySort PropertySort
        {

            get
            {
                // The value is derived from DisplayCategories and the combo box text. Only the
                // exact alphabetical sign counts as alphabetical, so a custom pattern reads as
                // Categorized, or as NoSort when categories are off.
                if (DisplayCategories)
                {
                    if (comboBoxSorting.Text == _sortingSignDefault)
                    {
                        return PropertySort.CategorizedAlphabetical;
                    }
                    else
                    {
                        return PropertySort.Categorized;
                    }
                }
                else
                {
                    if (comboBoxSorting.Text == _sortingSignDefault)
                    {
                        return PropertySort.Alphabetical;
                    }
                    else
                    {
                        return PropertySort.NoSort;
                    }
                }
            }
            set
            {
                // Setting SelectedItem to a different item raises SelectedIndexChanged, which
                // rebuilds. The final assignment rebuilds again so the grid matches both toggles.
                if (value == PropertySort.NoSort)
                {
                    this.DisplayCategories = false;

                    this.comboBoxSorting.SelectedItem = _noSortingSign;
                    this.comboBoxSorting.Text         = _noSortingSign;
                }
                if (value == PropertySort.Categorized)
                {
                    this.DisplayCategories = true;

                    this.comboBoxSorting.SelectedItem = _noSortingSign;
                    this.comboBoxSorting.Text         = _noSortingSign;
                }
                if (value == PropertySort.Alphabetical)
                {
                    this.DisplayCategories = false;

                    this.comboBoxSorting.SelectedItem = _sortingSignDefault;
                    this.comboBoxSorting.Text         = _sortingSignDefault;
                }
                if (value == PropertySort.CategorizedAlphabetical)
                {
                    this.DisplayCategories = true;

                    this.comboBoxSorting.SelectedItem = _sortingSignDefault;
                    this.comboBoxSorting.Text         = _sortingSignDefault;
                }
                
                // Rebuilds from _selectedObject only, which reduces a multi-object selection to
                // its first element. With nothing selected, it only clears and redraws.
                this.SelectedObject = _selectedObject;
            }
        }

        [Category("Behavior"),
        DefaultValue(true)]
        public bool OnlyOneRowCanBeChecked
        {
            get
            {
                return _onlyOneCanBeChecked;
            }
            set
            {
                _onlyOneCanBeChecked = value;
            }
        }

        [Category("Behavior"),
        DefaultValue(false)]
        public bool UseAlternativeGetDoubleMethod
        {
            get
            {
                return _useAlternativeGetDoubleMethod;
            }
            set
            {
                _useAlternativeGetDoubleMethod = value;
            }
        }

        /// <summary>
        /// AddProperty reads this for each new editor. Changing it does not affect rows that
        /// already exist.
        /// </summary>
        [Category("Behavior"),
        DefaultValue(300)]
        public int TimerIntervalOnTextChanged { get; set; } // in millisec

        [Category("Behavior"),
        DefaultValue(-1)]
        public int Precision
        {
            get
            {
                return _precision;
            }
            set
            {
                _precision = value;
            }
        }

		/// <summary>
		/// Computed by UpdateScaleFactors. For example, at 144 DPI the factor is 1.5 and the 20
		/// design pixels become Ceiling(30.0) = 30.
		/// </summary>
		public static int StandardControlHeight
		{
			get
			{
				return _standardControlHeight;
			}
		}
		public static int StandardHeaderHeight
		{
			get
			{
				return _standardHeaderHeight;
			}
		}

		[Category("Appearance"),
		DefaultValue(false)]
		public bool DisplayHeaderAsCheckBox
		{
			get
			{
				return _displayHeaderAsCheckBox;
			}
			set
			{
				// Only redraws. Rows keep the header type they were built with until the next
				// rebuild passes the new flag to AddRow.
				_displayHeaderAsCheckBox = value;
				RedrawGrid(true);
			}
		}

        [Category("Appearance"),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ImageList ImageList
        {
            get
            {
                return _ImageList;
            }
            set
            {
                // Stored and redrawn only. Rows built earlier are not rebuilt here.
                _ImageList = value;
                RedrawGrid(true);
            }
        }

        [Category("Appearance"),
        DefaultValue(10)]
        public int LeftColumnSize
        {
            get
            {
                return _leftSide;
            }
            set
            {
                // The value is kept only if SplitGrid accepts it, which requires at least one
                // category and a value of at least 30. For example, 20 is ignored and the grid is
                // only redrawn. The next Initialize recomputes _leftSide from the panel width.
                if (value > 0 && SplitGrid(value))
                {
                    _leftSide = value;
                }
                RedrawGrid(true);
            }
        }

        [Category("Appearance"),
        DefaultValue(true)]
        public bool ToolbarVisible
        {
            get
            {
                return this.toolStrip1.Visible;
            }
            set
            {
                // The change test uses _toolBarVisible while the getter reads toolStrip1.Visible,
                // which is why both are assigned together below.
                if (_toolBarVisible != value)
                {
                    // Going from shown to hidden grows the split container by the strip height,
                    // and going from hidden to shown shrinks it. The Top assignment below then
                    // places it just under the strip or at 0.
                    if (_toolBarVisible)
                        this.splitContainer_MainForm.Height += toolStrip1.Height;
                    else
                        this.splitContainer_MainForm.Height -= toolStrip1.Height;

                    _toolBarVisible             = toolStrip1.Visible = value;


                    if (value)
                        this.splitContainer_MainForm.Top = this.toolStrip1.Top + this.toolStrip1.Height;
                    else
                        this.splitContainer_MainForm.Top = 0;

                    if (_selectedObject != null)
                        RedrawGrid(true);
                   
                }
            }
        }

        [Category("Appearance"),
        DefaultValue(true)]
        public bool HelpVisible
        {
            get
            {
                return !this.splitContainer_MainForm.Panel2Collapsed;
            }
            set
            {
                // Collapsing Panel2 hides the description box, and the splitter narrows to 1
                // pixel.
                this.splitContainer_MainForm.Panel2Collapsed = !value;
                this.splitContainer_MainForm.SplitterWidth = value ? 2 : 1;
            }
        }

        [Category("Appearance"),
        DefaultValue(false)]
        public bool CategoriesEnabledButtonVisible
        {
            get
            {
                return _categoriesEnabledButtonVisible;
            }
            set
            {
                // Applied to the title check box of each existing category at once. New categories
                // receive it through createCategory.
                _categoriesEnabledButtonVisible = value;
                if(_categories != null)
                    for (int a = 0; a < _categories.Count; a++)
                    {
                        _categories[a].TitleCheckBoxVisible = value;
                    }
            }
        }

        [Category("Appearance")]
        public Brush ActiveRowBrush
        {
            get
            {
                return _activeRowBrush;
            }
            set
            {
                // A null brush is ignored, but the grid is still redrawn when an object is
                // selected.
                if (value != null)
                {
                    _activeRowBrush = value;
                }

                if (_selectedObject != null)
                    RedrawGrid(true);
            }
        }

        [Category("Appearance")]
        public Brush ExtendedZoneBrush
        {
            get
            {
                return _extendedZoneBrush;
            }
            set
            {
                if (value != null)
                {
                    _extendedZoneBrush = value;
                }

                if (_selectedObject != null)
                    RedrawGrid(true);
            }
        }

        [Category("Appearance"),
        Browsable(false)]
        public Pen LinePen
        {
            get
            {
                return _drawPen;
            }
            set
            {
                if (value != null)
                {
                    _drawPen = value;
                    if (_selectedObject != null)
                        RedrawGrid(true);
                }
            }
        }

        [Category("Appearance"),
        Browsable(false)]
        public Pen MiddleLinePen
        {
            get
            {
                return _drawPenMiddleLine;
            }
            set
            {
                if (value != null)
                {
                    _drawPenMiddleLine = value;
                }
                if (_selectedObject != null)
                    RedrawGrid(true);
            }
        }

        /// <summary>
        /// createCategory passes this color to each new category. Categories that already exist
        /// were built with the previous color.
        /// </summary>
        [Category("Appearance"),
        DefaultValue(typeof(Color), "System.Drawing.SystemColors.MenuBar")]
        public Color CategoryTitleColor
        {
            get
            {
                return _titleColor;
            } 
            set
            {
                _titleColor = value;
                if (_selectedObject != null)
                    RedrawGrid(true);
            }
        }

        [Category("Appearance")]
        public Color MainPanelColor
        {
            get
            {
                return panelProp.BackColor;
            }
            set
            {
                // AddProperty copies this color into the BackColor of each new editor, and
                // RedrawGrid clears the bitmap with it. Editors built earlier keep the old color
                // until a rebuild.
                panelProp.BackColor = value;
                if (_selectedObject != null)
                    RedrawGrid(true);
            }
        }

        [Category("Appearance")]
        public Color MainPanelBorderColor
        {
            get
            {
                return splitContainer_MainForm.Panel1.BackColor;
            }
            set
            {
                splitContainer_MainForm.Panel1.BackColor = value;
                if (_selectedObject != null)
                    RedrawGrid(true);
            }
        }

        [Category("Appearance")]
        public Color DescriptionPanelBorderColor
        {
            get
            {
                return splitContainer_MainForm.Panel2.BackColor;
            }
            set
            {
                splitContainer_MainForm.Panel2.BackColor = value;
                if (_selectedObject != null)
                    RedrawGrid(true);
            }
        }

        [Category("Appearance")]
		public Color DescriptionPanelColor
        {
            get
            {
                return richTextBoxDescription.BackColor;
            }
            set
            {
                richTextBoxDescription.BackColor = value;
                if (_selectedObject != null)
                    RedrawGrid(true);
            }
        }

        [Category("Appearance")]
        public Color ToolBarColor
        {
            get
            {
                return this.toolStrip1.BackColor;
            }
            set
            {
                this.toolStrip1.BackColor = value;
                if (_selectedObject != null)
                    RedrawGrid(true);
            }
        }

        [Category("Appearance")]
        public Color ActiveRowColor
        {
            get
            {
                return _activeRowColor;
            }
            set
            {
                _activeRowColor = value;
                if (_selectedObject != null)
                    RedrawGrid(true);
            }
        }

        [Category("Appearance"),
        DefaultValue(typeof(Color), "WhiteSmoke")]
        public Color LineColor
        {
            get
            {
                return _drawPen.Color;
            }
            set
            {
                // A new Pen is created for each assignment. The getter reads the Color of the
                // current pen, so LineColor and LinePen report the same pen.
                _drawPen = null;
                _drawPen = new Pen(value);
                if (_selectedObject != null)
                    RedrawGrid(true);
            }
        }

        [Category("Appearance"),
        DefaultValue(typeof(Color), "LightGray")]
        public Color MiddleLineColor
        {
            get
            {
                return _drawPenMiddleLine.Color;
            }
            set
            {
                _drawPenMiddleLine = null;
                _drawPenMiddleLine = new Pen(value);
                if (_selectedObject != null)
                    RedrawGrid(true);
            }
        }

        [Category("Appearance"),
        DefaultValue(false)]
        public bool ShowTextInBoolEditor
        {
            get
            {
                return _showTextInBoolEditor;
            }
            set
            {
                _showTextInBoolEditor = value;
            }
        }
        #endregion PROPERTIES

        #region EVENTS + EVENT HANDLERS
        public delegate void ActiveRowChangedEventHandler(object sender, EventArgs e);
        public delegate void CategoryEnabledChangedEventHandler(object sender, CategoryEventArgs e);
        public event    CategoryEnabledChangedEventHandler CategoryEnabled;

        /// <summary>
        /// SetCategoryEnabled raises this after it has changed the category's state. The arguments
        /// are built even when nobody is subscribed.
        /// </summary>
        public virtual void OnCategoryEnabledChangedEvent(string categoryName, bool isEnabled)
        {
            CategoryEventArgs e = new CategoryEventArgs(categoryName, isEnabled);
            if (CategoryEnabled != null)
            {
                CategoryEnabled(this, e);
            }
        }

        public event PropertiesValueChangedEventHandler PropertiesValueChanged;

        /// <summary>
        /// oldValue holds the values read from the row's owners just before the write. The
        /// arguments also carry the current SelectedObjects array.
        /// </summary>
        public virtual void OnPropertyValueChangedEvent(McsVirtualControlsGridRow row, object[] oldValue)
        {
            PropertiesValueChangedEventArgs e = new PropertiesValueChangedEventArgs(this.SelectedObjects, row, oldValue);
            if (PropertiesValueChanged != null)
            {
                PropertiesValueChanged(this, e);
            }
        }

        public delegate void RowCheckedEventHandler(object sender, RowCheckedEventArgs e);
        public event RowCheckedEventHandler RowCheckChanged;

        /// <summary>
        /// Raised by RowCheckedChange after any single-check adjustment has been made.
        /// </summary>
        public virtual void OnRowCheckChangedEvent(McsVirtualControlsGridRow row)
        {
            RowCheckedEventArgs e = new RowCheckedEventArgs();
            e._row = row;
            if (RowCheckChanged != null)
            {
                RowCheckChanged(this, e);
            }
        }


        public event EventHandler SelectedRowChanged;



        /// <summary>
        /// The row goes into an arguments object, but subscribers receive EventArgs.Empty. Handlers
        /// have to call GetSelectedRow or ActiveRow to find the active row.
        /// </summary>
        public virtual void OnActiveRowChangedEvent(McsVirtualControlsGridRow row)
        {
            RowCheckedEventArgs e = new RowCheckedEventArgs();
            e._row = row;
            if (SelectedRowChanged != null)
            {
                SelectedRowChanged(this, EventArgs.Empty);
            }
        }

        public event ImageIndexQueryEventHandler        ImageIndexQuery;
        public event RowImageClickEventHandler          RowImageClick;

        /// <summary>
        /// Subscribers receive Index preset to -1 and may change it. With no subscribers, index is
        /// also -1.
        /// </summary>
        protected internal virtual void OnImageIndexQuery(McsVirtualControlsGridRow row, ref int index)
        {
            if (ImageIndexQuery != null)
            {
                ImageIndexEventArgs e = new ImageIndexEventArgs(row.PropertyOwner, row.PropertyDescriptor);
                e.Index = -1;
                ImageIndexQuery(this, e);
                index = e.Index;
            }
            else
            {
                index = -1;
            }
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Activates the first row named propertyName across the categories, then redraws and
        /// updates the description. panelProp's height is recomputed even when no row matches, and
        /// null is returned in that case.
        /// </summary>
        public McsVirtualControlsGridRow SetSelectedRow(string propertyName)
        {
            McsVirtualControlsGridRow activeRow = SetActiveRowByName(propertyName);
            if (activeRow != null)
            {
                RedrawGrid(true);
                DescriptionOut(activeRow);
            }

            panelProp.Height = FullGridHeight() + 1;
            return activeRow;
        }

        /// <summary>
        /// Returns the active row of the first category that has one, scanning in display order.
        /// </summary>
        public McsVirtualControlsGridRow GetSelectedRow()
        {
            for (int a = 0; a < _categories.Count; a++)
            {
                McsVirtualControlsGridRow activeRow = _categories[a].GetActiveRow();
                if (activeRow != null)
                {
                    return activeRow;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first of the active row's descriptors, or null when no row is active or the
        /// row has no descriptors.
        /// </summary>
        public PropertyDescriptor GetSelectedProperty()
        {
            McsVirtualControlsGridRow activeRow = GetSelectedRow();
            if (activeRow != null)
            {
                PropertyDescriptor[] properties = activeRow.GetProperties();
                if (properties != null && properties.Length > 0)
                {
                    return properties[0];
                }
            }

            return null;
        }



        /// <summary>
        /// Concatenates the checked names of each category in category order. The result is an
        /// empty list when check box headers are off.
        /// </summary>
        public List<string> GetAllCheckedPropertiesNames()
        {
            List<string> result = new List<string>();
            if (!_displayHeaderAsCheckBox)
            {
                return result;
            }

            for (int a = 0; a < _categories.Count; a++)
            {
                List<string> temp = _categories[a].GetAllCheckedPropertiesNames();
                for (int b = 0; b < temp.Count; b++)
                {
                    result.Add(temp[b]);
                }
            }

            return result;
        }

        /// <summary>
        /// Stops at the first category that returns a CheckBox header for rowHeaderName. Returns
        /// false when no category does.
        /// </summary>
        public bool SetAllPropertiesCheckedWithRowName(string rowHeaderName, bool checkState)
        {
            for (int a = 0; a < _categories.Count; a++)
            {
                if (_categories[a].GetRowHeaderByRowName(rowHeaderName) is CheckBox)
                {
                    (_categories[a].GetRowHeaderByRowName(rowHeaderName) as CheckBox).Checked = checkState;
                    return true;
                }
            }

            return false;
        }

        public bool SetPropertyChecked(string propertyName, bool checkState)
        {
            for (int a = 0; a < _categories.Count; a++)
            {
                if (_categories[a].GetRowHeaderByPropertyName(propertyName) is CheckBox)
                {
                    (_categories[a].GetRowHeaderByPropertyName(propertyName) as CheckBox).Checked = checkState;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false both when the box is unchecked and when no check box header is found, so
        /// this call alone cannot tell the two cases apart.
        /// </summary>
        public bool IsPropertyChecked(string propertyName)
        {
            for (int a = 0; a < _categories.Count; a++)
            {
                if (_categories[a].GetRowHeaderByPropertyName(propertyName) is CheckBox)
                {
                    return (_categories[a].GetRowHeaderByPropertyName(propertyName) as CheckBox).Checked;
                }
            }

            return false;
        }

        /// <summary>
        /// <para>Returns 1          if category exists and is enabled.</para>
        /// <para>Returns 0          if category exists and is disabled.</para>
        /// <para>Returns -1         if category doesn't exist.</para>
        /// </summary>
        /// <param name="categoryName"></param>
        /// <returns></returns>
        public int IsCategoryEnabled(string categoryName)
        {
            // findCategoryNumber uses exact, case-sensitive matching. With categories off, the
            // single category is named "", so only that name is found.
            int _num = findCategoryNumber(categoryName);
            if (_num < 0)
            {
                return -1;
            }

            if (_categories[_num].IsEnabled())
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// The CategoryEnabled event is raised only when the category exists and its state has been
        /// set.
        /// </summary>
        public bool SetCategoryEnabled(string categoryName, bool isEnabled)
        {
            int _num = findCategoryNumber(categoryName);
            if (_num < 0)
            {
                return false;
            }
            _categories[_num].SetEnabled(isEnabled);

            OnCategoryEnabledChangedEvent(categoryName, isEnabled);
            return true;
        }

        /// <summary>
        /// One entry per category in display order, including the untitled category when categories
        /// are off.
        /// </summary>
        public List<CategoryIndex> GetCategoryIndexes()
        {
            List<CategoryIndex> list = new List<CategoryIndex>();

            foreach (McsVirtualControlsGrid grid in _categories)
            {
                CategoryIndex temp = new CategoryIndex(grid.GetCategoryName(), grid.IsEnabled());
                list.Add(temp);

            }

            return list;
        }

        /// <summary>
        /// Only stores the delegate. Editors created at the next rebuild use it when
        /// UseAlternativeGetDoubleMethod is true.
        /// </summary>
        public void RegisterGetMeasureMethod(GetNewDoubleValue alternativeMethod)
        {
            _doubleAlternativeMethod = alternativeMethod;
        }

        /// <summary>
        /// A second call with the same name replaces that name's list. The list object is stored as
        /// given, so later changes the caller makes to it show up at the next rebuild. The values
        /// are used only for String properties that reach the type switch in
        /// InitializeWithStandartMcsEditors.
        /// </summary>
        public bool SetStandartValuesForProperty (string propertyName, List<string> standartValues)
        {
            if (propertyName == null)     return false;
            if (propertyName == "")       return false;
            if (standartValues == null)   return false;

            for (int a = 0; a < _propertiesWithStandartValuesNames.Count; a++)
            {
                //already was set earlier
                if (_propertiesWithStandartValuesNames[a].Equals(propertyName))
                {
                    _standartValuesNamesForProperties[a] = standartValues;
                    return true;
                }
            }

            _propertiesWithStandartValuesNames.Add(propertyName);
            _standartValuesNamesForProperties .Add(standartValues);

            return true;
        } 

        public bool DeleteStandartValuesForProperty(string propertyName)
        {
            if (propertyName == null) return false;
            if (propertyName == "") return false;

            for (int a = 0; a < _propertiesWithStandartValuesNames.Count; a++)
            {
                //already was set earlier
                if (_propertiesWithStandartValuesNames[a].Equals(propertyName))
                {
                    // The name and its value list are removed together so the parallel lists
                    // stay aligned.
                    _propertiesWithStandartValuesNames.RemoveAt(a);
                    _standartValuesNamesForProperties.RemoveAt(a);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the stored list itself, or null for null, empty or unregistered names.
        /// </summary>
        public List<string> GetStandartValuesOfProperty(string propertyName)
        {
            if (propertyName == null) return null;
            if (propertyName == "") return null;

            for (int a = 0; a < _propertiesWithStandartValuesNames.Count; a++)
            {
                //already was set earlier
                if (_propertiesWithStandartValuesNames[a].Equals(propertyName))
                {
                    return _standartValuesNamesForProperties[a];
                }
            }

            return null;            
        }
                
        /// <summary>
        /// Refreshes the whole grid. Also refreshes controls.
        /// </summary>
        public override void Refresh()
        {
            // Forces a full rebuild by reassigning the selection. More than one object goes
            // through SelectedObjects and returns without base.Refresh. A single object goes
            // through SelectedObject, which turns a one-element SelectedObjects back into single
            // mode, and base.Refresh then repaints.
            if (SelectedObjects != null && SelectedObjects.Length > 1)
            {
                SelectedObjects = SelectedObjects;
                return;
            }
            else if (SelectedObject != null)
            {
                SelectedObject = SelectedObject;
            }
            base.Refresh();
        }
        #endregion PUBLIC METHODS

        #region PRIVATE METHODS

        //adding components into tables
        private McsVirtualControlsGridRow AddProperty(PropertyDescriptor[] properties, object[] propertyOwners, McPropertyEditor editor, int nestedLevel, 
            McsVirtualControlsGridRow parentRow, bool hasChilds, string categoryName, int editorIndex)
        {
            // When the converter manager returns null, no row is created, so a property whose
            // value is null does not appear in the grid.
            object value = McsTypeConverterManager.GetValue(properties, propertyOwners, false);
            if(value == null)
            {
                return null;
            }

            // The editor is prepared with the current value and the declared type before AddRow,
            // so the row is created around a control that is already filled.
            editor.InitializeControlVariable(value, properties[0].PropertyType);
            editor.TimerDelayOnTextChanged = this.TimerIntervalOnTextChanged;
            editor.BackColor               = this.panelProp.BackColor;

            string _catName = categoryName;
            
            // getCategoryNumber may create the category at this point. _rowCount goes in as the
            // new row's running number, and RowMouseDown later passes the row's Index to
            // SetActiveRow.
            McsVirtualControlsGridRow resRow = _categories[getCategoryNumber(categoryName)].AddRow(
                properties,
                editor,
                this.panelProp.Controls,
                parentRow,
                nestedLevel,
                hasChilds,
                propertyOwners,
                editor.BackColor,
                _rowCount,
                editorIndex,
                _displayHeaderAsCheckBox);

            resRow.ParentGrid = this;

            // Clicks inside editor controls are re-raised as clicks of the whole grid, and mouse
            // clicks also raise PropertyMouseClick for the active row.
            editor.TargetControl.Click      +=
                new System.EventHandler(this._Click);
            editor.TargetControl.MouseClick +=
                new System.Windows.Forms.MouseEventHandler(this._MouseClick);

            // Adding a row makes its category taller, so the categories after it are moved down.
            // _posY first sums the heights up to and including the changed category, then places
            // each following category at the running total. For example, heights 60, 60 and 20
            // after adding to the first category give Y 60 for the second and 120 for the third.
            int _posY;
            int _gridNum = findCategoryNumber(_catName);
            _posY = 0;
            for (int a = 0; a <= _gridNum; a++)
            {
                _posY += _categories[a].GridHeight();
            }
            for (int a = _gridNum + 1; a < _categories.Count; a++)
            {
                McsVirtualControlsGrid nextCurGrid = _categories[a];
                nextCurGrid.SetY(_posY);
                _posY += nextCurGrid.GridHeight();
            }

            // Handlers are attached and _rowCount grows only when AddRow returned a row.
            if (resRow != null)
            {
                _rowCount++;

                editor.TargetPropertyChanged += new McPropertyEditor.TargetPropertyChangedEventHandler(TargetPropertyChanged);
                resRow.MouseDown += new McsVirtualControlsGridRow.MouseDownEventHandler(RowMouseDown);
                resRow.MouseUp += new McsVirtualControlsGridRow.MouseUpEventHandler(RowMouseUp);

                resRow.CheckChanged += new McsVirtualControlsGridRow.EventHandler(RowCheckedChange);
            }

            return resRow;
        }

        /// <summary>
        /// Loads every value of the enum type, taken from the descriptor at editorIndex, into the
        /// editor's list, then continues along the shared AddProperty path.
        /// </summary>
        private McsVirtualControlsGridRow AddEnum(PropertyDescriptor[] properties, object[] propertyOwners, McPropertyEditor editor, int nestedLevel, 
            McsVirtualControlsGridRow parentRow, bool hasChilds, string categoryName, int editorIndex)
        {
            object       value = propertyOwners[editorIndex];
            Array   enumValues = Enum.GetValues(properties[editorIndex].PropertyType);

            editor.InitializeIfComboBox(enumValues);

            return AddProperty(properties, propertyOwners, editor, nestedLevel, parentRow, hasChilds, categoryName, editorIndex);
        }

        /// <summary>
        /// Asks the descriptor's converter for its standard values in the given context. Any
        /// exception leaves the collection null, and the editor is initialized with null.
        /// </summary>
        private McsVirtualControlsGridRow AddComboBoxEditor(PropertyDescriptor[] properties, object[] propertyOwners, McPropertyEditor editor, int nestedLevel, 
            McsVirtualControlsGridRow parentRow, bool hasChilds, string categoryName, int editorIndex, ITypeDescriptorContext context)
        {
            object          value = propertyOwners[editorIndex];
            ICollection standarts = null;

            try
            {
                standarts = properties[editorIndex].Converter.GetStandardValues(context);
            }
            catch { }

            editor.InitializeIfComboBox(standarts);

            return AddProperty(properties, propertyOwners, editor, nestedLevel, parentRow, hasChilds, categoryName, editorIndex);
        }

        /// <summary>
        /// Gives the registered string list to the combo editor as an array, then adds the row
        /// through AddProperty.
        /// </summary>
        private McsVirtualControlsGridRow AddStandartValues(PropertyDescriptor[] properties, object[] propertyOwners, McPropertyEditor editor, int nestedLevel, 
            McsVirtualControlsGridRow parentRow, bool hasChilds, string categoryName, int editorIndex, ITypeDescriptorContext context,
            List<string> standartValues)
        {
            object          value = propertyOwners[editorIndex];

            editor.InitializeIfComboBox(standartValues.ToArray());

            return AddProperty(properties, propertyOwners, editor, nestedLevel, parentRow, hasChilds, categoryName, editorIndex);
        }

        /// <summary>
        /// The categories are asked in order, and the first one that returns a row wins. Every
        /// later category then gets SetLastActiveFalse, and SelectedRowChanged is raised once. The
        /// result is null when no row lies at coordY.
        /// </summary>
        private McsVirtualControlsGridRow SetActiveRowByCoordinate(int coordY)
        {
            if (_categories == null)
            {
                return null;
            }
            if (_categories.Count == 0)
            {
                return null;
            }

            McsVirtualControlsGridRow resRow = null;
            for (int a = 0; a < _categories.Count; a++)
            {
                resRow = _categories[a].SetActiveRowByCoordinate(coordY);
                if (resRow != null)
                {
                    for (int b = a + 1; b < _categories.Count; b++)
                    {
                        _categories[b].SetLastActiveFalse();
                    }
                    OnActiveRowChangedEvent(resRow);
                    return resRow;
                }
            }
            return null;
        }

        /// <summary>
        /// Only the first category that has a row with this name activates it. Rows with the same
        /// name in later categories are not activated.
        /// </summary>
        private McsVirtualControlsGridRow SetActiveRowByName(string propertyName)
        {
            if (_categories == null)
            {
                return null;
            }
            if (_categories.Count == 0)
            {
                return null;
            }

            McsVirtualControlsGridRow resRow = null;
            for (int a = 0; a < _categories.Count; a++)
            {
                resRow = _categories[a].SetActiveRowByName(propertyName);
                if (resRow != null)
                {
                    for (int b = a + 1; b < _categories.Count; b++)
                    {
                        _categories[b].SetLastActiveFalse();
                    }
                    OnActiveRowChangedEvent(resRow);
                    return resRow;
                }
            }
            return null;
        }

        private PropertyDescriptor[] GetProperties(Control control)
        {
            PropertyDescriptor[] resProps = null;
            for (int a = 0; a < _categories.Count; a++)
            {
                resProps = _categories[a].GetProperties(control);
                if (resProps != null && resProps.Length != 0)
                {
                    return resProps;
                }
            }
            return resProps;
        }

        /// <summary>
        /// Finds the row that owns the given editor control by asking each category in turn.
        /// Returns null when no category knows the control.
        /// </summary>
        private McsVirtualControlsGridRow GetRow(Control control)
        {
            McsVirtualControlsGridRow resRow = null;
            for (int a = 0; a < _categories.Count; a++)
            {
                resRow = _categories[a].GetRow(control);
                if (resRow != null)
                {
                    return resRow;
                }
            }
            return null;
        }

        private object GetPropertyOwners(Control control)
        {
            object[] resOwners = null;
            for (int a = 0; a < _categories.Count; a++)
            {
                resOwners = _categories[a].GetPropertyOwners(control);

                if (resOwners != null)
                {
                    return resOwners;
                }
            }
            return resOwners;
        }

        /// <summary>
        /// Writes newVal to the row's descriptors on all of its owners unless the row is read-only,
        /// and raises PropertiesValueChanged only when SetVavues reports a change. It then recurses
        /// with the parent row and the row's first owner, which has now been modified, so each
        /// ancestor property is reassigned with its updated child object. The recursion stops when
        /// GetParentRow returns null.
        /// </summary>
        private void SetPropertyValue(McsVirtualControlsGridRow row, object newVal)
        {
            if (row == null)
            {
                return;
            }

            PropertyDescriptor[] properties = row.GetProperties();
            object[] propertyOwners         = row.GetPropertyOwners();

            if (properties     != null && 
                propertyOwners != null && 
                properties.Length > 0  && 
                propertyOwners.Length > 0 && 
                !McsPropertyManager.IsReadOnly(properties))
            {

                // The old values are read before the write so the event can report them.
                object[] owners = McsTypeConverterManager.GetValues(properties, propertyOwners, false);
                if (McsTypeConverterManager.SetVavues(properties, propertyOwners, newVal).Any()) 
                { 
                    OnPropertyValueChangedEvent(row, owners); 
                }
            }

            object parentPropertyValue = propertyOwners[0];
            SetPropertyValue(row.GetParentRow(), parentPropertyValue);
        }

        /// <summary>
        /// Editors whose control does not belong to any category are ignored.
        /// </summary>
        private void SetPropertyValue(McPropertyEditor editor)
        {
            McsVirtualControlsGridRow row = GetRow(editor.TargetControl);
            if (GetRow(editor.TargetControl) == null)
            {
                return;
            }

            object newPropertyValue = editor.TargetProperty;
            int  nestedLevel        = row.GetNestedLevel();
            
            SetPropertyValue(row, newPropertyValue);         
        }

        private void RefreshControls()
        {
            for (int a = 0; a < _categories.Count; a++)
            {
                _categories[a].RefreshControls();
            }
        }

        /// <summary>
        /// Design-time-only properties are always excluded, and non-browsable ones are excluded
        /// unless IgnoreBrowsableAttribute is set. Outside target mode, only
        /// InvisiblePropertiesNames hides more. In target mode, the invisible list is not
        /// consulted, every nested property passes, and a top-level property passes only if
        /// TargetPropertiesNames contains its name. For example, the list {"Size"} shows top-level
        /// Size and all of its children.
        /// </summary>
        private bool IsPropertyMustBeUsed(PropertyDescriptor property, int nestedLevel)
        {
            if (!property.DesignTimeOnly)
            {
                if (property.IsBrowsable || IgnoreBrowsableAttribute)
                {
                    if (!UseOnlyTargetProperties)
                    {
                        if ((_invisiblePropertiesNames != null) &&
                            (_invisiblePropertiesNames.Contains(property.Name)))
                        {
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        if (nestedLevel > 0)
                        {
                            return true;
                        }
                        else
                        {
                            if (_targetPropertiesNames == null)
                            {
                                return false;
                            }

                            for (int a = 0; a < _targetPropertiesNames.Count; a++)
                            {
                                if (property.Name == _targetPropertiesNames[a])
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        private void SetAllPropertiesChecked(bool checkState)
        {
            for (int a = 0; a < _categories.Count; a++)
            {
                _categories[a].SetAllPropertiesChecked(checkState);
            }
        }

        /// <summary>
        /// Uses exact type equality against NotNestedPropertiesTypes. When the list is null, every
        /// type may expand.
        /// </summary>
        private bool IsPropertyCanHaveNested(PropertyDescriptor property)
        {
            if (_notNestedPropertiesTypes == null)
            {
                return true;
            }
            for (int a = 0; a < _notNestedPropertiesTypes.Count; a++)
            {
                if (property.PropertyType.Equals(_notNestedPropertiesTypes[a]))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the index of the first category whose name matches exactly, or -1.
        /// </summary>
        private int findCategoryNumber(string categoryName)
        {
            for (int b = 0; b < _categories.Count; b++)
            {
                if (_categories[b].GetCategoryName() == categoryName)
                {
                    return b;
                }
            }
            return -1;
        }

        /// <summary>
        /// A new category starts at the current total height, so it stacks under the existing ones.
        /// It spans panelProp's width, and its title mouse down is routed to gridControls_MouseDown
        /// to collapse or expand it.
        /// </summary>
        private void createCategory(string categoryName, bool isNoTitle)
        {
            _categories.Add(new McsVirtualControlsGrid(categoryName, 0, FullGridHeight(), panelProp.Width, panelProp.Controls, _titleColor, isNoTitle, _categoriesEnabledButtonVisible, this));
            _categories[_categories.Count - 1].MouseDown += new McsVirtualControlsGrid.MouseDownEventHandler(gridControls_MouseDown);
        }

        /// <summary>
        /// With categories off, every call returns 0 and ignores categoryName, creating the
        /// untitled category on first use. With categories on, an unknown name creates a titled
        /// category at the end, so categories appear in the order in which the sorted properties
        /// first use them.
        /// </summary>
        private int getCategoryNumber(string categoryName)
        {
            if (!DisplayCategories)
            {
                if (_categories.Count == 0)
                {
                    createCategory("", true);
                }
                return 0;
            }

            int catNum = findCategoryNumber(categoryName);
            if (catNum > -1)
            {
                return catNum;
            }

            createCategory(categoryName, false);
            return _categories.Count - 1;
        }

        private string getCategoryName(List<PropertyDescriptor> properties)
        {
            return McsPropertyManager.GetCategory(properties);
        }

        /// <summary>
        /// Paints everything into a new bitmap the size of panelProp. The size is at least 1×1 so
        /// that a panel of zero height, as just after ClearProperties, still gets a valid Bitmap.
        /// Each category then draws itself with the shared pens and brushes.
        /// </summary>
        private void RedrawGrid(bool fillColor)
        {
            panelProp.Image = null;


            int _x = panelProp.Width,
                   _y = panelProp.Height;

            if (_x <= 0) _x = 1;
            if (_y <= 0) _y = 1;

            panelProp.Image = new Bitmap(_x, _y);
            
            Graphics _gr = Graphics.FromImage(panelProp.Image);

            if (fillColor) _gr.Clear(panelProp.BackColor);

            if (this._categories != null)
            {
                for (int a = 0; a < _categories.Count; a++)
                {
                    _categories[a].DrawGrid(_gr, _drawPen, false, _drawPenMiddleLine, _extendedZoneBrush, _activeRowBrush, _activeRowColor);
                }
            }

        }

        private int FullGridHeight()
        {
            int result = 0;
            for (int a = 0; a < _categories.Count; a++)
            {
                result += _categories[a].GridHeight();
            }

            return result;
        }

        /// <summary>
        /// Moves the split by the coefficient times the width change since the previous call. For
        /// example, with _leftSide 147 and a width going from 314 to 348, the new split is 147 +
        /// (int)(34 × 0.47058824) = 163. _lastPanelSizeX is updated even when SplitGrid rejects the
        /// new value, so that change is not applied again later.
        /// </summary>
        private bool ResizeGrid()
        {
            if (_categories == null)
            {
                return false;
            }
            int _newLeftSize = _leftSide + (int)((panelProp.Width - _lastPanelSizeX) * _widthConvertCoef);

            _lastPanelSizeX = panelProp.Width;

            if (SplitGrid(_newLeftSize))
            {
                _leftSide = _newLeftSize;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the bar to panelProp only while it is hidden, because ClearProperties removes it
        /// from the controls. It spans the panel height and is brought in front of the editor
        /// controls.
        /// </summary>
        private void DrawSplitLine(int x, int y)
        {
            if (!_splitPanel.Visible)
            {
                panelProp.Controls.Add(_splitPanel);
            }

            _splitPanel.Height = panelProp.Height;
            _splitPanel.Width  = 3;
            _splitPanel.Left   = x;
            _splitPanel.Top    = 0;

            _splitPanel.Visible = true;

            _splitPanel.BringToFront();

            _lastCoordX = x;
        }

        /// <summary>
        /// Rejects the split when there are no categories or when leftSide is below 30. Otherwise
        /// each category lays out its rows again, using leftSide as the column boundary and the
        /// panel width as the total width.
        /// </summary>
        private bool SplitGrid(int leftSide)
        {
            if (_categories == null)
            {
                return false;
            }
            if (_categories.Count == 0)
            {
                return false;
            }

            if (leftSide < _minimumLeftSize)
            {
                return false;
            }
            for (int a = 0; a < _categories.Count; a++)
            {
                _categories[a].SplitRows(leftSide, panelProp.Width);
            }
            return true;
        }

        /// <summary>
        /// Only the first category that reacts to y toggles its nested rows. If any category did,
        /// all categories are stacked again from Y 0, because that category's height has changed.
        /// </summary>
        private bool SetNestedOpened(int y)
        {
            int _goalY = 0;
            bool _res = false;
            for (int a = 0; a < _categories.Count; a++)
            {
                if (_categories[a].SetNestedOpened(y))
                {
                    _res = true;
                    break;
                }
            }
            if (_res)
            {
                for (int a = 0; a < _categories.Count; a++)
                {
                    McsVirtualControlsGrid curGrid = _categories[a];
                    curGrid.SetY(_goalY);
                    _goalY += curGrid.GridHeight();
                }
            }
            return _res;
        }

        /// <summary>
        /// Every category is asked, and SelectedRowChanged is raised once for each category that
        /// returns a row.
        /// </summary>
        private void SetActiveRow(int rowIndex)
        {
            for (int a = 0; a < _categories.Count; a++)
            {
                McsVirtualControlsGridRow activeRow = _categories[a].SetActiveRow(rowIndex);

                if (activeRow != null)
                {
                    OnActiveRowChangedEvent(activeRow);
                }
            }
        }
        #endregion PRIVATE METHODS

        #region METHODS

        /// <summary>
        /// Disposes the editor controls this grid created, but leaves _splitPanel and the controls
        /// of descriptor-supplied editors undisposed. The loop runs backwards because disposing a
        /// control removes it from its parent's collection. Controls.Clear then detaches whatever
        /// is left.
        /// </summary>
        private void ClearProperties()
        {
            // The old list is replaced rather than cleared, so McsVirtualControlsGrid instances
            // from before the rebuild are no longer in _categories.
            _categories = null;
            _categories = new List<McsVirtualControlsGrid>();

            for (int a = panelProp.Controls.Count - 1; a >= 0; a--)
            {
                Control curControl = panelProp.Controls[a];
                if (curControl != _splitPanel && !_descriptorEditorControls.Contains(curControl))
                {
                    curControl.Dispose();
                }
            }
            panelProp.Controls.Clear();
        }


        /// <summary>
        /// Reads the property's current values from all owners and builds a descriptor collection
        /// for each value. A composite row with hasChilds set is added only when the first value
        /// has properties, and its children are then added under it at nestedLevel + 1. A null or
        /// empty value list adds no row at all.
        /// </summary>
        private void InitializeNested(ref object[] propertyOwners, ref PropertyDescriptor[] properties, string categoryName, int nestedLevel, 
            McsVirtualControlsGridRow parentRow, int editorIndex)
        {
            object[] curOwners = McsTypeConverterManager.GetValues(properties, propertyOwners, false);
            if (curOwners != null && curOwners.Length != 0)
            {
                PropertyDescriptorCollection[] currentProperties = new PropertyDescriptorCollection[curOwners.Length];
                for (int a = 0; a < curOwners.Length; a++)
                {
                    currentProperties[a] = TypeDescriptor.GetProperties(curOwners[a]);
                }

                // Only the first value's collection is checked here. InitializeFromMemberInfoArray
                // later iterates that first collection alone and relies on IsPropertyCommon to
                // compare the other owners.
                if (currentProperties[0].Count > 0)
                {
                    McPropertyEditor curEditor = new CompositeMcsPropertyEditor(properties[0]);
                    McsVirtualControlsGridRow result = AddProperty(properties, propertyOwners, curEditor, nestedLevel, parentRow, true, categoryName, editorIndex);

                    if (result != null)
                    {
                        // _maxNestedLevel records the deepest level reached, so
                        // FindChildsForParents visits every level.
                        nestedLevel++;

                        if (_maxNestedLevel < nestedLevel)
                        {
                            _maxNestedLevel = nestedLevel;
                        }

                        InitializeFromMemberInfoArray(curOwners, categoryName, currentProperties, nestedLevel, result);
                    }
                }
            }
        }

        /// <summary>
        /// Chooses an editor in priority order. An entity attribute or a McTypeConverter gives a
        /// combo box. A converter with standard values, unless the type is bool, gives a combo box
        /// filled from the converter. Otherwise the exact type name decides, and enums and all
        /// other types are handled in the default case. Editors chosen by a switch case are added
        /// at the end, while the combo, standard-values, enum and nested paths add their rows
        /// themselves.
        /// </summary>
        private void InitializeWithStandartMcsEditors(
            PropertyDescriptor[] properties, 
            object[] propertyOwners, 
            string categoryName, 
            int nestedLevel, 
            McsVirtualControlsGridRow parentRow, 
            int editorIndex)
        {
            object propertyOwner = propertyOwners[editorIndex];
            PropertyDescriptor property = properties[editorIndex];

            string typeName             = property.PropertyType.ToString();

            McPropertyEditor curEditor  = null;
            // The service provider and context give converters access to the hosting form and to
            // the owner at editorIndex.
            IServiceProvider provider   = new McsServiceProviderClass(null, this.FindForm());
            ITypeDescriptorContext cont = new McsTypeDescriptorContext(property, provider, propertyOwner);

            EntityProperties propEntAtr = McsPropertyManager.GetPropertyEntityAttibute(property);

            // Properties with an entity attribute or a McTypeConverter get a combo editor that is
            // added directly. The converter's standard values are not loaded into it, unlike the
            // next branch.
            if (propEntAtr != EntityProperties.None         || 
               property.Converter is Pelvira.ComponentModel.McTypeConverter)
            {
                curEditor = new ComboBoxMcsPropertyEditor(!property.Converter.GetStandardValuesExclusive(cont), property); // complex objects
                AddProperty(properties, propertyOwners, curEditor, nestedLevel, parentRow, false, categoryName, editorIndex);
                return;
            }

            else if (property.Converter.GetStandardValuesSupported(cont) && property.PropertyType != typeof(Boolean))
            {
                // bool is excluded because its converter also reports standard values. It gets
                // BoolMcsPropertyEditor from the switch instead.
                curEditor = new ComboBoxMcsPropertyEditor(!property.Converter.GetStandardValuesExclusive(cont), property);
                AddComboBoxEditor(properties, propertyOwners, curEditor, nestedLevel, parentRow, false, categoryName, editorIndex, cont);
                return;
            }
            else
                switch (typeName)
                {
                    // The switch matches the full name from Type.ToString, so nullable types such
                    // as Nullable<int> fall through to default.
                    case "System.Boolean":

                        curEditor = new BoolMcsPropertyEditor(property, _showTextInBoolEditor);
                        break;
                    case "System.String":

                        // A String property with a list registered through
                        // SetStandartValuesForProperty gets a combo box with those values. Any
                        // other String property gets a plain string editor.
                        var standarts = GetStandartValuesOfProperty(property.Name);
                        if (standarts != null) //custom values specified
                        {
                            curEditor = new AlternativeStringMcsPropertyEditor(true, property);
                            AddStandartValues(properties, propertyOwners, curEditor, nestedLevel, parentRow, false, categoryName, editorIndex, cont,
                                standarts);
                            return;
                        }
                        else
                            curEditor = new StringMcsPropertyEditor(property);

                        break;
                    case "System.Int32":
                        curEditor = new LongMcsPropertyEditor(property);
                        break;
                    case "System.Int16":
                        curEditor = new LongMcsPropertyEditor(property);
                        break;
                    case "System.Int64":
                        curEditor = new LongMcsPropertyEditor(property);
                        break;
                    case "System.UInt32":
                        curEditor = new LongMcsPropertyEditor(property);
                        break;
                    case "System.UInt16":
                        curEditor = new LongMcsPropertyEditor(property);
                        break;
                    case "System.UInt64":
                        curEditor = new LongMcsPropertyEditor(property);
                        break;
                    case "System.Byte":
                        curEditor = new LongMcsPropertyEditor(property);
                        break;
                    case "System.Single":
                        // Floating-point and decimal types go through CreateDoubleEditor, which
                        // applies the alternative measure method and Precision.
                        curEditor = CreateDoubleEditor(property);
                        break;
                    case "System.Double":
                        curEditor = CreateDoubleEditor(property);
                        break;
                    case "System.Decimal":
                        curEditor = CreateDoubleEditor(property);
                        break;
                    case "System.Drawing.Color":
                        curEditor = new ColorMcsPropertyEditor();
                        break;
                    case "System.Drawing.Font":
                        curEditor = new FontMcsPropertyEditor();
                        break;
                    default:

                        // For an enum, a row is added here, and the nesting test below still runs
                        // for the same property.
                        if (property.PropertyType.IsEnum)
                        {
                            McPropertyEditor enumEditor = new EnumMcsPropertyEditor();
                            AddEnum(properties, propertyOwners, enumEditor, nestedLevel, parentRow, false, categoryName, editorIndex);
                        }

                        // Types without a dedicated editor expand into child rows only while
                        // nestedLevel is below MandatoryNestedLevel. Types listed in
                        // NotNestedPropertiesTypes get a single composite row instead. At or
                        // beyond that level, such a property gets no row here, because curEditor
                        // stays null.
                        if (nestedLevel < MandatoryNestedLevel)
                        {
                            if (IsPropertyCanHaveNested(property))
                            {
                                InitializeNested(ref propertyOwners, ref properties, categoryName, nestedLevel, parentRow, editorIndex);
                            }
                            else
                            {
                                McPropertyEditor compoEditor = new CompositeMcsPropertyEditor(property);
                                AddProperty(properties, propertyOwners, compoEditor, nestedLevel, parentRow, false, categoryName, editorIndex);
                            }
                        }

                        break;
                }

            // Reached with a non-null editor only from the switch cases that set curEditor. The
            // default case leaves it null.
            if (curEditor != null)
            {
                AddProperty(properties, propertyOwners, curEditor, nestedLevel, parentRow, false, categoryName, editorIndex);
            }
        }

        /// <summary>
        /// Sorts the first owner's descriptors by the current rule. For each property that passes
        /// the filters and is common to all owners, it takes an editor from the first match among:
        /// a McTypeConverter, a McPropertyEditor supplied by the descriptor, a UITypeEditor, or the
        /// standard editors. Only objInfo[0] drives the loop.
        /// </summary>
        private void InitializeFromMemberInfoArray(object[] propertyOwners, string categoryName, PropertyDescriptorCollection[] objInfo, int nestedLevel, McsVirtualControlsGridRow parentRow)
        {
            PropertyDescriptorCollection props = objInfo[0];


            // The alphabetical sign sorts by name, and the no-sort sign keeps descriptor order.
            // Any other text is split on comma, period, semicolon or space into patterns for
            // McsPropertySortingRuleBuilder. For example, "Width, Height" yields "Width", "" and
            // "Height".
            if (comboBoxSorting.Text == _sortingSignDefault) objInfo[0] = props.Sort();
            else if (comboBoxSorting.Text != _noSortingSign)
            {
                string[] sortPatterns = comboBoxSorting.Text.Split(',', '.', ';', ' ');
                objInfo[0] = props.Sort(McsPropertySortingRuleBuilder.BuildSortingRule(props, sortPatterns));
            }
            // props is read again because the sort replaced objInfo[0] with a new collection.
            props = objInfo[0];

            List<PropertyDescriptor> commonProperties = new List<PropertyDescriptor>();
            for (int a = 0; a < props.Count; a++)
            {
                if (IsPropertyMustBeUsed(props[a], nestedLevel))
                {
                    // commonProperties is reused for each property. IsPropertyCommon refills it
                    // with the matching descriptors, and it returns false when the property is not
                    // shared by the owners.
                    commonProperties.Clear();
                    if (McsPropertyManager.IsPropertyCommon(_multiselect, props[a], propertyOwners[0], propertyOwners, commonProperties, nestedLevel))
                    {
                        string catName = null;
                        // Only top-level properties take their own category. Nested properties
                        // keep catName null and therefore take the caller's category in the block
                        // below.
                        if (nestedLevel == 0)
                        {
                            catName = getCategoryName(commonProperties);
                        }

                        //Skip Scale and ZOrder because such members are realized in grid.
                        //Now skip Name too.
                        if ((catName == _standartCategoryName || catName == "Misc" || catName == null))
                        {
                            // Nested properties also reach this test with a null catName, so these
                            // four names are skipped at every level. At the top level they are
                            // skipped only in the standard or Misc category.
                            string _stName = commonProperties[0].Name;

                            if (_stName == "Scale" || _stName == "ZOrder" || _stName == "Name" || _stName == "CutAcElements") continue;

                            catName = categoryName;
                        }

                        // The editor indexes say which descriptor in commonProperties supplied the
                        // editor. They are used as editorIndex to pick the owner and the
                        // descriptor for context and enum lookups.
                        object              eds         = McsPropertyManager.GetEditor(commonProperties, typeof(McPropertyEditor));
                        int                 edsInd      = McsPropertyManager.GetEditorIndex(commonProperties, typeof(McPropertyEditor));

                        object              uis         = McsPropertyManager.GetEditor(commonProperties, typeof(UITypeEditor));
                        int                 uisInd      = McsPropertyManager.GetEditorIndex(commonProperties, typeof(UITypeEditor));

                        //конвертирование mctypeconverter нужно для того что бы выводить в  property grid
                        if (McsPropertyManager.GetConverter(commonProperties) is McTypeConverter)
                        {
                            //добавляет в грид
                            InitializeWithStandartMcsEditors(commonProperties.ToArray(), propertyOwners, catName, nestedLevel, parentRow, edsInd);
                        }

                        //конвертирование editor в property grid
                        else if (eds is McPropertyEditor)
                        {
                            // The editor's control is recorded so that ClearProperties does not
                            // dispose it at the next rebuild.
                            McPropertyEditor curEditor = (McPropertyEditor)eds;
                            _descriptorEditorControls.Add(curEditor.TargetControl);
                            var curDescriptor = commonProperties[edsInd];
                            var propOwner     = propertyOwners[edsInd];

                            if(curDescriptor.PropertyType.IsEnum)
                                AddEnum(commonProperties.ToArray(), propertyOwners, curEditor, nestedLevel, parentRow, false, catName, edsInd);

                            else
                                AddProperty(commonProperties.ToArray(), propertyOwners, curEditor, nestedLevel, parentRow, false, catName, edsInd);
                        }
                        //конвертирование есть uitypeeditor для редактирования в property grid
                        else if (uis is System.Drawing.Design.UITypeEditor && _isUITypeEditorsEnabled)
                        {
                            // Wraps the UITypeEditor with the descriptor at uisInd, all owners and
                            // the hosting form. The row uses uisInd as its editorIndex.
                            McPropertyEditor curEditor = new UITypeMcsPropertyEditor((System.Drawing.Design.UITypeEditor)uis, commonProperties[uisInd], propertyOwners, this.FindForm());
                            AddProperty(commonProperties.ToArray(), propertyOwners, curEditor, nestedLevel, parentRow, false, catName, uisInd);
                        }

                        //конвертирование если ничего не подошло то добавить default инструмент
                        else
                        {
                            //добавляет стандартный в грид
                            InitializeWithStandartMcsEditors(commonProperties.ToArray(), propertyOwners, catName, nestedLevel, parentRow, edsInd);
                        }
                    }
                }
                else
                    //Set the category for future use.
                    if (ShowEmptyCategories)
                        getCategoryNumber(props[a].Category);
            }
        }

        /// <summary>
        /// Performs a full rebuild. It clears rows and controls, sets the panel height to 0, reads
        /// the descriptors of each owner and builds rows from level 0 in the standard category. It
        /// then links children to parents, sizes panelProp to the total height plus 1, resets the
        /// split from the width and redraws.
        /// </summary>
        private void Initialize(object[] propertyOwners)
        {
            ClearProperties();

            panelProp.Height = 0;

            PropertyDescriptorCollection[] properties = new PropertyDescriptorCollection[propertyOwners.Length];
            for (int a = 0; a < propertyOwners.Length; a++)
            {
                object curOwner  = propertyOwners[a];
                properties[a] = TypeDescriptor.GetProperties(curOwner);
            }

            InitializeFromMemberInfoArray(propertyOwners, _standartCategoryName, properties, 0, null);

            // Parent links are resolved only after every row exists, one level at a time up to
            // _maxNestedLevel.
            FindChildsForParents();
            this.panelProp.Height = FullGridHeight() + 1;
            // _leftSide is first reset from the width, then ResizeGrid adds any width change since
            // _lastPanelSizeX and applies the split to the rows.
            _leftSide = (int)(this.panelProp.Width * _widthConvertCoef);

            if (_categories != null)
            {
                ResizeGrid();
                RedrawGrid(true);
            }
        }

        private void FindChildsForParents()
        {
            for (int a = 0; a < _categories.Count; a++)
            {
                for (int b = 0; b <= _maxNestedLevel; b++)
                {
                    _categories[a].FindChildsForParents(b);
                }
            }
        }

        /// <summary>
        /// Shows the first descriptor's name, the description from McsPropertyManager and the full
        /// type name on three lines. The description call receives props by ref.
        /// </summary>
        private void DescriptionOut (McsVirtualControlsGridRow row)
        {
            PropertyDescriptor[] props = row.GetProperties();

            this.richTextBoxDescription.Text = Resources.mcsPrpGrid_PrpName_str
                                            + props[0].Name 
                                            + "\n" 
                                            + McsPropertyManager.Description(ref props)
                                            + "\n"
                                            + Resources.mcsPrpGrid_Type_str
                                            + props[0].PropertyType.ToString();
        }

        /// <summary>
        /// Falls back to the plain double editor when alternative mode is on but no delegate has
        /// been registered. A null property gives null, and the caller then adds no row.
        /// </summary>
        private McPropertyEditor CreateDoubleEditor(PropertyDescriptor property)
        {
            if (property == null) return null;

            McPropertyEditor result;

            if (_useAlternativeGetDoubleMethod)
            {
                if (_doubleAlternativeMethod != null)
                    result = new AlternativeDoubleMcsPropertyEditor(_doubleAlternativeMethod, 1, property, this.Precision);
                else
                    result = new DoubleMcsPropertyEditor(property, this.Precision);
            }
            else
            {
                result = new DoubleMcsPropertyEditor(property, this.Precision);
            }

            return result;
        }

        //EVENTS HANDLERS

  //    TARGET EDITOR PROPERTY CHANGED

        private void TargetPropertyChanged(object sender, EventArgs e)
        {
            // Every editor change arrives here and goes through SetPropertyValue, which writes the
            // value and passes it up through the parent rows.
            McPropertyEditor editor = (McPropertyEditor)sender;


            //set compose values
            SetPropertyValue(editor);
        }

  //    MAIN FORM PANEL RESIZED

        private void splitContainer_MainForm_Panel1_Paint(object sender, PaintEventArgs e)
        {
            // Paint is used to detect width changes. The split is recomputed only when panelProp's
            // width differs from its width at the last paint, for example after the user resizes
            // the control.
            if (_lastPanelWidth != panelProp.Width)
            {
                ResizeGrid();
                RedrawGrid(true);
            }
            _lastPanelWidth = panelProp.Width;
        }

  //    GIRD CONTROLS MOUSE DOWN + CATEGORY

        private void gridControls_MouseDown(object sender, EventArgs e)
        {
            // Grids that are no longer in _categories are ignored. For a current category, a click
            // on the title toggles its visibility, panelProp is resized to the new total, and all
            // categories are stacked again from Y 0 before redrawing.
            McsVirtualControlsGrid _cont = (McsVirtualControlsGrid)sender;

            if (findCategoryNumber(_cont.GetCategoryName()) > -1)
            {
                _cont.SetVisible(!_cont.IsVisible());
                panelProp.Height = FullGridHeight() + 1;

                int _posY = 0;
                for (int a = 0; a < _categories.Count; a++)
                {
                    McsVirtualControlsGrid _curGrid = _categories[a];
                    _curGrid.SetY(_posY);
                    _posY += _curGrid.GridHeight();
                }

                RedrawGrid(true);
            }
        }

  //    PANEL PROP MOUSE MOVE

        private void panelProp_MouseMove(object sender, MouseEventArgs e)
        {
            // Within 2 pixels on either side of the split, from _leftSide - 2 to _leftSide + 2,
            // the cursor becomes a vertical splitter. While a drag is active and the pointer is
            // strictly inside the panel, the gray bar follows it.
            if (e.X > _leftSide - 3 && e.X < _leftSide + 3)
            {
                Cursor = Cursors.VSplit;
            }
            else
            {
                Cursor = Cursors.Default;
            }

            if (_splitStarted && e.X > 0 && e.X < panelProp.Width && e.Y > 0 && e.Y < panelProp.Height)
            {
                DrawSplitLine(e.X, e.Y);
            }
        }

  //    PANEL PROP MOUSE DOWN

        private void panelProp_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the left button acts. Near the split it starts a drag, and in the leftmost
            // strip it toggles nested rows. Beyond X 20 it selects the row under the pointer,
            // raises RowImageClick for clicks in the image area, redraws and shows the
            // description.
            if (e.Button != MouseButtons.Left)
                return;
             
            if (e.X > _leftSide - 3 && e.X < _leftSide + 3)
            {
                _splitStarted = true;
            }

            _lastCoordX = e.X;

            // After the toggle, the split is applied again so the rows that appear or disappear
            // are laid out with the current column boundary.
            if (e.X > 0 && e.X < _extendingZone + 1)
            {
                SetNestedOpened(e.Y);
                SplitGrid(_leftSide);
                RedrawGrid(true);
            }


            McsVirtualControlsGridRow resRow = null;

            // At X 20 or less, including the expand strip, the active row does not change, and the
            // method returns after any expand toggle.
            if (e.X > 20)
            {
                resRow = SetActiveRowByCoordinate(e.Y);
            }

            if(resRow == null)
            {
                return;
            }

            if(resRow.HasImage)
            {
                // imgX is measured from the split. For example, with _leftSide 147, a click at X
                // 150 gives imgX 3 and counts as an image click, while X 170 gives 23 and does
                // not.
                int imgX = e.X - this._leftSide;

                if(imgX >= 0 && imgX < 20 && this.RowImageClick != null)
                {
                    var args = new ImageIndexEventArgs(resRow.PropertyOwner, resRow.PropertyDescriptor);
                    args.Index = resRow.ImageIndex;
                    this.RowImageClick(this, args);
                }
            }

            
            RedrawGrid(true);
            if (resRow != null)
            {
                DescriptionOut(resRow);
            }

            panelProp.Height = FullGridHeight() + 1;
        }

  //          PANEL PROP MOUSE UP

        private void panelProp_MouseUp(object sender, MouseEventArgs e)
        {
            // Releasing the mouse ends a drag. The split moves to the release X if SplitGrid
            // accepts it, that is, with at least one category and a value of at least 30. A
            // release without a drag still hides the bar and redraws.
            if (_splitStarted && SplitGrid(e.X))
            {
                _leftSide = e.X;
            }
            _splitPanel.Visible = false;
            RedrawGrid(true);
            _splitStarted = false;
        }

  //          ROW CHECKED CHANGE

        private void RowCheckedChange(object sender, EventArgs e)
        {
            // With OnlyOneRowCanBeChecked, checking a row first clears all rows through
            // SetAllPropertiesChecked and then checks this row again. Unchecking is undone by
            // setting Checked back to true, so the checked row stays checked. RowCheckChanged is
            // raised in both modes.
            McsVirtualControlsGridRow row = (McsVirtualControlsGridRow)sender;

            if (this.OnlyOneRowCanBeChecked)
            {
                CheckBox check = (CheckBox)row.GetHeader();

                if (check.Checked)
                {
                    this.SetAllPropertiesChecked(false);
                    check.Checked = true;
                }
                else
                {
                    check.Checked = true;
                }
            }

            this.OnRowCheckChangedEvent(row);
        }

  //          ROW MOUSE DOWN

        private void RowMouseDown(object sender, EventArgs e)
        {
            // Activates rows by this row's Index in every category, then redraws and shows this
            // row's description.
            McsVirtualControlsGridRow row = sender as McsVirtualControlsGridRow;

            if (row == null)
            {
                return;
            }
            if (_categories != null)
            {
                if (_categories.Count > 0)
                {
                    SetActiveRow(row.Index);
                }
            }
            RedrawGrid(true);
            DescriptionOut(row);
        }

        private void RowMouseUp(object sender, EventArgs e)
        {
            var row = sender as McsVirtualControlsGridRow;
            if(row != null)
            {
                this.OnPropertyMouseUp(sender, new PropertyMouseUpEventArgs(row.PropertyOwner, 
                    row.PropertyDescriptor, e as MouseEventArgs));
            }
        }

        public event PropertyMouseUpEventHandler PropertyMouseUp;

        /// <summary>
        /// Handlers receive only the arguments, because the event delegate is called without a
        /// sender.
        /// </summary>
        protected virtual void OnPropertyMouseUp(object sender, PropertyMouseUpEventArgs e)
        {
            if (PropertyMouseUp != null)
            {
                PropertyMouseUp(e);
            }
        }

  //          PANEL PROP MOUSE LEAVE

        private void panelProp_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the panel, entering it or losing focus cancels a splitter drag, so a release
            // elsewhere does not move the split.
            _splitStarted = false;
        }

  //          PANEL PROP LEAVE

        private void panelProp_Leave(object sender, EventArgs e)
        {
            _splitStarted = false;
        }

  //          PANEL PROP MOUSE ENTER

        private void panelProp_MouseEnter(object sender, EventArgs e)
        {
            _splitStarted = false;
        }


 //          DISPLAY CATEGORIES

        private void CategoryBtn_Click(object sender, EventArgs e)
        {
            // Toggles categories and rebuilds from _selectedObject, so getCategoryNumber regroups
            // the rows under the new setting.
            DisplayCategories   = !DisplayCategories;
            SelectedObject      = _selectedObject;
        }

        /// <summary>
        /// If the typed sort text is already an item, this only rebuilds. Otherwise the text is
        /// added and selected, which raises SelectedIndexChanged and rebuilds, and then the grid is
        /// rebuilt again. Custom patterns stay in the list for later selection.
        /// </summary>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            string currentText = comboBoxSorting.Text;

            for (int a = 0; a < comboBoxSorting.Items.Count; a++)
            {
                if (Util.ObjectToString(comboBoxSorting.Items[a]) == currentText)
                {
                    SelectedObject = _selectedObject;
                    return;
                }
            }

            comboBoxSorting.Items.Add(currentText);
            comboBoxSorting.SelectedIndex = comboBoxSorting.Items.Count - 1;

            SelectedObject = _selectedObject;
        }

        /// <summary>
        /// Every sorting choice rebuilds, because InitializeFromMemberInfoArray reads
        /// comboBoxSorting.Text.
        /// </summary>
        private void comboBoxSorting_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectedObject = _selectedObject;
        }


        private void splitContainer_MainForm_Panel1_Scroll(object sender, ScrollEventArgs e)
        {
        }



        /// <summary>
        /// Tab and Enter move the active row down and Shift+Tab moves it up, within the first
        /// category that has an active row. A move past either end of that category returns false
        /// without calling the base method. Shift+Enter, Escape and the case with no active row go
        /// to base.ProcessCmdKey.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Tab:
                case Keys.Tab | Keys.Shift:
                case Keys.Enter:
                    bool up = ((keyData & Keys.Shift) == Keys.Shift);
                    for (int a = 0; a < _categories.Count; a++)
                    {
                        McsVirtualControlsGridRow curRow = _categories[a].GetActiveRow();
                        if (curRow != null)
                        {
                            // Finds the active row's position by reference in that category's Rows
                            // list.
                            int rowNum = 0;
                            for (; rowNum < _categories[a].Rows.Count; rowNum++)
                            {
                                if (_categories[a].Rows[rowNum] == curRow)
                                {
                                    break;
                                }
                            }

                            if (up)
                            {
                                rowNum--;
                            }
                            else
                            {
                                rowNum++;
                            }

                            if (rowNum > -1 && rowNum < _categories[a].Rows.Count)
                            {
                                // Activation is changed directly on the rows, so
                                // SelectedRowChanged is not raised and the description box is not
                                // updated.
                                curRow.SetActive(false);
                                _categories[a].Rows[rowNum].SetActive(true);

                                RedrawGrid(true);

                                return true;
                            }
                            return false;
                        }
                    }
                    break;
                case Keys.Escape:
                    break;
                default:
                    break;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Performs the same search as GetSelectedRow. _MouseClick uses it to report which property
        /// was clicked.
        /// </summary>
        public McsVirtualControlsGridRow ActiveRow
        {
            get
            {
                for (int a = 0; a < _categories.Count; a++)
                {
                    McsVirtualControlsGridRow activeRow = _categories[a].GetActiveRow();
                    if (activeRow != null)
                    {
                        return activeRow;
                    }
                }

                return null;
            }
        }

        #endregion




        #region MOUSE CLICK

        /// <summary>
        /// Re-raises clicks from panelProp and from editor controls as this control's Click, with
        /// the original arguments.
        /// </summary>
        private void _Click(object sender, EventArgs e)
        {
            this.OnClick(e);
        }

        private void _MouseClick(object sender, MouseEventArgs e)
        {
            // Raises MouseClick with coordinates relative to the clicked child rather than to this
            // control. It then raises PropertyMouseClick for whichever row is active at that
            // moment.
            this.OnMouseClick(e);

            McsVirtualControlsGridRow row = this.ActiveRow;

            if(row != null)
            {
                this.OnPropertyMouseClick(sender, new PropertyMouseClickEventArgs(
                    row.PropertyOwner, row.PropertyDescriptor, e));
            }
        }

        #endregion MOUSE CLICK

        public event PropertyMouseClickEventHandler PropertyMouseClick;

        protected virtual void OnPropertyMouseClick(object sender, PropertyMouseClickEventArgs e)
        {
            if (PropertyMouseClick != null)
            {
                PropertyMouseClick(e);
            }
        }

        #region SYSTEM OVERRIDES

		/// <summary>
		/// With a parent, a right or bottom anchor stretches the control to the parent's client
		/// edge minus its margin. For example, a parent width of 400, x 10 and Margin.Right 3 give
		/// a width of 387. BoundsSpecified.All applies every coordinate, and the split container is
		/// then given the control's full width and height.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{	
			if (Parent != null)
			{
				Rectangle parentClient = Parent.ClientRectangle;
				Rectangle newBounds = new Rectangle(x, y, width, height);

				if ((AnchorStyles.Right & this.Anchor) != AnchorStyles.None)
				{
					newBounds.Width = parentClient.Width - Margin.Right - x;
				}

				if ((AnchorStyles.Bottom & this.Anchor) != AnchorStyles.None)
				{
					newBounds.Height = parentClient.Height - Margin.Bottom - y;
				}

				base.SetBoundsCore(newBounds.Left, newBounds.Top, newBounds.Width, newBounds.Height, BoundsSpecified.All);

				splitContainer_MainForm.Width = this.Bounds.Width;
				splitContainer_MainForm.Height = this.Bounds.Height;
			}
			else
			{
				base.SetBoundsCore(x, y, width, height, specified);
			}
		}

        protected override void WndProc(ref Message m)
        {
            // Recomputes the shared scale factors when Windows reports a DPI change for this
            // window, so every instance sees the new values.
            const int WM_DPICHANGED = 0x02E0;
            if (m.Msg == WM_DPICHANGED)
            {
                UpdateScaleFactors();
            }
            base.WndProc(ref m);
        }
		#endregion SYSTEM OVERRIDES

        internal static float ScaleFactorX
        {
            get { return McsPropertyGrid._scaleFactorX; }
        }

        internal static float ScaleFactorY
        {
            get { return McsPropertyGrid._scaleFactorY; }
        }
        internal static int ConvertDesignToDeviceX(int value)
        {
            return ConvertDesignToDevice(value, McsPropertyGrid.ScaleFactorX);
        }

        internal static int ConvertDesignToDeviceY(int value)
        {
            return ConvertDesignToDevice(value, McsPropertyGrid.ScaleFactorY);
        }

        internal static int ConvertDeviceToDesignX(int value)
        {
            return ConvertDeviceToDesign(value, McsPropertyGrid.ScaleFactorX);
        }
        internal static int ConvertDeviceToDesignY(int value)
        {
            return ConvertDeviceToDesign(value, McsPropertyGrid.ScaleFactorY);
        }

        /// <summary>
        /// Rounds away from zero, so a design size never shrinks. For example, 20 × 1.25 = 25, 7 ×
        /// 1.25 = 8.75 gives 9, and -7 × 1.25 gives -9.
        /// </summary>
        private static int ConvertDesignToDevice(int value, float factor)
        {
            float res = value * factor;
            if (res >= 0)
            {
                return (int)Math.Ceiling(res);
            }
            else
            {
                return (int)Math.Floor(res);
            }
        }
        /// <summary>
        /// Divides with the same away-from-zero rounding. For example, 25 / 1.25 = 20 and 9 / 1.25
        /// = 7.2 gives 8, so 7 converted to device pixels and back comes out as 8.
        /// </summary>
        private static int ConvertDeviceToDesign(int value, float factor)
        {
            float res = value / factor;
            if (res >= 0)
            {
                return (int)Math.Ceiling(res);
            }
            else
            {
                return (int)Math.Floor(res);
            }
        }

        /// <summary>
        /// Reads the DPI from a Graphics for the whole screen (window handle zero), divides it by
        /// 96 and recomputes both standard heights. For example, 120 DPI gives a factor of 1.25 and
        /// heights of 25.
        /// </summary>
        private static void UpdateScaleFactors()
        {
            using (Graphics hdc = Graphics.FromHwnd(IntPtr.Zero))
            {
                McsPropertyGrid._scaleFactorX = hdc.DpiX / 96f;
                McsPropertyGrid._scaleFactorY = hdc.DpiY / 96f;
            }

            _standardControlHeight = McsPropertyGrid.ConvertDesignToDeviceY(McsPropertyGrid.DefaultControlHeight);
            _standardHeaderHeight = McsPropertyGrid.ConvertDesignToDeviceY(McsPropertyGrid.DefaultHeaderHeight);
        }

		#region DESIGNER
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer components container is disposed here. Child controls are disposed
			// by base.Dispose.
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.CategoryBtn = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.comboBoxSorting = new System.Windows.Forms.ToolStripComboBox();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.splitContainer_MainForm = new System.Windows.Forms.SplitContainer();
            this.panelProp = new System.Windows.Forms.PictureBox();
            this.richTextBoxDescription = new System.Windows.Forms.RichTextBox();
            this.toolStrip1.SuspendLayout();
            this.splitContainer_MainForm.Panel1.SuspendLayout();
            this.splitContainer_MainForm.Panel2.SuspendLayout();
            this.splitContainer_MainForm.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelProp)).BeginInit();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.CategoryBtn,
            this.toolStripLabel1,
            this.comboBoxSorting,
            this.toolStripButton1});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(322, 25);
            this.toolStrip1.TabIndex = 9;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // CategoryBtn
            // 
            this.CategoryBtn.Checked = true;
            this.CategoryBtn.CheckState = System.Windows.Forms.CheckState.Checked;
            this.CategoryBtn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.CategoryBtn.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.CategoryBtn.Name = "CategoryBtn";
            this.CategoryBtn.Size = new System.Drawing.Size(67, 22);
            this.CategoryBtn.Text = "Categories";
            this.CategoryBtn.Click += new System.EventHandler(this.CategoryBtn_Click);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.toolStripLabel1.Size = new System.Drawing.Size(54, 22);
            this.toolStripLabel1.Text = "Sort rule:";
            // 
            // comboBoxSorting
            // 
            this.comboBoxSorting.Items.AddRange(new object[] {
            "abc",
            "default"});
            this.comboBoxSorting.Name = "comboBoxSorting";
            this.comboBoxSorting.Size = new System.Drawing.Size(100, 25);
            this.comboBoxSorting.Text = "default";
            this.comboBoxSorting.SelectedIndexChanged += new System.EventHandler(this.comboBoxSorting_SelectedIndexChanged);
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(47, 22);
            this.toolStripButton1.Text = "Reload";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // splitContainer_MainForm
            // 
            this.splitContainer_MainForm.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer_MainForm.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitContainer_MainForm.Location = new System.Drawing.Point(0, 28);
            this.splitContainer_MainForm.Margin = new System.Windows.Forms.Padding(0);
            this.splitContainer_MainForm.Name = "splitContainer_MainForm";
            this.splitContainer_MainForm.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer_MainForm.Panel1
            // 
            this.splitContainer_MainForm.Panel1.AutoScroll = true;
            this.splitContainer_MainForm.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.splitContainer_MainForm.Panel1.Controls.Add(this.panelProp);
            this.splitContainer_MainForm.Panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.splitContainer_MainForm_Panel1_Paint);
            this.splitContainer_MainForm.Panel1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.splitContainer_MainForm_Panel1_Scroll);
            // 
            // splitContainer_MainForm.Panel2
            // 
            this.splitContainer_MainForm.Panel2.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer_MainForm.Panel2.Controls.Add(this.richTextBoxDescription);
            this.splitContainer_MainForm.Size = new System.Drawing.Size(322, 243);
            this.splitContainer_MainForm.SplitterDistance = 195;
            this.splitContainer_MainForm.SplitterWidth = 2;
            this.splitContainer_MainForm.TabIndex = 12;
            // 
            // panelProp
            // 
            this.panelProp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelProp.Location = new System.Drawing.Point(0, 0);
            this.panelProp.Margin = new System.Windows.Forms.Padding(0);
            this.panelProp.Name = "panelProp";
            this.panelProp.Size = new System.Drawing.Size(314, 183);
            this.panelProp.TabIndex = 0;
            this.panelProp.TabStop = false;
            this.panelProp.MouseLeave += new System.EventHandler(this.panelProp_MouseLeave);
            this.panelProp.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelProp_MouseMove);
            this.panelProp.Click += new System.EventHandler(this._Click);
            this.panelProp.MouseClick += new System.Windows.Forms.MouseEventHandler(this._MouseClick);
            this.panelProp.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelProp_MouseDown);
            this.panelProp.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelProp_MouseUp);
            this.panelProp.MouseEnter += new System.EventHandler(this.panelProp_MouseEnter);
            // 
            // richTextBoxDescription
            // 
            this.richTextBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.richTextBoxDescription.BackColor = System.Drawing.SystemColors.Control;
            this.richTextBoxDescription.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richTextBoxDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.richTextBoxDescription.Location = new System.Drawing.Point(3, 3);
            this.richTextBoxDescription.Name = "richTextBoxDescription";
            this.richTextBoxDescription.ReadOnly = true;
            this.richTextBoxDescription.Size = new System.Drawing.Size(314, 38);
            this.richTextBoxDescription.TabIndex = 1;
            this.richTextBoxDescription.Text = "";
            // 
            // McsPropertyGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.splitContainer_MainForm);
            this.Controls.Add(this.toolStrip1);
            this.DoubleBuffered = true;
            this.Name = "McsPropertyGrid";
            this.Size = new System.Drawing.Size(322, 271);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer_MainForm.Panel1.ResumeLayout(false);
            this.splitContainer_MainForm.Panel2.ResumeLayout(false);
            this.splitContainer_MainForm.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelProp)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip toolStrip1;
        /// <summary>
        /// Panel1 scrolls panelProp, whose height is kept at the total grid height plus one, and
        /// Panel2 holds the description box.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainer_MainForm;
        private System.Windows.Forms.ToolStripButton CategoryBtn;
        private System.Windows.Forms.RichTextBox richTextBoxDescription;
        /// <summary>
        /// The grid is painted into this PictureBox's Image by RedrawGrid, and editor controls are
        /// added to it as child controls.
        /// </summary>
        private System.Windows.Forms.PictureBox panelProp;
        private System.Windows.Forms.ToolStripLabel toolStripLabel1;
        /// <summary>
        /// Its Text controls sorting. The resource strings mean alphabetical or no sorting, and any
        /// other text is used as a pattern list.
        /// </summary>
        private System.Windows.Forms.ToolStripComboBox comboBoxSorting;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        #endregion
	}
}
