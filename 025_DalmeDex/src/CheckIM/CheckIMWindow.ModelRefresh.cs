/*
 * Refreshes the window's view of the model. Every object from an all-objects filter is registered,
 * and then the active document is flagged for checking. File paths are updated for each rule
 * collected from the tree view, and then check availability is re-evaluated. Both methods send
 * exceptions to debug output instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using DalmeDex.Helpers;
using DalmeDex.CheckIM.RuleClasses;

namespace DalmeDex.CheckIM
{
  public partial class CheckIMWindow : System.Windows.Controls.UserControl
  {
    /// <summary>
    /// Win32 dialog-code bit flags, combined with bitwise OR.
    /// </summary>
    [Flags]
    private enum DLGCODE : uint
    {
      None = 0u,
      DLGC_WANTARROWS = 1u,
      DLGC_WANTTAB = 2u,
      DLGC_WANTALLKEYS = 4u,
      DLGC_HASSETSEL = 8u,
      DLGC_WANTCHARS = 128u,
    }

    private void FocusLastKeyboardFocusedControl()
    {
      Keyboard.Focus(LastKeyboardFocusedControl);
    }

    private void RegisterModelObjects()
    {
      try
      {
        RegisterNotIfcObjects(new Pelvira.DatabaseServices.ObjectFilter(true) { AllObjects = true }.GetObjects());
        // Reached only if registration did not throw, so a failed registration leaves the flag
        // untouched.
        ActiveDocRep.IsActivatedForCheckIM = true;
      }
      catch (System.Exception ex)
      {
        McContext.DebugOutputMessage(ex);
      }
    }

    private void UpdateRulesIfcFilePaths()
    {
      try
      {
        #region Update ALL IFC paths
        ObservableCollection<JsRuleQuery> rules = Initializer.CheckIMSharedPanelsData.GetAllRules((ObservableCollection<JsRuleQuery>)treeView.ItemsSource);
        foreach (JsRuleQuery rl in rules)
        {
          UpdateNotAvailableToCheckIfcFilePaths(rl);
        }
        // Runs after every rule's paths are updated so availability is judged on the new paths.
        IsChecksAvailable(rules);
        #endregion
      }
      catch (System.Exception ex)
      {
        McContext.DebugOutputMessage(ex);
      }
    }
  }
}
