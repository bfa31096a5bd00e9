// Members of the model-check panel that its pieces call and no file (nor 015's copy) holds: the Start
// button (the panel's XAML and Initializer's CHECK_IM_TEST_START press it) and the wireframe of an
// object's exploded curves.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using BelneNor;
using Newtonsoft.Json;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.BimAccess;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using DalmeDex.CheckIM.ModelClasses;
using DalmeDex.CheckIM.ReportClasses;
using DalmeDex.CheckIM.RuleClasses;
using DalmeDex.IFC.IfcStructureClasses;
using WriterC3D = BelneNor.WriterMELROZO;

namespace DalmeDex.CheckIM
{
    using MbCurve3D = BelneNor.MbCurve3D; using MbWireFrame = BelneNor.MbWireFrame;

    public partial class CheckIMWindow
    {
        /// <summary>
        /// Runs the enabled rules, each after the rules its input sets take objects from, through the
        /// engine's model check over the document's IFC models, and keeps each rule's report (the
        /// report panel shows them).
        /// </summary>
        public void ButtonStart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                McBimAccess access = McDynamicBimAccess.GetAccess();
                if (access == null || ActiveDocRep == null || !(treeView.ItemsSource is ObservableCollection<JsRuleQuery> treeRules))
                    return;

                ObservableCollection<JsRuleQuery> rules = Initializer.CheckIMSharedPanelsData.GetAllRules(treeRules);
                foreach (JsRuleQuery rule in rules)
                    UpdateNotAvailableToCheckIfcFilePaths(rule);
                if (!IsChecksAvailable(rules))
                    return;

                GetSortedRules(rules, out List<JsRuleQuery> sortedRules, out List<JsRuleQuery> errorRules, out string errorInfo);
                if (!string.IsNullOrEmpty(errorInfo))
                    McContext.ShowNotification(errorInfo + ": " + string.Join(", ", errorRules.Select(r => r.Name)));

                var modelRoot = new JsModelRoot();
                foreach (IfcFileRep ifcFileRep in ActiveDocRep.IfcFileReps.Values)
                    modelRoot.models.Add(new JsModelQuery { FilePath = ifcFileRep.FilePath, FileHash = access.GetImportedIfcHash(ActiveDocRep.Id, ifcFileRep.FilePath) });
                string modelScript = JsonConvert.SerializeObject(modelRoot);

                foreach (JsRuleQuery rule in sortedRules)
                {
                    CheckIMReportsDictRemove(rule.Guid);
                    if (!PrepareNestedRuleForCheck(rule))
                        continue;
                    string rulesScript = JsonConvert.SerializeObject(new JsRuleRoot { rules = new ObservableCollection<JsRuleQuery> { rule } });
                    if (!access.CheckModel(ActiveDocRep.Id, modelScript, rulesScript, out List<string> reportBlocks))
                        continue;

                    // The blocks list the report, then its check, then the check's entries.
                    JsReport report = null;
                    foreach (string part in reportBlocks.SelectMany(JsonConvert.DeserializeObject<List<string>>))
                    {
                        if (report == null)
                            report = JsonConvert.DeserializeObject<JsReport>(part);
                        else if (!report.Checks.Any())
                            report.Checks.Add(JsonConvert.DeserializeObject<JsReportCheck>(part));
                        else
                            report.Check.Entries.Add(JsonConvert.DeserializeObject<JsReportCheckEntry>(part));
                    }
                    if (report != null)
                    {
                        report.Guid = rule.Guid;
                        CheckIMReportsDictAdd(rule.Guid, report);
                    }
                }

                RehighlightRulesByReports();
                Initializer.SetDocumentChangedByCheckIMPanels();
                ActivateReportPanel();
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Writes the curves of the object's exploded graphics as one C3D wireframe and collects a
        /// serialized Polyline3d of each; both stay null when a piece is not a curve.
        /// </summary>
        private void GetMbWireFrameWithMbCurves3DByteArray(McObjectId mcObjectId, out byte[] mbItemByteArray, out List<string> polyline3dStrings)
        {
            mbItemByteArray = null;
            polyline3dStrings = null;
            var curves3D = new List<MbCurve3D>();
            var strings = new List<string>();
            foreach (EntityGeometry entityGeometry in McObjectManager.GetObjectExplodedGraphics(mcObjectId))
            {
                MbCurve3D curve3D = ConvertEntityGeometryToMbCurve3D(entityGeometry, new Matrix3d(), false);
                if (curve3D == null)
                    return;
                curves3D.Add(curve3D);
                string polyline3dString = new Polyline3d(entityGeometry.AsCurve()).SerializeToString();
                if (!string.IsNullOrWhiteSpace(polyline3dString))
                    strings.Add(polyline3dString);
            }

            if (curves3D.Any())
            {
                using (var stream = new MemoryStream())
                {
                    WriterC3D.WriteItem(new MbWireFrame(curves3D), stream);
                    mbItemByteArray = stream.ToArray();
                }
                polyline3dStrings = strings;
            }
        }
    }
}
