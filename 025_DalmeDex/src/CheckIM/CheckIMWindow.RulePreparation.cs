/*
 * Helpers of the check window for measuring text, moving the caret, resetting list and tree state,
 * reloading rules from a JSON file and rehighlighting rules from the selected reports.
 * PrepareNestedRuleForCheck fills a rule's left and right object sets, and its object pairs, from
 * the reports of another rule that it takes as input. Loading rules runs in a fixed order: the
 * document's rules and its rule dictionary are cleared, RepairRules registers every rule in the
 * dictionary and aligns its parameters with a template by system name, and then each rule's file
 * paths and check availability are refreshed. Most methods work on shared state held by
 * ActiveDocRep and Initializer.CheckIMSharedPanelsData.
 */
using System;
using System.Linq;
using System.IO;
using System.Buffers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Collections.Concurrent;
using Pelvira;
using Pelvira.Constants;
using Pelvira.AplicationServices;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Runtime;
using Pelvira.Plugins;
using Pelvira.Events;
using DalmeDex.CheckIM.ReportClasses;
using DalmeDex.CheckIM.RuleClasses;
using IfcStoreyKey = System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<string>>; 
using IfcObjectIdsDict = System.Collections.Generic.Dictionary<string, System.Collections.Generic.HashSet<DalmeDex.CheckIM.IfcIdSet>>; 
using PropertiesDict = System.Collections.Generic.Dictionary<Pelvira.McObjectId, System.Collections.Generic.List<System.Collections.Generic.HashSet<IfcPropertyForQuery>>>;
using AddedBrushInfo = System.Collections.Generic.Dictionary<System.Tuple<System.Guid?, System.Guid?, Pelvira.Geometry.McPointGroup>, System.Collections.Generic.List<Pelvira.McObjectId>>;
using TempBrushInfo = System.Collections.Generic.Dictionary<System.Guid, System.Collections.Generic.Dictionary<System.Guid?, DalmeDex.RulesEditor.TempBrushInfo>>;
using LOD = OurBCFPanel.class_objectPainterDO.LODClass;
using DalmeDex.IFC.IfcStructureClasses;
using DalmeDex.CheckIM.RuleParameterCreatorClasses;
using IfcFilePath = System.String; 
using IfcMarkText = System.String; 
using DalmeDex.RulesEditor;

namespace DalmeDex.CheckIM
{
    public partial class CheckIMWindow : UserControl
    {
		private Size MeasureTextBlockText(TextBlock textBlock)
		{
			Size result = default(Size);

			if (textBlock != null)
			{
				result = textBlock.RenderSize;

				// Measures the text with the block's own font settings and the pixels-per-dip of
				// its display, so the size is that of the rendered string rather than the block's
				// layout box.
				FormattedText formattedText = new FormattedText(
					textBlock.Text,
					CultureInfo.CurrentCulture,
					FlowDirection.LeftToRight,
					new Typeface(textBlock.FontFamily, 
								 textBlock.FontStyle, 
								 textBlock.FontWeight, 
								 textBlock.FontStretch),
					textBlock.FontSize,
					Brushes.Black,
					new NumberSubstitution(),
					VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);
				result = new Size(formattedText.Width, formattedText.Height); 
			}

			// A null block yields a zero size.
			return result;
		}
				
        private void MoveTextBoxCaretToEnd(TextBox textBox)
        {
			if (textBox != null)
			{
				// Focus comes first so that the caret moved below is shown in the focused box.
				textBox.Focus();

				if (!String.IsNullOrEmpty(textBox.Text))
				{
					textBox.CaretIndex = textBox.Text.Length;
				}
			}
        }

		/// <summary>
		/// Returns false when a side that takes its input from another check cannot resolve that
		/// check, or when it ends up with no objects at all.
		/// </summary>
		private bool PrepareNestedRuleForCheck(JsRuleQuery jsRQ)
		{
			if (jsRQ == null)
            {
				return false;
			}

			bool isInputSetLeftCheck = jsRQ.InputSetLeft == "Check";
			bool isInputSetRightCheck = jsRQ.InputSetRight == "Check";
			bool isSelectPairs = jsRQ.IsSelectPairs();

			// In pair mode the right sets are rebuilt from the pairs, so their old contents are
			// dropped here.
			if (isSelectPairs)
			{
				jsRQ.IfcObjectIdsRight.Clear();
				jsRQ.NotIfcObjectIdsRight.Clear();
			}

			ObservableCollection<JsReport> reportsLeft = null;
			JsRuleQuery referencedJsRQLeft = null;
			if (isInputSetLeftCheck)
			{
				if (GetInputSetCheck(jsRQ, true, out referencedJsRQLeft))
				{
					reportsLeft = Initializer.CheckIMSharedPanelsData.GetReports(referencedJsRQLeft, false);
				}
				else
				{
					return false;
				}
			}

			ObservableCollection<JsReport> reportsRight = null;
			JsRuleQuery referencedJsRQRight = null;
			// In pair mode, or for a single-object list, the right side reads no reports, because
			// the pairs come from the left reports.
			if (isInputSetRightCheck && jsRQ.IsSingleObjectList == false && !isSelectPairs)
			{
				if (GetInputSetCheck(jsRQ, false, out referencedJsRQRight))
				{
					reportsRight = Initializer.CheckIMSharedPanelsData.GetReports(referencedJsRQRight, false);
				}
				else
				{
					return false;
				}
			}

			// Pass 0 handles the left side and pass 1 the right side, each with its own reports
			// and target sets.
			for (int i = 0; i < 2; i++)
			{
				bool isLeft = (i == 0);

				ObservableCollection<JsReport> reports = isLeft ? reportsLeft : reportsRight;

				if (reports != null)
				{
					string selectLeftOrRight = isLeft ? jsRQ.SelectLeft : jsRQ.SelectRight;
					string whichLeftOrRight = isLeft ? jsRQ.WhichLeft : jsRQ.WhichRight;

					// "Left" или "Right".
					bool isSelectLeft = false;
					// Any value other than "Left" selects the right-hand object ids.
					if (selectLeftOrRight == "Left")
                    {
						isSelectLeft = true;
                    }

					// Passed, NotPassed или All.
					bool isSelectPassed = false;
					bool isSelectNotPassed = false;
					bool isSelectAll = false;
					// With an unrecognised value all three flags stay false, so only entries whose
					// output is null get through.
					if (whichLeftOrRight == "Passed")
                    {
						isSelectPassed = true;
					}
					else if (whichLeftOrRight == "NotPassed")
                    {
						isSelectNotPassed = true;
					}
					else if (whichLeftOrRight == "All")
                    {
						isSelectAll = true;
					}

					foreach (JsReport report in reports)
					{
						foreach (JsReportCheck reportCheck in report.Checks)
						{
							// Ids are gathered per check into a set, so an id listed by several
							// entries is resolved only once.
							HashSet<string> guids = new HashSet<string>();

							foreach (JsReportCheckEntry reportCheckEntry in reportCheck.Entries)
							{
								// IsOutputPositive is nullable, and null counts as neither
								// positive nor negative.
								bool isEntryOutputPositive = (reportCheckEntry.IsOutputPositive == true);

								// baseStatus == false
								bool isEntryOutputNegative = (reportCheckEntry.IsOutputPositive == false);

								// An entry is taken when "All" is selected or its output is null.
								// Otherwise positive entries need "Passed" and negative ones
								// "NotPassed". For example, with "Passed", an entry whose output
								// is false is skipped.
								bool isEntryOutputAny = isSelectAll || (!isEntryOutputPositive && !isEntryOutputNegative);

								// Если реализуется пункт И или пункт ИЛИ.
								if (isEntryOutputAny
									||
									(isEntryOutputPositive && (isEntryOutputAny || isSelectPassed)) 
									|| 
									(isEntryOutputNegative && (isEntryOutputAny || isSelectNotPassed)))
								{
									// Если на объект нужно сделать выборку.
									if (isSelectPairs)
                                    {
										// A blank output is stored as an empty string in the pair.
										string output = string.Empty;

										if (!String.IsNullOrWhiteSpace(reportCheckEntry.Output))
                                        {
											output = reportCheckEntry.Output;
										}

										// Each selected id is paired with every id on the other
										// side. With SelectLeft, left [A, B] and right [C] give
										// the pairs (A, C, output) and (B, C, output).
										List<string> selectedObjectIds = isSelectLeft ? reportCheckEntry.ObjectIdsLeft : reportCheckEntry.ObjectIdsRight;
										List<string> selectedOtherObjectIds = isSelectLeft ? reportCheckEntry.ObjectIdsRight : reportCheckEntry.ObjectIdsLeft;
										if (selectedObjectIds != null)
                                        {
											foreach (string selectedObjectId in selectedObjectIds)
											{
												guids.Add(selectedObjectId);

												if (selectedOtherObjectIds != null)
                                                {
													foreach (string selectedOtherObjectId in selectedOtherObjectIds)
													{
														jsRQ.Pairs.Add(new string[] { selectedObjectId, selectedOtherObjectId, output });
													}
												}
											}
										}
									}
									else if (isSelectLeft)
									{
										if (reportCheckEntry.ObjectIdsLeft != null)
										{
											foreach (string guid in reportCheckEntry.ObjectIdsLeft)
											{
												guids.Add(guid);
											}
										}
									}
									else
									{
										if (reportCheckEntry.ObjectIdsRight != null)
										{
											foreach (string guid in reportCheckEntry.ObjectIdsRight)
											{
												guids.Add(guid);
											}
										}
									}
								}
							}

							IfcObjectIdsDict currentIfcObjectIds = isLeft ? jsRQ.IfcObjectIdsLeft : jsRQ.IfcObjectIdsRight;
							HashSet<long> currentNotIfcObjectIds = isLeft ? jsRQ.NotIfcObjectIdsLeft : jsRQ.NotIfcObjectIdsRight;
							foreach (string guid in guids)
							{
								// Each id carries a one-character prefix before its value. Ids of
								// length one or less are ignored.
								if (guid.Length > 1)
								{
									string c = guid.Substring(0, 1);
									string currentGuid = guid.Substring(1);

									// A "G" id is added only when the global-id maps and the file
									// map all know it. It is then grouped under its IFC file path,
									// so "GABC" is looked up as "ABC".
									if (c == "G")
									{
										if (!String.IsNullOrWhiteSpace(currentGuid))
										{
											if (ActiveDocRep.GlobalIdsWithIfcNodeReps.ContainsKey(currentGuid)
												&& ActiveDocRep.GlobalIdsWithIfcIds.ContainsKey(currentGuid))
											{
												IfcNodeRep ifcNodeRep = ActiveDocRep.GlobalIdsWithIfcNodeReps[currentGuid];
												int ifcId = ActiveDocRep.GlobalIdsWithIfcIds[currentGuid];

												if (ActiveDocRep.IfcFileReps.ContainsKey(ifcNodeRep.IfcFileRepKey))
												{
													IfcFileRep ifcFileRep = ActiveDocRep.IfcFileReps[ifcNodeRep.IfcFileRepKey];
													IfcIdSet ifcIdSet = new IfcIdSet(
														currentGuid,
														ifcId);

													// The first id for a file path creates that path's
													// set, and later ids join it.
													if (currentIfcObjectIds.ContainsKey(ifcFileRep.FilePath))
                                                    {
														currentIfcObjectIds[ifcFileRep.FilePath].Add(ifcIdSet);
													}
													else
                                                    {
														currentIfcObjectIds.Add(ifcFileRep.FilePath, new HashSet<IfcIdSet>() { ifcIdSet });
                                                    }
												}
											}
										}
									}
									else if (c == "H")
									{
										// An "H" id is a number. It is kept only if the referenced
										// rule's Copy lists it on either side, and ids that do not
										// parse are ignored.
										JsRuleQuery jsRQ1 = isLeft ? referencedJsRQLeft : referencedJsRQRight;
										if (jsRQ1 != null)
                                        {
											if (jsRQ1.Copy != null)
                                            {
												JsRuleQuery jsRQ1Copy = jsRQ1.Copy;

												long notIfcObjectId;
												if (Int64.TryParse(currentGuid, out notIfcObjectId))
												{
													if (jsRQ1Copy.NotIfcObjectIdsLeft.Contains(notIfcObjectId)
														|| jsRQ1Copy.NotIfcObjectIdsRight.Contains(notIfcObjectId))
													{
														currentNotIfcObjectIds.Add(notIfcObjectId);

														if (jsRQ1Copy.NotIfcObjects.ContainsKey(notIfcObjectId)
															&& !jsRQ.NotIfcObjects.ContainsKey(notIfcObjectId))
														{
															// The object data, its properties and its center
															// lines are copied from the referenced copy. Keys
															// that this rule already holds are not overwritten.
															jsRQ.NotIfcObjects.Add(notIfcObjectId, jsRQ1Copy.NotIfcObjects[notIfcObjectId]);
														}

														if (jsRQ1Copy.NotIfcObjectsProperties.ContainsKey(notIfcObjectId)
															&& !jsRQ.NotIfcObjectsProperties.ContainsKey(notIfcObjectId))
														{
															jsRQ.NotIfcObjectsProperties.Add(notIfcObjectId, jsRQ1Copy.NotIfcObjectsProperties[notIfcObjectId]);
														}

														if (jsRQ1Copy.NotIfcObjectsCenterLines.ContainsKey(notIfcObjectId)
															&& !jsRQ.NotIfcObjectsCenterLines.ContainsKey(notIfcObjectId))
														{
															jsRQ.NotIfcObjectsCenterLines.Add(notIfcObjectId, jsRQ1Copy.NotIfcObjectsCenterLines[notIfcObjectId]);
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			// A null IsSingleObjectList counts as false, i.e. a two-list rule.
			bool isSingleObjectList = jsRQ.IsSingleObjectList.GetValueOrDefault();
			bool isIfcIdsLeft = jsRQ.IfcObjectIdsLeft.Any();
			bool isIfcIdsRight = jsRQ.IfcObjectIdsRight.Any();
			bool isNotIfcIdsLeft = jsRQ.NotIfcObjectIdsLeft.Any();
			bool isNotIfcIdsRight = jsRQ.NotIfcObjectIdsRight.Any();

			// Если нужно, чтобы что-то прошло.
			if (isSingleObjectList && (isIfcIdsLeft || isNotIfcIdsLeft) && !isIfcIdsRight && !isNotIfcIdsRight)
            {
				return true;
			}
			// A two-list rule succeeds when both sides hold objects.
			if (!isSingleObjectList && (isIfcIdsLeft || isNotIfcIdsLeft) && (isIfcIdsRight || isNotIfcIdsRight))
			{
				return true;
			}

			// Если нужно, чтобы что-то "не прошло".
			if (isInputSetLeftCheck && !isIfcIdsLeft && !isNotIfcIdsLeft)
            {
				return false;
            }
			if (isInputSetRightCheck && !isIfcIdsRight && !isNotIfcIdsRight && !isSelectPairs)
			{
				return false;
			}

			// All remaining cases succeed, including sides that are not fed by a check and are
			// still empty.
			return true;
		}

		/// <summary>
		/// Runs only while the tab is visible and the document has appended objects. The document
		/// id is recorded, the objects are registered, and the list is cleared so the same ids are
		/// not registered again. Exceptions are only logged.
		/// </summary>
		private void ProcessAppendedObjects()
		{
			try
			{
				if (!Utils.GetTabVisibility(m_panelWrapper)
					||
					(ActiveDocRep == null || ActiveDocRep.AppendedObjectIds == null || !ActiveDocRep.AppendedObjectIds.Any()))
				{
					return;
				}

				m_docWithAppendedObjectIds.Add(ActiveDocRep.Id);

				RegisterNotIfcObjects(ActiveDocRep.AppendedObjectIds);

				ActiveDocRep.AppendedObjectIds.Clear();
			}
			catch (Exception e)
            {
				McContext.DebugOutputMessage(e);
			}
		}

		/// <summary>
		/// Acts only when the selected rule is not in folder edit mode and its tree item has
		/// keyboard focus. It then deselects the item, clears the shared reports and disables the
		/// delete button.
		/// </summary>
		private void ResetTreeViewSelection()
		{
			if (treeView != null && treeView.SelectedItem is JsRuleQuery)
            {
				JsRuleQuery jsRQ = (JsRuleQuery)treeView.SelectedItem;
				if (!jsRQ.IsFolderEditMode)
                {
					TreeViewItem treeViewItem = GetRuleTreeViewItem(jsRQ);
					if (treeViewItem != null)
					{
						if (treeViewItem.IsFocused)
						{
							Keyboard.ClearFocus();
							treeViewItem.IsSelected = false;
							jsRQ.IsFolderEditMode = false;
							Initializer.CheckIMSharedPanelsData.Reports.Clear();
							ButtonStateProvider.ButtonState.ButtonDeleteEnabled = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the items and the Tag together, so neither one keeps data from an earlier source.
		/// </summary>
		private void ResetComboBoxSource(ComboBox comboBox)
		{
			if (comboBox != null)
            {
				comboBox.ItemsSource = null;
				comboBox.Tag = null;
			}
		}

		/// <summary>
		/// Dropping the filter shows every item again. Other kinds of item source are left
		/// unchanged.
		/// </summary>
		private void ResetComboBoxListCollectionViewFilter(ComboBox comboBox)
        {
			if (comboBox != null)
            {
				if (comboBox.ItemsSource is ListCollectionView)
                {
					((ListCollectionView)comboBox.ItemsSource).Filter = null;
				}
			}
		}

		/// <summary>
		/// Folders keep their state. For a rule, the issue count, the error and the done status are
		/// cleared.
		/// </summary>
		private void ResetRule(JsRuleQuery jsRQ)
        {
			if (jsRQ != null && !jsRQ.IsFolder)
            {
				jsRQ.UnresolvedIssuesCount = 0;
				jsRQ.CheckError = null;
				jsRQ.CheckDoneStatus = null;
			}
        }

		/// <summary>
		/// Existing rules are cleared before the file is read. A missing file, a parse failure or a
		/// top level with other than one element therefore leaves the document with no rules and
		/// returns false.
		/// </summary>
		public bool ReadRulesFromFile(string fileName)
		{
			bool result = false;

			try
			{
				ActiveDocRep.CheckIMRules.Clear();
				CheckIMRulesDictClear();

				if (File.Exists(fileName))
				{
					ObservableCollection<JsRuleQuery> jsRQs = Newtonsoft.Json.JsonConvert.DeserializeObject<ObservableCollection<JsRuleQuery>>(File.ReadAllText(fileName));
					if (jsRQs != null && jsRQs.Count == 1)
					{
						// Должен быть один элемент - папка "Буфер обмена".

						RepairRules(jsRQs);

						// Only the single top-level folder is added, and its nested rules are
						// reached through its children.
						ActiveDocRep.CheckIMRules.Add(jsRQs.First());

						// Выделение первой папки, чтобы заполнить панель правил, например.
						if (ActiveDocRep.CheckIMRules.Any())
						{
							ActiveDocRep.CheckIMRules.First().IsEnabled = true;
						}

						// Every rule reachable from the tree's source gets its unavailable file
						// paths updated before availability is computed over the whole set.
						ObservableCollection<JsRuleQuery> allJsRQs = Initializer.CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)treeView.ItemsSource);
						foreach (JsRuleQuery jsRQ in allJsRQs)
						{
							UpdateNotAvailableToCheckIfcFilePaths(jsRQ);
						}

						IsChecksAvailable(allJsRQs);

						result = true;
					}
				}
			}
			catch (Exception e)
			{
				McContext.DebugOutputMessage(e);
			}

			return result;
		}

		/// <summary>
		/// Recursive: each rule is registered in the dictionary and repaired, its children are
		/// linked to it as Parent and repaired, and then the same work runs on the children's own
		/// children.
		/// </summary>
		private void RepairRules(ObservableCollection<JsRuleQuery> rules)
        {
			if (ActiveDocRep == null)
            {
				return;
            }

			foreach (JsRuleQuery jsRQ in rules)
            {
				CheckIMRulesDictAdd(jsRQ);
				RepairRule(jsRQ);

				foreach (JsRuleQuery child in jsRQ.Children)
                {
					child.Parent = jsRQ;
					RepairRule(child);
				}

				RepairRules(jsRQ.Children);
			}
        }

		private void RepairRule(JsRuleQuery jsRQ)
        {
			// Rules whose SysName is null or has no template are left as read.
			if (jsRQ.SysName != null && CheckingRulesTemplateMapping.ContainsKey(jsRQ.SysName))
            {
				JsRuleQueryTemplate jsRQTemplate = CheckingRulesTemplateMapping[jsRQ.SysName];

				// Для идентификации правила ниже на основе шаблонов проверок.
				jsRQ.IsSingleObjectList = jsRQTemplate.IsSingleObjectList;

				// Parameters are matched by position, and only when the counts agree. Name, data
				// type, list mode and list data come from the template, and the parameters' other
				// fields are kept.
				if (jsRQ.Parameters.Count == jsRQTemplate.Parameters.Count)
                {
					for (int i = 0; i < jsRQ.Parameters.Count; i++)
					{
						JsRuleQueryParameter parameter = jsRQ.Parameters[i];
						JsRuleQueryParameter newParameter = jsRQTemplate.Parameters[i];
						parameter.Name = newParameter.Name;
						parameter.DataType = newParameter.DataType;
						parameter.IsValueFromTextAndList = newParameter.IsValueFromTextAndList;
						parameter.ListData = newParameter.ListData;
					}
				}
			}
		}

		/// <summary>
		/// For each non-folder rule, maps the left and right input-check numbers to guids. A null
		/// number stays null. A number that is missing from the map is stored unchanged as the
		/// guid, so number "7" with no entry becomes guid "7".
		/// </summary>
		private void RepairInputSetCheckGuids(Dictionary<string, string> rulesNumbersGuidsDict)
		{
			foreach (JsRuleQuery jsRQ in ActiveDocRep.CheckIMRulesDict.Values)
			{
				if (!jsRQ.IsFolder)
				{
					// Left и Right.
					for (int i = 0; i < 2; i++)
					{
						bool isLeft = (i == 0);
						string inputSetCheckNumber = (i == 0) ? jsRQ.InputSetCheckNumberLeft : jsRQ.InputSetCheckNumberRight;

						string inputSetCheckGuid = inputSetCheckNumber;

						if (inputSetCheckNumber != null)
						{
							if (rulesNumbersGuidsDict.ContainsKey(inputSetCheckNumber))
							{
								inputSetCheckGuid = rulesNumbersGuidsDict[inputSetCheckNumber];
							}
						}

						if (isLeft)
						{
							jsRQ.InputSetCheckGuidLeft = inputSetCheckGuid;
						}
						else
						{
							jsRQ.InputSetCheckGuidRight = inputSetCheckGuid;
						}
					}
				}
			}
		}

		/// <summary>
		/// Rehighlights the rule of each selected report by the report's guid. Nothing happens when
		/// the report panel, its list or its selection is absent.
		/// </summary>
		private void RehighlightRulesByReports()
        {
			if (Initializer.CheckIMReportPanelInstance != null)
            {
				ListView listView = Initializer.CheckIMReportPanelInstance.listViewReports;
				if (listView == null || listView.SelectedItems == null)
                {
					return;
                }

				foreach (JsReport jsReport in listView.SelectedItems)
                {
					Initializer.CheckIMSharedPanelsData.RehighlightRuleByReport(jsReport.Guid);
				}
			}
		}
    }
}
