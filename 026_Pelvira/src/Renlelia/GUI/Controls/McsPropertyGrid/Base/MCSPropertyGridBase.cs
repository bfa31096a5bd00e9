using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Security.Principal;
using Renlelia.GUI.Controls.McsPropertyGrid.Secondary;

namespace Renlelia.GUI.Controls.McsPropertyGrid.Base
{
	/// <summary>
	/// Аргументы для получения индекса изображения.
	/// </summary>
	public class ImageIndexEventArgs : EventArgs
	{
		/// <summary>
		/// Индекс.
		/// </summary>
        public int Index { get; set; }
		/// <summary>
		/// Владелец свойства.
		/// </summary>
        public object PropertyOwner { get; private set; }
        /// <summary>
        /// Свойство в описании.
        /// </summary>
        public PropertyDescriptor Descriptor { get; private set; }

		/// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="owner">Владелец.</param>
        /// <param name="descriptor">Свойство в описании.</param>
        public ImageIndexEventArgs(object owner, PropertyDescriptor descriptor)
        {
            PropertyOwner = owner;
            Descriptor = descriptor;
        }
    }
	/// <summary>
	/// Аргументы нажатия кнопки мыши.
	/// </summary>
	public sealed class PropertyMouseClickEventArgs : MouseEventArgs
	{
		/// <summary>
        /// Владелец свойства.
        /// </summary>
        public object PropertyOwner { get; private set; }
        /// <summary>
        /// Свойство в описании.
        /// </summary>
        public PropertyDescriptor Descriptor { get; private set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="propertyOwner"></param>
        /// <param name="descriptor"></param>
        /// <param name="proto"></param>
        public PropertyMouseClickEventArgs(object propertyOwner, PropertyDescriptor descriptor, MouseEventArgs proto)
            : base(proto.Button, proto.Clicks, proto.X, proto.Y, proto.Delta)
        {
            PropertyOwner = propertyOwner;
            Descriptor = descriptor;
        }
    }
    /// <summary>
    /// Аргументы освобождения кнопки мыши.
    /// </summary>
    public sealed class PropertyMouseUpEventArgs : MouseEventArgs
    {
        /// <summary>
        /// Владелец свойства.
        /// </summary>
        public object PropertyOwner { get; private set; }
        /// <summary>
        /// Свойство в описании.
        /// </summary>
        public PropertyDescriptor Descriptor { get; private set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="propertyOwner"></param>
        /// <param name="descriptor"></param>
        /// <param name="proto"></param>
        public PropertyMouseUpEventArgs(object propertyOwner, PropertyDescriptor descriptor, MouseEventArgs proto)
            : base(proto.Button, proto.Clicks, proto.X, proto.Y, proto.Delta)
        {
            PropertyOwner = propertyOwner;
            Descriptor = descriptor;
        }
    }
    /// <summary>
	/// Аргументы о том, что какое-то значение в свойстве изменилось.
	/// </summary>
	public sealed class PropertiesValueChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="owners"></param>
        /// <param name="changedItem"></param>
        /// <param name="oldValues"></param>
        public PropertiesValueChangedEventArgs(object[] owners, GridItem changedItem, object[] oldValues)
        {
            ChangedItem = changedItem;
            OldValues = oldValues;
            Owners = owners;
        }

        /// <summary>
        /// Владелец свойства.
        /// </summary>
        public object[] Owners { get; private set; }
        /// <summary>
        /// Измененный объект.
        /// </summary>
        public GridItem ChangedItem { get; private set; }
        /// <summary>
        /// Старое значение.
        /// </summary>
        public object[] OldValues { get; private set; }
    }
}

namespace Renlelia.GUI.Controls.McsPropertyGrid.Base
{
    /// <summary>
    /// Строка таблицы.
    /// </summary>
    public class McsVirtualControlsGridRow : GridItem
    {
        /// <summary>
        /// Делегат события нажатии левой кнопки мыши.
        /// </summary>
        /// <param name="sender">Отправитель события.</param>
        /// <param name="e">Аргументы.</param>
        public delegate void MouseDownEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Событие нажатии левой кнопки мыши.
        /// </summary>
        public event MouseDownEventHandler MouseDown;

        /// <summary>
        /// Делегат события отпускания кнопки мыши.
        /// </summary>
        /// <param name="sender">Отправитель события.</param>
        /// <param name="e">Аргументы.</param>
        public delegate void MouseUpEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Событие отпускания кнопки мыши.
        /// </summary>
        public event MouseUpEventHandler MouseUp;

        /// <summary>
        /// Делегат события ClickCheck.
        /// </summary>
        /// <param name="sender">Отправитель события.</param>
        /// <param name="e">Аргументы.</param>
        public delegate void EventHandler(object sender, EventArgs e);

        private McsPropertyGrid _parentGrid;
        private Control _control;
        private Control _header;
        private McPropertyEditor _editor;
        private PropertyDescriptor[] _properties;
        internal List<McsVirtualControlsGridRow> _childs;
        private McsVirtualControlsGridRow _parentRow;
        private int _leftPartNotExt;
        private int _rightPart;
        private int _maxHeghtOfBothControls;
        private int _startX;
        private int _startY;
        private int _nestedLevel;
        private bool _hasChilds;
        private bool _opened;
        private Pen _penCross;
        private Pen _nestedZonePen;
        private object[] _propertyOwners;
        private bool _isActive;
        private Color _rowColor;
        private int _index;
        private bool _doNotHideControl;
        private int _activeProperty;
        private int _borderWidth;

        /// <summary>
        /// Конструткор.
        /// </summary>
        /// <param name="startX">Начальная координата X.</param>
        /// <param name="startY">Начальная координата Y.</param>
        /// <param name="widthLeftPart">Ширина левой части.</param>
        /// <param name="widthRightPart">Ширина правой части.</param>
        /// <param name="editor">Контрол управляющий редактированием.</param>
        /// <param name="header">Заголовок в строке таблицы.</param>
        /// <param name="properties">Массив свойств.</param>
        /// <param name="parentRow">Родительская строка.</param>
        /// <param name="nestedLevel">Уровень вложенности.</param>
        /// <param name="hasChilds">Сделан ли этот элемент выпадающим.</param>
        /// <param name="propertyOwners">Владельцы свойств.</param>
        /// <param name="rowColor">Цвет строки таблицы.</param>
        /// <param name="index"></param>
        /// <param name="editorIndex"></param>
        public McsVirtualControlsGridRow(int startX, int startY, int widthLeftPart, int widthRightPart, McPropertyEditor editor, Control header, PropertyDescriptor[] properties, McsVirtualControlsGridRow parentRow, int nestedLevel, bool hasChilds, object[] propertyOwners, Color rowColor, int index, int editorIndex)
        {
            this._parentRow = parentRow;
            this._hasChilds = hasChilds;

            this._editor = editor;
            this._control = editor.TargetControl;
            this._header = header;
            this._properties = properties;
            this._index = index;
            this._startX = startX;
            this._startY = startY;
            // The stored left width excludes the expand zone. Split subtracts the same amount, so
            // both paths keep _leftPartNotExt consistent.
            widthLeftPart -= _extendingZone;
            this._leftPartNotExt = widthLeftPart;
            this._rightPart = widthRightPart;
            this._nestedLevel = nestedLevel;
            this._penCross = Pens.Black;
            this._nestedZonePen = Pens.LightGray;
            this._childs = new List<McsVirtualControlsGridRow>();

            this._propertyOwners = propertyOwners;
            this._isActive = false;
            this._rowColor = rowColor;

            // editorIndex selects the owner and descriptor that determine the header text and
            // whether the control stays visible.
            object owner = _propertyOwners[editorIndex];
            PropertyDescriptor editedProperty = _properties[editorIndex];

            // Bool properties, rich text boxes and McsDropDown controls stay visible even on
            // inactive rows. DrawRow skips painting their value as text.
            _doNotHideControl = (editedProperty.PropertyType == typeof(bool)) || ((editor.TargetControl is RichTextBox) || (editor.TargetControl is McsDropDown));

            bool readOnly = McsPropertyManager.IsReadOnly(_properties);
            if (readOnly)
                _unactiveBrush = Brushes.Gray;

            // Falls back to the property name when the display name is empty.
            if (editedProperty.DisplayName.ToString() != "")
                _header.Text = editedProperty.DisplayName;
            else
                _header.Text = editedProperty.Name;

            // The header is indented past the expand zone by _nestedZone pixels per nesting level.
            // With the defaults, level 2 gives startX + 10 + 3 + 10.
            _header.Left = startX + _extendingZone + _leftSpacingBeforeControls + (_nestedLevel * _nestedZone);
            _header.Top = startY + _topSpacingBeforeControls;
            _header.Width = widthLeftPart - _leftSpacingBeforeControls - _middleSpacingBeforeControls - (_nestedLevel * _nestedZone);
            if (_header is CheckBox || _header is Label)
                _header.Height = McsPropertyGrid.StandardHeaderHeight - _topSpacingBeforeControls - _bottomSpacingBeforeControls;
            _header.Anchor = AnchorStyles.Left | AnchorStyles.Top;

            if (_header is CheckBox)
            {
                CheckBox ctlCheckBox = (CheckBox)_header;
                ctlCheckBox.AutoCheck = false;
                ctlCheckBox.Paint += new PaintEventHandler(header_Paint);
            }

            int maxControlHeight = McsPropertyGrid.StandardControlHeight - _topSpacingBeforeControls - _bottomSpacingBeforeControls;

            // Two middle gaps and 3 more pixels separate the editor from the header. Split and
            // SetActive recompute Left without the extra 3.
            _control.Left = _header.Left + _header.Width + _middleSpacingBeforeControls + _middleSpacingBeforeControls + 3;
            _control.Top = startY + _topSpacingBeforeControls;
            _control.Width = widthRightPart - _middleSpacingBeforeControls - _rightSpacingBeforeControls;
            if (_control is CheckBox || _control is TextBoxBase || _control is ComboBox || _control is Label || _control is Button || _control is EditBoxWithButton || _control is McsDropDown)
            {
                // The height is requested as the full row height. The branch below only runs when
                // the control clamps its height below that. For example, if the maximum is 20 and
                // the control stays at 15, delta is 5, top spacing becomes 2 and bottom spacing
                // becomes 3.
                _control.Height = maxControlHeight + _bottomSpacingBeforeControls;

                if (_control.Height < maxControlHeight)
                {
                    int delta = maxControlHeight - _control.Height;
                    _topSpacingBeforeControls = delta / 2;
                    _bottomSpacingBeforeControls = delta / 2;
                    if ((delta & 1) != 0)
                        _bottomSpacingBeforeControls++;
                }
            }

            // At this point _parentGrid is usually still null, so the shift happens only when
            // ParentGrid is set.
            MoveControlForImage();

            _control.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;

            _header.Enabled = !readOnly;
            _control.Enabled = !readOnly;

            _header.MouseDown += new MouseEventHandler(row_MouseDown);
            _header.MouseUp += new MouseEventHandler(row_MouseUp);
            _control.MouseUp += new MouseEventHandler(row_MouseUp);

            // Only clicks on the glyph area of a check-box header toggle it, because AutoCheck is
            // off.
            if (_header is CheckBox)
                _header.MouseDown += new MouseEventHandler(headerChecked_MouseDown);

            // Controls that stay visible on inactive rows must also select the row when clicked,
            // because the header does not cover them.
            if (_doNotHideControl)
                _control.MouseDown += new MouseEventHandler(row_MouseDown);

            // The row height is fixed here. GetHeight adds the top and bottom spacing, which may
            // have been recalculated above.
            _maxHeghtOfBothControls = maxControlHeight;
            // Every row starts hidden and closed. The grid decides which rows to show.
            SetVisible(false);
            _opened = false;

            // Labels keep a border width of 0. Other controls subtract the border in DrawRow so
            // that painted text lines up with the text inside the control.
            if (!(_control is Label))
            {
                try
                {
                    // подсчёт отступа от левого края контрола до его текста
                    _borderWidth = NativeMethods.GetSystemMetrics(45); // получаем размер границы в пикселах
                }
                catch (Exception)
                {
                    _borderWidth = 0;
                }
            }

            ToolTip tt = new ToolTip();
            tt.AutoPopDelay = 5000;
            tt.InitialDelay = 1000;
            tt.ReshowDelay = 500;
            tt.ShowAlways = true;
            tt.SetToolTip(_header, _header.Text);
        }

        #region Properties

        #region Constructor
        private int _leftSpacingBeforeControls = 3;
        private int _rightSpacingBeforeControls = 3;
        private int _middleSpacingBeforeControls = 3;
        private int _topSpacingBeforeControls = 2;
        private int _bottomSpacingBeforeControls = 2;
        private int _extendingZone = 10;
        private int _nestedZone = 5;
        private Brush _unactiveBrush = Brushes.Black;
        #endregion
        #region Other
        private int _imageIndex = -1;

        /// <summary>
        /// Контрол.
        /// </summary>
        public Control Control
        {
            get
            {
                return _control;
            }
        }

        /// <summary>
        /// Индекс.
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
        }

        /// <summary>
        /// Есть ли у этой строки картинка.
        /// </summary>
        public bool HasImage
        {
            get
            {
                return (_imageIndex != -1);
            }
        }

        /// <summary>
        /// Изображение.
        /// </summary>
        public int ImageIndex
        {
            get
            {
                return _imageIndex;
            }
        }
        #endregion
        #region From GridItem
        /// <summary>
        /// Определяет, может ли объект быть развернут.
        /// </summary>
        public override bool Expandable
        {
            get
            {
                return this.HasChilds();
            }
        }

        /// <summary>
        /// Элементы.
        /// </summary>
        public override GridItemCollection GridItems
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Тип элемента.
        /// </summary>
        public override GridItemType GridItemType
        {
            get
            {
                return GridItemType.Property;
            }
        }

        /// <summary>
        /// Отображаемое имя элемента.
        /// </summary>
        public override string Label
        {
            get
            {
                return this._header.Text;
            }
        }

        /// <summary>
        /// Родительский элемент.
        /// </summary>
        public override GridItem Parent
        {
            get
            {
                return this._parentRow;
            }
        }

        /// <summary>
        /// Элемент, назначенный в данный момент.
        /// </summary>
        public override PropertyDescriptor PropertyDescriptor
        {
            get
            {
                // Reads the descriptor at _activeProperty, which GetRowWithActiveProperty may have
                // changed.
                return this._properties[this._activeProperty];
            }
        }

        /// <summary>
        /// Конкретное значение.
        /// </summary>
        public object PropertyOwner
        {
            get
            {
                return this._propertyOwners[this._activeProperty];
            }
        }

        /// <summary>
        /// Текущее значение.
        /// </summary>
        public override object Value
        {
            get
            {
                object propertyOwner = this._propertyOwners[this._activeProperty];
                return this._properties[this._activeProperty].GetValue(propertyOwner);
            }
        }
        #endregion
        #region For targer grid
        /// <summary>
        /// Таблица, где находится строка.
        /// </summary>
        public McsPropertyGrid ParentGrid
        {
            get
            {
                return _parentGrid;
            }
            // Assigning the grid triggers the image query and may shift the editor right by the
            // icon width.
            set
            {
                _parentGrid = value;
                MoveControlForImage();
            }
        }
        #endregion
        #endregion

        #region Methods, no Events

        #region From GridItem
        /// <summary>
        /// Задает данный элемент текущим в сетке, если он еще не текущий.
        /// </summary>
        /// <returns>Значение true, если элемент был успешно выбран; в противном случае — значение false.</returns>
        public override bool Select()
        {
            // Selecting a row raises MouseDown with empty args, so it goes through the same path
            // as a click.
            OnMouseDownEvent(EventArgs.Empty);
            return true;
        }
        #endregion

        #region For controls
        /// <summary>
        /// Устанавливает новые размеры правой и левой частей.
        /// </summary>
        /// <param name="newLeftPart">Новая ширина левой части.</param>
        /// <param name="newRightPart">Новая ширина правой части.</param>
        public void Split(int newLeftPart, int newRightPart)
        {
            _leftPartNotExt = newLeftPart - _extendingZone;
            _rightPart = newRightPart;

            int calcLeftPart = (_leftPartNotExt - _leftSpacingBeforeControls - _middleSpacingBeforeControls - (_nestedLevel * _nestedZone));

            _header.Width = calcLeftPart;

            // При скрытии свойства размер управляющего редактирования становится нулевым, поэтому его необходимо скорректировать
            if (_control.Visible)
            {
                _control.Width = _rightPart - _middleSpacingBeforeControls - _rightSpacingBeforeControls;
                // Left and Width are reset here before MoveControlForImage, so the icon offset is
                // applied once to fresh values.
                _control.Left = _startX + _extendingZone + _leftSpacingBeforeControls + (_nestedLevel * _nestedZone) + calcLeftPart + _middleSpacingBeforeControls + _middleSpacingBeforeControls;
                _control.Top = _startY + _topSpacingBeforeControls;
                MoveControlForImage();
            }
        }

        /// <summary>
        /// Устанавливает новые координаты для левого верхнего угла строки.
        /// </summary>
        /// <param name="x">Координата X.</param>
        /// <param name="y">Координата Y.</param>
        public void SetXY(int x, int y)
        {
            bool same = (_startX == x);

            _control.Left -= (_startX - x);
            _control.Top -= (_startY - y);
            _header.Left -= (_startX - x);
            _header.Top -= (_startY - y);
            _startX = x;
            _startY = y;

            if (!same)
                MoveControlForImage();
        }

        /// <summary>
        /// Подвинуть значение правой части.
        /// </summary>
        protected bool MoveControlForImage()
        {
            if (_parentGrid == null)
                return false;

            if (_parentGrid.ImageList == null)
                return false;

            _imageIndex = -1;
            _parentGrid.OnImageIndexQuery(this, ref _imageIndex);
            if (-1 != _imageIndex)
            {
                _control.Left += _parentGrid.ImageList.ImageSize.Width;
                _control.Width -= _parentGrid.ImageList.ImageSize.Width;
                return true;
            }
            return false;
        }
        #endregion
        #region For childs controls
        /// <summary>
        /// Устанавливает состояние дочерних строк, вложеных в данную.
        /// </summary>
        /// <param name="isOpened"></param>
        public void SetChildsOpened(bool isOpened)
        {
            for (int i = 0; i < _childs.Count; i++)
                _childs[i].SetOpened(isOpened);
        }
        #endregion
        #region For row
        /// <summary>
        /// Устанавливает статус выпадения строки таблицы.
        /// </summary>
        /// <param name="opened">Статус выпадения.</param>
        public void SetOpened(bool opened)
        {
            this._opened = opened;
            SetChildsOpened(false);
        }

        /// <summary>
        /// Устанавливает видимость строки таблицы.
        /// </summary>
        /// <param name="isRowVisible">Видимость.</param>
        public void SetVisible(bool isRowVisible)
        {
            if (isRowVisible)
            {
                _header.Show();

                if (_doNotHideControl)
                    _control.Show();
                else
                    _control.Hide();

                if (_isActive)
                    _control.Show();
            }
            else
            {
                _header.Hide();
                _control.Hide();
            }
            for (int i = 0; i < this._childs.Count; ++i)
                this._childs[i].SetVisible(false);
        }

        /// <summary>
        /// Устанавливает активность строки таблицы.
        /// </summary>
        /// <param name="isActive">Активность.</param>
        public void SetActive(bool isActive)
        {
            // On activation the editor is shown and laid out from the current widths, including
            // the icon shift, and then it takes focus.
            this._isActive = isActive;

            if (isActive)
            {
                _control.Show();
                _control.Width = _rightPart - _middleSpacingBeforeControls - _rightSpacingBeforeControls;
                _control.Left = _startX + _extendingZone + _leftSpacingBeforeControls + (_nestedLevel * _nestedZone) + _header.Width + _middleSpacingBeforeControls + _middleSpacingBeforeControls;
                _control.Top = _startY + _topSpacingBeforeControls;
                MoveControlForImage();
                _control.Focus();
            }
            else
            {
                if (_doNotHideControl)
                    _control.Show();
                else
                    _control.Hide();
            }
        }

        /// <summary>
        /// Устанавливает свойство выбора строки таблицы (если строка является свойтсвом типа bool).
        /// </summary>
        /// <param name="checkedState"></param>
        public void SetChecked(bool checkedState)
        {
            if (_header is CheckBox)
                ((CheckBox)_header).Checked = checkedState;
        }
        #endregion
        #region Getters and Setters
        /// <summary>
        /// Получить координату X.
        /// </summary>
        /// <returns>Координата X.</returns>
        public int GetX()
        {
            return _startX;
        }

        /// <summary>
        /// Получить координату Y.
        /// </summary>
        /// <returns>Координата Y.</returns>
        public int GetY()
        {
            return _startY;
        }

        /// <summary>
        /// Получить контрол.
        /// </summary>
        /// <returns>Контрол.</returns>
        public Control GetControl()
        {
            return _control;
        }

        /// <summary>
        /// Получить заголовок.
        /// </summary>
        /// <returns>Заголовок.</returns>
        public Control GetHeader()
        {
            return _header;
        }

        /// <summary>
        /// Получить свойства.
        /// </summary>
        /// <returns>Свойства.</returns>
        public PropertyDescriptor[] GetProperties()
        {
            return this._properties;
        }

        /// <summary>
        /// Получить владельца свойств.
        /// </summary>
        /// <returns>Владелец свойства.</returns>
        public object[] GetPropertyOwners()
        {
            return this._propertyOwners;
        }

        /// <summary>
        /// Получить строку с определённым активным свойством.
        /// </summary>
        /// <param name="activeProperty"></param>
        /// <returns></returns>
        public McsVirtualControlsGridRow GetRowWithActiveProperty(int activeProperty)
        {
            _activeProperty = activeProperty;
            return this;
        }

        /// <summary>
        /// Получить общую ширину строки таблицы.
        /// </summary>
        /// <returns>Ширина строки таблицы.</returns>
        public int GetWidth()
        {
            // The sum of all horizontal spacing, the header width, the editor width and the
            // nesting indent. The icon width is already subtracted from the editor width.
            return _extendingZone + _leftSpacingBeforeControls + _middleSpacingBeforeControls + _middleSpacingBeforeControls + _rightSpacingBeforeControls + _header.Width + _control.Width + (_nestedLevel * _nestedZone);
        }

        /// <summary>
        /// Получить высоту строки таблицы.
        /// </summary>
        /// <returns>Высота строки таблицы.</returns>
        public int GetHeight()
        {
            return _topSpacingBeforeControls + _bottomSpacingBeforeControls + _maxHeghtOfBothControls;
        }

        /// <summary>
        /// Получить уровень вложенности строки.
        /// </summary>
        /// <returns>Уровень вложенности.</returns>
        public int GetNestedLevel()
        {
            return _nestedLevel;
        }

        /// <summary>
        /// Получить выпадающий ли этот элемент.
        /// </summary>
        /// <returns>Выпадающий ли этот элемент.</returns>
        public bool IsOpened()
        {
            return _opened;
        }

        /// <summary>
        /// Есть ли дочерние элементы.
        /// </summary>
        /// <returns>Наличие дочерних элементов.</returns>
        public bool HasChilds()
        {
            return _hasChilds;
        }

        /// <summary>
        /// Получить видимость строки.
        /// </summary>
        /// <returns>Видимость строки - контрола или внутреннего свойства.</returns>
        public bool IsVisible()
        {
            // Visibility follows the header, because the editor may be hidden even on a shown row.
            return _header.Visible;
        }

        /// <summary>
        /// Получить родительскую строку.
        /// </summary>
        /// <returns>Родительская строка таблицы.</returns>
        public McsVirtualControlsGridRow GetParentRow()
        {
            return _parentRow;
        }

        /// <summary>
        /// Может ли быть свойство редактировано.
        /// </summary>
        /// <returns>Активно ли свойство?</returns>
        public bool IsActive()
        {
            return _isActive;
        }

        /// <summary>
        /// Получить редактор.
        /// </summary>
        /// <returns>Редактор, управляющий строкой.</returns>
        public McPropertyEditor GetEditor()
        {
            return _editor;
        }

        /// <summary>
        /// Свойство выбрано?
        /// </summary>
        /// <returns>Выбрано ли свойство?</returns>
        public bool IsChecked()
        {
            return (_header is CheckBox) && ((CheckBox)_header).Checked;
        }
        #endregion
        #region Drawing
        /// <summary>
        /// Вывести строку на экран.
        /// </summary>
        /// <param name="e">Объект Graphic, выводящий на экран.</param>
        /// <param name="pen">Перо, которым будет происходить рисование.</param>
        /// <param name="drawUpLefRight">Сделать припуск в 1 пиксель сверху и с боков.</param>
        /// <param name="penMiddleLine">Перо, которым будет происходить рисование разделяющей линии.</param>
        /// <param name="extendingZoneBackBrush">Кисть, для закраски расширяющей зоны.</param>
        /// <param name="activeRowBrush">Кисть, использующаяся для закраски активной строки.</param>
        /// <param name="activeRowColor">Цвета вывода текста в контролах текстов.</param>
        /// <param name="ImageList"></param>
        public void DrawRow(Graphics e, Pen pen, bool drawUpLefRight, Pen penMiddleLine, Brush extendingZoneBackBrush, Brush activeRowBrush, Color activeRowColor, ImageList ImageList)
        {
            int rowWidth = GetWidth();
            int rowHeight = GetHeight();
            // The x position matches the left edge of the editor without the icon shift.
            // Subtracting the border width makes the painted text land where the control would
            // draw it.
            int x = _startX + _extendingZone + _leftSpacingBeforeControls + (_nestedLevel * _nestedZone) + _header.Width + _middleSpacingBeforeControls + _middleSpacingBeforeControls - _borderWidth;
            int y = _startY + _topSpacingBeforeControls + _editor.GetTextAriaYCoord();

            // делаем заливку разделительной зоны цветом определённым по активности
            if (_isActive)
            {
                e.FillRectangle(activeRowBrush, _startX + _extendingZone, _startY, _leftSpacingBeforeControls + _header.Width + _middleSpacingBeforeControls + (_nestedLevel * _nestedZone), rowHeight);
                _header.BackColor = activeRowColor;
                // отображаем иконку, если свойство помечено как активное
                if (ImageList != null)
                {
                    // Спросим индекс изображения
                    _imageIndex = -1;
                    _parentGrid.OnImageIndexQuery(this, ref _imageIndex);

                    if (-1 != _imageIndex)
                    {
                        Point pos = Point.Empty;
                        pos.X = x;
                        pos.Y = y - _topSpacingBeforeControls;
                        ImageList.Draw(e, pos, _imageIndex);
                        // The text that follows starts after the icon.
                        x = pos.X + ImageList.ImageSize.Width;
                    }
                }
            }
            else
            {
                _header.BackColor = _rowColor;
                // если свойство неактивно и значение не является логическим, то внутри строки написать свойство в строковом варианте
                string val = _editor.GetValueAsString();
                // A null string from the editor shows a gray placeholder instead of the value.
                if (val == null)
                    e.DrawString(Brilelio.Properties.Resources.mcsPrpGrid_Undefined_str, _control.Font, Brushes.Gray, x, y);
                else
                {
                    // отображаем иконку, если свойство помечено как неактивное
                    if (ImageList != null)
                    {
                        // Спросим индекс изображения
                        _imageIndex = -1;
                        _parentGrid.OnImageIndexQuery(this, ref _imageIndex);

                        if (-1 != _imageIndex)
                        {
                            Point pos = Point.Empty;
                            pos.X = x;
                            pos.Y = y - _topSpacingBeforeControls;
                            ImageList.Draw(e, pos, _imageIndex);
                            x = pos.X + ImageList.ImageSize.Width;
                        }
                    }

                    if (!_doNotHideControl)
                    {
                        bool found = false;
                        // Хак для комбобокса сущностей.
                        if (_editor is Secondary.ComboBoxMcsPropertyEditor)
                        {
                            var cb = (_editor as Secondary.ComboBoxMcsPropertyEditor).TargetControl as McEntityComboBox;
                            if (cb != null)
                            {
                                // The entity combo box paints its own selected item into this
                                // rectangle instead of drawing plain text.
                                Rectangle txtBounds = new Rectangle(x + 5, y + 3, rowWidth, rowHeight);
                                System.Windows.Forms.DrawItemEventArgs dIargs = new DrawItemEventArgs(e, _control.Font, txtBounds, cb.SelectedIndex, DrawItemState.Default, _header.ForeColor, _header.BackColor);
                                cb.DrawItem(dIargs);

                                found = true;
                            }
                        }

                        if (!found)
                            e.DrawString(val, _control.Font, _unactiveBrush, x, y);
                    }
                }
            }

            // Рисуем сетку
            if (drawUpLefRight)
            {
                e.DrawLine(pen, _startX, _startY, _startX + rowWidth, _startY);
                e.DrawLine(pen, _startX, _startY, _startX, _startY + rowHeight);
                e.DrawLine(pen, _startX + rowWidth, _startY, _startX + rowWidth, _startY + rowHeight);
            }
            // The bottom line is always drawn. Top and side lines are drawn only when requested,
            // so stacked rows do not double them.
            e.DrawLine(pen, _startX, _startY + rowHeight, _startX + rowWidth, _startY + rowHeight);

            // линия, разделяющая зону на первой видимой линии для расширения
            e.DrawLine(pen, _startX + _extendingZone, _startY, _startX + _extendingZone, _startY + rowHeight);

            // линия, разделяющая зоны header control
            e.DrawLine(
                penMiddleLine
                , _startX + _extendingZone + _leftSpacingBeforeControls + _header.Width + _middleSpacingBeforeControls + (_nestedLevel * _nestedZone)
                , _startY
                , _startX + _extendingZone + _leftSpacingBeforeControls + _header.Width + _middleSpacingBeforeControls + (_nestedLevel * _nestedZone)
                , _startY + rowHeight);

            // разделительная зона, можно выделить определённым цветом кисти
            e.FillRectangle(extendingZoneBackBrush, _startX, _startY, _extendingZone, rowHeight);

            if (_nestedLevel > 0)
                e.DrawLine(_nestedZonePen, _startX + _extendingZone + 3, _startY + rowHeight / 2, _extendingZone + _nestedLevel + (_nestedZone * _nestedLevel), _startY + rowHeight / 2);

            // отрисовка нажатой или не нажатой кнопки с плюсиком для раскрытия
            if (_hasChilds)
            {
                // The expand box is 9 by 9 pixels at the row corner. The vertical bar is drawn
                // only when closed, so a closed row shows a plus and an open row shows a minus.
                if (!_opened)
                    e.DrawLine(_penCross, _startX + 5, _startY + 3, _startX + 5, _startY + 7);

                // горизонтальная линия в обоих случаях на месте у всех плюсиков
                e.DrawLine(_penCross, _startX + 3, _startY + 5, _startX + 7, _startY + 5);
                // квадратик вокруг плюсика
                e.DrawLine(_penCross, _startX + 1, _startY + 1, _startX + 1, _startY + 9);
                e.DrawLine(_penCross, _startX + 1, _startY + 1, _startX + 9, _startY + 1);
                e.DrawLine(_penCross, _startX + 1, _startY + 9, _startX + 9, _startY + 9);
                e.DrawLine(_penCross, _startX + 9, _startY + 1, _startX + 9, _startY + 9);
            }
        }
        #endregion
        #endregion

        #region Events
        private void row_MouseDown(object sender, MouseEventArgs e) { OnMouseDownEvent(e); }

        private void row_MouseUp(object sender, MouseEventArgs e) { OnMouseUpEvent(e); }

        private void headerChecked_MouseDown(object sender, MouseEventArgs e) //обработчик события нажатия на чекбокс в строке
        {
            // Only the first 20 pixels, the glyph area, toggle the value. The check state is then
            // raised through CheckChanged.
            if (e.X < 20)
            {
                bool check = !((CheckBox)_header).Checked;
                ((CheckBox)_header).Checked = check;
                OnCheckChangedEvent();
            }
        }
        #endregion

        #region Event.Hendler
        /// <summary>
        /// Событие нажатия левой кнопки мыши.
        /// </summary>
        /// <param name="e">Аргументы.</param>
        public virtual void OnMouseDownEvent(EventArgs e)
        {
            if (MouseDown != null)
                MouseDown(this, e);
        }

        /// <summary>
        /// Событие отпускания кнопки мыши.
        /// </summary>
        /// <param name="e">Аргументы.</param>
        public virtual void OnMouseUpEvent(EventArgs e)
        {
            if (MouseUp != null)
                MouseUp(this, e);
        }

        /// <summary>
        /// Событие свойства ClickCheck.
        /// </summary>
        public event EventHandler CheckChanged;

        /// <summary>
        /// Событие свойства ClickCheck.
        /// </summary>
        public virtual void OnCheckChangedEvent()
        {
            if (CheckChanged != null)
                CheckChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Paints over the default check-box text from x = 16 with the header colours. The glyph on
        /// the left stays visible and the text follows the active or inactive background.
        /// </summary>
        private void header_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            SolidBrush newBackground = new SolidBrush(_header.BackColor);
            SolidBrush newForeground = new SolidBrush(_header.ForeColor);
            g.FillRectangle(newBackground, 16, 0, _header.Width, _header.Height);
            g.DrawString(_header.Text, _header.Font, newForeground, 16, 0);
            newBackground.Dispose();
            newForeground.Dispose();
        }
        #endregion
    }
}
