#pragma warning disable 1591

namespace Pelvira.Wpf.Controls.McGanttChart {
    
    
    /// <summary>
    /// GanttChartControl
    /// </summary>
    public partial class GanttChartControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        
        #line 15 "..\..\..\..\..\..\..\wpf\Pelvira.WPF.Controls.McGanttChart\Pelvira.Wpf.Controls\McGanttChart\GanttChartControl.xaml"
        internal Pelvira.Wpf.Controls.McGanttChart.GanttChartControl GanttChartPanel;
        
        #line default
        #line hidden
        
        
        #line 97 "..\..\..\..\..\..\..\wpf\Pelvira.WPF.Controls.McGanttChart\Pelvira.Wpf.Controls\McGanttChart\GanttChartControl.xaml"
        internal System.Windows.Controls.ComboBox ScaleComboBox;
        
        #line default
        #line hidden
        
        
        #line 129 "..\..\..\..\..\..\..\wpf\Pelvira.WPF.Controls.McGanttChart\Pelvira.Wpf.Controls\McGanttChart\GanttChartControl.xaml"
        internal System.Windows.Controls.ComboBox VariantsComboBox;
        
        #line default
        #line hidden
        
        
        #line 130 "..\..\..\..\..\..\..\wpf\Pelvira.WPF.Controls.McGanttChart\Pelvira.Wpf.Controls\McGanttChart\GanttChartControl.xaml"
        internal System.Windows.Controls.DatePicker StartVariantDatePicker;
        
        #line default
        #line hidden
        
        
        #line 142 "..\..\..\..\..\..\..\wpf\Pelvira.WPF.Controls.McGanttChart\Pelvira.Wpf.Controls\McGanttChart\GanttChartControl.xaml"
        internal System.Windows.Controls.Button VariantManagerButton;
        
        #line default
        #line hidden
        
        
        #line 143 "..\..\..\..\..\..\..\wpf\Pelvira.WPF.Controls.McGanttChart\Pelvira.Wpf.Controls\McGanttChart\GanttChartControl.xaml"
        internal System.Windows.Controls.ComboBox CalendarsComboBox;
        
        #line default
        #line hidden
        
        
        #line 148 "..\..\..\..\..\..\..\wpf\Pelvira.WPF.Controls.McGanttChart\Pelvira.Wpf.Controls\McGanttChart\GanttChartControl.xaml"
        internal System.Windows.Controls.Button CalendarManagerButton;
        
        #line default
        #line hidden
        
        
        #line 150 "..\..\..\..\..\..\..\wpf\Pelvira.WPF.Controls.McGanttChart\Pelvira.Wpf.Controls\McGanttChart\GanttChartControl.xaml"
        internal System.Windows.Controls.Button DeleteDependenciesButton;
        
        #line default
        #line hidden
        
        
        #line 184 "..\..\..\..\..\..\..\wpf\Pelvira.WPF.Controls.McGanttChart\Pelvira.Wpf.Controls\McGanttChart\GanttChartControl.xaml"
        internal Pelvira.Wpf.Controls.McGanttChart.GanttChartView GanttChartView;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.11.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/talveria;component/pelvira.wpf.controls/mcganttchart/view/ganttchartpanelview.xaml" +
                    "", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\..\..\..\wpf\Pelvira.WPF.Controls.McGanttChart\Pelvira.Wpf.Controls\McGanttChart\GanttChartControl.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.11.0")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Style", "CA1062:Validate arguments of public methods", MessageId="1#")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "9.0.11.0")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1800:DoNotCastUnnecessarily")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.GanttChartPanel = ((Pelvira.Wpf.Controls.McGanttChart.GanttChartControl)(target));
            return;
            case 2:
            this.ScaleComboBox = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 3:
            this.VariantsComboBox = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 4:
            this.StartVariantDatePicker = ((System.Windows.Controls.DatePicker)(target));
            
            #line 130 "..\..\..\..\..\..\..\wpf\Pelvira.WPF.Controls.McGanttChart\Pelvira.Wpf.Controls\McGanttChart\GanttChartControl.xaml"
            this.StartVariantDatePicker.CalendarClosed += new System.Windows.RoutedEventHandler(this.StartVariantDatePicker_OnCalendarClosed);
            
            #line default
            #line hidden
            
            #line 130 "..\..\..\..\..\..\..\wpf\Pelvira.WPF.Controls.McGanttChart\Pelvira.Wpf.Controls\McGanttChart\GanttChartControl.xaml"
            this.StartVariantDatePicker.CalendarOpened += new System.Windows.RoutedEventHandler(this.StartVariantDatePicker_CalendarOpened);
            
            #line default
            #line hidden
            return;
            case 5:
            this.VariantManagerButton = ((System.Windows.Controls.Button)(target));
            return;
            case 6:
            this.CalendarsComboBox = ((System.Windows.Controls.ComboBox)(target));
            return;
            case 7:
            this.CalendarManagerButton = ((System.Windows.Controls.Button)(target));
            return;
            case 8:
            this.DeleteDependenciesButton = ((System.Windows.Controls.Button)(target));
            return;
            case 9:
            this.GanttChartView = ((Pelvira.Wpf.Controls.McGanttChart.GanttChartView)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
