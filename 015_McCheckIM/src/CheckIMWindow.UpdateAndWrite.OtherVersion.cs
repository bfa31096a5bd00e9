/*
 * Lets the rule-check window renumber its rule tree, build the rule lists for the left and right
 * input combo boxes, and save rules and reports. UpdateRulesNumbering walks the rules recursively
 * and can collect a number-to-Guid map of non-folder rules. UpdateComboBoxRulesItemsSource reads
 * the rules in ActiveDocRep.CheckIMRulesDict. The tree bound to treeView is written either as
 * indented JSON to a file or, wrapped in JsRuleRoot, into the active document's binary storage.
 * Reports are stored as versioned stream blocks, one storage entry per block.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using Microsoft.Win32;

using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.BimAccess;
using Pelvira.Forms;
using Pelvira.INSTAPI;
using Pelvira.Geometry;

using McCheckIM.RuleClasses;
using Newtonsoft.Json;
using Region = System.Drawing.Region;
using Point = System.Windows.Point;
using System.Security.Policy;
using Pelvira.FacilityManagement;

namespace McCheckIM
{
    /// <summary>
    /// Интерфейс плагина по проверке ИМ
    /// </summary>
    public partial class CheckIMWindow : UserControl
    {
        /// <summary>
        /// Обновить нумерацию запросов
        /// </summary>
        /// <param name="rules">Запросы</param>
        /// <param name="rulesNumbersGuidsDict">Словарь ссылок номер-Guid запроса</param>
        /// <param name="hierarchicalPrefix">Иерархическая часть номера</param>
        private void UpdateRulesNumbering(ObservableCollection<JsRuleQuery> rules,
                                          // Иерархия номера
                                          string hierarchicalPrefix = null,
                                          // Словарь ссылок номер-Guid запроса
                                          Dictionary<string, string> rulesNumbersGuidsDict = null)
        {
            // A null collection returns at once, which also ends the recursion at rules without
            // children.
            if (rules == null)
                return;

            // The position index gives the last part of the number, so numbers follow the current
            // order of the collection.
            for (int i = 0; i < rules.Count; i++)
            {
                var curRule = rules[i];

                // Корневой запрос не меняем
                if (curRule.Parent != null)
                {
                    // Единичная проверка
                    var dotPrefix = string.IsNullOrEmpty(hierarchicalPrefix) ? string.Empty : ".";
                    // For example, the third child under prefix "2" becomes "2.3", and the third
                    // rule with an empty prefix becomes "3".
                    curRule.Number = $"{hierarchicalPrefix}{dotPrefix}{i + 1}";

                    // Folders get a number but are not recorded. The map is optional, and when a
                    // number is already present the first Guid stored is kept.
                    if (!curRule.IsFolder && curRule.Number != null && rulesNumbersGuidsDict != null && !rulesNumbersGuidsDict.ContainsKey(curRule.Number))
                        rulesNumbersGuidsDict.Add(curRule.Number, curRule.Guid);
                }

                // Recursion runs for root rules as well, so their unchanged Number becomes the
                // prefix of their children.
                UpdateRulesNumbering(curRule.Children, curRule.Number, rulesNumbersGuidsDict);
            }
        }

        /// <summary>
        /// Обновить ItemsSource в ComboBoxe
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="isLeft">Левый/true или правый/false ComboBox</param>
        private void UpdateComboBoxRulesItemsSource(object sender, bool isLeft)
        {
            // Does nothing without an active document repository or when the sender is not a
            // ComboBox.
            if (ActiveDocRep == null || !(sender is ComboBox))
                return;

            var comboBoxChecks = sender as ComboBox;
            if (!(comboBoxChecks.DataContext is JsRuleQuery))
                return;

            var curRule = comboBoxChecks.DataContext as JsRuleQuery;

            // Обновить ItemsSource и сохранить выбранный guid
            var rulesSource = isLeft ? curRule.InputSetChecksSourceLeft : curRule.InputSetChecksSourceRight;
            // The selected Guid is read before the list is cleared and assigned back after it is
            // refilled, so the selection is restored after the rebuild.
            var guid = isLeft ? curRule.InputSetCheckGuidLeft : curRule.InputSetCheckGuidRight;

            rulesSource.Clear();

            // The first entry is always the one keyed "Parent", shown with a resource text.
            var tbxParent = new TextBlock() { Text = Properties.Resources.IDS_PARENT };
            rulesSource.Add(new KeyValuePair<string, TextBlock>("Parent", tbxParent));

            // Заполнить ItemsSource для комбо блока
            foreach (var iRule in ActiveDocRep.CheckIMRulesDict.Values)
            {
                // Only non-folder rules other than the rule being edited can be chosen, so a rule
                // cannot use itself as input.
                if (iRule.IsFolder)
                    continue;

                // Запретить выбор самого запроса
                if (iRule.Guid == curRule.Guid)
                    continue;

                // The entry text is bound one-way to NumberWithSharpAndName, so it follows later
                // renumbering or renaming of that rule.
                TextBlock tbx = new TextBlock();
                Binding binding = new Binding();
                binding.Source = iRule;
                binding.Path = new PropertyPath(nameof(JsRuleQuery.NumberWithSharpAndName));
                binding.Mode = BindingMode.OneWay;
                binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                BindingOperations.SetBinding(tbx, TextBlock.TextProperty, binding);

                rulesSource.Add(new KeyValuePair<string, TextBlock>(iRule.Guid, tbx));
            }

            if (isLeft)
                curRule.InputSetCheckGuidLeft = guid;
            else
                curRule.InputSetCheckGuidRight = guid;
        }

        // Read filename and write Rules to file Json
        public bool WriteRulesToFile(string fileName)
        {
            // Returns true only when serialization succeeded, the text was not blank and the file
            // exists after writing.
            bool isSuccess = false;

            if (fileName != null)
            {
                string dataToExport = string.Empty;
                bool isRulesGetData = false;

                // The export flag stays raised only while serializing. The catch swallows errors,
                // so the flag is always lowered afterwards.
                Initializer.IsRulesOrReportsExportInProgress = true;
                try
                {
                    // Any other ItemsSource type leaves nothing to export and the method returns
                    // false.
                    if (treeView.ItemsSource is ObservableCollection<JsRuleQuery>)
                    {
                        dataToExport = Newtonsoft.Json.JsonConvert.SerializeObject(treeView.ItemsSource, Newtonsoft.Json.Formatting.Indented);
                        isRulesGetData = true;
                    }
                }
                catch (Exception ex)
                {
                    McContext.DebugOutputMessage(ex);
                }

                Initializer.IsRulesOrReportsExportInProgress = false;

                // Blank JSON is never written, so a failed serialization leaves an existing file
                // untouched.
                if (isRulesGetData && !string.IsNullOrWhiteSpace(dataToExport))
                {
                    try
                    {
                        File.WriteAllText(fileName, dataToExport);

                        // Success is judged by the file's existence after the write.
                        if (File.Exists(fileName))
                            isSuccess = true;
                    }
                    catch (Exception ex)
                    {
                        McContext.DebugOutputMessage(ex);
                    }
                }
            }

            return isSuccess;
        }

        // Write rules to document
        private void WriteRulesToDocument()
        {
            // Получить текущий документ
            var doc = McDocument.ActiveDocument;
            if (doc == null || treeView == null)
                return;

            if (!(treeView.ItemsSource is ObservableCollection<JsRuleQuery>))
                return;

            // Unlike the file export, the collection is wrapped in JsRuleRoot and serialized
            // without indentation.
            var dataToExportScript = Newtonsoft.Json.JsonConvert.SerializeObject(new JsRuleRoot() { rules = (ObservableCollection<JsRuleQuery>)treeView.ItemsSource });
            byte[] byteArray = null;
            if (dataToExportScript != null)
            {
                // Записать rules в документ
                McStream mcStream = new McStream();
                // The stream steps are chained with &&, so the document is written only if every
                // step succeeds.
                if (mcStream.PutVersion(VersionOfStream.FirstVersion, VersionOfPieceOfStream.Uninitialized) &&
                    mcStream.PutString(dataToExportScript) && mcStream.WriteVersionBlockEnd() &&
                    mcStream.GetRawData(ref byteArray))
                {
                    doc.WriteBynaryData(BynaryData.IfcCheckModelRulesScriptStorage, byteArray);
                }
            }
        }

        // Write reports to document
        private void WriteReportsToDocument()
        {
            try
            {
                // Записать данные в текущий документ
                var doc = McDocument.ActiveDocument;
                // A document with a null ID is skipped. The finally block still restores the
                // cursor.
                if (doc == null || doc.ID.IsNull)
                    return;

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                // The argument evaluates to 67108863 (int.MaxValue divided by 32, with the
                // remainder dropped).
                var reportsJs = GetReportsJsonBlocks(int.MaxValue/32);
                if (reportsJs != null && reportsJs.Any())
                {
                    for (int i = 0; i < reportsJs.Count; i++)
                    {
                        // Записать reports в документ
                        var mcStream = new McStream();

                        // Each block gets its own stream marked SecondVersion, while the rules use
                        // FirstVersion.
                        if (mcStream.PutVersion(VersionOfStream.SecondVersion, VersionOfPieceOfStream.Uninitialized) &&
                            mcStream.PutString(reportsJs[i]) && mcStream.WriteVersionBlockEnd())
                        {
                            byte[] byteArray = null;
                            if (mcStream._GetRawData(ref byteArray, true))
                            {
                                // Blocks are stored under the reports key with a suffix of their
                                // index, for example "_0", "_1".
                                doc.WriteBynaryData($"{BynaryData.IfcCheckModelReportsStorage}_{i}", byteArray);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so a failure partway leaves the blocks written before it
                // in the document.
                McContext.DebugOutputMessage(ex);
            }
            finally
            {
                // Runs on every exit path, including the early returns, so the wait cursor never
                // stays set.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }
    }
}
