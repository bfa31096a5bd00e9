/*
 * Sets the host's UI culture on the resource classes when loaded, then registers three commands:
 * an interactive 3D animation editor and two diagnostic commands. The first diagnostic reads every
 * animation data record through the active document's animation manager and shows the results as
 * one notification. The second runs a prompt loop of numbered commands over assembly schemes. The
 * editor, and CreateDiversityScheme which it can call, both show a modeless dialog and keep a jig
 * blocked in GetEntity on the command thread. Closing the dialog terminates the jig, and other
 * interrupts are read as requests to run a pick command with the dialog hidden. Finally blocks
 * undo session changes, clear shared block-aware sets and redraw the scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Runtime;
using PeldeNor.AnimationApp;
using PeldeNor.wpfUI.Views;
using PeldeNor.wpfUI.ViewModels;

namespace PeldeNor
{
   /// <summary>
   /// Implements IExtensionApplication: Initialize sets the culture and registers the commands, and
   /// Terminate is empty. The editor entry points are internal static, so other code in the
   /// assembly can open the editor or the diversity dialog without going through a registered
   /// command.
   /// </summary>
   public class Initializator : IExtensionApplication
   {
      #region Implementation of IExtensionApplication

      /// <summary>
      /// The culture is applied before any command is registered, so every resource string read
      /// later by the commands (warnings, errors, message box texts) comes from the culture the
      /// host reports.
      /// </summary>
      public void Initialize()
      {
         System.Globalization.CultureInfo riCultureInfo =
            Pelvira.AplicationServices.McContext.GetCulture();

         // The thread UI culture and both generated resource classes are set explicitly. Each
         // resource class then uses this culture even where it would otherwise fall back to its
         // own setting.
         System.Threading.Thread.CurrentThread.CurrentUICulture = riCultureInfo;
         PeldeNor.Resources.Strings.Culture = riCultureInfo;
         PeldeNor.Properties.Resources.Culture = riCultureInfo;

         //--------------------------------------------------------------------
         // 3dAnimation main command
         McContext.RegisterCommand("3dAnimation", new CommandDelegate(Run3dAnimation), CommandFlags.None);

         // Both test commands are registered with a raw numeric value cast to CommandFlags rather
         // than with a named member, while the main command uses CommandFlags.None.
         McContext.RegisterCommand("Test3dAnimationAPI", new CommandDelegate(Test3dAnimationAPI),
             (CommandFlags)0x1100000);

         McContext.RegisterCommand("Test3dAssemblySchemeAPI", new CommandDelegate(Test3dAssemblySchemeAPI),
            (CommandFlags)0x1100000);
      }

      /// <summary>
      /// Nothing is registered here for cleanup, so unloading leaves the commands as Initialize
      /// registered them.
      /// </summary>
      public void Terminate()
      {
      }
      #endregion

      /// <summary>
      /// Command numbers for the Test3dAssemblySchemeAPI menu. Each value is both printed in the
      /// menu text and compared with the number the user types, so changing one changes both.
      /// Numbers 5 to 11 are only listed and only accepted while an active scheme exists.
      /// </summary>
      private readonly int m_Test3dAssemblySchemeAPI_SetActiveAssemblyScheme = 1;
      private readonly int m_Test3dAssemblySchemeAPI_CreateAssemblyScheme = 2;
      private readonly int m_Test3dAssemblySchemeAPI_Edit = 3;
      private readonly int m_Test3dAssemblySchemeAPI_Delete = 4;
      private readonly int m_Test3dAssemblySchemeAPI_ClearActiveAssemblyScheme = 5;
      private readonly int m_Test3dAssemblySchemeAPI_GetName = 6;
      private readonly int m_Test3dAssemblySchemeAPI_SetName = 7;
      private readonly int m_Test3dAssemblySchemeAPI_GetDisplayTrajectory = 8;
      private readonly int m_Test3dAssemblySchemeAPI_SetDisplayTrajectory = 9;
      private readonly int m_Test3dAssemblySchemeAPI_GetTimelineInfo = 10;
      private readonly int m_Test3dAssemblySchemeAPI_DrawScene = 11;
      private readonly int m_Test3dAssemblySchemeAPI_Exit = 12;

      /// <summary>
      /// Builds one report in a StringBuilder and shows it as a single notification at the end. The
      /// result variables are declared once and filled by ref on every handle and object, so a
      /// value from an earlier iteration stays in place when a later call fails without writing it.
      /// Exceptions are logged rather than shown.
      /// </summary>
      private void Test3dAnimationAPI()
      {
         try
         {
            string strCurAnimationPosition = null;
            List<long> lHandles = null;
            long lCurrentAnimation = 0;
            Pelvira.Animation3D.AnimationDataType hType = default(Pelvira.Animation3D.AnimationDataType);
            string strName = null;
            bool is_proxy = false;
            double rCurPlayerPosition = 0d, rPlayerDuration = 0d;
            bool isObjectsTrajectoryEnabled = false;
            HashSet<McObjectId> includedObjects = null;
            string strObjectGroupingName = null;
            int nIsObjectExecutable = 0, nIsObjectIgnored = 0;
            bool bIsVisible = false;
            Matrix3d tfm = default(Matrix3d);
            Polyline3d polyline3d = null;
            Pelvira.Animation3D.PeldeNorManager animationManager = null;

            // With no active document the manager stays null. The two static conversion checks
            // below still run before the null check returns.
            McDocument doc = Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc();
            if (null != doc)
            {
               animationManager = doc.GetAnimationManager();
            }          

            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("\n\n**********************************************************************");
            stringBuilder.Append("\nTest3dAnimationAPI");

            hresult hRes = hresult.s_OK;

            stringBuilder.Append("\n\nConvertStringToSeconds(): ");
            double rSeconds;
            // Static conversion that needs no manager instance. The input string is printed beside
            // the result so the conversion can be checked by eye. On failure the hresult is
            // printed instead.
            hRes = Pelvira.Animation3D.PeldeNorManager.ConvertStringToSeconds("01:23.6", out rSeconds);
            if (hRes == hresult.s_OK)
            {
               stringBuilder.Append("\"01:23.6\" -> " + rSeconds);
            }
            else
            {
               stringBuilder.Append(hRes.ToString());
            }

            stringBuilder.Append("\nConvertSecondsToString(): ");
            // Reverse conversion. The string is written into the shared strCurAnimationPosition
            // variable through ref.
            hRes = Pelvira.Animation3D.PeldeNorManager.ConvertSecondsToString(71.6d, ref strCurAnimationPosition);
            if (hRes == hresult.s_OK)
            {
               stringBuilder.Append("\"71.6\" -> " + strCurAnimationPosition);
            }
            else
            {
               stringBuilder.Append(hRes.ToString());
            }

            stringBuilder.Append("\n");
            // Everything after this point needs a manager instance, so the report so far (header
            // and conversions) is shown and the command ends.
            if (null == animationManager)
            {
               stringBuilder.Append("\nMcDocumentsManager.GetActiveDoc().GetAnimationManager() return null");
               McContext.ShowNotification(stringBuilder.ToString());
               return;
            }

            // If the call fails, or succeeds but leaves the list null, the count is printed as 0
            // and no per-handle details follow. The error code itself is not shown.
            hRes = animationManager.GetAnimationDataHandles(ref lHandles);
            stringBuilder.Append("\nAnimations data handles count: ");
            if (hRes == hresult.s_OK && null != lHandles)
            {
               stringBuilder.Append(lHandles.Count.ToString());
               foreach (long lHandle in lHandles)
               {
                  stringBuilder.Append("\n\nHandle: ");
                  stringBuilder.Append(lHandle.ToString());

                  // Each getter's hresult is passed with its value, so the report shows the error
                  // code in place of a value whenever a call fails.
                  hRes = animationManager.GetAnimationType(lHandle, ref hType);
                  AddParameterInfoString(ref stringBuilder, "\nAnimation data type: ", hRes, hType);
                  hRes = animationManager.GetName(lHandle, ref strName);
                  AddParameterInfoString(ref stringBuilder, "\nName: ", hRes, strName);
                  hRes = animationManager.IsProxy(lHandle, ref is_proxy);
                  AddParameterInfoString(ref stringBuilder, "\nIsProxy: ", hRes, is_proxy);
                  // The duration read here drives the per-object queries below: the transform at
                  // half of it and the path from 0 to all of it. If this call fails,
                  // rPlayerDuration keeps the previous handle's value, or 0 for the first handle.
                  hRes = animationManager.GetTimelineInfo(lHandle, ref rCurPlayerPosition, ref rPlayerDuration);
                  AddParameterInfoString(ref stringBuilder, "\nCurrent player position, seconds: ", hRes, rCurPlayerPosition);
                  AddParameterInfoString(ref stringBuilder, "\nDuration, seconds: ", hRes, rPlayerDuration);
                  hRes = animationManager.GetIsTrajectoryEnabled(lHandle, ref isObjectsTrajectoryEnabled);
                  AddParameterInfoString(ref stringBuilder, "\nIs objects trajectory enabled: ", hRes, isObjectsTrajectoryEnabled);

                  // The included objects set is filled by ref. If the call fails or leaves it
                  // null, the count is printed as 0 and no objects are listed.
                  hRes = animationManager.GetIncludedObjects(lHandle, ref includedObjects);
                  stringBuilder.Append("\n    Included objects count: ");
                  if (hRes == hresult.s_OK && null != includedObjects)
                  {
                     stringBuilder.Append(includedObjects.Count.ToString());

                     foreach (McObjectId objectId in includedObjects)
                     {
                        stringBuilder.Append("\n    - ");
                        stringBuilder.Append(objectId.ToString());
                        stringBuilder.Append("  DisplayName: ");
                        // The display name is printed only when the call succeeds and returns a
                        // non-null string; otherwise the hresult is printed in its place.
                        hRes = animationManager.GetObjectDisplayName(lHandle, objectId, ref strObjectGroupingName);
                        if (hRes == hresult.s_OK && null != strObjectGroupingName)
                        {
                           stringBuilder.Append(strObjectGroupingName);
                        }
                        else
                        {
                           stringBuilder.Append(hRes.ToString());
                        }

                        // One call returns both flags as integers, and both are printed as raw
                        // numbers.
                        hRes = animationManager.GetIsObjectIgnored(lHandle, objectId, ref nIsObjectExecutable, ref nIsObjectIgnored);
                        if (hRes == hresult.s_OK)
                        {
                           stringBuilder.Append("\n      Executable: ");
                           stringBuilder.Append(nIsObjectExecutable.ToString());
                           stringBuilder.Append("  Ignored: ");
                           stringBuilder.Append(nIsObjectIgnored.ToString());
                        }
                        else
                        {
                           stringBuilder.Append("\n      GetIsObjectIgnored(): ");
                           stringBuilder.Append(hRes.ToString());
                        }

                        // Visibility is queried at a fixed time of 6 seconds, whatever the
                        // animation's duration.
                        hRes = animationManager.IsObjectVisible(lHandle, objectId, 6d, ref bIsVisible);
                        if (hRes == hresult.s_OK)
                        {
                           stringBuilder.Append("\n      IsObjectVisible at 5sec: ");
                           stringBuilder.Append(bIsVisible.ToString());
                        }
                        else
                        {
                           stringBuilder.Append("\n      IsObjectVisible(): ");
                           stringBuilder.Append(hRes.ToString());
                        }

                        // Example: a duration of 12 gives a position of 6, printed with format
                        // ".0" as "6.0". A duration of 1 gives 0.5, printed as ".5" because this
                        // custom format has no digit before the point.
                        double rPosition = rPlayerDuration / 2;
                        hRes = animationManager.GetObjectTfm(lHandle, objectId, rPosition, ref tfm);
                        if (hRes == hresult.s_OK)
                        {
                           stringBuilder.Append("\n      TFM at ");
                           stringBuilder.Append(rPosition.ToString(".0"));
                           stringBuilder.Append("sec: ");
                           stringBuilder.Append(tfm.ToString());
                        }
                        else
                        {
                           stringBuilder.Append("\n      GetObjectTfm(): ");
                           stringBuilder.Append(hRes.ToString());
                        }

                        // Path from time 0 to the full duration. If the duration is 0, both bounds
                        // are 0.
                        hRes = animationManager.GetObjectPath(lHandle, objectId, 
                           true, 0, rPlayerDuration, 
                           ref polyline3d);
                        // Only the hresult is checked before the polyline's ToString is called.
                        if (hRes == hresult.s_OK)
                        {
                           stringBuilder.Append("\n      Path polyline: ");
                           stringBuilder.Append(polyline3d.ToString());
                        }
                        else
                        {
                           stringBuilder.Append("\n      GetObjectPath(): ");
                           stringBuilder.Append(hRes.ToString());
                        }
                     }
                  }
                  else
                  {
                     stringBuilder.Append("0");
                  }
               } // foreach (long lHandle in lHandles)
            }
            else
            {
               stringBuilder.Append("0");
            }

            // The active assembly scheme handle is reported once, after all handles, using the
            // same error-or-value formatting.
            hRes = animationManager.GetActiveAssemblyScheme(ref lCurrentAnimation);
            AddParameterInfoString(ref stringBuilder, "\n\nActive assembly scheme handle: ", hRes, lCurrentAnimation);

            McContext.ShowNotification(stringBuilder.ToString());
         }
         catch (Exception e)
         {
            AnimationApp.Logger.LogError(e);
         }
      }

      /// <summary>
      /// Appends the prefix, then either the error code when hRes is not s_OK, or the value's
      /// ToString, or "&lt;&lt;NULL&gt;&gt;" for a null value. Example: prefix "\nName: " with s_OK
      /// and "Scheme1" appends "\nName: Scheme1". A null builder makes it return without doing
      /// anything.
      /// </summary>
      void AddParameterInfoString(ref StringBuilder stringBuilder,
         string strParameterValuePrefix, hresult hRes, object parameterValue)
      {
         if (null == stringBuilder)
         {
            return;
         }

         stringBuilder.Append(strParameterValuePrefix);

         if (hRes != hresult.s_OK)
         {
            stringBuilder.Append(hRes.ToString());
            return;
         }

         if (null != parameterValue)
         {
            stringBuilder.Append(parameterValue.ToString());
         }
         else
         {
            stringBuilder.Append("<<NULL>>");
         }
      }

      /// <summary>
      /// Interactive loop. Each pass rebuilds a status block (handles, active scheme, menu), then
      /// reads a command number and runs it. The status is rebuilt every time because commands such
      /// as create, delete and clear change what the next pass should offer. Exceptions are logged.
      /// </summary>
      private void Test3dAssemblySchemeAPI()
      {
         try
         {
            Pelvira.Animation3D.PeldeNorManager animationManager = null;

            McDocument doc = Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc();
            if (null != doc)
            {
               animationManager = doc.GetAnimationManager();
            }

            McContext.ShowNotification("\n\n**********************************************************************");
            McContext.ShowNotification("\nTest3dAnimationAPI");
            // Unlike Test3dAnimationAPI, each header line and result is shown as its own
            // notification rather than collected in one builder.
            if (null == animationManager)
            {
               McContext.ShowNotification("\nMcDocumentsManager.GetActiveDoc().GetAnimationManager() return null");
               return; 
            }

            // One jig is created here and used for every prompt in the loop. The handle list and
            // active scheme variables are also reused across passes.
            InputJig jig = new InputJig();
            List<long> lHandles = null;
            long hActiveAssemblyScheme = 0;
            int nCommand = 0;
            while (true)
            {
               StringBuilder stringBuilder = new StringBuilder();               
               
               stringBuilder.Append("\n\nHandles: ");
               // The handle list is refreshed on every pass, so handles created or deleted in the
               // previous pass show up here.
               hresult hRes = animationManager.GetAnimationDataHandles(ref lHandles);
               if (hRes == hresult.s_OK)
               {
                  if (null != lHandles)
                  {
                     foreach (long lHandle in lHandles)
                     {
                        stringBuilder.Append(lHandle.ToString());
                        stringBuilder.Append(' ');
                     }
                  }
               }
               else
               {
                  stringBuilder.Append(hRes.ToString());
               }

               stringBuilder.Append("\nActive assembly scheme: ");
               bool is_schemeExists = false;
               // A scheme counts as existing only if the reported active handle is also in the
               // current handle list. Otherwise "no active assembly" is printed and commands 5 to
               // 11 are left out of the menu.
               hRes = animationManager.GetActiveAssemblyScheme(ref hActiveAssemblyScheme);
               if (hRes == hresult.s_OK)
               {
                  if (null != lHandles && lHandles.Contains(hActiveAssemblyScheme))
                  {
                     stringBuilder.Append(hActiveAssemblyScheme.ToString());
                     is_schemeExists = true;
                  }
                  else
                  {
                     stringBuilder.Append("no active assembly");
                  }
               }
               else
               {
                  stringBuilder.Append(hRes.ToString());
               }
                  

               stringBuilder.Append("\nCommands: ");
               stringBuilder.Append(m_Test3dAssemblySchemeAPI_SetActiveAssemblyScheme.ToString());
               stringBuilder.Append(" set active assembly; ");
               stringBuilder.Append(m_Test3dAssemblySchemeAPI_CreateAssemblyScheme.ToString());
               stringBuilder.Append(" create assembly scheme; ");
               stringBuilder.Append(m_Test3dAssemblySchemeAPI_Edit.ToString());
               stringBuilder.Append(" edit; ");
               stringBuilder.Append(m_Test3dAssemblySchemeAPI_Delete.ToString());
               stringBuilder.Append(" delete; ");

               if (is_schemeExists)
               {
                  stringBuilder.Append(m_Test3dAssemblySchemeAPI_ClearActiveAssemblyScheme.ToString());
                  stringBuilder.Append(" clear; ");
                  stringBuilder.Append(m_Test3dAssemblySchemeAPI_GetName.ToString());
                  stringBuilder.Append(" get name; ");
                  stringBuilder.Append(m_Test3dAssemblySchemeAPI_SetName.ToString());
                  stringBuilder.Append(" set name; ");
                  stringBuilder.Append(m_Test3dAssemblySchemeAPI_GetDisplayTrajectory.ToString());
                  stringBuilder.Append(" get display trajectory; ");
                  stringBuilder.Append(m_Test3dAssemblySchemeAPI_SetDisplayTrajectory.ToString());
                  stringBuilder.Append(" set display trajectory; ");
                  stringBuilder.Append(m_Test3dAssemblySchemeAPI_GetTimelineInfo.ToString());
                  stringBuilder.Append(" get timeline info; ");
                  stringBuilder.Append(m_Test3dAssemblySchemeAPI_DrawScene.ToString());
                  stringBuilder.Append(" draw scene; ");
               }

               stringBuilder.Append(m_Test3dAssemblySchemeAPI_Exit.ToString());
               stringBuilder.Append(" exit; ");
               McContext.ShowNotification(stringBuilder.ToString());

               // If GetIntNumber returns false, for example when the prompt is cancelled, the loop
               // ends just as with the exit command.
               if (!jig.GetIntNumber("Input command number: ", ref nCommand))
               {
                  break;
               }

               McContext.ShowNotification("\n   ");

               // Commands 1 to 4 and 12 are handled whatever the state. Commands 5 to 11 are
               // handled only inside the is_schemeExists branch. Example: entering 6 while no
               // active scheme exists falls through to "Unknown command".
               if (m_Test3dAssemblySchemeAPI_SetActiveAssemblyScheme == nCommand)
               {
                  // The handle is read as int and widened to long, so only handles within int
                  // range can be entered here. Edit and Delete pass the int directly.
                  int hAssemblySchemeHandle = 0;
                  if (jig.GetIntNumber("Enter new active assembly scheme handle: ", ref hAssemblySchemeHandle))
                  {
                     hRes = animationManager.SetActiveAssemblyScheme((long)hAssemblySchemeHandle, true);
                     McContext.ShowNotification("SetActiveAssemblyScheme: " + hRes.ToString());
                  }
               }
               else if (m_Test3dAssemblySchemeAPI_CreateAssemblyScheme == nCommand)
               {
                  long hAssemblySchemeHandle = 0;
                  // Only the hresult is shown. The new handle appears in the handle list on the
                  // next pass.
                  hRes = animationManager.CreateAssemblyScheme(true, ref hAssemblySchemeHandle);
                  McContext.ShowNotification("CreateAssemblyScheme: " + hRes.ToString());
               }
               else if (m_Test3dAssemblySchemeAPI_Edit == nCommand)
               {
                  int hAssemblySchemeHandle = 0;
                  if (jig.GetIntNumber("Enter animation data handle: ", ref hAssemblySchemeHandle))
                  {
                     hRes = animationManager.Edit(hAssemblySchemeHandle);
                     McContext.ShowNotification("Edit: " + hRes.ToString());
                  }
               }
               else if (m_Test3dAssemblySchemeAPI_Delete == nCommand)
               {
                  int hAssemblySchemeHandle = 0;
                  if (jig.GetIntNumber("Enter animation data handle: ", ref hAssemblySchemeHandle))
                  {
                     hRes = animationManager.Delete(hAssemblySchemeHandle);
                     McContext.ShowNotification("Delete: " + hRes.ToString());
                  }
               }
               else if (m_Test3dAssemblySchemeAPI_Exit == nCommand)
               {
                  break; // exit
               }
               else if (is_schemeExists)
               {
                  if (m_Test3dAssemblySchemeAPI_ClearActiveAssemblyScheme == nCommand)
                  {
                     hRes = animationManager.ClearActiveAssemblyScheme();
                     McContext.ShowNotification("ClearActiveAssemblyScheme: " + hRes.ToString());
                  }
                  else if (m_Test3dAssemblySchemeAPI_GetName == nCommand)
                  {
                     string strName = null;
                     hRes = animationManager.GetName(hActiveAssemblyScheme, ref strName);
                     if (hRes == hresult.s_OK)
                     {
                        McContext.ShowNotification("GetName: " + strName);
                     }
                     else
                     {
                        McContext.ShowNotification("GetName: " + hRes.ToString());
                     }
                  }
                  else if (m_Test3dAssemblySchemeAPI_SetName == nCommand)
                  {
                     // An empty or null name skips to the next pass through continue, without
                     // calling SetName or printing a result.
                     string strName = jig.GetText("Enter new name: ", true);
                     if (string.IsNullOrEmpty(strName))
                        continue;

                     hRes = animationManager.SetName(hActiveAssemblyScheme, strName);
                     McContext.ShowNotification("SetName: " + hRes.ToString());
                  }
                  else if (m_Test3dAssemblySchemeAPI_GetDisplayTrajectory == nCommand)
                  {
                     bool isTrajectoryEnabled = false;
                     hRes = animationManager.GetIsTrajectoryEnabled(hActiveAssemblyScheme, ref isTrajectoryEnabled);
                     if (hRes == hresult.s_OK)
                     {
                        McContext.ShowNotification("Display objects trajectory: " + isTrajectoryEnabled.ToString());
                     }
                     else
                     {
                        McContext.ShowNotification("Display objects trajectory: " + hRes.ToString());
                     }
                  }
                  else if (m_Test3dAssemblySchemeAPI_SetDisplayTrajectory == nCommand)
                  {
                     // Only the exact single letters Y, y, N or n are accepted. Y and y enable the
                     // trajectory, and N and n disable it. The continue after a successful call
                     // skips the "unknown value" line, which is reached for empty or any other
                     // input.
                     string strText = jig.GetText("Enter new value(Y\\y\\N\\n): ", false);
                     if (!string.IsNullOrEmpty(strText))
                     {
                        if (strText == "Y" || strText == "y" || strText == "N" || strText == "n")
                        {
                           bool bIsTrajectoryEnabled = (strText == "Y" || strText == "y");
                           hRes = animationManager.SetIsTrajectoryEnabled(hActiveAssemblyScheme,
                              bIsTrajectoryEnabled, true);
                           McContext.ShowNotification("SetIsTrajectoryEnabled: " + hRes.ToString());
                           continue;
                        }
                     }
                     McContext.ShowNotification("SetIsTrajectoryEnabled: unknown value");                    
                  }
                  else if (m_Test3dAssemblySchemeAPI_GetTimelineInfo == nCommand)
                  {
                     double curPosSeconds = 0d;
                     double durationSeconds = 0d;
                     hRes = animationManager.GetTimelineInfo(hActiveAssemblyScheme, ref curPosSeconds, ref durationSeconds);
                     if (hRes == hresult.s_OK)
                     {
                        McContext.ShowNotification("GetTimelineInfo: current position " 
                           + curPosSeconds.ToString() + "sec; duration "
                           + durationSeconds.ToString() + "sec");
                     }
                     else
                     {
                        McContext.ShowNotification("GetTimelineInfo: " + hRes.ToString());
                     }
                  }
                  else if (m_Test3dAssemblySchemeAPI_DrawScene == nCommand)
                  {
                     string strText = jig.GetText("Enter draw scene position seconds: ", false);
                     if (string.IsNullOrEmpty(strText))
                     {
                        hRes = animationManager.DrawScene(hActiveAssemblyScheme);
                     }
                     else
                     {
                        try
                        {
                           double rSeconds = System.Convert.ToDouble(strText);
                           McContext.ShowNotification("Draw scene at seconds: " + rSeconds.ToString());
                           hRes = animationManager.DrawScene(hActiveAssemblyScheme, rSeconds);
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
               else // unknown command
               {
                  McContext.ShowNotification("Unknown command");
               }
            }//while(true)
         }
         catch (Exception e)
         {
            AnimationApp.Logger.LogError(e);
         }
      }//Test3dAssemblySchemeAPI()

      /// <summary>
      /// Command entry point. It discards the hresult that Edit3dAnimation returns.
      /// </summary>
      private void Run3dAnimation()
      {
         Edit3dAnimation();
      }

      /// <summary>
      /// Opens the editor without a specific record. NonInitializedHandle makes the overload read
      /// animation data from the document.
      /// </summary>
      internal static Pelvira.hresult Edit3dAnimation()
      {
         return Edit3dAnimation(AnimationApp.AnimationUtils.NonInitializedHandle);
      }

      /// <summary>
      /// Runs a full editor session. It checks preconditions, loads data, shows the dialog with a
      /// jig loop until the session ends, saves on OK, and always restores the scene. It returns
      /// e_Fail only for failed preconditions or failed selection. Cancel, a declined data-read
      /// prompt and swallowed exceptions all return s_OK.
      /// </summary>
      internal static Pelvira.hresult Edit3dAnimation(long animationDataHandle)
      {
         try
         {
            McDocument doc = McDocumentsManager.GetActiveDoc();
            if (null != doc)
            {
               Pelvira.Animation3D.PeldeNorManager animationManager = doc.GetAnimationManager();
               if (null != animationManager)
               {
                  // Temporary graphics from the manager are hidden before the session starts.
                  animationManager.HideTemporaryGraphics();
               }
            }

            // Editing is allowed only on a model sheet and while no external editor is active.
            // Each refusal shows a localized warning and returns e_Fail. The outer finally still
            // clears the cache and redraws.
            if (!McDocumentsManager.ActiveSheet.IsModel)
            {
               McContext.ShowNotification(Resources.Strings.Warning_ActiveSheetIsNotModel);
               return hresult.e_Fail;
            }

            if (Pelvira.AplicationServices.McNativeGate.IsExternalEditorActive())
            {
               McContext.ShowNotification(Resources.Strings.Warning_ExternalEditorIsActive);
               return hresult.e_Fail;
            }

            // The block-aware visibility and color sets are cleared before the session and again
            // in the inner finally, so entries from a previous session do not carry into this one.
            PeldeNor.AnimationApp.AnimationUtils.VisibilityByBlockAware_ClearSet();
            PeldeNor.AnimationApp.AnimationUtils.ColorByBlockAware_ClearSet();

            bool isUseDocument = true; // read animation data from document if is not defined by animationDataHandle
            bool updateDrawOrOpenFileMode = true;
            bool isAnimationInListOfExists = false;
            // With an explicit handle, data is not read from the document and the draw or
            // open-file mode is not updated. Instead that record is selected after loading.
            if (AnimationApp.AnimationUtils.NonInitializedHandle != animationDataHandle)
            {
               isUseDocument = false;
               updateDrawOrOpenFileMode = false;
               isAnimationInListOfExists = true;
            }

            McDocument activeSheet = McDocumentsManager.GetActiveSheet();
            if (null == activeSheet)
            {
               return hresult.e_Fail;
            }

            using (var animationDialogManager =
               new AnimationApp.AnimationDialogManager(null))
            {
               string strErrorMessage;
               // If reading fails, the user sees an error message box that says old data will be
               // overwritten, with extra text for the old-format case. Yes, which is the default,
               // continues with the session. Any other answer returns s_OK without showing the
               // editor.
               hresult readRes = animationDialogManager.readFromDocument(activeSheet.ID,
                  isUseDocument, updateDrawOrOpenFileMode, out strErrorMessage);
               if (readRes.IsFailure())
               {
                  string messageBoxText = Resources.Strings.Error_AnimationDataRead;

                  StringBuilder stringBuilder = new StringBuilder();
                  stringBuilder.Append(strErrorMessage);
                  stringBuilder.Append(" ");

                  if (hresult.e_OldAnimationDataFormat == readRes)
                  {
                     stringBuilder.Append(Resources.Strings.MakeMeProxyAnimationData);
                     stringBuilder.Append(" ");
                  }

                  stringBuilder.Append(Resources.Strings.OldAnimationDataWillBeOverwritten_Continue);
                  string messageBoxCustomText = stringBuilder.ToString();

                  MessageBoxButton button = MessageBoxButton.YesNo;
                  MessageBoxImage icon = MessageBoxImage.Error;

                  MessageBoxResult result =
                     MessageBox.Show(messageBoxCustomText, messageBoxText, button, icon, MessageBoxResult.Yes);

                  if (MessageBoxResult.Yes != result)
                  {
                     return hresult.s_OK;
                  }
               }

               // The draw-scene handle is captured before editing, so the inner finally can tell
               // whether the session changed it and restore the default state.
               Int64 hDrawSchemeDataHandle = animationDialogManager.DrawSceneAPI_AnimationHandle;
               if (isAnimationInListOfExists)
               {
                  // Selection and the first undo snapshot must both succeed before the dialog
                  // opens. These returns happen outside the inner try, so only the using disposal
                  // and the outer finally run.
                  if (!animationDialogManager.SelectAnimation(animationDataHandle))
                  {
                     return hresult.e_Fail;
                  }
                  if (!animationDialogManager.AddStateToUndoRedoColl())
                  {
                     return hresult.e_Fail;
                  }
               }

               AnimationDialog_ViewModel viewModel = new AnimationDialog_ViewModel(animationDialogManager);
               try
               {
                  AnimationDialog dialog = new AnimationDialog(
                     McContext.MainWindowHandle, viewModel);

                  // This jig is passed to the manager as ExternalInputJig, so the translation,
                  // rotation and diversity commands below can run their input with useExternalJig
                  // set to true.
                  InputJig jig = new InputJig();
                  AnimationApp.AnimationUtils.InitInputJig(jig);
                  animationDialogManager.ExternalInputJig = jig;

                  //-----------------------------------------------------------------------------------
                  bool isDialogClosed = false;
                  // The Closed handler sets the flag and terminates the jig. That makes the
                  // blocking GetEntity call below return eInterrupted, which is the only way the
                  // loop learns the dialog closed.
                  EventHandler dialogClosedEvent_hnd = new EventHandler((object o, EventArgs eventArgs) =>
                  {
                     isDialogClosed = true;
                     if (null != jig)
                     {
                        jig.Terminate(); // exit jig with code eInterrupted - "The jig has been terminated from another thread"
                     }
                  });
                  dialog.Closed += dialogClosedEvent_hnd;

                  // The dialog is modeless. The loop that follows keeps the command thread waiting
                  // in GetEntity while the user works in the dialog.
                  dialog.Show();
                  while (true)
                  {
                     var jigRes = jig.GetEntity("", (uint)(InputJig.JigKeywordFlags.Return));
                     // eInterrupted comes both from closing the dialog and from dialog buttons.
                     // The manager's pending InputCommand tells them apart. For translation and
                     // rotation, the continue inside try still runs the finally, so the view model
                     // is refreshed and the dialog shown again before the next wait.
                     if ((InputResult.ResultCode.eInterrupted == jigRes.Result)) // jig aborted from code by button [Translation]
                     {
                        bool interrupt_is_performed = false;
                        if (animationDialogManager.InputCommand == AnimationApp.AnimationDialogManager.eInputCommand.eCommand_Translation)
                        {
                           try
                           {
                              dialog.Hide();
                              interrupt_is_performed = true;
                              animationDialogManager.RunTranslationCommand(true);//useExternalJig:true
                              continue;
                           }
                           finally
                           {
                              viewModel.Update();
                              dialog.Show();
                           }
                        }
                        if (animationDialogManager.InputCommand == AnimationApp.AnimationDialogManager.eInputCommand.eCommand_Rotate)
                        {
                           try
                           {
                              dialog.Hide();
                              interrupt_is_performed = true;
                              animationDialogManager.RunRotationCommand(true);//useExternalJig:true
                              continue;
                           }
                           finally
                           {
                              viewModel.Update();
                              dialog.Show();
                           }
                        }
                        if (animationDialogManager.InputCommand == AnimationApp.AnimationDialogManager.eInputCommand.eCommand_CreateDiversityScheme)
                        {
                           try
                           {
                              dialog.Hide();
                              interrupt_is_performed = true;
                              // The diversity scheme command gets the jig explicitly and has no
                              // continue inside its try, so the loop continues through the
                              // interrupt_is_performed check after the finally.
                              animationDialogManager.RunCreateDiversitySchemeCommand(jig, true);//useExternalJig:true
                           }
                           finally
                           {
                              viewModel.Update();
                              dialog.Show();
                           }
                        }

                        if (interrupt_is_performed)
                        {
                           continue;
                        }
                     }

                     // A cancel, or an interrupt that matched no command, either ends the loop
                     // because the dialog is already closed, or asks the dialog through
                     // CancelCloseDialog whether to keep working. If isContinueWork is true, the
                     // loop waits again.
                     if (jigRes.Result == InputResult.ResultCode.eInterrupted
                        || jigRes.Result == InputResult.ResultCode.eCanceled) // jig terminated or canceled
                     {
                        if (isDialogClosed) // jig is terminated if dialog is closed
                        {
                           break;
                        }

                        bool isContinueWork;
                        dialog.CancelCloseDialog(true, out isContinueWork);
                        if (!isContinueWork)
                        {
                           break;
                        }
                     }
                  }

                  // The dialog is closed only if its Closed event has not already run. The handler
                  // is then removed whichever way the loop ended.
                  if (!isDialogClosed)
                  {
                     dialog.Close();
                  }

                  // in any case
                  dialog.Closed -= dialogClosedEvent_hnd;
                  // The jig is disposed here. Setting the captured variable to null also makes the
                  // handler's null check skip Terminate if the handler were ever raised again.
                  jig.Dispose();
                  jig = null;

                  // Data is written to the document only when the dialog was closed with its OK
                  // button. This happens before the finally's UndoChanges restores the in-memory
                  // state.
                  if (Pelvira.Wpf.AttachedProperties.WindowAttached.GetIsClosedByOKButton(dialog))
                  {
                     //Save animation data to document
                     viewModel.WriteDataToDocument();
                  }
               }
               catch
               {

               }
               finally
               {
                  // Teardown order: stop playback, undo session changes without keeping them,
                  // clear trajectory graphics, and restore the default state if needed. Then
                  // redraw, unlock the main window, clear both block-aware sets, leave assembly
                  // scheme mode and clear highlights.
                  viewModel.Animation_Stop();
                  //Restore initial animation state
                  if (null != animationDialogManager)
                  {
                     animationDialogManager.UndoChanges(false);
                     animationDialogManager.ClearTrajectoryGraphics();
                  }

                  // Example: a handle of 5 captured before the session and 7 afterwards triggers
                  // RestoreDefaultState. A handle still at 5, or a captured handle equal to
                  // NonInitializedHandle, skips it.
                  if (AnimationApp.AnimationUtils.NonInitializedHandle != hDrawSchemeDataHandle &&
                     hDrawSchemeDataHandle != animationDialogManager.DrawSceneAPI_AnimationHandle)
                  {
                     animationDialogManager.RestoreDefaultState();
                  }

                  if (null != animationDialogManager)
                  {
                     animationDialogManager.RedrawObjectsAndCamera();
                  }

                  PeldeNor.AnimationApp.AnimationUtils.LockMainWindow(false);
                  PeldeNor.AnimationApp.AnimationUtils.VisibilityByBlockAware_ClearSet();
                  PeldeNor.AnimationApp.AnimationUtils.ColorByBlockAware_ClearSet();

                  PeldeNor.AnimationApp.AnimationUtils.ChangeAssemblySchemeMode(false);
                  PeldeNor.AnimationApp.AnimationUtils.ClearHighlightObjects();

               }
            }
         }
         catch
         { }
         finally
         {
            // Runs after every path through the method, including the early e_Fail returns. It
            // fetches the active document again, clears the manager cache and redraws the active
            // assembly scheme scene.
            McDocument doc = McDocumentsManager.GetActiveDoc();
            if (null != doc)
            {
               Pelvira.Animation3D.PeldeNorManager animationManager = doc.GetAnimationManager();
               if (null != animationManager)
               {
                  animationManager.ClearCache();
                  animationManager.RedrawActiveAssemblySchemeScene();
               }
            }
         }

         // Reached after the try or after a swallowed exception. The early returns above give
         // their own results.
         return hresult.s_OK;
      }

      /// <summary>
      /// Shows the diversity scheme settings dialog with the same dialog-and-jig loop as the
      /// editor. It returns true and fills the out values from the view model only when the dialog
      /// was closed with OK. Otherwise the outputs stay at an empty list, the default point, zero
      /// scales and TimeSpan.Zero, and the method returns false.
      /// </summary>
      internal static bool CreateDiversityScheme(InputJig externalJig,
         out List<McObjectId> objIdList,
         out Point3d diversityPnt, out double rScaleX, out double rScaleY, out double rScaleZ,
         out TimeSpan duration)
      {
         objIdList = new List<McObjectId>();
         diversityPnt = new Point3d();
         rScaleX = 0d;
         rScaleY = 0d;
         rScaleZ = 0d;
         duration = TimeSpan.Zero;

         // A caller's jig is used as given. Without one, a local jig is created and initialized,
         // and only that local jig is disposed in the finally, so the caller's jig stays usable.
         InputJig jig = externalJig;
         bool isLocalJig = false;
         if (null == jig)
         {
            jig = new InputJig();
            AnimationApp.AnimationUtils.InitInputJig(jig);
            isLocalJig = true;
         }

         try
         {
            // The view model is disposed by the using block after the outputs have been copied
            // from it.
            using (var viewModel =
               new DiversitySchemeSettingsDialog_ViewModel(jig))
            {
               DiversitySchemeSettingsDialog dialog =
                  new DiversitySchemeSettingsDialog(McContext.MainWindowHandle,
                  viewModel);

               //-----------------------------------------------------------------------------------
               bool isDialogClosed = false;
               // As in the editor, closing the dialog sets the flag and terminates the jig so the
               // waiting GetEntity call returns eInterrupted.
               EventHandler dialogClosedEvent_hnd = new EventHandler((object o, EventArgs eventArgs) =>
               {
                  isDialogClosed = true;
                  if (null != jig)
                  {
                     jig.Terminate(); // exit jig with code eInterrupted - "The jig has been terminated from another thread"
                  }
               });
               dialog.Closed += dialogClosedEvent_hnd;

               dialog.Show();
               while (true)
               {
                  var jigRes = jig.GetEntity("", (uint)(InputJig.JigKeywordFlags.Return));
                  // An interrupt with a pending select-objects or select-point command hides the
                  // dialog, runs that pick and shows the dialog again in finally. For
                  // select-objects, the continue inside try still passes through that finally.
                  if ((InputResult.ResultCode.eInterrupted == jigRes.Result)) // jig aborted from code by button [Select objects] or [Set diversity point]
                  {
                     bool interrupt_is_performed = false;
                     if (viewModel.InputCommand == DiversitySchemeSettingsDialog_ViewModel.eInputCommand.eCommand_SelectObjects)
                     {
                        try
                        {
                           dialog.Hide();
                           interrupt_is_performed = true;
                           viewModel.RunSelectObjectsCommand();
                           continue;
                        }
                        finally
                        {
                           dialog.Show();
                        }
                     }
                     if (viewModel.InputCommand == DiversitySchemeSettingsDialog_ViewModel.eInputCommand.eCommand_SelectDiversityPoint)
                     {
                        try
                        {
                           dialog.Hide();
                           interrupt_is_performed = true;
                           viewModel.RunSelectDiversityPointCommand();
                        }
                        finally
                        {
                           dialog.Show();
                        }
                     }

                     if (interrupt_is_performed)
                     {
                        continue;
                     }
                  }

                  // Unlike the editor, there is no prompt asking whether to continue. Any cancel,
                  // or an interrupt that matched no command, ends the loop at once.
                  if (jigRes.Result == InputResult.ResultCode.eInterrupted
                     || jigRes.Result == InputResult.ResultCode.eCanceled) // jig terminated or canceled
                  {
                     break;
                  }
               }

               if (!isDialogClosed)
               {
                  dialog.Close();
               }

               // in any case
               dialog.Closed -= dialogClosedEvent_hnd;

               if (Pelvira.Wpf.AttachedProperties.WindowAttached.GetIsClosedByOKButton(dialog))
               {
                  // The selected objects are copied into a new list, so later changes to the view
                  // model's collection do not reach the caller.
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
         catch(System.Exception e)
         {
            // Exceptions are logged and the method falls through to return false, with any outputs
            // already set left in place.
            AnimationApp.Logger.LogError(e);
         }
         finally
         {
            if (isLocalJig)
            {
               jig.Dispose();
               jig = null;
            }
         }

         return false;
      }
   }//public class Initializator : IExtensionApplication
}//namespace PeldeNor
