/*
 * Runs as the host's extension entry point and registers three commands: an interactive 3D
 * animation editor and two diagnostic commands. The diagnostic commands query the active
 * document's PeldeNorManager and report each result or failure code through host notifications.
 * Edit3dAnimation loads the active sheet's animation data into an AnimationDialogManager and shows
 * a modeless dialog. It then keeps the calling thread in an input-jig loop, running the
 * translation, rotation or diversity-scheme command the dialog asks for while the dialog is
 * hidden. On exit it writes data back only when the dialog was closed with OK, and it always
 * undoes, redraws and clears shared view state. CreateDiversityScheme runs the same hide/run/show
 * loop around a settings dialog and returns the chosen values through out parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Windows;

using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.Symbol3D;
using Pelvira.Animation3D;
using Pelvira.Wpf.AttachedProperties;

using PeldeNor.Properties;
using PeldeNor.AnimationApp;
using PeldeNor.wpfUI.ViewModels;
using PeldeNor.wpfUI.Views;
using System.Globalization;
using PeldeNor.Resources;

namespace PeldeNor
{
    // This class is instantiated by PelviRa when the application is loaded and initialized.
    public class Initializator : IExtensionApplication
    {
        /// <summary>
        /// Failure code compared with the result of reading animation data in Edit3dAnimation; when
        /// the codes match, an extra proxy-related sentence is added to the error text shown to the
        /// user.
        /// </summary>
        const int ProxyAnimationDataError = unchecked((int)0x8004BA10);

        /// <summary>
        /// Menu numbers for the interactive assembly scheme test, printed in the prompt and
        /// compared with the typed number; values 5 to 11 are listed and handled only while a valid
        /// active assembly scheme exists, and the other values are always offered.
        /// </summary>
        int m_Test3dAssemblySchemeAPI_SetActiveAssemblyScheme = 1;
        int m_Test3dAssemblySchemeAPI_CreateAssemblyScheme = 2;
        int m_Test3dAssemblySchemeAPI_Edit = 3;
        int m_Test3dAssemblySchemeAPI_Delete = 4;
        int m_Test3dAssemblySchemeAPI_ClearActiveAssemblyScheme = 5;
        int m_Test3dAssemblySchemeAPI_GetName = 6;
        int m_Test3dAssemblySchemeAPI_SetName = 7;
        int m_Test3dAssemblySchemeAPI_GetDisplayTrajectory = 8;
        int m_Test3dAssemblySchemeAPI_SetDisplayTrajectory = 9;
        int m_Test3dAssemblySchemeAPI_GetTimelineInfo = 10;
        int m_Test3dAssemblySchemeAPI_DrawScene = 11;
        int m_Test3dAssemblySchemeAPI_Exit = 12;

        // This method is called when the application is loaded and initialized.
        public void Initialize()
        {
            // The host culture is applied to the thread UI culture and to both resource classes
            // before any command is registered, so warnings and error captions such as
            // Strings.Warning_ActiveSheetIsNotModel are looked up in that culture.
            CultureInfo cultureInfo = McContext.GetCulture();
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            Resources.Strings.Culture = cultureInfo;
            PeldeNor.Properties.Resources.Culture = cultureInfo;

            // The editor command is registered with no flags, unlike the two test commands below,
            // which request an exclusive document lock and no undo marker.
            McContext.RegisterCommand("3dAnimation", Run3dAnimation, 0);

            McContext.RegisterCommand("Test3dAnimationAPI", Test3dAnimationAPI,
                CommandFlags.DocExclusiveLock | CommandFlags.NoUndoMarker);

            McContext.RegisterCommand("Test3dAssemblySchemeAPI", Test3dAssemblySchemeAPI,
                CommandFlags.DocExclusiveLock | CommandFlags.NoUndoMarker);
        }

        // This method is called immediately before the application is unloaded.
        public void Terminate()
        {
        }

        /// <summary>
        /// Builds a single text report about every animation in the active document and shows it as
        /// one notification at the end; any exception is logged instead, and the partial report is
        /// then never shown.
        /// </summary>
        void Test3dAnimationAPI()
        {
            try
            {
                // API
                PeldeNorManager peldeNorManager = null;

                // The manager stays null when there is no active document; this is checked only
                // after the two static conversion tests, which need no document.
                McDocument doc = McDocumentsManager.GetActiveDoc();
                if (null != doc)
                {
                    peldeNorManager = doc.GetAnimationManager();
                }
     
                StringBuilder strRes = new StringBuilder();
                {
                    strRes.Append("\n\n**********************************************************************");
                    strRes.Append("\nTest3dAnimationAPI");

                    hresult hRes = hresult.s_Ok;


                    strRes.Append("\n\nConvertStringToSeconds(): ");
                    double dblSec;
                    // Static conversion from a time string to seconds; the parsed value is printed
                    // on success, otherwise the failure code's text.
                    hRes = PeldeNorManager.ConvertStringToSeconds("01:23.6", out dblSec);
                    if (hresult.s_Ok == hRes)
                    {
                        strRes.Append("\"01:23.6\" -> " + dblSec.ToString());
                    }
                    else
                    {
                        strRes.Append(hRes.ToString());
                    }

                    strRes.Append("\nConvertSecondsToString(): ");
                    String str = null;
                    // Reverse conversion from seconds to a string, written into str through the
                    // ref parameter.
                    hRes = PeldeNorManager.ConvertSecondsToString(71.6, ref str);
                    if (hresult.s_Ok == hRes)
                    {
                        strRes.Append("\"71.6\" -> " + str);
                    }
                    else
                    {
                        strRes.Append(hRes.ToString());
                    }

                    strRes.Append("\n");



                    // Without a manager the report so far, which holds only the two conversion
                    // results, is shown and the command ends.
                    if (null == peldeNorManager)
                    {
                        strRes.Append("\nMcDocumentsManager.GetActiveDoc().GetAnimationManager() return null");

                        McContext.ShowNotification(strRes.ToString());

                        return;
                    }

                    List<long> lstAnimHandle = null;
                    // When the call fails or yields a null list, the count prints as "0" and the
                    // per-animation section is skipped, but the active scheme query at the end
                    // still runs.
                    hRes = peldeNorManager.GetAnimationDataHandles(out lstAnimHandle);
                    strRes.Append("\nAnimations data handles count: ");
                    if (hresult.s_Ok == hRes && null != lstAnimHandle)
                    {
                        strRes.Append(lstAnimHandle.Count);
                        foreach (long hAnimation in lstAnimHandle)
                        {
                            strRes.Append("\n\nHandle: ");
                            strRes.Append(hAnimation);


                            AnimationDataType animationType = default(AnimationDataType);
                            // Each single-value property goes through AddParameterInfoString,
                            // which prints the failure code instead of the value whenever the call
                            // did not return s_Ok.
                            hRes = peldeNorManager.GetAnimationType(hAnimation, out animationType);
                            AddParameterInfoString(ref strRes, "\nAnimation data type: ", hRes, animationType);


                            string sName = null;
                            hRes = peldeNorManager.GetName(hAnimation, out sName);
                            AddParameterInfoString(ref strRes, "\nName: ", hRes, sName);


                            bool bIsProxy = false;
                            hRes = peldeNorManager.IsProxy(hAnimation, out bIsProxy);
                            AddParameterInfoString(ref strRes, "\nIsProxy: ", hRes, bIsProxy);


                            double dblCurPos = 0.0, dblDuration = 0.0;
                            // One call yields both position and duration, so both report lines
                            // show the same failure code when it fails; dblDuration is also used
                            // below for the midpoint time and the path range.
                            hRes = peldeNorManager.GetTimelineInfo(hAnimation, out dblCurPos, out dblDuration);
                            AddParameterInfoString(ref strRes, "\nCurrent player position, seconds: ", hRes, dblCurPos);
                            AddParameterInfoString(ref strRes, "\nDuration, seconds: ", hRes, dblDuration);


                            bool bEnable = false;
                            hRes = peldeNorManager.GetIsTrajectoryEnabled(hAnimation, out bEnable);
                            AddParameterInfoString(ref strRes, "\nIs objects trajectory enabled: ", hRes, bEnable);


                            HashSet<McObjectId> includedObjects = null;
                            // Per-object details are printed only when the set is returned
                            // successfully and is non-null; otherwise the count shows "0".
                            hRes = peldeNorManager.GetIncludedObjects(hAnimation, out includedObjects);
                            strRes.Append("\n    Included objects count: ");
                            if (hresult.s_Ok == hRes && null != includedObjects)
                            {
                                strRes.Append(includedObjects.Count);
                                foreach (McObjectId idObject in includedObjects)
                                {
                                    strRes.Append("\n    - ");
                                    strRes.Append(idObject.ToString());


                                    strRes.Append("  DisplayName: ");
                                    string sObjectDisplayName = null;
                                    // The display name is printed only when the call succeeds and
                                    // the name is non-null; otherwise the code's text appears,
                                    // which may be s_Ok if only the name was null.
                                    hRes = peldeNorManager.GetObjectDisplayName(hAnimation, idObject, out sObjectDisplayName);
                                    if (hresult.s_Ok == hRes && null != sObjectDisplayName)
                                    {
                                        strRes.Append(sObjectDisplayName);
                                    }
                                    else
                                    {
                                        strRes.Append(hRes.ToString());
                                    }


                                    int nExecutable = 0, nIgnored = 0;
                                    // Two counters come back from one call and are printed
                                    // together; on failure only the code is shown.
                                    hRes = peldeNorManager.GetIsObjectIgnored(hAnimation, idObject, out nExecutable, out nIgnored);
                                    if (hresult.s_Ok == hRes)
                                    {
                                        strRes.Append("\n      Executable: ");
                                        strRes.Append(nExecutable);
                                        strRes.Append("  Ignored: ");
                                        strRes.Append(nIgnored);
                                    }
                                    else
                                    {
                                        strRes.Append("\n      GetIsObjectIgnored(): ");
                                        strRes.Append(hRes.ToString());
                                    }


                                    bool bVis = false;
                                    // Visibility is queried at a fixed time argument and printed
                                    // as a bool, or the failure code on error.
                                    hRes = peldeNorManager.IsObjectVisible(hAnimation, idObject, 6, out bVis);
                                    if (hresult.s_Ok == hRes)
                                    {
                                        strRes.Append("\n      IsObjectVisible at 5sec: ");
                                        strRes.Append(bVis);
                                    }
                                    else
                                    {
                                        strRes.Append("\n      IsObjectVisible(): ");
                                        strRes.Append(hRes.ToString());
                                    }


                                    // Midpoint of the timeline; for a duration of 10.0 this gives
                                    // 5.0, printed with the ".0" format as "5.0", while a value
                                    // below one such as 0.5 prints as ".5" because that format has
                                    // no leading integer digit.
                                    double dblTime = dblDuration / 2.0;  // sec
                                    Matrix3d tfm = default(Matrix3d);
                                    hRes = peldeNorManager.GetObjectTfm(hAnimation, idObject, dblTime, out tfm);
                                    if (hresult.s_Ok == hRes)
                                    {
                                        strRes.Append("\n      TFM at ");
                                        strRes.Append(dblTime.ToString(".0"));
                                        strRes.Append("sec: ");
                                        strRes.Append(tfm.ToString());
                                    }
                                    else
                                    {
                                        strRes.Append("\n      GetObjectTfm(): ");
                                        strRes.Append(hRes.ToString());
                                    }


                                    Polyline3d polyline = null;
                                    // Requests the object's path over the whole timeline, from 0
                                    // to the duration read above, and prints the polyline's text
                                    // on success.
                                    hRes = peldeNorManager.GetObjectPath(hAnimation, idObject, true, 0, dblDuration, out polyline);
                                    if (hresult.s_Ok == hRes)
                                    {
                                        strRes.Append("\n      Path polyline: ");
                                        strRes.Append(polyline.ToString());
                                    }
                                    else
                                    {
                                        strRes.Append("\n      GetObjectPath(): ");
                                        strRes.Append(hRes.ToString());
                                    }
                                }
                            }
                            else
                            {
                                strRes.Append("0");
                            }
                        }
                    }
                    else
                    {
                        strRes.Append("0");
                    }


                    long hAssemblyScheme = 0;
                    // Appended after all animations, and also when the handle list could not be
                    // read.
                    hRes = peldeNorManager.GetActiveAssemblyScheme(out hAssemblyScheme);
                    AddParameterInfoString(ref strRes, "\n\nActive assembly scheme handle: ", hRes, hAssemblyScheme);


                    McContext.ShowNotification(strRes.ToString());
                }
            }
            catch (Exception error)
            {
                Logger.LogError(error);
            }
        }

        /// <summary>
        /// Appends the prefix and then exactly one of three things: the failure code's text when
        /// hRes is not s_Ok, the value's ToString otherwise, or "&lt;&lt;NULL&gt;&gt;" for a null
        /// value, so a value is never printed after a failed call.
        /// </summary>
        void AddParameterInfoString(ref StringBuilder stringBuilder, string strParameterValuePrefix,
                                    hresult hRes, object parameterValue)
        {
            // A null builder trips the assertion in debug builds and is silently ignored
            // otherwise.
            if (null == stringBuilder)
            {
                Debug.Assert(false);
                return;
            }

            stringBuilder.Append(strParameterValuePrefix);

            if (hresult.s_Ok != hRes)
            {
                stringBuilder.Append(hRes.ToString());
            }
            else if (null != parameterValue)
            {
                stringBuilder.Append(parameterValue.ToString());
            }
            else
            {
                stringBuilder.Append("<<NULL>>");
            }
        }

        /// <summary>
        /// Interactive loop over the assembly scheme API: each pass re-reads the handles and the
        /// active scheme, prints a menu, reads one number and runs that command, until the exit
        /// number is entered or input fails; exceptions are logged.
        /// </summary>
        void Test3dAssemblySchemeAPI()
        {
            try
            {
                PeldeNorManager peldeNorManager = null;
                McDocument doc = McDocumentsManager.GetActiveDoc();
                if (null != doc)
                {
                    peldeNorManager = doc.GetAnimationManager();
                }

                McContext.ShowNotification("\n\n**********************************************************************");
                McContext.ShowNotification("\nTest3dAnimationAPI");

                // Nothing can be tested without a manager, so the command ends after this
                // notification.
                if (null == peldeNorManager)
                {
                    McContext.ShowNotification("\nMcDocumentsManager.GetActiveDoc().GetAnimationManager() return null");

                    return;
                }

                // One jig serves every prompt of the session; lstAnimHandle and hActiveAssembly
                // live outside the loop so the commands below use the values read at the top of
                // the current pass.
                InputJig jig = new InputJig();
                List<long> lstAnimHandle = null;
                long hActiveAssembly = 0;
                for(;;)
                {
                    StringBuilder sbCmds = new StringBuilder();

                    sbCmds.Append("\n\nHandles: ");
                    {
                        // Refreshed on every pass, so schemes created or deleted by the previous
                        // command show up in this menu.
                        hresult hRes = peldeNorManager.GetAnimationDataHandles(out lstAnimHandle);
                        if (hresult.s_Ok == hRes)
                        {
                            if (null != lstAnimHandle)
                            {
                                foreach (long hAnimation in lstAnimHandle)
                                {
                                    sbCmds.Append(hAnimation);
                                    sbCmds.Append(' ');
                                }
                            }
                        }
                        else
                        {
                            sbCmds.Append(hRes.ToString());
                        }
                    }


                    sbCmds.Append("\nActive assembly scheme: ");
                    bool bSchemeActive = false;
                    {
                        // The returned handle counts as active only if it is also among the
                        // animation data handles; for example, a returned 0 that is not in the
                        // list prints "no active assembly", hides commands 5 to 11 and makes them
                        // answer "Unknown command".
                        hresult hRes = peldeNorManager.GetActiveAssemblyScheme(out hActiveAssembly);
                        if (hresult.s_Ok == hRes)
                        {
                            if (null != lstAnimHandle && true == lstAnimHandle.Contains(hActiveAssembly))
                            {
                                sbCmds.Append(hActiveAssembly);
                                bSchemeActive = true;
                            }
                            else
                            {
                                sbCmds.Append("no active assembly");
                            }
                        }
                        else
                        {
                            sbCmds.Append(hRes.ToString());
                        }
                    }


                    // Menu text is built from the field values, so changing a field changes both
                    // the printed number and the number matched below.
                    sbCmds.Append("\nCommands: ");
                    sbCmds.Append(m_Test3dAssemblySchemeAPI_SetActiveAssemblyScheme);
                    sbCmds.Append(" set active assembly; ");

                    sbCmds.Append(m_Test3dAssemblySchemeAPI_CreateAssemblyScheme);
                    sbCmds.Append(" create assembly scheme; ");

                    sbCmds.Append(m_Test3dAssemblySchemeAPI_Edit);
                    sbCmds.Append(" edit; ");
                    

                    sbCmds.Append(m_Test3dAssemblySchemeAPI_Delete);
                    sbCmds.Append(" delete; ");


                    if (true == bSchemeActive)
                    {
                        sbCmds.Append(m_Test3dAssemblySchemeAPI_ClearActiveAssemblyScheme);
                        sbCmds.Append(" clear; ");


                        sbCmds.Append(m_Test3dAssemblySchemeAPI_GetName);
                        sbCmds.Append(" get name; ");


                        sbCmds.Append(m_Test3dAssemblySchemeAPI_SetName);
                        sbCmds.Append(" set name; ");


                        sbCmds.Append(m_Test3dAssemblySchemeAPI_GetDisplayTrajectory);
                        sbCmds.Append(" get display trajectory; ");


                        sbCmds.Append(m_Test3dAssemblySchemeAPI_SetDisplayTrajectory);
                        sbCmds.Append(" set display trajectory; ");


                        sbCmds.Append(m_Test3dAssemblySchemeAPI_GetTimelineInfo);
                        sbCmds.Append(" get timeline info; ");


                        sbCmds.Append(m_Test3dAssemblySchemeAPI_DrawScene);
                        sbCmds.Append(" draw scene; ");
                    }
                    sbCmds.Append(m_Test3dAssemblySchemeAPI_Exit);
                    sbCmds.Append(" exit; ");

                    McContext.ShowNotification(sbCmds.ToString());


                    // catching
                    int nCmd = 0;
                    // When no number is obtained, the debug assertion fires and the whole command
                    // ends, not just this pass.
                    if (false == jig.GetIntNumber("Input command number: ", out nCmd))
                    {
                        Debug.Assert(false);
                        return;
                    }

                    McContext.ShowNotification("\n   ");

                    if (m_Test3dAssemblySchemeAPI_SetActiveAssemblyScheme == nCmd)
                    {
                        int nHandle = 0;
                        // Nothing is called if the handle prompt does not return a number; the
                        // second argument is passed as true.
                        if (true == jig.GetIntNumber("Enter new active assembly scheme handle: ", out nHandle))
                        {
                            hresult hRes = peldeNorManager.SetActiveAssemblyScheme(nHandle, true);
                            McContext.ShowNotification("SetActiveAssemblyScheme: " + hRes.ToString());
                        }
                    }                    
                    else if (m_Test3dAssemblySchemeAPI_CreateAssemblyScheme == nCmd)
                    {
                        long hAssembly = 0;
                        // The new handle is not printed here; it appears in the handle list on the
                        // next pass if the call succeeded.
                        hresult hRes = peldeNorManager.CreateAssemblyScheme(true, out hAssembly);
                        McContext.ShowNotification("CreateAssemblyScheme: " + hRes.ToString());
                    }
                    else if (m_Test3dAssemblySchemeAPI_Edit == nCmd)
                    {
                        int nHandle = 0;
                        if (true == jig.GetIntNumber("Enter animation data handle: ", out nHandle))
                        {
                            // Edit and Delete take any typed handle and do not check it against
                            // the listed handles; the manager's result code is shown as is.
                            hresult hRes = peldeNorManager.Edit(nHandle);
                            McContext.ShowNotification("Edit: " + hRes.ToString());
                        }
                    }
                    else if (m_Test3dAssemblySchemeAPI_Delete == nCmd)
                    {
                        int nHandle = 0;
                        if (true == jig.GetIntNumber("Enter animation data handle: ", out nHandle))
                        {
                            hresult hRes = peldeNorManager.Delete(nHandle);
                            McContext.ShowNotification("Delete: " + hRes.ToString());
                        }
                    }
                    else if (m_Test3dAssemblySchemeAPI_Exit == nCmd)
                    {
                        // Leaving the loop ends the command normally, without the catch block.
                        break;
                    }
                    else if (true == bSchemeActive)
                    {
                        // Scheme-specific commands are reached only while bSchemeActive is true
                        // and all act on hActiveAssembly from the top of this pass.
                        if (m_Test3dAssemblySchemeAPI_ClearActiveAssemblyScheme == nCmd)
                        {
                            hresult hRes = peldeNorManager.ClearActiveAssemblyScheme();
                            McContext.ShowNotification("ClearActiveAssemblyScheme: " + hRes.ToString());
                        }
                        else if (m_Test3dAssemblySchemeAPI_GetName == nCmd)
                        {
                            string sName = null;
                            hresult hRes = peldeNorManager.GetName(hActiveAssembly, out sName);
                            if (hresult.s_Ok == hRes)
                            {
                                McContext.ShowNotification("GetName: " + sName);
                            }
                            else
                            {
                                McContext.ShowNotification("GetName: " + hRes.ToString());
                            }
                        }
                        else if (m_Test3dAssemblySchemeAPI_SetName == nCmd)
                        {
                            // An empty or null name skips SetName without any notification.
                            string sName = jig.GetText("Enter new name: ", true);
                            if (false == string.IsNullOrEmpty(sName))
                            {
                                hresult hRes = peldeNorManager.SetName(hActiveAssembly, sName);
                                McContext.ShowNotification("SetName: " + hRes.ToString());
                            }
                        }
                        else if (m_Test3dAssemblySchemeAPI_GetDisplayTrajectory == nCmd)
                        {
                            {
                                bool bEnable = false;
                                hresult hRes = peldeNorManager.GetIsTrajectoryEnabled(hActiveAssembly,
                                                                                           out bEnable);
                                if (hresult.s_Ok == hRes)
                                {
                                    McContext.ShowNotification("Display objects trajectory: " + bEnable.ToString());
                                }
                                else
                                {
                                    McContext.ShowNotification("Display objects trajectory: " + hRes.ToString());
                                }
                            }
                        }
                        else if (m_Test3dAssemblySchemeAPI_SetDisplayTrajectory == nCmd)
                        {
                            // Only the exact single characters Y, y, N or n are accepted; Y or y
                            // gives true and N or n gives false, while input such as "yes" is
                            // reported as an unknown value.
                            string sInputString = jig.GetText("Enter new value(Y\\y\\N\\n): ", false);
                            if (false == string.IsNullOrEmpty(sInputString) &&
                                ("Y" == sInputString || "y" == sInputString ||
                                 "N" == sInputString || "n" == sInputString))
                            {
                                bool bEnable = ("Y" == sInputString || "y" == sInputString);

                                hresult hRes = peldeNorManager.SetIsTrajectoryEnabled(
                                    hActiveAssembly, bEnable, true);
                                McContext.ShowNotification("SetIsTrajectoryEnabled: " + hRes.ToString());
                            }
                            else
                            {
                                McContext.ShowNotification("SetIsTrajectoryEnabled: unknown value");
                            }
                        }
                        else if (m_Test3dAssemblySchemeAPI_GetTimelineInfo == nCmd)
                        {
                            {
                                double dblCurrPosSec = 0.0, dblDurationSec = 0.0;
                                hresult hRes = peldeNorManager.GetTimelineInfo(hActiveAssembly,
                                                                                    out dblCurrPosSec, out dblDurationSec);
                                if (hresult.s_Ok == hRes)
                                {
                                    McContext.ShowNotification("GetTimelineInfo: current position " + dblCurrPosSec +
                                        "sec; duration " + dblDurationSec + "sec");
                                }
                                else
                                {
                                    McContext.ShowNotification("GetTimelineInfo: " + hRes.ToString());
                                }
                            }
                        }
                        else if (m_Test3dAssemblySchemeAPI_DrawScene == nCmd)
                        {
                            string sPosInput = jig.GetText("Enter draw scene position seconds: ", false);
                            hresult hRes = hresult.s_Ok;
                            if (string.IsNullOrEmpty(sPosInput))
                            {
                                hRes = peldeNorManager.DrawScene(hActiveAssembly);
                            }
                            else
                            {
                                try
                                {
                                    double dblPos = Convert.ToDouble(sPosInput);

                                    McContext.ShowNotification("Draw scene at seconds: " + dblPos);

                                    hRes = peldeNorManager.DrawScene(hActiveAssembly, dblPos);
                                }
                                catch
                                {
                                    McContext.ShowNotification("Exception was thrown");
                                }
                            }
                            McContext.ShowNotification("DrawScene: " + hRes.ToString());
                        }
                        else
                        {
                            McContext.ShowNotification("Unknown command");
                        }
                    }
                    else
                    {
                        // Reached for numbers outside the menu, and also for the scheme-only
                        // numbers when no scheme is active.
                        McContext.ShowNotification("Unknown command");
                    }
                }

            }
            catch (Exception error)
            {
                Logger.LogError(error);
            }
        }

        void Run3dAnimation()
        {
            // The returned code is discarded; the command reports problems only through
            // notifications and message boxes.
            Edit3dAnimation();
        }

        /// <summary>
        /// Opens the editor without a specific animation; the sentinel handle makes the overload
        /// below read data from the document and clean up actions.
        /// </summary>
        internal static hresult Edit3dAnimation()
        {
            return Edit3dAnimation(AnimationUtils.NonInitializedHandle);
        }
        /// <summary>
        /// Runs the modeless animation editor on the active sheet: validates the sheet, loads data
        /// into a dialog manager, drives an input loop that runs the dialog's requested commands,
        /// writes data back on OK, and restores view state in finally blocks; returns e_Fail for
        /// early refusals and s_Ok otherwise, including after a user decline or a swallowed
        /// exception.
        /// </summary>
        internal static hresult Edit3dAnimation(long animationDataHandle)
        {
            try
            {
                // Temporary graphics are hidden before any checks, so they are hidden even when
                // the editor refuses to open.
                McDocument doc = McDocumentsManager.GetActiveDoc();
                if (null != doc)
                {
                    PeldeNorManager peldeNorManager = doc.GetAnimationManager();
                    if (null != peldeNorManager)
                    {
                        peldeNorManager.HideTemporaryGraphics();
                    }
                }

                // The editor opens only on a model sheet and only while no external editor is
                // active; each refusal shows a localized warning.
                if (false == McDocumentsManager.ActiveSheet.IsModel)
                {
                    McContext.ShowNotification(Strings.Warning_ActiveSheetIsNotModel);

                    return hresult.e_Fail;
                }

                if (true == McNativeGate.IsExternalEditorActive())
                {
                    McContext.ShowNotification(Strings.Warning_ExternalEditorIsActive);

                    return hresult.e_Fail;
                }

                // Both block-aware sets start empty here and are cleared again in the finally
                // block below, so no entries carry over between sessions.
                AnimationUtils.VisibilityByBlockAware_ClearSet();
                AnimationUtils.ColorByBlockAware_ClearSet();

                bool bReadDataFromDocument = true;
                bool bCleanupActions = true;
                bool bAnimationDataHandleSpecified = false;
                // With a specific handle, data is not re-read from the document and cleanup is
                // skipped; instead that animation is selected after loading and its state is
                // pushed to the undo/redo collection.
                if (AnimationUtils.NonInitializedHandle != animationDataHandle)
                {
                    bReadDataFromDocument = false;
                    bCleanupActions = false;
                    bAnimationDataHandleSpecified = true;
                }

                McDocument curSheet = McDocumentsManager.GetActiveSheet();
                if (null == curSheet)
                {
                    return hresult.e_Fail;
                }

                // The using block disposes the manager on every exit path, including the early
                // returns inside it.
                using (AnimationDialogManager animManager = new AnimationDialogManager(null))
                {
                    string errorStr;
                    // On a read failure the user sees the reader's message, an optional proxy
                    // sentence and an overwrite warning in a Yes/No box with Yes as default;
                    // answering No returns s_Ok without opening the dialog, while Yes continues
                    // with whatever was loaded.
                    hresult hRes = animManager.readFromDocument(curSheet.ID, bReadDataFromDocument, bCleanupActions, out errorStr);
                    if (hRes.IsFailure())
                    {
                        string errString = Strings.Error_AnimationDataRead;
                        {
                            StringBuilder sbMsg = new StringBuilder();
                            sbMsg.Append(errorStr);
                            sbMsg.Append(" ");
                            if (ProxyAnimationDataError == (int)hRes)
                            {
                                sbMsg.Append(Strings.MakeMeProxyAnimationData);
                                sbMsg.Append(" ");
                            }
                            sbMsg.Append(Strings.OldAnimationDataWillBeOverwritten_Continue);
                            errorStr = sbMsg.ToString();
                        }
                        MessageBoxButton MessBut = MessageBoxButton.YesNo;
                        MessageBoxImage MessIcon = MessageBoxImage.Error;
                        MessageBoxResult MessRes = MessageBox.Show(errorStr, errString, MessBut, MessIcon, MessageBoxResult.Yes);
                        if (MessageBoxResult.Yes != MessRes)
                        {
                            return hresult.s_Ok;
                        }
                    }

                    // Snapshot of the manager's draw-scene handle before editing; the finally
                    // block compares it with the handle afterwards to decide whether to restore
                    // the default state.
                    long nCurAnimationHandleDrawSceneAPI = animManager.DrawSceneAPI_AnimationHandle;

                    if (true == bAnimationDataHandleSpecified)
                    {
                        // A handle that cannot be selected ends the editor with e_Fail before the
                        // dialog is created.
                        if (false == animManager.SelectAnimation(animationDataHandle))
                        {
                            return hresult.e_Fail;
                        }

                        if (false == animManager.AddStateToUndoRedoColl())
                        {
                            Debug.Assert(false);

                            return hresult.e_Fail;
                        }
                    }

                    AnimationDialog_ViewModel viewModel = new AnimationDialog_ViewModel(animManager);
                    {
                        try
                        {
                            // The dialog is parented to the host main window and shown modeless
                            // with Show, so this thread stays in the jig loop below while the
                            // dialog is open.
                            AnimationDialog dialog = new AnimationDialog(McContext.MainWindowHandle, viewModel);

                            InputJig jig = new InputJig();
                            AnimationUtils.InitInputJig(jig);

                            // The manager receives the jig so its own commands can prompt through
                            // the same input.
                            animManager.ExternalInputJig = jig;

                            bool isDialogClosed = false;
                            // Local function capturing isDialogClosed and jig: closing the dialog
                            // sets the flag read by the loop and terminates the jig; because it
                            // reads the captured variable, the later assignment of null to jig
                            // disables that call.
                            void onDialogClosed(object o, EventArgs eventArgs)
                            {
                                isDialogClosed = true;
                                {
                                    if (null != jig)
                                    {
                                        jig.Terminate();
                                    }
                                }
                            }
                            dialog.Closed += onDialogClosed;
                            dialog.Show();
                            // Each pass waits for input; a submit while the manager reports a
                            // pending command runs that command with the dialog hidden, and the
                            // finally block then refreshes the view model and shows the dialog
                            // again, even after an exception or on continue.
                            for (;;)
                            {
                                InputResult result = jig.GetEntity("", (uint)ResultKeywords.eAcceptEmptyInput);
                                if (InputResult.ResultCode.OnSubmit == result.Result && AnimationDialogManager.eInputCommand.eCommand_Translation == animManager.InputCommand)
                                {
                                    try
                                    {
                                        dialog.Hide();

                                        animManager.RunTranslationCommand(true);

                                        continue;
                                    }
                                    finally
                                    {
                                        viewModel.Update();

                                        dialog.Show();
                                    }
                                }
                                if (InputResult.ResultCode.OnSubmit == result.Result && AnimationDialogManager.eInputCommand.eCommand_Rotate == animManager.InputCommand)
                                {
                                    try
                                    {
                                        dialog.Hide();

                                        animManager.RunRotationCommand(true);

                                        continue;
                                    }
                                    finally
                                    {
                                        viewModel.Update();

                                        dialog.Show();
                                    }
                                }
                                if (InputResult.ResultCode.OnSubmit == result.Result && AnimationDialogManager.eInputCommand.eCommand_CreateDiversityScheme == animManager.InputCommand)
                                {
                                    try
                                    {
                                        dialog.Hide();

                                        animManager.RunCreateDiversitySchemeCommand(jig, true);

                                        continue;
                                    }
                                    finally
                                    {
                                        viewModel.Update();

                                        dialog.Show();
                                    }
                                }


                                // Submit or right button with no pending command: the loop ends if
                                // the dialog has closed; otherwise CancelCloseDialog decides, and
                                // a false bContinue also ends the loop.
                                if (InputResult.ResultCode.OnSubmit == result.Result ||
                                    InputResult.ResultCode.OnRightButton == result.Result)
                                {
                                    if (true == isDialogClosed)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        bool bContinue;
                                        dialog.CancelCloseDialog(true, out bContinue);
                                        if (false == bContinue)
                                        {
                                            // MW_Close was sent from outside
                                            break;
                                        }
                                    }
                                }
                            }

                            // When the loop ended while the dialog was still open, it is closed
                            // here; the handler is then removed so it no longer runs.
                            if (false == isDialogClosed)
                            {
                                dialog.Close();
                            }
                            dialog.Closed -= onDialogClosed;

                            // Disposed only here on the normal path; the empty catch below means
                            // an exception before this line skips disposal.
                            jig.Dispose();
                            jig = null;

                            // Data is written back only when the dialog was closed with its OK
                            // button; any other close leaves the document untouched.
                            if (true == WindowAttached.GetIsClosedByOKButton(dialog))
                            {
                                viewModel.WriteDataToDocument();
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            // Runs on every exit from the dialog block: stops playback, calls
                            // UndoChanges(false) and clears trajectory graphics; on the OK path
                            // this comes after WriteDataToDocument.
                            viewModel.Animation_Stop();

                            if (null != animManager)
                            {
                                animManager.UndoChanges(false);
                                animManager.ClearTrajectoryGraphics();
                            }

                            // Default state is restored only when a draw-scene handle existed
                            // before editing and the manager now reports a different one.
                            if (AnimationUtils.NonInitializedHandle != nCurAnimationHandleDrawSceneAPI &&
                                nCurAnimationHandleDrawSceneAPI != animManager.DrawSceneAPI_AnimationHandle)
                            {
                                animManager.RestoreDefaultState();
                            }

                            if (null != animManager)
                            {
                                animManager.RedrawObjectsAndCamera();
                            }
                            // Shared UI state is reset in this order: the main window is unlocked,
                            // the block-aware sets are cleared, assembly scheme mode is left, and
                            // highlights are removed.
                            AnimationUtils.LockMainWindow(false);
                            AnimationUtils.VisibilityByBlockAware_ClearSet();
                            AnimationUtils.ColorByBlockAware_ClearSet();

                            AnimationUtils.ChangeAssemblySchemeMode(false);

                            AnimationUtils.ClearHighlightObjects();
                        }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Outer finally, run on every path including the early e_Fail returns: the active
                // document is looked up again and its manager clears its cache and redraws the
                // active assembly scheme scene.
                McDocument doc = McDocumentsManager.GetActiveDoc();
                if (null != doc)
                {
                    PeldeNorManager peldeNorManager = doc.GetAnimationManager();
                    if (null != peldeNorManager)
                    {
                        peldeNorManager.ClearCache();
                        peldeNorManager.RedrawActiveAssemblySchemeScene();
                    }
                }
            }

            // Reached after the dialog session and after any swallowed exception, so callers
            // cannot tell these cases apart from the result.
            return hresult.s_Ok;
        }

        /// <summary>
        /// Shows the diversity scheme settings dialog and returns true with the chosen objects,
        /// point, three scales and duration only when it is closed with OK; every out parameter is
        /// first set to an empty or zero value so false still leaves defined outputs.
        /// </summary>
        internal static bool CreateDiversityScheme(InputJig externalJig,
            out List<McObjectId> objIdList, out Point3d diversityPnt,
            out double rScaleX, out double rScaleY, out double rScaleZ, out TimeSpan duration)
        {
            objIdList = new List<McObjectId>();
            diversityPnt = new Point3d();
            rScaleX = 0.0;
            rScaleY = 0.0;
            rScaleZ = 0.0;
            duration = new TimeSpan();

            // The caller's jig is reused when one is given; otherwise a new one is created and
            // initialized, and only that self-created jig is disposed in the finally block.
            InputJig jig = externalJig;

            bool bShouldDisposeLazyJig = false;
            if (null == jig)
            {
                jig = new InputJig();
                AnimationUtils.InitInputJig(jig);

                bShouldDisposeLazyJig = true;
            }

            try
            {
                // The using block disposes the view model on every exit path, including the early
                // return true below.
                using (DiversitySchemeSettingsDialog_ViewModel viewModel = new DiversitySchemeSettingsDialog_ViewModel(jig))
                {
                    DiversitySchemeSettingsDialog dialog = new DiversitySchemeSettingsDialog(
                        McContext.MainWindowHandle, viewModel);

                    bool isDialogClosed = false;
                    // Same closing handler as in Edit3dAnimation: it marks the dialog closed and
                    // terminates the jig the loop waits on.
                    void onDialogClosed(object o, EventArgs eventArgs)
                    {
                        isDialogClosed = true;
                        {
                            if (null != jig)
                            {
                                jig.Terminate();
                            }
                        }
                    }
                    dialog.Closed += onDialogClosed;
                    dialog.Show();
                    // Object selection and point selection run with the dialog hidden and show it
                    // again in finally; unlike the editor loop, any other submit or right-button
                    // result ends the loop at once without asking the dialog.
                    for (; ; )
                    {
                        InputResult result = jig.GetEntity("", (uint)ResultKeywords.eAcceptEmptyInput);

                        if (InputResult.ResultCode.OnSubmit == result.Result && DiversitySchemeSettingsDialog_ViewModel.eInputCommand.eCommand_SelectObjects == viewModel.InputCommand)
                        {
                            try
                            {
                                dialog.Hide();

                                viewModel.RunSelectObjectsCommand();

                                continue;
                            }
                            finally
                            {
                                dialog.Show();
                            }
                        }
                        if (InputResult.ResultCode.OnSubmit == result.Result && DiversitySchemeSettingsDialog_ViewModel.eInputCommand.eCommand_SelectDiversityPoint == viewModel.InputCommand)
                        {
                            try
                            {
                                dialog.Hide();

                                viewModel.RunSelectDiversityPointCommand();

                                continue;
                            }
                            finally
                            {
                                dialog.Show();
                            }
                        }

                        if (InputResult.ResultCode.OnSubmit == result.Result ||
                            InputResult.ResultCode.OnRightButton == result.Result)
                        {
                            break;
                        }
                    }

                    // The dialog is closed here if the loop ended while it was still open, and the
                    // handler is then removed.
                    if (false == isDialogClosed)
                    {
                        dialog.Close();
                    }
                    dialog.Closed -= onDialogClosed;

                    if (true == WindowAttached.GetIsClosedByOKButton(dialog))
                    {
                        // Selected objects are copied into a new list before the view model is
                        // disposed by the using block; the other values are read from it directly.
                        objIdList = new List<McObjectId>(viewModel.SelectedObjects);
                        diversityPnt = viewModel.DiversityPoint;
                        rScaleX = viewModel.ScaleX;
                        rScaleY = viewModel.ScaleY;
                        rScaleZ = viewModel.ScaleZ;
                        duration = viewModel.Duration;

                        return true;
                    }
                }
            }
            catch (Exception error)
            {
                // Exceptions are logged and the method falls through to return false with the
                // default outputs.
                Logger.LogError(error);
            }
            finally
            {
                // Only a jig created by this method is disposed; a caller's jig is left for the
                // caller to manage.
                if (true == bShouldDisposeLazyJig)
                {
                    jig.Dispose();
                    jig = null;
                }
            }

            // Returned when the dialog was not closed with OK or when an exception occurred.
            return false;
        }
    }
}
