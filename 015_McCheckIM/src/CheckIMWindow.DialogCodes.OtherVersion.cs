/*
 * Declares, inside the CheckIMWindow control, a private flags enum whose members carry the same
 * names and bit values as the Win32 DLGC_ codes that a WM_GETDLGCODE reply combines.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Pelvira;
using DalmeDex;
using Pelvira.DatabaseServices;
using Pelvira.ApplicationServices;
using System.Windows.Interop;
using System.Windows.Input;
using McCheckIM.RuleClasses;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using McCheckIM.ReportClasses;
using McCheckIM;

namespace McCheckIM
{
    // Компонент создания отчёта и CheckIM
    /// <summary>
    /// Interaction logic for CheckIMWindow.xaml
    /// </summary>
    public partial class CheckIMWindow : UserControl, System.Windows.Markup.IComponentConnector 
    {
        /// <summary>
        /// Flags lets members be OR-ed together, e.g. DLGC_WANTARROWS | DLGC_WANTTAB gives 0x0003,
        /// and the uint base keeps every bit positive.
        /// </summary>
        [Flags]
        private enum DLGCODE : uint {
            None = 0,
            DLGC_WANTARROWS = 0x0001,
            DLGC_WANTTAB = 0x0002,
            DLGC_WANTALLKEYS = 0x0004,
            DLGC_HASSETSEL = 0x0008,
            DLGC_WANTCHARS = 0x0080,
        }

    }
}
