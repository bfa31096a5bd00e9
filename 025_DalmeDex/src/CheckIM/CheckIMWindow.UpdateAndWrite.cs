/*
 * Keeps the CheckIM rule tree up to date and saves rules and reports. Rules are numbered by their
 * place in the tree. Each rule's list of IFC files where checking is disabled is rebuilt from the
 * active document representation. The left or right combo box of a rule is refilled with the other
 * rules. The rule collection bound to the tree view is serialized to JSON and written either to a
 * user-chosen file or into the active document as versioned binary data. Reports are split into
 * blocks, and each block is stored under its own numbered key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.BimAccess;
using Pelvira.Constants;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using DalmeDex.IFC;
using DalmeDex.CheckIM.RuleClasses;

namespace DalmeDex.CheckIM
{
    public partial class CheckIMWindow : UserControl
    {
        /// <summary>
        /// Обновить список ifc файлов, которые не доступны для проверки
        /// </summary>
        /// <param name="rule"></param>
        private void UpdateNotAvailableToCheckIfcFilePaths(JsRuleQuery rule)
        {
            // Null rules and folders return early and keep their current list; folders never get a
            // disabled-files list.
            if (rule == null || rule.IsFolder)
                return;

            // Получить текущий документ
            var doc = McDocument.ActiveDocument;
            if (doc == null)
                return;

            // Получить доступ к классу взаимодествия с базой ifc
            var acess = McDynamicBimAccess.GetAccess();
            if (acess == null)
                return;

            // Очистка коллекции
            while (rule.NotAvailableToCheckIfcFilePaths.Count > 0)
                rule.NotAvailableToCheckIfcFilePaths.RemoveAt(rule.NotAvailableToCheckIfcFilePaths.Count - 1);

            // Each IFC file of the active document is tested. A file is recorded only when the
            // rule has a system name and the BIM access says checking is disabled for this
            // document, path and name. A rule with an empty SysName therefore ends with an empty
            // list.
            foreach (var ifcFileRep in ActiveDocRep.IfcDocRep.IfcFileReps.Values)
            {
                var curIfcPath = ifcFileRep.FilePath;

                // Проверка доступности статуса проверки ifc элемента
                if (!string.IsNullOrEmpty(rule.SysName) && !acess.IsCheckingEnabled(doc.ID, curIfcPath, rule.SysName))
                    rule.NotAvailableToCheckIfcFilePaths.Add(curIfcPath);
            }
        }

        /// <summary>
        /// Numbers rules recursively by their 1-based position, joined by dots. With a null prefix,
        /// children become "1", "2", and so on; the children of "2" become "2.1", "2.2". The
        /// optional dictionary collects number-to-Guid pairs for non-folder rules only, and the
        /// first rule seen for a number wins.
        /// </summary>
        private void UpdateRulesNumbering(System.Collections.ObjectModel.ObservableCollection<JsRuleQuery> rules, string hierarchicalPrefix = null, Dictionary<string, string> rulesNumbersGuidsDict = null)
        {
            if (rules == null)
                return;
            for (int i = 0; i < rules.Count; i++)
            {
                var rule = rules[i];
                // Rules without a Parent keep whatever Number they already have. That value still
                // becomes the prefix for their children in the recursive call below.
                if (rule.Parent != null)
                {
                    string dot = string.IsNullOrEmpty(hierarchicalPrefix) 
                        ? string.Empty : ".";
                    rule.Number = string.Format("{0}{1}{2}", hierarchicalPrefix, dot, i + 1);
                    if (!rule.IsFolder && rule.Number != null && rulesNumbersGuidsDict != null && !rulesNumbersGuidsDict.ContainsKey(rule.Number)) 
                    {
                        rulesNumbersGuidsDict.Add(rule.Number, rule.Guid);
                    }
                }
                UpdateRulesNumbering(rule.Children, rule.Number, rulesNumbersGuidsDict);
            }
        }


        private void UpdateComboBoxRulesItemsSource(object sender, bool isLeft)
        {
            if (ActiveDocRep != null && sender is ComboBox) 
            {
                var cb = (ComboBox)sender;
                if (cb.DataContext is JsRuleQuery)
                {
                    var query = (JsRuleQuery)cb.DataContext;
                    JsRuleQuery qParent = null;
                    if (query.Parent != null && !query.Parent.IsFolder)
                        qParent = query.Parent;

                    // Left and right each have their own items source and selected guid on the
                    // query, so the two combo boxes are filled independently.
                    var collection = isLeft 
                        ? query.InputSetChecksSourceLeft : query.InputSetChecksSourceRight;
                    string selectedGuid = isLeft
                        ? query.InputSetCheckGuidLeft : query.InputSetCheckGuidRight;
                    // The selected guid was read before this Clear and is assigned back at the
                    // end, so the user's choice is carried over the rebuild.
                    collection.Clear();
                    // The first entry always uses the fixed key "Parent", ahead of the rule
                    // entries.
                    var tbParent = new TextBlock { Text = Properties.Resources.IDS_PARENT };
                    collection.Add(new KeyValuePair<string, TextBlock>("Parent", tbParent));

                    foreach (var rule in ActiveDocRep.CheckIMRulesDict.Values)
                    {
                        // Folders and the query itself are left out, so a rule cannot choose
                        // itself as an input set.
                        if (!rule.IsFolder && rule.Guid != query.Guid) 
                        {
                            var tb = new TextBlock();
                            // The OneWay binding to NumberWithSharpAndName keeps the entry text in
                            // step when the rule is renumbered or renamed.
                            BindingOperations.SetBinding(tb, TextBlock.TextProperty, 
                                new Binding { 
                                    Source = rule, 
                                    Path = new PropertyPath("NumberWithSharpAndName"), 
                                    Mode = BindingMode.OneWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                }
                            );
                            collection.Add(new KeyValuePair<string, TextBlock>(rule.Guid, tb));
                        }
                    }

                    if (isLeft)
                        query.InputSetCheckGuidLeft = selectedGuid;
                    else
                        query.InputSetCheckGuidRight = selectedGuid;
                }
            }
        }


        /// <param name="fileName">Путь к файлу правил, указываемых пользователем</param>
        public bool WriteRulesToFile(string fileName)
        {
            // Returns true only if serialization succeeded, the JSON is not blank, and the file
            // exists after writing. A null path returns false without touching the export flag.
            bool result = false;
            if (fileName != null)
            {
                string jsonString = string.Empty;
                bool ok = false;
                // The export flag is held only during serialization. Because the catch swallows
                // exceptions, the flag is reset below on both the success and the failure path.
                Initializer.IsRulesOrReportsExportInProgress = true;
            
                try
                {
                    if (treeView.ItemsSource
                       is System.Collections.ObjectModel.ObservableCollection<JsRuleQuery> rules)
                    {
                        // Serializes the bare collection as an indented array, without the
                        // JsRuleRoot wrapper used when writing into the document.
                        jsonString = JsonConvert.SerializeObject(rules, Newtonsoft.Json.Formatting.Indented);
                        ok = true;
                    }
                }
                catch (Exception e)
                {
                    McContext.DebugOutputMessage(e);
                }
                Initializer.IsRulesOrReportsExportInProgress = false;
                if (ok && !string.IsNullOrWhiteSpace(jsonString))
                {
                    try
                    {
                        // Write errors are only logged and leave result false.
                        File.WriteAllText(fileName, jsonString);
                        if (File.Exists(fileName))
                        {
                            result = true;
                        }
                    }
                    catch (Exception e)
                    {
                       McContext.DebugOutputMessage(e);
                    }
                }
            }
            return result;
        }


        
        /// <summary>
        /// Stores the rules inside a JsRuleRoot as a version 1.0 stream under a single fixed key.
        /// The data is written only when every stream step succeeds; otherwise nothing is written.
        /// There is no exception handling here.
        /// </summary>
        private void WriteRulesToDocument()
        {
            var doc = McDocument.ActiveDocument;

            if (doc != null && treeView != null
                && treeView.ItemsSource
                as System.Collections.ObjectModel.ObservableCollection<JsRuleQuery> != null)
            {
                string jsonString =
                    JsonConvert.SerializeObject(new JsRuleRoot { rules = (System.Collections.ObjectModel.ObservableCollection<JsRuleQuery>)treeView.ItemsSource });
                byte[] rawData = null;
                if (jsonString != null)
                {
                    var stream = new McStream();
                    if (stream.PutVersion(1, 0) && stream.PutString(jsonString) 
                        && stream.WriteVersionBlockEnd() && stream.GetRawData(out rawData))
                    {
                        doc.WriteBynaryData("IfcCheckModelRulesScriptStorage", rawData);
                    }
                }
            }
        }


        /// <summary>
        /// Shows a wait cursor while the reports are saved and restores the default cursor in
        /// finally, even after an error.
        /// </summary>
        private void WriteReportsToDocument()
        {
            try
            {
                var doc = McDocument.ActiveDocument;
                if (doc == null || doc.ID.IsNull)
                    return;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // The limit passed is 16 * 1024 * 1024 = 16,777,216 and sets the block size for
                // GetReportsJsonBlocks.
                var reportsBlocks = GetReportsJsonBlocks(16 * 1024 * 1024);
                if (reportsBlocks != null && reportsBlocks.Any())
                {
                    // Block i is saved under "IfcCheckModelReportsStorage_i", for example _0, _1
                    // and _2 for three blocks. Each block is its own version 2.0 stream, and a
                    // block whose stream steps fail is skipped without stopping the others.
                    for (int i = 0; i < reportsBlocks.Count; i++)
                    {
                        var stream = new McStream();
                        if (stream.PutVersion(2, 0) && stream.PutString(reportsBlocks[i]) 
                            && stream.WriteVersionBlockEnd())
                        {
                            byte[] rData = null;
                            if (stream._GetRawData(out rData, true))
                                doc.WriteBynaryData(string.Format("{0}_{1}", "IfcCheckModelReportsStorage", i), rData);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                McContext.DebugOutputMessage(e);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }
    }
}
