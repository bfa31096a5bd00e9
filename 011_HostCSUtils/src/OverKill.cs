/*
 * Runs the duplicate-cleanup command: it resets a settings dictionary to defaults, takes the
 * implied or a new selection, and lets the user edit the settings through OverKillDialog or, for
 * command-line calls, a keyword prompt loop. It then hands the settings and the selection to
 * OverkillLoop.RunLoop. The dictionary and the editor are fields shared by the prompt methods, so
 * RunCommand must set them before any Cmd method runs. Settings keys are plain strings that must
 * match the ones the dialog and the loop read.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Teigha.DatabaseServices;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using HostMgd.Runtime;
using Application = HostMgd.ApplicationServices.Application;

namespace HostCSUtils
{
    class Overkill
    {
        /// <summary>
        /// Holds nine entries: "tolerance" holds a double, and the eight others hold bools that the
        /// prompt code casts with (bool). Each of those must stay a bool, or the casts throw
        /// InvalidCastException.
        /// </summary>
        private Dictionary<string, object> OverKillParam;
        /// <summary>
        /// Editor of the active document, set in RunCommand; null until then.
        /// </summary>
        private Editor ed;

        /// <summary>
        /// Maps a flag to the localized text shown after the colon in each keyword: true gives
        /// OverkillTrue and false gives OverkillFalse.
        /// </summary>
        public string CmdIgnoreParamString(bool bIgnoreParam)
        {
            if (bIgnoreParam)
                return (HostCsUtils.Properties.Resources.OverkillTrue);
            else
                return (HostCsUtils.Properties.Resources.OverkillFalse);
        }

        /// <summary>
        /// Handles one keyword answer: TL asks for a new tolerance, each other known key flips its
        /// flag, and an unknown key changes nothing. The keyword list is then rebuilt so the next
        /// prompt shows the new values.
        /// </summary>
        public void CmdIgnoreParamsKeyWordSelection(PromptResult pStringRes,
                                                     PromptStringOptions pStringOpts)
        {
            // The keyword is the first word of the answer ("TL Tolerance:0" gives TL): a whole-word
            // match, so TL does not toggle T and L too.
            string key = pStringRes.StringResult.Trim().Split(' ')[0];

            // TL goes to a nested double prompt instead of a toggle, since the tolerance is a
            // number.
            if (key == "TL")
                CmdTolerance();

            if (key == "C")
            {
                OverKillParam["color"] = !(bool)(OverKillParam["color"]);
            }

            if (key == "L")
            {
                OverKillParam["layer"] = !(bool)(OverKillParam["layer"]);
            }

            if (key == "LT")
            {
                OverKillParam["linetype"] = !(bool)(OverKillParam["linetype"]);
            }

            if (key == "LS")
            {
                OverKillParam["linetypescale"] = !(bool)(OverKillParam["linetypescale"]);
            }

            if (key == "LW")
            {
                OverKillParam["lineweight"] = !(bool)(OverKillParam["lineweight"]);
            }

            if (key == "H")
            {
                // The key is spelled "heigth" here, as in RunCommand and the dialog; every use
                // must match, or the indexer throws KeyNotFoundException.
                OverKillParam["heigth"] = !(bool)(OverKillParam["heigth"]);
            }

            if (key == "T")
            {
                OverKillParam["transparency"] = !(bool)(OverKillParam["transparency"]);
            }

            if (key == "P")
            {
                OverKillParam["printstyle"] = !(bool)(OverKillParam["printstyle"]);
            }

            // clear keywords from stack
            pStringOpts.Keywords.Clear();

            // Rebuilds the same nine keywords in the same order as CmdIgnoreParams, each with its
            // current value, so the leading code (C, L, LT and so on) stays the token the user
            // types.
            pStringOpts.Keywords.Add(" C " + HostCsUtils.Properties.Resources.OverkillFormColor + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["color"])));

            pStringOpts.Keywords.Add(" L " + HostCsUtils.Properties.Resources.OverkillFormLayer + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["layer"])));

            pStringOpts.Keywords.Add(" LT " + HostCsUtils.Properties.Resources.OverkillFormLineType + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["linetype"])));

            pStringOpts.Keywords.Add(" LS " + HostCsUtils.Properties.Resources.OverkillFormLineTypeScale + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["linetypescale"])));

            pStringOpts.Keywords.Add(" LW " + HostCsUtils.Properties.Resources.OverkillFormLineWeight + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["lineweight"])));

            pStringOpts.Keywords.Add(" H " + HostCsUtils.Properties.Resources.OverkillFormThickness + ":"+
                                     CmdIgnoreParamString((bool)(OverKillParam["heigth"])));

            pStringOpts.Keywords.Add(" T " + HostCsUtils.Properties.Resources.OverkillFormTransparency + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["transparency"])));

            // The tolerance is shown with double.ToString, not as true/false text.
            pStringOpts.Keywords.Add(" TL " + HostCsUtils.Properties.Resources.OverkillCMDTolerance + ":" +
                                      OverKillParam["tolerance"].ToString());

            pStringOpts.Keywords.Add(" P " + HostCsUtils.Properties.Resources.OverkillFormPlotstyle + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["printstyle"])));
        }
        /// <summary>
        /// Command-line counterpart of the dialog: shows every setting as a keyword and lets the
        /// user change them one at a time. False when the prompt is cancelled (Esc).
        /// </summary>
        public bool CmdIgnoreParams()
        {
            // The options start empty; the message is set next, and keywords are added with the
            // current values before the first prompt.
            PromptStringOptions pStringOpts = new PromptStringOptions("");
            pStringOpts.Message = "\n"+ HostCsUtils.Properties.Resources.OverkillCMDInputIgnore;

            //adding keywords to selection
            pStringOpts.Keywords.Add(" C " + HostCsUtils.Properties.Resources.OverkillFormColor + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["color"])));

            pStringOpts.Keywords.Add(" L " + HostCsUtils.Properties.Resources.OverkillFormLayer + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["layer"])));

            pStringOpts.Keywords.Add(" LT " + HostCsUtils.Properties.Resources.OverkillFormLineType + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["linetype"])));

            pStringOpts.Keywords.Add(" LS " + HostCsUtils.Properties.Resources.OverkillFormLineTypeScale + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["linetypescale"])));

            pStringOpts.Keywords.Add(" LW " + HostCsUtils.Properties.Resources.OverkillFormLineWeight + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["lineweight"])));

            pStringOpts.Keywords.Add(" H " + HostCsUtils.Properties.Resources.OverkillFormThickness + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["heigth"])));

            pStringOpts.Keywords.Add(" T " + HostCsUtils.Properties.Resources.OverkillFormTransparency + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["transparency"])));

            pStringOpts.Keywords.Add(" TL " + HostCsUtils.Properties.Resources.OverkillCMDTolerance + ":" +
                                      OverKillParam["tolerance"].ToString());

            pStringOpts.Keywords.Add(" P " + HostCsUtils.Properties.Resources.OverkillFormPlotstyle + ":" +
                                     CmdIgnoreParamString((bool)(OverKillParam["printstyle"])));

            PromptStatus pStatus;
            // Each keyword entry changes the settings and shows the prompt again; the loop ends
            // when GetString returns OK (Enter) or Cancel (Esc).
            do
            {
                pStringOpts.Keywords.Default = HostCsUtils.Properties.Resources.OverkillFormColor;

                PromptResult pStringRes = ed.GetString(pStringOpts);


                // Test to see if a keyword has been entered.
                if (pStringRes.Status ==
                   PromptStatus.Keyword)
                {
                    CmdIgnoreParamsKeyWordSelection(pStringRes, pStringOpts);
                }

                // A keyword answer, or any status other than OK or Cancel, loops back to the
                // prompt with the rebuilt keyword list.
                pStatus = pStringRes.Status;
            } while (pStatus != PromptStatus.OK && pStatus != PromptStatus.Cancel);

            // Only OK lets RunCommand go on to the cleanup; Cancel returns false, so nothing is
            // erased.
            return pStatus == PromptStatus.OK;
        }

        /// <summary>
        /// Asks for a tolerance that may be zero but not negative and stores it under "tolerance";
        /// it is reached from the TL keyword.
        /// </summary>
        public void CmdTolerance()
        {
            PromptDoubleOptions dblPointOpts =
                new PromptDoubleOptions("");

            dblPointOpts.Message = "\n" + HostCsUtils.Properties.Resources.OverkillCMDInputTolerance;

            dblPointOpts.AllowZero = true;
            dblPointOpts.AllowNegative = false;
            PromptDoubleResult dblPntRes = ed.GetDouble(dblPointOpts);
            // The value is stored boxed as a double, which the TL keyword text later prints with
            // ToString.
            OverKillParam["tolerance"] =
                 double.Parse(dblPntRes.Value.ToString());
            return ;
        }

        /// <summary>
        /// Returns whatever CmdIgnoreParams returns: true on Enter, false on Esc.
        /// </summary>
        public bool CmdSelection()
        {
            PromptKeywordOptions pStringOpts =
                new PromptKeywordOptions("");

            return CmdIgnoreParams();
        }

        /// <summary>
        /// Builds fresh defaults, gets a selection, collects the settings, then runs the cleanup.
        /// Nothing is erased if there is no selection or the dialog or settings prompt is cancelled.
        /// </summary>
        public void RunCommand(bool isCommandLine)
        {
            Database db = Teigha.DatabaseServices.HostApplicationServices.WorkingDatabase;
            Document doc = Application.DocumentManager.MdiActiveDocument;
            // Stored in the field so CmdIgnoreParams and CmdTolerance can prompt through the same
            // editor.
            ed = doc.Editor;

            // A new dictionary is built on every run, so settings from an earlier run never carry
            // over.
            OverKillParam = new Dictionary<string, object>();

            // Defaults are tolerance 0.0 and every ignore flag false. The dialog path overwrites
            // all nine on OK, and its own tolerance starts at 0.001.
            OverKillParam.Add("tolerance", 0.0);
            OverKillParam.Add("color", false);
            OverKillParam.Add("layer", false);
            OverKillParam.Add("linetype", false);
            OverKillParam.Add("linetypescale", false);
            OverKillParam.Add("lineweight", false);
            OverKillParam.Add("heigth", false);
            OverKillParam.Add("transparency", false);
            OverKillParam.Add("printstyle", false);

            // Get the current selection
            PromptSelectionResult pSelRes = ed.SelectImplied();

            // If there's no selection,
            // ask the user to make one
            if (pSelRes.Status != PromptStatus.OK)
                pSelRes = ed.GetSelection();

            // Only Error stops here with a message. A cancelled selection falls through to the
            // check below, which goes on only with a non-empty set.
            if (pSelRes.Status == PromptStatus.Error)
            {
                ed.WriteMessage(string.Format(
                    HostCsUtils.Properties.Resources.OverkillParameterFillNotOK));
                return;
            }

            // If there's a selection, proceed
            if (pSelRes.Value != null && pSelRes.Value.Count > 0)
            {
                if (!isCommandLine)
                {
                    //create params
                    OverKillDialog dlgOverKillDialog = new OverKillDialog(OverKillParam);
                    // The dialog writes into the same dictionary instance; Cancel, or closing
                    // without OK, returns before anything is erased.
                    DialogResult dr2 = Application.ShowModalDialog(dlgOverKillDialog);
                    if (dr2 != DialogResult.OK) return;
                }
                else
                {
                    //Can't use Dialog from LISP, using command line
                    if (!CmdSelection()) return;
                }
                //finally, Erase objects!
                OverkillLoop OlprmOverKill = new OverkillLoop();
                // Receives the settings as the dialog or the prompts left them, together with the
                // selection made above.
                OlprmOverKill.RunLoop(OverKillParam, pSelRes);
            }
            return ;
        }
    }
}
