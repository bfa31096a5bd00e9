    /*
     * Supplies the property-grid plumbing for dynamic object properties. Type converters turn
     * points, vectors, line types, text alignments and trace-attachment modes into display strings
     * and back. Three button editors open their own UI. The link editor gathers connectors and
     * childless equipment from the selection and merges their entries in the scheme manager's link
     * table into a checked popup menu. Its click handlers apply toggles to both sides of each
     * link, and if anything changed it writes the table and refreshes drawing connections. The
     * list and table editors run dialogs, copy the results into each object's sub-value lists,
     * then alter the property value so the change is kept.
     */
    using Pelvira;
    using Pelvira.AplicationServices;
    using Pelvira.DatabaseServices;
    using Pelvira.Geometry;
    using Pelvira.Runtime;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using Point = System.Drawing.Point;

    namespace McConnection
    {
        #region Множество полезных классов для динамических свойств

        // Конвертер для поля типа Point3d
        public class McDynPoint3dTypeConverter : TypeConverter
        {
            // Переопределим функции конвертирования для конвертера Point3d, это необходимо, т.к.
            // конвертер поля Point3d в строку имеет странный формат - (x, y, z).
            // Нам необходимо отфильтровать ненужные символы

            // Функции для явного сравнения, можно ли конвертировать типы
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                // Only string is reported as a target type, and CanConvertFrom below accepts only
                // string as a source, so the grid edits the point as text.
                return destinationType == typeof(string);
            }
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string);
            }

            // Конвертирование в строку (когда любое присвоение меняется, вызывается эта функция).
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                // конвертируем в строку
                if (destinationType == typeof(string))
                {
                    // Each coordinate is formatted with four decimals in the application culture,
                    // then trailing zeros are cut, then a trailing dot or comma. For example 12.5
                    // gives "12.5000", then "12.5", and 3 gives "3.0000", then "3.", then "3".
                    char[] chTrim = { '.', ',' };
                    if (value is Point3d)
                    {
                        Point3d pnt3d = (Point3d)value;
                        string sPntX = string.Format(McContext.GetCulture(), "{0:N4}", pnt3d.X).TrimEnd('0').TrimEnd(chTrim);
                        string sPntY = string.Format(McContext.GetCulture(), "{0:N4}", pnt3d.Y).TrimEnd('0').TrimEnd(chTrim);
                        string sPntZ = string.Format(McContext.GetCulture(), "{0:N4}", pnt3d.Z).TrimEnd('0').TrimEnd(chTrim);
                        // Parts are joined with semicolons, which is the separator ConvertFrom
                        // splits on, so a point (1.5, 0, 2) shows as "1.5;0;2" in a culture with a
                        // dot decimal.
                        return string.Format(McContext.GetCulture(), "{0};{1};{2}", sPntX, sPntY, sPntZ);
                    }
                    // A value that is not a Point3d falls back to the library's generic string
                    // form.
                    return Pelvira.Util.ObjectToString(value);
                }
                // Destinations other than string get the value back unchanged.
                return value;
            }

            // Конвертирование из строки (вызывается при окончательной записи значения)
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                // конвертируем из строки
                if (value is string)
                {
                    // Any parse failure, such as a missing semicolon making IndexOf return -1 and
                    // Substring throw, is logged and passed on so the grid rejects the input.
                    try
                    {
                        Point3d pnt = new Point3d();
                        string sValue = (string)value;
                        if (sValue.StartsWith("("))
                        {
                            sValue = sValue.Remove(0, 1);
                        }
                        if (sValue.EndsWith(")"))
                        {
                            sValue = sValue.Remove(sValue.Length - 1, 1);
                        }
                        int index = sValue.IndexOf(';');
                        string sPntX = sValue.Substring(0, index);
                        pnt.X = Pelvira.Util.ToDoubleEx(sPntX);
                        // Removing through index + 1 drops the semicolon too, so the next IndexOf
                        // finds the separator after Y.
                        sValue = sValue.Remove(0, index + 1);
                        index = sValue.IndexOf(';');
                        string sPntY = sValue.Substring(0, index);
                        pnt.Y = Pelvira.Util.ToDoubleEx(sPntY);
                        sValue = sValue.Remove(0, index + 1);
                        // Whatever remains after the second semicolon is read as Z.
                        pnt.Z = Pelvira.Util.ToDoubleEx(sValue);
                        return pnt;
                    }
                    catch (Exception ex)
                    {
                        McContext.DebugOutputMessage(ex);
                        // Bad input is rejected so the previous value is kept.
                        throw;
                    }
                }
                // A non-string value passes through unchanged.
                return value;
            }
        }

        // Вектор
        public class McDynVector3dTypeConverter : TypeConverter
        {
            // Функции для явного сравнения, можно ли конвертировать типы
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                // Only string is accepted in either direction, the same as in the point converter.
                return destinationType == typeof(string);
            }
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string);
            }

            // Конвертирование в строку (когда любое присвоение меняется, вызывается эта функция).
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                // конвертируем в строку
                if (destinationType == typeof(string))
                {
                    // Formatting matches the point converter: four decimals in the application
                    // culture, trailing zeros and then a trailing dot or comma removed, parts
                    // joined by semicolons. For example (0, 0, 1) shows as "0;0;1".
                    char[] chTrim = { '.', ',' };
                    if (value is Vector3d)
                    {
                        Vector3d vec3d = (Vector3d)value;
                        string sVecX = string.Format(McContext.GetCulture(), "{0:N4}", vec3d.X).TrimEnd('0').TrimEnd(chTrim);
                        string sVecY = string.Format(McContext.GetCulture(), "{0:N4}", vec3d.Y).TrimEnd('0').TrimEnd(chTrim);
                        string sVecZ = string.Format(McContext.GetCulture(), "{0:N4}", vec3d.Z).TrimEnd('0').TrimEnd(chTrim);
                        return string.Format(McContext.GetCulture(), "{0};{1};{2}", sVecX, sVecY, sVecZ);
                    }
                    // A value that is not a Vector3d uses the generic string form.
                    return Pelvira.Util.ObjectToString(value);
                }
                return value;
            }

            // Конвертирование из строки (вызывается при окончательной записи значения)
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                // конвертируем из строки
                if (value is string)
                {
                    // Parsing mirrors the point converter; a malformed string is logged and
                    // passed on.
                    try
                    {
                        // Parsing follows the same steps as for points: optional parentheses
                        // stripped, X and Y cut at successive semicolons, and the remainder read
                        // as Z.
                        var vect = new Vector3d();
                        string sValue = (string)value;
                        if (sValue.StartsWith("("))
                        {
                            sValue = sValue.Remove(0, 1);
                        }
                        if (sValue.EndsWith(")"))
                        {
                            sValue = sValue.Remove(sValue.Length - 1, 1);
                        }
                        int index = sValue.IndexOf(';');
                        string sPntX = sValue.Substring(0, index);
                        vect.X = Pelvira.Util.ToDoubleEx(sPntX);
                        sValue = sValue.Remove(0, index + 1);
                        index = sValue.IndexOf(';');
                        string sPntY = sValue.Substring(0, index);
                        vect.Y = Pelvira.Util.ToDoubleEx(sPntY);
                        sValue = sValue.Remove(0, index + 1);
                        vect.Z = Pelvira.Util.ToDoubleEx(sValue);
                        return vect;
                    }
                    catch (Exception ex)
                    {
                        McContext.DebugOutputMessage(ex);
                        // Failure is passed on so the previous value is kept.
                        throw;
                    }
                }
                // A non-string value is returned as it came.
                return value;
            }
        }

        // Преобразователь типов для свойств линий - Тип линии
        // Они имеют свои собственные типы LineTypes, каждый тип линии обозначается своим числом, 
        // но в пользовательском интерфейсе они отображаются в виде строки.
        internal class McDynLinetypeListTypeConverter : TypeConverter
        {
            // Можно ли конвертировать.
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                // Line types are shown as names, so string is the only conversion offered.
                return destinationType == typeof(string);
            }
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string);
            }

            // Преобразовать объект в строку (используется компонентом отображения свойств)
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    if (value is int || value is Pelvira.NativeLineTypes.LineTypes)
                    {
                        // The value is unboxed as an int and cast to LineTypes. The name from
                        // McTraceObj2 is shown only when it is not empty; otherwise the generic
                        // string form is used.
                        string lineLtype = McTraceObj2.GetLinetypeName((Pelvira.NativeLineTypes.LineTypes)(int)value);
                        if (string.Empty != lineLtype)
                        {
                            return lineLtype;
                        }
                    }
                    // This path also covers values that are neither int nor LineTypes.
                    return Pelvira.Util.ObjectToString(value);
                }
                return value;
            }

            // Преобразовать строку в объект (используется компонентом отображения свойств)
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // The typed name is looked up. A result of Undefined is not accepted, and the
                    // original string is returned unchanged.
                    Pelvira.NativeLineTypes.LineTypes type = McTraceObj2.GetLinetypeByName(value.ToString());
                    if (Pelvira.NativeLineTypes.LineTypes.Undefined != type)
                    {
                        return type;
                    }
                }
                return value;
            }
        }

        // Преобразователь типов для свойств текста - тип вертикального совмещения
        // Варианты совмещения задаются перечислением, 
        // но в пользовательском интерфейсе они отображаются в виде строки.
        internal class McVertTextAlignTypeConverter : TypeConverter
        {
            // Можно ли конвертировать.
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string);
            }
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string);
            }

            // Преобразовать объект в строку (используется компонентом отображения свойств)
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    // Boxed ints and enum values are both compared through their integer value.
                    // Anything other than Top, Center or Bottom falls to the generic string form.
                    if (value is int || value is VertTextAlign)
                    {
                        if ((int)value == (int)(VertTextAlign.Top))
                        {
                            return McConnection.Properties.Resources.IDS_TOP;
                        }
                        else if ((int)value == (int)(VertTextAlign.Center))
                        {
                            return McConnection.Properties.Resources.IDS_CENTER;
                        }
                        else if ((int)value == (int)(VertTextAlign.Bottom))
                        {
                            return McConnection.Properties.Resources.IDS_BOTTOM;
                        }
                    }
                    return Pelvira.Util.ObjectToString(value);
                }
                return value;
            }

            // Преобразовать строку в объект (используется компонентом отображения свойств)
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // Matching is exact equality with the localized resource texts, so only the
                    // strings ConvertTo produces come back as enum values. Any other text is
                    // returned as it is.
                    if (McConnection.Properties.Resources.IDS_TOP == value.ToString()) { return VertTextAlign.Top; }
                    else if (McConnection.Properties.Resources.IDS_CENTER == value.ToString()) { return VertTextAlign.Center; }
                    else if (McConnection.Properties.Resources.IDS_BOTTOM == value.ToString()) { return VertTextAlign.Bottom; }
                }
                return value;
            }
        }

        // Преобразователь типов для свойств текста - тип горизонтального совмещения
        // Варианты совмещения задаются перечислением, 
        // но в пользовательском интерфейсе они отображаются в виде строки.
        internal class McHorzTextAlignTypeConverter : TypeConverter
        {
            // Можно ли конвертировать.
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string);
            }
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string);
            }

            // Преобразовать объект в строку (используется компонентом отображения свойств)
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    // Same scheme as the vertical converter, for Left, Center and Right. The
                    // Center text is the same resource string the vertical converter uses.
                    if (value is int || value is HorizTextAlign)
                    {
                        if ((int)value == (int)(HorizTextAlign.Left))
                        {
                            return McConnection.Properties.Resources.IDS_LEFT;
                        }
                        else if ((int)value == (int)(HorizTextAlign.Center))
                        {
                            return McConnection.Properties.Resources.IDS_CENTER;
                        }
                        else if ((int)value == (int)(HorizTextAlign.Right))
                        {
                            return McConnection.Properties.Resources.IDS_RIGHT;
                        }
                    }
                    return Pelvira.Util.ObjectToString(value);
                }
                return value;
            }

            // Преобразовать строку в объект (используется компонентом отображения свойств)
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // Only exact matches of the three resource strings map back to HorizTextAlign;
                    // other text passes through unchanged.
                    if (McConnection.Properties.Resources.IDS_LEFT == value.ToString()) { return HorizTextAlign.Left; }
                    else if (McConnection.Properties.Resources.IDS_CENTER == value.ToString()) { return HorizTextAlign.Center; }
                    else if (McConnection.Properties.Resources.IDS_RIGHT == value.ToString()) { return HorizTextAlign.Right; }
                }
                return value;
            }
        }


        // Преобразователь типов для способа привязки к линиям трассы при размещении оборудования
        // Способы привязки задаются перечислением, 
        // но в пользовательском интерфейсе они отображаются в виде строки.
        internal class McAttachToTraceTypeConverter : TypeConverter
        {
            // Можно ли конвертировать.
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                return destinationType == typeof(string);
            }
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string);
            }

            // Преобразовать объект в строку (используется компонентом отображения свойств)
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == typeof(string))
                {
                    // None, Axis and Edge are compared by integer value and shown with their
                    // resource texts. Any other value gets the generic string form.
                    if (value is int || value is AttachToTraceTypes)
                    {
                        if ((int)value == (int)(AttachToTraceTypes.None))
                        {
                            return McConnection.Properties.Resources.IDS_NO;
                        }
                        else if ((int)value == (int)(AttachToTraceTypes.Axis))
                        {
                            return McConnection.Properties.Resources.IDS_AXIS;
                        }
                        else if ((int)value == (int)(AttachToTraceTypes.Edge))
                        {
                            return McConnection.Properties.Resources.IDS_EDGE;
                        }
                    }
                    return Pelvira.Util.ObjectToString(value);
                }
                return value;
            }

            // Преобразовать строку в объект (используется компонентом отображения свойств)
            public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
            {
                if (value is string)
                {
                    // Exact resource-string matches give back the enum; unknown text is returned
                    // unchanged.
                    if (McConnection.Properties.Resources.IDS_NO == value.ToString()) { return AttachToTraceTypes.None; }
                    else if (McConnection.Properties.Resources.IDS_AXIS == value.ToString()) { return AttachToTraceTypes.Axis; }
                    else if (McConnection.Properties.Resources.IDS_EDGE == value.ToString()) { return AttachToTraceTypes.Edge; }
                }
                return value;
            }
        }

        #endregion

        #region Настраиваемые диалоговые окна и панели
        /// <summary>
        /// Editor for the ExistedLinks property. The fields below carry the selected objects, the
        /// edit form and the change flag from EditValue into the menu click handlers and back, so
        /// the handlers act on the objects gathered in the current EditValue call.
        /// </summary>
        public class McDynButtonEditor : IMcDynamicPropertyEditor
        {
            /// <summary>
            /// Found from the window handle of the first qualifying selected object. The on-drawing
            /// handler hides it and restores it around the interactive pick.
            /// </summary>
            UniversalObjectTemplateForm m_formEdit = null;
            /// <summary>
            /// Connectors and childless equipment whose links are edited. It is cleared and
            /// refilled on each ExistedLinks call, and both click handlers read it.
            /// </summary>
            List<McDynPropObject2> m_objects4Links = new List<McDynPropObject2>();
            /// <summary>
            /// Set by the click handlers when the link data changed. Each handler clears it when it
            /// starts. EditValue reads it after the menu closes to decide whether to save, and
            /// returns it.
            /// </summary>
            bool m_bLinksCollectionChanged = false;

            public bool EditValue(Pelvira.McDynamicProperty prop, System.Collections.Generic.List<Pelvira.McObjectId> selection, IWin32Window parent)
            {
                // A null property or selection, or a property that is not a McDynPropertyImpl2,
                // ends the edit with false, meaning nothing changed.
                if (prop == null || selection == null)
                {
                    return false;
                }
                McDynPropertyImpl2 pro = prop as McDynPropertyImpl2;
                if (pro == null)
                {
                    return false;
                }

                // Both managers of the active network are needed. The scheme manager holds the
                // link table and connector data, and the physical manager receives the drawing
                // update after a change.
                McPhysLevelManager mgrPhys = Main.NetSwitcher.ActiveManager.MgrPhys;
                McSchemeLevelManager mgrScheme = Main.NetSwitcher.ActiveManager.MgrScheme;
                if (mgrPhys == null || mgrScheme == null)
                {
                    return false;
                }

                // Only ExistedLinks is handled; any other property name falls through to return
                // false.
                if (prop.Name == "ExistedLinks")
                {
                    // Editing also needs a ready physical manager and valid link data in the
                    // scheme manager.
                    if (!mgrPhys.IsReady()) { return false; }

                    if (!mgrScheme.adIsValidLinksData) { return false; }

                    // Form and object list are reset so nothing from an earlier call carries over.
                    m_formEdit = null;
                    m_objects4Links.Clear();
                    foreach (var It in selection)
                    {
                        McDynPropObject2 it = It.GetObject() as McDynPropObject2;
                        // Only objects with a window handle take part. Until a
                        // UniversalObjectTemplateForm is found from a handle, objects whose handle
                        // gives none are skipped. After the form is known, later objects are not
                        // checked against it.
                        if (it != null && IntPtr.Zero != it.Handle)
                        {
                            // если форма еще не известна, найти форму редактирования объектов (модальная)
                            if (m_formEdit == null)
                            {
                                m_formEdit = Control.FromHandle(it.Handle) as UniversalObjectTemplateForm;
                                if (m_formEdit == null)
                                {
                                    continue;
                                }
                            }
                            // Connectors always qualify. Equipment qualifies only when its
                            // database entity has no child ids, so equipment containing other
                            // parts is left out.
                            if ((it is McConnectorObj2) || ((it is McEquipmentObj2) && (0 == ((McEntity)it).DbEntity.ChildrenIds.Count)))
                            {
                                m_objects4Links.Add(it);
                            }
                        }
                    }

                    // With no linkable object or no edit form there is nothing to edit.
                    if (m_objects4Links.Count == 0 || m_formEdit == null)
                    {
                        return false;
                    }

                    // Сформировать списки существующих связей по типам объектов

                    // Список связей объектов, которые редактируются узнать из таблицы связей
                    // запишем в словарь со значением выделения (выделен для всех, выделен для части)
                    Dictionary<uint, CheckState> dictExistedLinks = new Dictionary<uint, CheckState>();
                    // Worked example: object A links to {5, 7} and object B to {5}. After A, links
                    // 5 and 7 are Checked. For B, 7 is missing from its list and becomes
                    // Indeterminate, while 5 stays Checked. A third object linked only to {9}
                    // would add 9 as Indeterminate.
                    foreach (var obj in m_objects4Links)
                    {
                        uint objId = obj.ObjNetId;
                        List<uint> listIdlinked = null;
                        // Objects with no entry in the link table add nothing and mark existing
                        // entries Indeterminate.
                        if (mgrScheme.adIdLinks.TryGetValue(objId, out listIdlinked))
                        {
                            foreach (uint id in listIdlinked)
                            {
                                // Newly met links start as Checked only for the first object,
                                // otherwise Indeterminate; one already marked Indeterminate stays so.
                                if (!dictExistedLinks.ContainsKey(id))
                                {
                                    dictExistedLinks.Add(id, obj == m_objects4Links[0] ? CheckState.Checked : CheckState.Indeterminate);
                                }
                            }
                            // Keys are copied with ToList first, so entries can be reassigned
                            // inside the loop without modifying the dictionary under a live
                            // enumeration.
                            foreach (uint id in dictExistedLinks.Keys.ToList())
                            {
                                if (!listIdlinked.Contains(id))
                                {
                                    dictExistedLinks[id] = CheckState.Indeterminate;
                                }
                            }
                        }
                        else
                        {
                            foreach (uint id in dictExistedLinks.Keys.ToList())
                            {
                                dictExistedLinks[id] = CheckState.Indeterminate;
                            }
                        }
                    }

                    // With no existing links the on-drawing selection starts at once. A temporary
                    // item carrying the objects in its Tag is passed straight to the handler, with
                    // no menu shown.
                    if (dictExistedLinks.Count == 0)
                    {
                        // нет доступных связей, поможем её выбрать на чертеже
                        ToolStripMenuItem item = new ToolStripMenuItem(McConnection.Properties.Resources.IDS_SELECT_CONNECTORS_ON_DRAWING);
                        item.Tag = m_objects4Links;
                        itemSelectAtDrawing_Click(item, null);
                    }
                    else
                    {
                        // создадим контекстное меню

                        // "отобрать из чертежа"
                        ToolStripMenuItem itemSelectAtDrawing = new ToolStripMenuItem(McConnection.Properties.Resources.IDS_SELECT_CONNECTORS_ON_DRAWING);
                        // The item's Tag holds the object list. The menu's Tag holds the check
                        // dictionary, which itemConnector_Click reaches through the clicked item's
                        // parent menu.
                        itemSelectAtDrawing.Tag = m_objects4Links;
                        itemSelectAtDrawing.Click += itemSelectAtDrawing_Click;

                        ToolStripDropDownMenu cntxtMenu = new ToolStripDropDownMenu();
                        cntxtMenu.Tag = dictExistedLinks;

                        // "отобрать из чертежа"
                        cntxtMenu.Items.Add(itemSelectAtDrawing);
                        cntxtMenu.Items.Add(new ToolStripSeparator());

                        // ("все")
                        if (dictExistedLinks.Count > 1)
                        {
                            // An All item is added only when there are two or more links. Its Tag
                            // of 0 tells itemConnector_Click to apply the toggle to every link in
                            // the dictionary.
                            ToolStripMenuItem itemAggregateCounnector = new ToolStripMenuItem(McConnection.Properties.Resources.IDS_ALL);
                            itemAggregateCounnector.Tag = (uint)0;
                            itemAggregateCounnector.CheckOnClick = true;

                            // All shows Checked only when every link is Checked, Unchecked only
                            // when every link is Unchecked, and Indeterminate otherwise. For
                            // example {Checked, Indeterminate} gives Indeterminate.
                            bool bAnyChecked = dictExistedLinks.ContainsValue(CheckState.Checked);
                            bool bAnyUncheck = dictExistedLinks.ContainsValue(CheckState.Unchecked);
                            bool bAnyIndeterminate = dictExistedLinks.ContainsValue(CheckState.Indeterminate);
                            if (bAnyChecked && !bAnyUncheck && !bAnyIndeterminate)
                            {
                                itemAggregateCounnector.CheckState = CheckState.Checked;
                            }
                            else if (!bAnyChecked && bAnyUncheck && !bAnyIndeterminate)
                            {
                                itemAggregateCounnector.CheckState = CheckState.Unchecked;
                            }
                            else
                            {
                                itemAggregateCounnector.CheckState = CheckState.Indeterminate;
                            }

                            itemAggregateCounnector.Click += itemConnector_Click;
                            cntxtMenu.Items.Add(itemAggregateCounnector);
                            cntxtMenu.Items.Add(new ToolStripSeparator());
                        }
                        // Сформировать контекстное меню в зависимости от выделенных объектов
                        foreach (var it in dictExistedLinks)
                        {
                            uint id = it.Key;
                            CheckState cs = it.Value;
                            McNetCustomInfo cntInfo = null;
                            // A link id with no entry in the scheme's connector table gets no menu
                            // item. The label is the connector's CustomId formatted in the
                            // application culture, and the Tag keeps the id for the click handler.
                            if (mgrScheme.adConnectors.TryGetValue(id, out cntInfo))
                            {
                                ToolStripMenuItem item = new ToolStripMenuItem(cntInfo.CustomId.ToString(McContext.GetCulture()));
                                item.Tag = id;
                                // CheckOnClick lets a click change the item's check. The handler
                                // treats Checked as add and any other state as remove.
                                item.CheckOnClick = true;
                                item.CheckState = cs;
                                item.Click += itemConnector_Click;
                                cntxtMenu.Items.Add(item);
                            }
                        }
                        // The menu opens at the mouse cursor, dropping below and to the left, and
                        // takes mouse capture.
                        Point cntxtMenuPnt = Cursor.Position;
                        cntxtMenu.Show(cntxtMenuPnt, ToolStripDropDownDirection.BelowLeft);
                        cntxtMenu.Capture = true;

                        // дополнительный цикл сообщений удерживает управление,
                        // пока контекстное меню отображается
                        while (cntxtMenu.Visible)
                        {
                            // DoEvents keeps menu clicks and their handlers running while
                            // EditValue waits here, and the short sleep keeps the wait from
                            // spinning at full speed. EditValue continues only after the menu is
                            // hidden, so the change flag read below reflects the handlers' work.
                            System.Windows.Forms.Application.DoEvents();
                            System.Threading.Thread.Sleep(10);
                        }
                        cntxtMenu = null;
                    }

                    if (m_bLinksCollectionChanged)
                    {
                        // сохраним таблицу уже в том формате, как это устроено в реальном проекте
                        mgrScheme.LinkTableWrite(mgrScheme.adIdLinks, mgrScheme.adLinksData);

                        // оповестим остальные элементы об изменении линков
                        mgrPhys.UpdateDrawingConnections(mgrScheme.adConnectors, mgrScheme.adIdLinks);

                        // Перестроим значение свойства существующих связей у всех редактируемых объектов
                        foreach (var mcDynPropObject2 in m_objects4Links)
                        {
                            // The property is fetched by name from each edited object and rebuilt.
                            // Every object in the edit, not only the one whose button was pressed,
                            // shows the new link set.
                            var pp = mcDynPropObject2.GetProperty("ExistedLinks") as McDynPropertyImpl2;
                            mcDynPropObject2.RebuildLiveLinksValue(pp);
                        }
                    }

                    // Returns the change flag, so the caller learns whether the links were
                    // altered.
                    return m_bLinksCollectionChanged;
                }
                return false;
            }

            // выделение коннектора
            void itemConnector_Click(object sender, EventArgs e)
            {
                // Cleared for each click and set again only if this click changes the length of
                // some edited object's link list.
                m_bLinksCollectionChanged = false;
                McSchemeLevelManager mgrScheme = Main.NetSwitcher.ActiveManager.MgrScheme;
                if (mgrScheme == null) { return; }

                if (!mgrScheme.adIsValidLinksData) { return; }

                ToolStripMenuItem item = sender as ToolStripMenuItem;
                if (item == null) { return; }

                // The Tag holds a boxed uint connector id, or 0 for the All item.
                uint id = (uint)item.Tag;
                ToolStripDropDownMenu cntxtMenu = item.GetCurrentParent() as ToolStripDropDownMenu;
                if (cntxtMenu == null) { return; }

                // Without the dictionary from the parent menu's Tag the click does nothing.
                Dictionary<uint, CheckState> dictObjSelection = cntxtMenu.Tag as Dictionary<uint, CheckState>;
                if (dictObjSelection == null) { return; }

                bool bAdd = false;
                // A Checked state after the click means add; Unchecked or Indeterminate means
                // remove.
                if (CheckState.Checked == item.CheckState)
                {
                    bAdd = true;
                }

                // Соберем связи для внутренней коллекции, для проектной коллекции
                List<ulong> listConnRemoved = new List<ulong>();
                // Objects with no list of their own in adIdLinks are skipped entirely, for adding
                // and for removing.
                foreach (var obj in m_objects4Links)
                {
                    uint objToId = obj.ObjNetId;

                    List<uint> listIdlinks = null;
                    if (mgrScheme.adIdLinks.TryGetValue(objToId, out listIdlinks))
                    {
                        int countLinks = listIdlinks.Count;

                        // For All, every link id in the menu dictionary is added to or removed
                        // from each object. Links that only some objects had become shared by all
                        // of them when adding.
                        if (0 == id)
                        {
                            foreach (var pair in dictObjSelection)
                            {
                                uint objFromId = pair.Key;
                                // Removal drops the id from the object's list and the object from
                                // the connector's list. Both orderings of the pair, packed by
                                // MakeUInt64, are queued for removal from the project links
                                // object.
                                if (listIdlinks.Contains(objFromId) && !bAdd)
                                {
                                    listIdlinks.Remove(objFromId);

                                    List<uint> toObjLink = null;
                                    if (mgrScheme.adIdLinks.TryGetValue(objFromId, out toObjLink))
                                    {
                                        toObjLink.Remove(objToId);
                                    }

                                    // к точкам, которые нужно удалить из проектной коллекции
                                    ulong firstLink = Main.MakeUInt64(objToId, objFromId);
                                    listConnRemoved.Add(firstLink);

                                    ulong secondLink = Main.MakeUInt64(objFromId, objToId);
                                    listConnRemoved.Add(secondLink);
                                }
                                else if (!listIdlinks.Contains(objFromId) && bAdd)
                                {
                                    // Adding writes this object's side and the connector's own
                                    // list when it has one.
                                    listIdlinks.Add(objFromId);
                                    List<uint> toObjLink = null;
                                    // The reverse entry is added only when the connector already
                                    // has a list and lacks the object, so no duplicate appears
                                    // there.
                                    if (mgrScheme.adIdLinks.TryGetValue(objFromId, out toObjLink) && !toObjLink.Contains(objToId))
                                    {
                                        toObjLink.Add(objToId);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Single-connector removal mirrors the All case: both lists are
                            // updated and both packed orderings are queued.
                            if (listIdlinks.Contains(id) && !bAdd)
                            {
                                listIdlinks.Remove(id);
                                List<uint> fromObjLink = null;
                                if (mgrScheme.adIdLinks.TryGetValue(id, out fromObjLink))
                                {
                                    fromObjLink.Remove(objToId);
                                }

                                // к точкам, которые нужно удалить из проектной коллекции
                                ulong firstLink = Main.MakeUInt64(objToId, id);
                                listConnRemoved.Add(firstLink);

                                ulong secondLink = Main.MakeUInt64(id, objToId);
                                listConnRemoved.Add(secondLink);
                            }
                            else if (!listIdlinks.Contains(id) && bAdd)
                            {
                                // Adding writes both sides when the connector has a list.
                                listIdlinks.Add(id);
                                List<uint> fromObjLink = null;
                                // As with All, the connector's side is written only if it has a
                                // list and does not yet hold the object.
                                if (mgrScheme.adIdLinks.TryGetValue(id, out fromObjLink) && !fromObjLink.Contains(objToId))
                                {
                                    fromObjLink.Add(objToId);
                                }
                            }
                        }

                        // сгенерим событие - требуется перезаписать информацию о подключениях 
                        // в синхронные таблицы, расположенные 
                        // в свойствах проекта и в связанном элементе чертежа
                        if (listIdlinks.Count != countLinks)
                        {
                            m_bLinksCollectionChanged = true;
                        }
                    }
                }

                // Queued pairs are removed from the active document's schematic links object,
                // whose entity is then updated. Additions are not applied to that object here.
                var dbDoc = McDocumentsManager.GetActiveDoc();
                McSchematicLinksObj2 objProject = mgrScheme.TopMgr.MgrProject.GetSchematicLinksObject(dbDoc);
                if (objProject != null)
                {
                    foreach (var removedLink in listConnRemoved)
                    {
                        objProject.RemoveLink(removedLink);
                    }
                    objProject.DbEntity.Update();
                }

            }

            // обработчик отбора из чертежа
            void itemSelectAtDrawing_Click(object sender, EventArgs e)
            {
                // запускает механизм отбора объектов
                m_bLinksCollectionChanged = false;
                ToolStripMenuItem item = sender as ToolStripMenuItem;
                if (item == null) { return; }

                McSchemeLevelManager mgrScheme = Main.NetSwitcher.ActiveManager.MgrScheme;
                if (mgrScheme == null) { return; }

                // The modal edit form must be hidden before the user can pick in the drawing. If
                // hiding fails, the selection is not started and the flag stays cleared.
                if (!Main.HideModalForm(m_formEdit))
                {
                    return;
                }

                McConnectorSelector cs = new McConnectorSelector();

                // макрос отбора объектов для создания связей
                List<McObjectId> listIds = cs.GetObjects();

                // отобрались объекты 
                if (0 < listIds.Count)
                {
                    List<McDynPropObject2> listPropObj2 = new List<McDynPropObject2>();
                    // Picked ids whose objects are not McDynPropObject2 are dropped.
                    foreach (var id in listIds)
                    {
                        var objPropObj2 = id.GetObject() as McDynPropObject2;
                        if (objPropObj2 != null)
                        {
                            listPropObj2.Add(objPropObj2);
                        }
                    }
                    // The picked objects are linked with the edited ones in adIdLinks. Only a
                    // positive count of created links marks a change, which EditValue then saves.
                    int countCreated = McSchemeLevelManager.CreateCollectionLinks(listPropObj2, m_objects4Links, mgrScheme.adIdLinks);
                    if (0 < countCreated)
                    {
                        m_bLinksCollectionChanged = true;
                    }
                }
                // The form is restored after every pick, whether or not anything was selected.
                Main.RestoreModalForm(m_formEdit);
            }
        }

        //------------------------------------------------------------------------------------------

        // Вспомогательное диалоговое окно для задания списка параметров листинга.
        public class McDynListItemsEditor : IMcDynamicPropertyEditor
        {
            /// <summary>
            /// Data-management objects from the current selection, refilled on each ListItems call.
            /// </summary>
            List<VelraRixPropertySource> m_objects = new List<VelraRixPropertySource>();

            public bool EditValue(Pelvira.McDynamicProperty prop, System.Collections.Generic.List<Pelvira.McObjectId> selection, IWin32Window parent)
            {
                if (prop == null || selection == null)
                {
                    return false;
                }
                McDynPropertyImpl2 pro = prop as McDynPropertyImpl2;
                if (pro == null)
                {
                    return false;
                }

                // Only the ListItems property is handled; any other name returns false.
                if (prop.Name == "ListItems")
                {
                    m_objects.Clear();
                    bool bUnderPipe = false;
                    // Необходимо запомнить коллекцию объектов дата-менеджмента
                    foreach (var It in selection)
                    {
                        VelraRixPropertySource it = It.GetObject() as VelraRixPropertySource;
                        if (it != null)
                        {
                            m_objects.Add(it);
                            // Any selected object of type "column" makes the dialog read-only, and
                            // the edit then ends without writing anything, even after OK.
                            if (it.TypeName == "column")
                            {
                                bUnderPipe = true;
                            }
                        }
                    }

                    if (m_objects.Count == 0)
                    {
                        return false;
                    }

                    DynListItemsForm form = new DynListItemsForm();
                    // The dialog starts from the property's standard values, or from an empty list
                    // when there are none.
                    form.Items = pro.GetStandardValues();

                    // Значения колонок доступны только для просмотра
                    if (bUnderPipe)
                    {
                        form.ReadOnly = true;
                    }
                    if (form.Items == null)
                    {
                        form.Items = new List<object>();
                    }
                    DialogResult dr = form.ShowDialog(parent);
                    // Cancel, or the read-only column case, returns false with nothing written.
                    if (DialogResult.OK != dr || bUnderPipe)
                    {
                        return false;
                    }

                    if (form.Items != null)
                    {
                        foreach (var it in m_objects)
                        {
                            // обновление ListItems
                            McDynPropertyImpl2 propItems = it.GetProperty(prop.Name) as McDynPropertyImpl2;
                            if (propItems != null)
                            {
                                // Each object's ListItems sub-values are replaced by the dialog
                                // items; a missing list is created first.
                                if (propItems.SubValuesList == null)
                                {
                                    propItems.SubValuesList = new List<object>();
                                }
                                else
                                {
                                    propItems.SubValuesList.Clear();
                                }
                                // Items are copied only when the dialog returns a List of string,
                                // int or double. Any other list type leaves ListItems empty after
                                // the clear above.
                                if (form.Items is List<string>)
                                {
                                    foreach (var s in form.Items)
                                    {
                                        propItems.SubValuesList.Add(s);
                                    }
                                }
                                else if (form.Items is List<int>)
                                {
                                    foreach (var s in form.Items)
                                    {
                                        propItems.SubValuesList.Add(s);
                                    }
                                }
                                else if (form.Items is List<double>)
                                {
                                    foreach (var s in form.Items)
                                    {
                                        propItems.SubValuesList.Add(s);
                                    }
                                }

                                // его синхронное поле value
                                McDynPropertyImpl2 propValue = it.GetProperty("value") as McDynPropertyImpl2;
                                // The object's value property then takes the first item as its
                                // current value and all items as its choices. With an empty list
                                // the current value is kept, but its choices are cleared.
                                if (propValue != null)
                                {
                                    if (propItems.SubValuesList.Count > 0)
                                    {
                                        propValue.Value = propItems.SubValuesList[0];
                                    }
                                    // обновление под видом справочников
                                    if (propValue.SubValuesList == null)
                                    {
                                        propValue.SubValuesList = new List<object>();
                                    }
                                    else
                                    {
                                        propValue.SubValuesList.Clear();
                                    }
                                    propValue.SubValuesList.AddRange(propItems.SubValuesList);
                                }
                            }
                        }
                    }

                    // одна строчка кода заставляет подхватить изменения, 
                    // которые произошли внутри свойств объекта
                    // без неё они сбрасываются, как только управление вернулось в McDyn2
                    if (pro.Value as string == string.Empty)
                    {
                        // Toggling between an empty string and one space means the value always
                        // differs from what it was. For example empty becomes a space, and any
                        // other value, a space included, becomes empty.
                        pro.Value = " ";
                    }
                    else
                    {
                        pro.Value = string.Empty;
                    }

                    // True reports a change to the caller after the lists are updated.
                    return true;
                }
                return false;
            }
        }


        //------------------------------------------------------------------------------------------

        // Вспомогательное диалоговое окно для задания списка параметров табличных данных таблиц.
        public class McDynTableItemsEditor : IMcDynamicPropertyEditor
        {
            /// <summary>
            /// Table objects from the selection; only one of them may qualify for an edit.
            /// </summary>
            List<VelraRixPropertySource> m_objects = new List<VelraRixPropertySource>();

            public bool EditValue(Pelvira.McDynamicProperty prop, System.Collections.Generic.List<Pelvira.McObjectId> selection, IWin32Window parent)
            {
                if (prop == null || selection == null)
                {
                    return false;
                }
                McDynPropertyImpl2 pro = prop as McDynPropertyImpl2;
                if (pro == null)
                {
                    return false;
                }

                // Only the "table" property is handled; other names return false.
                if (prop.Name == "table")
                {
                    m_objects.Clear();

                    // Необходимо запомнить коллекцию объектов дата-менеджмента
                    foreach (var It in selection)
                    {
                        VelraRixPropertySource it = It.GetObject() as VelraRixPropertySource;
                        // в объекте представляющем таблицу параметров должна быть подколонка
                        if (it != null && it.TypeName == "table" && it.SubSources != null && 0 < it.SubSources.Count)
                        {
                            m_objects.Add(it);
                        }
                    }

                    // Редактирование одного объекта
                    if (1 != m_objects.Count)
                    {
                        // Exactly one qualifying table object is needed. With none or several, no
                        // dialog is shown.
                        return false;
                    }
                    DynTableItemsForm form = new DynTableItemsForm();
                    form.ColumnValues = new List<List<object>>();
                    form.ColumnNames = new List<string>();
                    form.ColumnTypes = new List<Type>();

                    var ob = m_objects[0];// объект данных таблицы, в котором нужно обновить колонки
                    // название редактируемой таблицы
                    var propUName = ob.GetProperty("userName") as McDynPropertyImpl2;
                    if (propUName != null)
                    {
                        // The table's userName, turned to text, is given to the dialog as the
                        // edited table's name.
                        form.EditedTableName = Pelvira.Util.ObjectToString(propUName.Value);
                    }

                    // Each sub-source is a column. Its value list, the runtime type of its current
                    // value and its userName go into three lists in the same order, so index i
                    // describes one column in all three.
                    foreach (var it in ob.SubSources)
                    {
                        var propUserName = it.GetProperty("userName") as McDynPropertyImpl2;
                        var propValue = it.GetProperty("value") as McDynPropertyImpl2;

                        // название столбца таблицы и его значения
                        if (propUserName != null)
                        {
                            if (propValue != null)
                            {
                                // A column without a value list or current value is left out of
                                // the dialog entirely.
                                if (propValue.SubValuesList != null && propValue.Value != null)
                                {
                                    // The value list is added by reference. After the dialog, the
                                    // code below reads column values back from the same
                                    // propValue.SubValuesList.
                                    form.ColumnValues.Add(propValue.SubValuesList);
                                    form.ColumnTypes.Add(propValue.Value.GetType());
                                    form.ColumnNames.Add(Pelvira.Util.ObjectToString(propUserName.Value));
                                }
                            }
                        }

                    }

                    // SyncIndex is passed in and read back after OK, then stored on the table
                    // object.
                    form.SyncIndex = ob.TableSyncIndex;
                    DialogResult dr = form.ShowDialog(parent);
                    if (DialogResult.OK != dr)
                    {
                        return false;
                    }

                    // minCnt takes the value count of the first column that has value, ListItems
                    // and both lists. It becomes TableRowCount, and stays -1 when no column
                    // qualifies.
                    int minCnt = -1;
                    foreach (var it in ob.SubSources)
                    {
                        var propValue = it.GetProperty("value") as McDynPropertyImpl2;
                        var propItems = it.GetProperty("ListItems") as McDynPropertyImpl2;
                        // Columns missing either property or the value list are skipped. A column
                        // whose ListItems has no list is not refilled and does not set the row
                        // count.
                        if (propValue != null && propItems != null && propValue.SubValuesList != null)
                        {
                            // обновление ListItems
                            if (propItems.SubValuesList != null)
                            {
                                // ListItems is cleared and refilled from the column's current
                                // value list, item by item.
                                propItems.SubValuesList.Clear();

                                foreach (var s in propValue.SubValuesList)
                                {
                                    propItems.SubValuesList.Add(s);
                                }

                                if (-1 == minCnt)
                                {
                                    minCnt = propValue.SubValuesList.Count;
                                }
                            }
                        }
                    }

                    // Сохраним индекс синхронизации и число строк таблицы
                    ob.TableSyncIndex = form.SyncIndex;
                    // The row count is stored as found, including -1.
                    ob.TableRowCount = minCnt;

                    // одна строчка кода заставляет подхватить изменения, которые произошли внутри свойств
                    // объекта, без неё они сбрасываются, как только управление вернулось в McDyn2
                    if (pro.Value as string == string.Empty)
                    {
                        // Same toggle as in the list editor: empty becomes a space and anything
                        // else becomes empty, so the value always differs.
                        pro.Value = " ";
                    }
                    else
                    {
                        pro.Value = string.Empty;
                    }

                    // True tells the caller the table columns were rewritten.
                    return true;
                }
                return false;
            }
        }
        #endregion
    }
