/*
 * Serves as the shared data and event-handler holder for the McCheckIM panels. It keeps the active
 * document, a lazily loaded map of check templates whose names and descriptions are replaced from
 * local resources, the collection of reports being shown, per-report selections, and the last
 * focused control. ShowReport is the main path for reports. It gathers reports for a rule or
 * folder through GetReports and GetAllRules, refills Reports, and applies the outcome filter with
 * SetReportCheckEntriesFilterByIsOutputPositive. It then seeds a default column layout and sets
 * ReportView.Rule. ActiveDocRep must be assigned before the report and export methods run, because
 * most of them read its dictionaries directly.
 */
using Microsoft.Win32;
using DalmeDex;
using McCheckIM.ReportClasses;
using McCheckIM.RuleClasses;
using Pelvira.BimAccess;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Reflection;

namespace McCheckIM
{
    /// <summary>
    /// ResourceDictionary для библиотеки McCheckIM.
    /// </summary>
    public partial class SharedPanelsData : ResourceDictionary, INotifyPropertyChanged
    {
        /// <summary>
        /// Builds the localization table and the empty containers, so the public collection
        /// properties return empty objects rather than null before any data is loaded.
        /// </summary>
        public SharedPanelsData()
        {
            // Keys are template SysName values. Each value is a two-element array: index 0 is the
            // display name and index 1 is the description, which is the shape the
            // CheckingRulesTemplateMapping getter checks for. The "Select" entry uses the same
            // resource string for both.
            m_checksLocalizations = new Dictionary<string, string[]>()
            {
                { "MinDistance", new string[] { Properties.Resources.IDS_MINDISTANCE_NAME, Properties.Resources.IDS_MINDISTANCE_DESCRIPTION } },
                { "MaxDistance", new string[] { Properties.Resources.IDS_MAXDISTANCE_NAME, Properties.Resources.IDS_MAXDISTANCE_DESCRIPTION } },
                { "DistanceBetweenObjects", new string[] { Properties.Resources.IDS_DISTANCEBETWEENOBJECTS_NAME, Properties.Resources.IDS_DISTANCEBETWEENOBJECTS_DESCRIPTION } },
                { "PointOnLine", new string[] { Properties.Resources.IDS_POINTONLINE_NAME, Properties.Resources.IDS_POINTONLINE_DESCRIPTION } },
                { "ObjectPointInObject", new string[] { Properties.Resources.IDS_OBJECTPOINTINOBJECT_NAME, Properties.Resources.IDS_OBJECTPOINTINOBJECT_DESCRIPTION } },
                { "ObjectsExist", new string[] { Properties.Resources.IDS_OBJECTSEXIST_NAME, Properties.Resources.IDS_OBJECTSEXIST_DESCRIPTION } },
                { "ObjectsIntersection", new string[] { Properties.Resources.IDS_OBJECTSINTERSECTION_NAME, Properties.Resources.IDS_OBJECTSINTERSECTION_DESCRIPTION } },
                { "ObjectsTouch", new string[] { Properties.Resources.IDS_OBJECTSTOUCH_NAME, Properties.Resources.IDS_OBJECTSTOUCH_DESCRIPTION } },
                { "ObjectsFullInclusion", new string[] { Properties.Resources.IDS_OBJECTSFULLINCLUSION_NAME, Properties.Resources.IDS_OBJECTSFULLINCLUSION_DESCRIPTION } },
                { "ObjectPointProjectionInObjectProjection", new string[] { Properties.Resources.IDS_OBJECTPOINTPROJECTIONINOBJECTPROJECTION_NAME, Properties.Resources.IDS_OBJECTPOINTPROJECTIONINOBJECTPROJECTION_DESCRIPTION } },
                { "ObjectProjectionsIntersection", new string[] { Properties.Resources.IDS_OBJECTPROJECTIONSINTERSECTION_NAME, Properties.Resources.IDS_OBJECTPROJECTIONSINTERSECTION_DESCRIPTION } },
                { "ObjectProjectionFullInclusionInObjectProjection", new string[] { Properties.Resources.IDS_OBJECTPROJECTIONFULLINCLUSIONINOBJECTPROJECTION_NAME, Properties.Resources.IDS_OBJECTPROJECTIONFULLINCLUSIONINOBJECTPROJECTION_DESCRIPTION } },
                { "GroupAttributeSum", new string[] { Properties.Resources.IDS_GROUPATTRIBUTESUM_NAME, Properties.Resources.IDS_GROUPATTRIBUTESUM_DESCRIPTION } },
                { "GroupArea", new string[] { Properties.Resources.IDS_GROUPAREA_NAME, Properties.Resources.IDS_GROUPAREA_DESCRIPTION } },
                { "ObjectsCountInGroup", new string[] { Properties.Resources.IDS_OBJECTSCOUNTINGROUP_NAME, Properties.Resources.IDS_OBJECTSCOUNTINGROUP_DESCRIPTION } },
                { "ValueOfNumericAttribute", new string[] { Properties.Resources.IDS_VALUEOFNUMERICATTRIBUTE_NAME, Properties.Resources.IDS_VALUEOFNUMERICATTRIBUTE_DESCRIPTION } },
                { "ValueOfStringAttribute", new string[] { Properties.Resources.IDS_VALUEOFSTRINGATTRIBUTE_NAME, Properties.Resources.IDS_VALUEOFSTRINGATTRIBUTE_DESCRIPTION } },
                { "Condition", new string[] { Properties.Resources.IDS_CONDITION_NAME, Properties.Resources.IDS_CONDITION_DESCRIPTION } },
                { "AngleBetweenObjectsAxes", new string[] { Properties.Resources.IDS_ANGLEBETWEENOBJECTSAXES_NAME, Properties.Resources.IDS_ANGLEBETWEENOBJECTSAXES_DESCRIPTION } },
                { "DistanceBetweenObjectsAxes", new string[] { Properties.Resources.IDS_DISTANCEBETWEENOBJECTSAXES_NAME, Properties.Resources.IDS_DISTANCEBETWEENOBJECTSAXES_DESCRIPTION } },
                { "ObjectsDuplicate", new string[] { Properties.Resources.IDS_OBJECTSDUPLICATE_NAME, Properties.Resources.IDS_OBJECTSDUPLICATE_DESCRIPTION } },
                { "AttributeNumberingSequence", new string[] { Properties.Resources.IDS_ATTRIBUTENUMBERINGSEQUENCE_NAME, Properties.Resources.IDS_ATTRIBUTENUMBERINGSEQUENCE_DESCRIPTION } },
                { "ObjectsInclusionInVolume", new string[] { Properties.Resources.IDS_OBJECTSINCLUSIONINVOLUME_NAME, Properties.Resources.IDS_OBJECTSINCLUSIONINVOLUME_DESCRIPTION } },
                { "RelContainedIn", new string[] { Properties.Resources.IDS_RELCONTAINEDIN_NAME, Properties.Resources.IDS_RELCONTAINEDIN_DESCRIPTION } },
                { "Select", new string[] { Properties.Resources.IDS_SELECT, Properties.Resources.IDS_SELECT } },
            };
            // Stays empty, and is what CheckingRulesTemplateMapping returns, until templates load
            // successfully. It also stays empty if loading yields no access object or a null list.
            m_checkingRulesTemplateMapping = new Dictionary<string, JsRuleQueryTemplate>();
            // The getter only ever returns this one instance. ShowReport clears and refills
            // Initializer.CheckIMSharedPanelsData.Reports rather than replacing a collection.
            m_reports = new ObservableCollection<JsReport>();
            // Keyed by report guid, and each guid maps to its own list of selected entries.
            m_reportCheckEntriesSelection = new Dictionary<string, List<JsReportCheckEntry>>();
        }

        /// <summary>
        /// Когда значение какого-то свойства изменяется, возникает это событие.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Backing field for ActiveDocRep. Its setter raises no PropertyChanged, so bindings to
        /// ActiveDocRep are not told when it is reassigned.
        /// </summary>
        private DocRep m_activeDocRep;
        /// <summary>
        /// Текущий документ, в котором активирована вкладка "Контроль качества".
        /// </summary>
        public DocRep ActiveDocRep
        {
            get
            {
                return this.m_activeDocRep;
            }
            set
            {
                this.m_activeDocRep = value;
            }
        }

        /// <summary>
        /// One-shot flag for the template load. Once set, later reads never retry the load, even if
        /// the first attempt found no access object or got a null list.
        /// </summary>
        private bool m_isCheckingRulesTemplateMappingRequested;
        private Dictionary<string, string[]> m_checksLocalizations;
        private Dictionary<string, JsRuleQueryTemplate> m_checkingRulesTemplateMapping;
        /// <summary>
        /// Словарь с описаниями шаблонов проверок.
        /// </summary>
        public Dictionary<string, JsRuleQueryTemplate> CheckingRulesTemplateMapping
        {
            get
            {
                // The flag is set before loading begins. A read that re-enters during the
                // PropertyChanged notification below therefore returns the stored map instead of
                // starting a second load.
                if (!this.m_isCheckingRulesTemplateMappingRequested)
                {
                    this.m_isCheckingRulesTemplateMappingRequested = true;
                    // GetAccess may return null. In that case the empty map from the constructor
                    // is returned, and it keeps being returned because the flag is already set.
                    McBimAccess mcBimAccess = McDynamicBimAccess.GetAccess();
                    if (mcBimAccess != null)
                    {
                        // The BIM access layer supplies the templates as a JSON array, which is
                        // deserialized into a list. A null result leaves the previous map in
                        // place.
                        List<JsRuleQueryTemplate> jsCheckTemplates = JsonConvert.DeserializeObject<List<JsRuleQueryTemplate>>
                            (mcBimAccess.GetIfcCheckingRulesTemplate());
                        if (jsCheckTemplates != null)
                        {
                            Dictionary<string, JsRuleQueryTemplate> templates = new Dictionary<string, JsRuleQueryTemplate>();
                            foreach (JsRuleQueryTemplate jsRuleQuery in jsCheckTemplates)
                            {
                                string sysName = jsRuleQuery.SysName;
                                // Entries with a null SysName are dropped, and only the first
                                // entry for each SysName is kept. For example, the list [A,
                                // A-again, null] becomes {A}.
                                if (sysName != null && !templates.ContainsKey(sysName))
                                {
                                    // The localized strings overwrite Name and Description on the
                                    // deserialized object itself. SysNames that are missing from
                                    // the table, or whose array does not have exactly two items,
                                    // keep the text from the JSON.
                                    if (this.m_checksLocalizations.ContainsKey(sysName))
                                    {
                                        string[] names = this.m_checksLocalizations[sysName];
                                        if (names.Length == 2)
                                        {
                                            jsRuleQuery.Name = names[0];
                                            jsRuleQuery.Description = names[1];
                                        }
                                    }
                                    templates.Add(sysName, jsRuleQuery);
                                }
                            }
                            // The whole map is swapped in at once, and then PropertyChanged is
                            // raised for this property through the DalmeDex helper so that
                            // bindings read it again.
                            this.m_checkingRulesTemplateMapping = templates;
                            DalmeDex.Utils.PropertyChangedNotify(this, () => this.CheckingRulesTemplateMapping, this.PropertyChanged);
                        }
                    }
                }
                // Returns the loaded map, or the empty map if loading did not produce one.
                return this.m_checkingRulesTemplateMapping;
            }
        }

        private ObservableCollection<JsReport> m_reports;
        /// <summary>
        /// Коллекция отчетов о проверках типовых видов (а точнее, 1-го вида и его дочерних видов, а также 
        /// дочерних видов дочерних видов и т.д.). Если выбран главный вид, представленный папкой, то 
        /// отчеты о дочерних проверках будут представлены в виде нескольких отчетов. Если выбран один 
        /// дочерний вид (который может быть папкой или не папкой), то отчет о проверке будет представлен в одном экземпляре.
        /// </summary>
        public ObservableCollection<JsReport> Reports
        {
            get
            {
                // Read-only reference, so the UI binds to one stable collection whose contents
                // change.
                return m_reports;
            }
        }

        private Dictionary<string, List<JsReportCheckEntry>> m_reportCheckEntriesSelection;
        /// <summary>
        /// Состояние отконтрольных объектов, выбранных в интерфейсе, разделенных по guid-ам отчетов в оболочке CheckIM.
        /// Для каждого guid-а отчета - свой список выбранных отконтрольных объектов.
        /// </summary>
        public Dictionary<string, List<JsReportCheckEntry>> ReportCheckEntriesSelection
        {
            get
            {
                // Callers add and remove entries in this dictionary directly; the class itself
                // never writes to it after the constructor.
                return m_reportCheckEntriesSelection;
            }
        }

        private Control m_lastKeyboardFocusedControl;
        /// <summary>
        /// Последний элемент управления, которому был передан фокус клавиатуры. Значение свойства может равняться <b>null</b>.
        /// Свойство полезно, когда нужно передать фокус на тот элемент управления, на котором он находился перед тем, как его утратили.
        /// </summary>
        public Control LastKeyboardFocusedControl
        {
            get
            {
                // Can be null before any TextBox has been edited while focused. It is set by
                // TextBox_TextChanged.
                return this.m_lastKeyboardFocusedControl;
            }
            set
            {
                this.m_lastKeyboardFocusedControl = value;
            }
        }

        /// <summary>
        /// Обработчик события Loaded для ToolBar.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы контекста маршрутизации.</param>
        public void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Looks up named parts of the ToolBar's control template. A part that is missing, or
            // that has a different type, is skipped by the type checks that follow.
            ToolBar toolBar = sender as ToolBar;
            object overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar);
            // Collapsing the overflow grid hides the toolbar's overflow area.
            if (overflowGrid is Grid)
            {
                ((Grid)overflowGrid).Visibility = Visibility.Collapsed;
            }
            // Setting the main panel border's margin to zero removes the space around the toolbar
            // content.
            object mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar);
            if (mainPanelBorder is Border)
            {
                ((Border)mainPanelBorder).Margin = new Thickness(0);
            }
        }

        /// <summary>
        /// Обработчик события PreviewKeyDown для TextBox.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы контекста маршрутизации.</param>
        public void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Handles only the numeric-keypad Multiply and Subtract keys, inserting "*" and "-"
            // manually. Every other key is passed through unhandled.
            if (sender is TextBox)
            {
                TextBox textBox = (TextBox)sender;

                string text = null;
                switch (e.Key)
                {
                    case Key.Multiply:
                        text = "*"; break;
                    case Key.Subtract:
                        text = "-"; break;
                    default:
                        text = null; break;
                }
                if (text != null)
                {
                    // With no selection, the character is inserted at the caret and the caret
                    // moves past it. For example, "ab" with the caret at 1 and Subtract pressed
                    // becomes "a-b" with the caret at 2.
                    if (textBox.SelectionLength == 0)
                    {
                        int caretIndex = textBox.CaretIndex;
                        textBox.Text = textBox.Text.Insert(caretIndex, text);
                        textBox.CaretIndex = caretIndex + 1;
                    }
                    else
                    {
                        // A selection is replaced by the character. For example, "abcd" with
                        // SelectionStart 1 and SelectionLength 2, with Multiply pressed, gives "a"
                        // + "*" + "d" = "a*d" with the caret at 2.
                        int selectionStart = textBox.SelectionStart;
                        int selectionLength = textBox.SelectionLength;
                        string textAlt = string.Empty;
                        textAlt += textBox.Text.Substring(0, selectionStart);
                        textAlt += text;
                        textAlt += textBox.Text.Substring(selectionStart + selectionLength);
                        textBox.Text = textAlt;
                        textBox.CaretIndex = selectionStart + 1;
                    }
                    // Marking the event handled stops the default key processing, so the character
                    // does not also reach the TextBox through normal input.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Обработчик события TextChanged для TextBox.
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы контекста маршрутизации.</param>
        public void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only changes made while the box has keyboard focus count. Text set in code on an
            // unfocused box neither records the control nor marks the document as changed.
            if (sender is TextBox && ((TextBox)sender).IsKeyboardFocused)
            {
                this.LastKeyboardFocusedControl = (TextBox)sender;
                // Marks the document as changed by the CheckIM panels.
                Initializer.SetDocumentChangedByCheckIMPanels();
            }
        }

        /// <summary>
        /// Обработчик нажатия кнопки "Экспорт отчетов"
        /// </summary>
        /// <param name="sender">Объект, вызвавший событие.</param>
        /// <param name="e">Аргументы контекста маршрутизации.</param>
        public void ButtonReportsExport_Click(object sender, RoutedEventArgs e)
        {
            // Отображение диалогового окна выбора файла для сохранения в формат JSON
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // Offers a save dialog filtered to "JSON (*.json)|*.json".
            saveFileDialog.Title = Properties.Resources.IDS_EXPORT_REPORTS;
            saveFileDialog.Filter = string.Format("JSON (*{0})|*{0}", ".json");
            // ShowDialog returns a nullable bool. Only an explicit false (cancel) returns early.
            if (saveFileDialog.ShowDialog() == false)
            {
                return;
            }

            // If there are no reports, text stays empty and an empty file is still written. If
            // serialization fails, nothing is written.
            string text = string.Empty;
            // The export-in-progress flag is raised only for the serialization step. It is cleared
            // on both exit paths, before the message box on failure and before the file is written
            // on success.
            Initializer.IsRulesOrReportsExportInProgress = true;
            try
            {
                // ActiveDocRep itself must be non-null here. Only its report dictionary is
                // null-checked; when the dictionary is null, text stays empty and an empty file is
                // written.
                if (this.ActiveDocRep.CheckIMReportsDict != null)
                {
                    // Serializes only the dictionary's values, the reports, as an indented JSON
                    // array. The guid keys are not written.
                    text = JsonConvert.SerializeObject(this.ActiveDocRep.CheckIMReportsDict.Values, Formatting.Indented);
                }
            }
            catch (Exception ex)
            {
                Pelvira.ApplicationServices.McContext.DebugOutputMessage(ex);
                Initializer.IsRulesOrReportsExportInProgress = false;
                MessageBox.Show(ex.Message, Properties.Resources.IDS_EXPORT_REPORTS);
                return;
            }
            Initializer.IsRulesOrReportsExportInProgress = false;
            try
            {
                // The file is overwritten if it exists. Write errors are logged and shown to the
                // user, and the export flag has already been cleared by this point.
                File.WriteAllText(saveFileDialog.FileName, text);
            }
            catch (Exception ex)
            {
                Pelvira.ApplicationServices.McContext.DebugOutputMessage(ex);
                MessageBox.Show(ex.Message, Properties.Resources.IDS_EXPORT_REPORTS);
            }
        }

        /// <summary>
        /// Обработчик события Filter для свойства EntriesLCV класса JsReportCheck.
        /// </summary>
        /// <param name="obj">Проверяемый экземпляр класса JsReportCheckEntry.</param>
        /// <returns>Значение false, если его следует отфильтровать. Иначе &ndash; true.</returns>
        private bool LcvFilterReportCheckEntryByIsOutputPositive(object obj)
        {
            // The entry filter reads RepShowTrue and RepShowFalse each time an entry is evaluated.
            // True entries show only when RepShowTrue is set, false entries only when RepShowFalse
            // is set, and null entries are always shown. With RepShowTrue false and RepShowFalse
            // true, true entries are hidden and false and null entries are shown. Objects that are
            // not entries, and every object when there is no active document, are filtered out.
            bool r = false;
            if (this.ActiveDocRep != null
                && obj is JsReportCheckEntry)
            {
                JsReportCheckEntry jsReportCheckEntry = (JsReportCheckEntry)obj;
                r = (jsReportCheckEntry.IsOutputPositive == true && this.ActiveDocRep.RepShowTrue)
                    || (jsReportCheckEntry.IsOutputPositive == false && this.ActiveDocRep.RepShowFalse)
                    || jsReportCheckEntry.IsOutputPositive == null;
            }
            return r;
        }

        /// <summary>
        /// Пересоздает условия проверки (в случае необходимости вызывает событие PropertyChanged) 
        /// для того, чтобы шаблон TreeView для соответствующей проверки обновился.
        /// </summary>
        /// <param name="reportGuid">Guid отчета, для которого следует переобозначить нужную проверку.</param>
        public void RehighlightRuleByReport(string reportGuid)
        {
            // Rules are looked up with the same guid that keys the reports. Setting IsHighlighted
            // to false and then to true makes the property change value even when it was already
            // true, so any notification tied to a change in that value runs again.
            if (reportGuid != null && this.ActiveDocRep.CheckIMRulesDict.ContainsKey(reportGuid))
            {
                JsRuleQuery jsRuleQuery = this.ActiveDocRep.CheckIMRulesDict[reportGuid];
                jsRuleQuery.IsHighlighted = false;
                jsRuleQuery.IsHighlighted = true;
            }
        }

        /// <summary>
        /// Устанавливает свойству EntriesLCV (в каждом объекте JsReportCheck) значение, 
        /// зависящее от свойств ActiveDocRep.RepShowTrue и ActiveDocRep.RepShowFalse.
        /// </summary>
        public void SetReportCheckEntriesFilterByIsOutputPositive()
        {
            // Does nothing when there is no active document or no report dictionary.
            if (this.ActiveDocRep != null && ActiveDocRep.CheckIMReportsDict != null)
            {
                foreach (JsReport jsReport in this.ActiveDocRep.CheckIMReportsDict.Values)
                {
                    foreach (JsReportCheck jsRepCheck in jsReport.Checks)
                    {
                        if (jsRepCheck.EntriesLCV != null)
                        {
                            // Reassigns the filter on every report check in the dictionary,
                            // including reports not currently shown, so each view picks up the
                            // current RepShowTrue and RepShowFalse values.
                            jsRepCheck.EntriesLCV.Filter = LcvFilterReportCheckEntryByIsOutputPositive;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Получает коллекцию всех проверок, включая дочерние (используется рекурсия).
        /// </summary>
        /// <param name="jsRules">Коллекция проверок в дереве проверок первого уровня.</param>
        /// <returns>Коллекция проверок всех уровней.</returns>
        public ObservableCollection<JsRuleQuery> GetAllRules(ObservableCollection<JsRuleQuery> jsRules)
        {
            // Flattens the tree depth-first, with each parent placed before its descendants. For
            // example, A(B(C)), D gives A, B, C, D. A null collection gives an empty result.
            ObservableCollection<JsRuleQuery> r = new ObservableCollection<JsRuleQuery>();
            if (jsRules != null)
            {
                foreach (JsRuleQuery jsRuleQuery in jsRules)
                {
                    r.Add(jsRuleQuery);
                    foreach (JsRuleQuery jsRQ in GetAllRules(jsRuleQuery.Children))
                    {
                        r.Add(jsRQ);
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Получить все найденные отчеты по проверке и ее дочерним проверкам/папкам.
        /// </summary>
        /// <param name="jsRuleQuery">Проверка или папка.</param>
        /// <param name="isGetNested">Получить ли отчеты по дочерним проверкам/папкам (для данных jsRuleQuery).</param>
        /// <returns>Отчеты.</returns>
        public ObservableCollection<JsReport> GetReports(JsRuleQuery jsRuleQuery, bool isGetNested)
        {
            // Folders never contribute a report of their own; only non-folder rules with a guid
            // present in CheckIMReportsDict do. ActiveDocRep and its report dictionary must be
            // non-null when the rule passed in is not null.
            ObservableCollection<JsReport> result = new ObservableCollection<JsReport>();
            if (jsRuleQuery != null)
            {
                if (jsRuleQuery.IsFolder == false && jsRuleQuery.Guid != null
                    && this.ActiveDocRep.CheckIMReportsDict.ContainsKey(jsRuleQuery.Guid))
                {
                    result.Add(this.ActiveDocRep.CheckIMReportsDict[jsRuleQuery.Guid]);
                }
                // With isGetNested set, every descendant at every depth is checked through
                // GetAllRules. Reports come out in the tree's depth-first order.
                if (isGetNested == true)
                {
                    foreach (JsRuleQuery jsRQ in this.GetAllRules(jsRuleQuery.Children))
                    {
                        if (jsRQ.IsFolder == false && jsRQ.Guid != null
                            && this.ActiveDocRep.CheckIMReportsDict.ContainsKey(jsRQ.Guid))
                        {
                            result.Add(this.ActiveDocRep.CheckIMReportsDict[jsRQ.Guid]);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Полить отчет/отчеты и настроить данные для отображения их в интефрейсе.
        /// </summary>
        /// <param name="jsRQ">Проверка или папка проверок с отчетами.</param>
        /// <returns>Найдены ли отчеты.</returns>
        public bool ShowReport(JsRuleQuery jsRQ)
        {
            bool r = false;
            if (jsRQ != null)
            {
                // For a folder, all nested reports are collected. If none are found, Reports is
                // left untouched and the method returns false.
                if (jsRQ.IsFolder == true && this.ActiveDocRep != null)
                {
                    ObservableCollection<JsReport> reports = GetReports(jsRQ, true);
                    if (reports.Count > 0)
                    {
                        // Clears Reports and then adds each report, so the collection is refilled
                        // in place.
                        Initializer.CheckIMSharedPanelsData.Reports.Clear();
                        foreach (JsReport jsRep in reports)
                        {
                            Initializer.CheckIMSharedPanelsData.Reports.Add(jsRep);
                        }
                        r = true;
                    }
                }
                else if (jsRQ.Guid != null && this.ActiveDocRep != null
                    && this.ActiveDocRep.CheckIMReportsDict.ContainsKey(jsRQ.Guid))
                {
                    Initializer.CheckIMSharedPanelsData.Reports.Clear();
                    Initializer.CheckIMSharedPanelsData.Reports.Add(this.ActiveDocRep.CheckIMReportsDict[jsRQ.Guid]);
                    r = true;
                }
                if (r == true)
                {
                    // Применить фильтр отонтрольных объектов отчета в зависимости от состояний видимости ячеек таблицы
                    this.SetReportCheckEntriesFilterByIsOutputPositive();
                    // Seeds a default column layout only when all three layout dictionaries exist
                    // and are empty. A layout the user already has is left as it is.
                    if (this.ActiveDocRep != null
                        && this.ActiveDocRep.ReportView != null
                        && this.ActiveDocRep.ReportView.VisibleWidthDictionary != null
                        && this.ActiveDocRep.ReportView.HiddenWidthDictionary != null
                        && this.ActiveDocRep.ReportView.VisibilityDictionary != null
                        && !this.ActiveDocRep.ReportView.VisibleWidthDictionary.Any()
                        && !this.ActiveDocRep.ReportView.HiddenWidthDictionary.Any()
                        && !this.ActiveDocRep.ReportView.VisibilityDictionary.Any())
                    {
                        // Takes the first 8 properties that reflection returns for
                        // JsReportCheckEntry. Each writable one gets a visible width of 80, a
                        // hidden width of 0, and visibility true, because 80 > 0. If the type has
                        // fewer than 8 properties, nothing is added.
                        const int NUM = 8;
                        const double DEFWIDTH = 80;
                        PropertyInfo[] propertyInfos = typeof(JsReportCheckEntry).GetProperties();
                        if (propertyInfos.Length >= NUM)
                        {
                            for (int i = 0; i < NUM; i++)
                            {
                                PropertyInfo propertyInfo = propertyInfos[i];
                                if (propertyInfo.CanWrite)
                                {
                                    string propertyName = propertyInfo.Name;
                                    if (!this.ActiveDocRep.ReportView.VisibleWidthDictionary.ContainsKey(propertyName))
                                    {
                                        this.ActiveDocRep.ReportView.VisibleWidthDictionary.Add(propertyName, DEFWIDTH);
                                    }
                                    if (!this.ActiveDocRep.ReportView.HiddenWidthDictionary.ContainsKey(propertyName))
                                    {
                                        this.ActiveDocRep.ReportView.HiddenWidthDictionary.Add(propertyName, 0);
                                    }
                                    if (!this.ActiveDocRep.ReportView.VisibilityDictionary.ContainsKey(propertyName))
                                    {
                                        bool isVisible = (DEFWIDTH > 0);
                                        this.ActiveDocRep.ReportView.VisibilityDictionary.Add(propertyName, isVisible);
                                    }
                                }
                            }
                        }
                        // Unless every dictionary ends up with exactly 8 entries, for example when
                        // one of the first 8 properties is read-only and was skipped, all three
                        // are cleared so that no partial layout is kept.
                        if (this.ActiveDocRep.ReportView.VisibleWidthDictionary.Count != NUM
                            || this.ActiveDocRep.ReportView.HiddenWidthDictionary.Count != NUM
                            || this.ActiveDocRep.ReportView.VisibilityDictionary.Count != NUM)
                        {
                            this.ActiveDocRep.ReportView.VisibleWidthDictionary.Clear();
                            this.ActiveDocRep.ReportView.HiddenWidthDictionary.Clear();
                            this.ActiveDocRep.ReportView.VisibilityDictionary.Clear();
                        }
                        else
                        {
                            // Called only when the full 8-column default layout was seeded.
                            ActiveDocRep.ReportView.NotifyWidthChanged();
                        }
                    }

                    // ReportView.Rule is assigned whenever a report is shown, whatever the
                    // layout dictionaries held on entry.
                    if (this.ActiveDocRep != null && this.ActiveDocRep.ReportView != null)
                    {
                        // Rule is set to the rule or folder passed in when Reports is non-empty,
                        // and to null otherwise.
                        if (Initializer.CheckIMSharedPanelsData.Reports.Any())
                        {
                            this.ActiveDocRep.ReportView.Rule = jsRQ;
                        }
                        else
                        {
                            this.ActiveDocRep.ReportView.Rule = null;
                        }
                    }
                }
            }
            // True only when at least one report was placed into Reports by this call.
            return r;
        }
    }
}
