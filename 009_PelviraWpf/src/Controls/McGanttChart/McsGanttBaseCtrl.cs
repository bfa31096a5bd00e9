/*
 * Hosts a WPF Gantt chart and a WPF calendar panel as Win32 child windows inside a window the host
 * supplies, and connects both views to host callback objects. The Create*Window methods build each
 * view, subscribe to its events, wrap it in an HwndSource and install a keyboard hook; the
 * Destroy*Window methods and Dispose take this down again. Host calls go inward through CheckChart
 * guards into the chart view model. View-model and panel events go outward through handlers that
 * convert the data with McGanttConverter and call a callback held by a weak reference.
 * ScheduleDurationHelper.Instance is shared state: it is loaded when the chart is created, updated
 * on scale and calendar changes, and read by the duration parsing, formatting and MSPrj conversion
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Threading;
using Pelvira.AplicationServices;
using Pelvira.GanttChart;

namespace Pelvira.Wpf.Controls.McGanttChart
{
    public class McsGanttBaseCtrl : IWpfNetBaseCtrl, IWpfNetChartCtrl, IDisposable, IWpfNetCalendarCtrl
    {
        /// <summary>
        /// Set by Cleanup on its first call, so any later Dispose or finalizer run does no work.
        /// </summary>
        private bool disposed;       

        /// <summary>
        /// The chart view is built around _chartViewModel; CheckChart requires this field, the view
        /// model and _chartWindow to be non-null together before a guarded chart call proceeds.
        /// </summary>
        private GanttChartControl _chartView;
        private McGanttChartPanelViewModel _chartViewModel;
        private McCalendarPanel _calendar;

        /// <summary>
        /// Win32 child windows that host the WPF views inside the owner's window; disposing one
        /// removes that view from the owner.
        /// </summary>
        private HwndSource _chartWindow;
        private HwndSource _calendarWindow;

        /// <summary>
        /// Weak references keep this control from holding the host's callback objects alive. Once a
        /// target is collected, ChartCallBack or CalendarCallBack returns null and the handlers
        /// that check for it drop the event.
        /// </summary>
        private WeakReference _wrChartCallBack;
        private WeakReference _wrCalendarCallBack;

        /// <summary>
        /// Gates whether calendar changes from either view are pushed into the chart view model,
        /// the calendar panel and ScheduleDurationHelper; the constructor sets it true and nothing
        /// in this class changes it.
        /// </summary>
        private bool _ganttChartAndCalendarPanelAssociated;

        //
        // This function will create a new control object. 
        //
        public McsGanttBaseCtrl()
        {
            // The WeakReference objects are created here with no target, so the Set*CallBack
            // methods only assign Target and the callback getters can read Target without checking
            // the reference itself.
            _chartView = null;
            _chartViewModel = null;
            _chartWindow = null;
            _wrChartCallBack = new WeakReference(null);

            _calendar = null;
            _calendarWindow = null;
            _wrCalendarCallBack = new WeakReference(null);

            _ganttChartAndCalendarPanelAssociated = true;
        }
        //
        // This function will destroy the new control object. 
        //
        ~McsGanttBaseCtrl()
        {
            // Cleanup(false) disposes nothing and only marks the object as disposed; the hosting
            // windows are released only through Dispose or the Destroy methods.
            Cleanup(false);
        }

        #region Chart Provider interface

        /// <summary>
        /// Attaches the chart handlers in this class to the view-model events and the view's scroll
        /// event; CreateChartWindow calls it right after building both objects, and
        /// ChartUnsubscription must detach the same set before the references are dropped.
        /// </summary>
        private void ChartSubscription()
        {
            // Task properties
            _chartViewModel.TaskChanged += CallBackChartOnTaskChanged;

            // Dependence changed
            _chartViewModel.DependenceChanged += CallBackChartOnDependenceChanged;

            // SelectTasks changed
            _chartViewModel.SelectTasksChanged += CallBackOnGanttChartSelectTasksChanged;

            // Variant
            _chartViewModel.CurrentVariantChanged += CallBackOnGanttChartCurrentVariantChanged;
            _chartViewModel.VariantCollectionChanged += CallbackOnVariantCollectionChanged;
            _chartViewModel.VariantDataChanged += CallBackOnVariantDataChanged;

            // Calendar
            _chartViewModel.CurrentCalendarChanged += CallBackOnCurrentCalendarChanged;
            _chartViewModel.CalendarCollectionChanged += CallBackOnCalendarCollectionChanged;
            _chartViewModel.CalendarDataChanged += CallBackOnCalendarDataChanged;

            // Tree 
            _chartViewModel.TaskTreeUpdate += CallBackTreeUpdate;

            // Chart scale type changed
            _chartViewModel.CurrentScaleTypeChanged += CallBackOnGanttChartChartScaleTypeChanged;

            // First visible task changed
            _chartView.ItemScrollChanged += CallBackChartOnItemScrollChanged;
        }
        private void CalendarSubscription()
        {     
            _calendar.CalendarChanged += CallBackOnMCCalendarPanelCalendarChanged;
        }
        /// <summary>
        /// Detaches the handlers that ChartSubscription attached; it dereferences both
        /// _chartViewModel and _chartView, so it has to run before either field is set to null.
        /// </summary>
        private void ChartUnsubscription()
        {
            // Task properties
            _chartViewModel.TaskChanged -= CallBackChartOnTaskChanged;

            // Dependence changed
            _chartViewModel.DependenceChanged -= CallBackChartOnDependenceChanged;

            // SelectTasks changed
            _chartViewModel.SelectTasksChanged -= CallBackOnGanttChartSelectTasksChanged;

            // Variant
            _chartViewModel.CurrentVariantChanged -= CallBackOnGanttChartCurrentVariantChanged;
            _chartViewModel.VariantCollectionChanged -= CallbackOnVariantCollectionChanged;
            _chartViewModel.VariantDataChanged -= CallBackOnVariantDataChanged;

            // Calendar
            _chartViewModel.CurrentCalendarChanged -= CallBackOnCurrentCalendarChanged;
            _chartViewModel.CalendarCollectionChanged -= CallBackOnCalendarCollectionChanged;
            _chartViewModel.CalendarDataChanged -= CallBackOnCalendarDataChanged;

            // Tree 
            _chartViewModel.TaskTreeUpdate -= CallBackTreeUpdate;

            // Chart scale type
            _chartViewModel.CurrentScaleTypeChanged -= CallBackOnGanttChartChartScaleTypeChanged;

            // First visible task changed
            _chartView.ItemScrollChanged -= CallBackChartOnItemScrollChanged;
}
        private void CalendarUnsubscription()
        {           
            _calendar.CalendarChanged -= CallBackOnMCCalendarPanelCalendarChanged;
        }

        //0.1.2 创建一个工程进度图窗口
        public bool CreateChartWindow(System.Windows.Forms.IWin32Window owner, Int32 x, Int32 y, Int32 width, Int32 height)
        {
            // A chart is built only when none exists; if CheckChart already passes, false is
            // returned and the current windows stay untouched.
            if (!CheckChart())
            {
                try
                {
                    //1、
                    _chartViewModel = new McGanttChartPanelViewModel()
                                      {
                                          ParentWindowHandle = 
                                          owner.Handle
                                      };
                    //2、
                    _chartView = new GanttChartControl(_chartViewModel);
                    //3、
                    ChartSubscription();

                    //4、
                    var sourceParameters = new HwndSourceParameters("Chart");
                    sourceParameters.PositionX = x;
                    sourceParameters.PositionY = y;
                    sourceParameters.Width = width;
                    sourceParameters.Height = height;
                    sourceParameters.ParentWindow = owner.Handle;
                    // WS_CHILD places the hosting window inside owner.Handle at x and y in client
                    // coordinates, and WS_VISIBLE shows it without a separate show call.
                    sourceParameters.WindowStyle =
                        0x10000000 | // WS_VISIBLE
                        0x40000000; // WS_CHILD
                    // Assigning RootVisual is what puts the WPF chart view into the new Win32
                    // window.
                    _chartWindow = new HwndSource(sourceParameters);
                    _chartWindow.RootVisual = _chartView;
                    // The hook answers WM_GETDLGCODE so keyboard input still reaches the WPF
                    // content when the owner handles dialog-style navigation.
                    _chartWindow.AddHook(ChartHwndSourceHook);

                    //5、
                    ScheduleDurationHelper.Instance.LoadXmlDocument(McContext.GetDataPath(McContext.DataPathType.Windows));
                    // Exceptions that escape the chart's dispatcher are only logged; Handled is
                    // not set, so WPF still treats them as unhandled.
                    _chartView.Dispatcher.UnhandledException += ChartDispatcherOnUnhandledException;

                    //返回true
                    return true;

                } catch (Exception exc)
                {
                    // Any failure during construction is logged and the method falls through to
                    // false; fields already assigned before the failure keep their values.
                    McContext.DebugOutputMessage(exc);
                }
            }

            // _ChartView已经存在
            return false;

        }

        public void DestroyChartWindow()
        {
            // Unsubscription runs while the view and view model are both still set, because
            // ChartUnsubscription dereferences each of them.
            if( _chartView != null )
            {
                // 取消订阅
                ChartUnsubscription();
                _chartView = null;
            }
            // Clearing the view model makes CheckChart fail, so every guarded chart call returns
            // false from here on.
            _chartViewModel = null;

            if (_chartWindow != null)
            {
                ((IDisposable) _chartWindow).Dispose();
                _chartWindow = null;
            }
        }

        //0.1.3 创建一个日历面板
        public bool CreateCalendarWindow(System.Windows.Forms.IWin32Window owner, Int32 x, Int32 y, Int32 width, Int32 height)
        {            
            // The guard tests both calendar fields directly; both must be null, so a panel left
            // half-built blocks re-creation until DestroyCalendarWindow clears it.
            if ( _calendar == null && _calendarWindow == null )
            {
                try
                {
                    //1、
                    _calendar = new McCalendarPanel();

                    //2、
                    CalendarSubscription();

                    //3、
                    var sourceParameters = new HwndSourceParameters("CalendarPanel");
                    sourceParameters.PositionX = x;
                    sourceParameters.PositionY = y;
                    sourceParameters.Width = width;
                    sourceParameters.Height = height;
                    sourceParameters.ParentWindow = owner.Handle;
                    // Same child-window setup as the chart, plus WS_TABSTOP so the panel can
                    // receive focus through Tab navigation in the owner.
                    sourceParameters.WindowStyle =
                        0x10000000 | // WS_VISIBLE
                        0x40000000 | // WS_CHILD
                        0x00010000; // WS_TABSTOP
                    _calendarWindow = new HwndSource(sourceParameters);
                    _calendarWindow.RootVisual = _calendar;                   
                    _calendarWindow.AddHook(CalendarHwndSourceHook);
                                        
                    // Panel dispatcher exceptions are logged in the same way as the chart's and
                    // likewise stay unhandled.
                    _calendar.Dispatcher.UnhandledException +=
                        CalendarDispatcherOnUnhandledException;

                    //返回true
                    return true;
                }
                catch (Exception exc)
                {
                    McContext.DebugOutputMessage(exc);
                }
            }

            // _CalendarView对象出现异常了
            return false;
        }

        /// <summary>
        /// Mirrors DestroyChartWindow: the panel event is detached while _calendar is still set,
        /// then the panel is dropped and its hosting window disposed.
        /// </summary>
        public void DestroyCalendarWindow()
        {
            if (_calendar != null)
            {
                // 取消订阅
                CalendarUnsubscription();
                _calendar = null;
            }

            if (_calendarWindow != null)
            {
                ((IDisposable)_calendarWindow).Dispose();
                _calendarWindow = null;
            }            
        }

        //0.1.4 返回一个进度图的窗口句柄
        public IntPtr GetChartWindowHandle()
        {
            // Returns IntPtr.Zero when the chart is not fully built, so callers can test for zero
            // instead of catching an exception.
            if (CheckChart())
            {
                return _chartWindow.Handle;
            }

            return IntPtr.Zero;
        }

        //0.1.5 返回一个日历面板的窗口句柄
        public IntPtr GetCalendarWindowHandle()
        {            
            if (_calendar != null && _calendarWindow != null)
            {
                return _calendarWindow.Handle;
            }
            
            return IntPtr.Zero;
        }

        /// <summary>
        /// Cleanup(true) disposes both hosting windows, and SuppressFinalize keeps the finalizer
        /// from running afterwards. Event subscriptions and view references are not touched here;
        /// only the Destroy methods release those.
        /// </summary>
        public void Dispose()
        {
            Cleanup(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returning these DLGC flags with handled set tells the owner's dialog manager that the
        /// chart wants arrows, Tab, every key and character messages, so they are delivered to WPF
        /// rather than used for focus movement. Every other message passes through unhandled with a
        /// zero result.
        /// </summary>
        private IntPtr ChartHwndSourceHook(IntPtr hwnd, Int32 msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {
            if (msg == 0x87) // WM_GETDLGCODE
            {
                handled = true;
                return new IntPtr(
                    0x0080 | // DLGC_WANTCHARS
                    0x0008 | // DLGC_HASSETSEL
                    0x0004 | // DLGC_WANTALLKEYS
                    0x0002 | // DLGC_WANTTAB
                    0x0001);  // DLGC_WANTARROWS            
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// Gives the calendar panel the same WM_GETDLGCODE answer as the chart hook, so it also
        /// receives Tab, arrow and character input.
        /// </summary>
        private IntPtr CalendarHwndSourceHook(IntPtr hwnd, Int32 msg, IntPtr wParam, IntPtr lParam, ref Boolean handled)
        {           
            if (msg == 0x87) // WM_GETDLGCODE
            {
                handled = true;
                return new IntPtr(
                    0x0080 | // DLGC_WANTCHARS
                    0x0008 | // DLGC_HASSETSEL
                    0x0004 | // DLGC_WANTALLKEYS
                    0x0002 | // DLGC_WANTTAB
                    0x0001);  // DLGC_WANTARROWS
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Stores the callback only when the chart exists and the argument is non-null, so passing
        /// null does not clear an earlier callback. Because the reference is weak, the host must
        /// keep its own strong reference to the object.
        /// </summary>
        public bool SetChartCallBack(McNetGanttChartCallBack callBack)
        {
            if (CheckChart() && callBack != null)
            {
                try
                {
                    _wrChartCallBack.Target = callBack;
                    return true;
                } catch (Exception exc)
                {
                    McContext.DebugOutputMessage(exc);
                }
            }

            return false;
        }

        //1.1.1 向Chart控制窗口提交工作数据(CallBack to a project)
        public bool SetJobs(List<McNetScheduleJob> jobsList, List<McNetChartSetJobsArgs> netArgsList)
        {
            // Both lists are required but may be empty; a null for either returns false before any
            // conversion.
            if (CheckChart() && jobsList != null && netArgsList != null)
            {
                try
                {
                    // tasks keeps every converted job in input order, duplicates included, while
                    // taskDictionary keeps only the first task for each Id; uploadJobs and
                    // SetTasks resolve children through the dictionary.
                    var tasks = new List<Task>(jobsList.Count);
                    var taskDictionary = new Dictionary<UInt32, Task>(jobsList.Count);
                    var taskArgsList = new List<GanttChartSetTasksArgs>();

                    // TasksList
                    foreach (var job in jobsList)
                    {
                        var task = McGanttConverter.Convert(job);
                        tasks.Add(task);

                        if( !taskDictionary.ContainsKey( task.Id ) )
                        {
                            taskDictionary.Add(task.Id, task);
                        }
                    }

                    // ChartArgs
                    foreach (var args in netArgsList)
                    {
                        taskArgsList.Add(McGanttConverter.Convert(args));
                    }

                    //
                    foreach (var task in tasks)
                    {
                        // Each supplied task pulls in any children the host did not send, so the
                        // dictionary covers the whole subtree while tasks still holds only the
                        // jobs in jobsList.
                        uploadJobs(task, taskDictionary);
                    }                    
                    
                    // Push Tree
                    return _chartViewModel.SetTasks(tasks, taskDictionary, taskArgsList);
                }
                catch (Exception exc)
                {
                    McContext.DebugOutputMessage(exc);
                }
            }

            return false;
        }
        /// <summary>
        /// Depth-first loading of missing descendants: for each child Id not yet in the dictionary,
        /// the host's GetJobData supplies the job, which is converted, added and then recursed
        /// into. A child whose Id is already present is never requested, which stops repeated or
        /// cyclic references from being loaded again. A null job skips that child. With no live
        /// chart callback, a missing child throws and SetJobs returns false.
        /// </summary>
        private void uploadJobs(Task task, Dictionary<UInt32, Task> taskDictionary)
        {
            if( task == null || taskDictionary == null)
                return;
            
            foreach(var id in task.ChildrenIds)
            {
                if (!taskDictionary.ContainsKey(id))
                {
                    var netJob = ChartCallBack().GetJobData(id);
                    if (netJob != null)
                    {
                        var child = McGanttConverter.Convert(netJob);
                        taskDictionary.Add(child.Id, child);
                        uploadJobs(child, taskDictionary);
                    }
                }
            }
        }

        //1.1.5 清空所有数据
        public bool Clear()
        {
            // Clears everything in the view model and returns its result; false when the chart is
            // missing or the call throws.
            if (CheckChart())
            {
                try
                {
                    return _chartViewModel.ClearData();
                } catch (Exception exc)
                {
                    McContext.DebugOutputMessage(exc);
                }
            }

            return false;
        }

        //1.1.6 
        public bool ChangeJobData(McNetScheduleJob job)
        {
            // Converts the single job and lets the view model apply it; a null job or a missing
            // chart gives false.
            if (CheckChart() && job != null)
            {
                try
                {
                    return _chartViewModel.ChangeTask(McGanttConverter.Convert(job));
                }
                catch (Exception exc)
                {
                    McContext.DebugOutputMessage(exc);
                }
            }

            return false;
        }

        //1.1.14
        public bool SelectJobs(List<uint> idSelectTaskList)
        {
            if (CheckChart() && idSelectTaskList != null)
            {
                try
                {
                    return _chartViewModel.SelectTasks(idSelectTaskList);
                }
                catch (Exception exc)
                {
                    McContext.DebugOutputMessage(exc);
                }
            }
            
            return false;
        }

        //1.1.15 从字符串中获得工作时间
        public bool ParseDurationString(string durationString, out double duration, out McNetGanttJobDurationType netDurationType)
        {
            // Out parameters need a value on every path, so the defaults of 1 Day are set first;
            // they are what the caller sees when the helper throws. On a false parse, duration is
            // whatever the helper wrote and the type stays Day.
            duration = 1.0d;
            netDurationType = McNetGanttJobDurationType.Day;

            try
            {
                TaskDurationType ppDT;
                if (ScheduleDurationHelper.Instance.ParseDurationString(durationString, out duration,out ppDT))
                {
                    // The enum cast maps by underlying value, so McNetGanttJobDurationType and
                    // TaskDurationType must keep matching numeric values; every such cast in this
                    // class relies on that.
                    netDurationType = (McNetGanttJobDurationType)ppDT;
                    return true;
                }
                else
                {
                    return false;
                }
                
            }
            catch (Exception exc)
            {
                McContext.DebugOutputMessage(exc);
            }

            return false;
        }

        //1.1.16 将一个时间转化为字符串形式
        public string GetDurationString(double duration, McNetGanttJobDurationType durationType)
        {
            try
            {
                // Failures are logged and reported as an empty string.
                return ScheduleDurationHelper.Instance.GetDurationString(duration, (TaskDurationType)durationType);                
            }
            catch (Exception exc)
            {
                McContext.DebugOutputMessage(exc);
            }

            return string.Empty;
        }

        //1.1.17 获得所有非工作日
        public DateTime[] GetNonWorkingDays(DateTime start, DateTime finish, McNetGanttJobDurationType durationType)
        {
            // There is no CheckChart guard here; when the view model is null, the resulting
            // exception is caught and an empty array comes back.
            try
            {
                return _chartViewModel.GetNonWorkingDays(start, finish, (TaskDurationType)durationType);
            }
            catch (Exception exc)
            {
                McContext.DebugOutputMessage(exc);
            }

            return new DateTime[0];
        }

        //1.1.18 通过当前工作日历，计算出特定start时间到finish时间的持续时间，以D+为单位
        public bool CalcDuration(DateTime start, DateTime finish, McNetGanttJobDurationType durationType, out double duration)
        {
            // The view model sets both the result and duration; on an exception duration becomes
            // -1 and false is returned.
            try
            {
                return _chartViewModel.CalcDuration(start, finish, (TaskDurationType)durationType, out duration);
            }
            catch (Exception exc)
            {
                McContext.DebugOutputMessage(exc);
            }

            duration = -1.0d;
            return false;
        }

        //1.1.19 初始化滚动条
        public bool InitScroll(McNetScrollInfo scrollInfo)
        {
            // The scroll info is converted and applied straight to the view, not the view model.
            if (CheckChart() && scrollInfo != null)
            {
                try
                {
                    _chartView.SetScroll(McGanttConverter.Convert(scrollInfo));
                    return true;
                }
                catch (Exception exc)
                {
                    McContext.DebugOutputMessage(exc);
                }
            }

            return false;

        }

        //1.1.20 初始化进度表的参数
        public bool InitChart(McNetVisualChartParameters param)
        {
            if (CheckChart() && param != null)
            {
                try
                {
                    // Layout sizes go to the view and the row-scrolling switch to the view model;
                    // none of the values are range-checked here.
                    _chartView.HeaderHeight = param.HeaderHeight;
                    _chartView.RowHeight = param.RowHeight;
                    _chartView.ToolBarHeight = param.ToolBarHeight;

                    _chartViewModel.VisibleRowScroll = param.bVisiableRowScrolling;
                            
                    return true;
                } catch (Exception exc)
                {
                    McContext.DebugOutputMessage(exc);
                }
            }

            return false;
        }

        //1.1.21 初始化进度表的工程数据
        public bool SetProjectData(McNetScheduleProjectData projectData)
        {
            if (CheckChart() && projectData != null)
            {
                try
                {
                    // Converts the project data and returns whatever the view model reports for
                    // it.
                    return _chartViewModel.SetProjectData(McGanttConverter.Convert(projectData));
                }
                catch (Exception exc)
                {
                    McContext.DebugOutputMessage(exc);
                }
            }
            return false;
        }

        //1.1.22
        public bool ToMSPrjDuration(string pprDuration, out string msProjDuration, out int msProjDurationType)
        { 
            // From default

            msProjDuration = "PT8H0M0S";
            // These defaults come back unchanged when parsing fails or the chart is missing; each
            // ToMSPrjDuration overload starts from the same pair.
            msProjDurationType = 7;

            double pp = 1.0d;
            McNetGanttJobDurationType ddType = McNetGanttJobDurationType.Day;
            // Parsing runs first using the shared duration helper, then the chart's current
            // calendar drives the hour conversion in the private overload.
            if (ParseDurationString(pprDuration, out pp, out ddType) && CheckChart())
            {
                return ToMSPrjDuration(_chartViewModel.CurrentCalendar, pp, ddType, out msProjDuration, out msProjDurationType);
            }

            return false;
        }
        public bool ToMSPrjDuration(McNetScheduleCalendar netCalendar, string pprDuration, out string msProjDuration, out int msProjDurationType)
        {
            // From default

            msProjDuration = "PT8H0M0S";
            msProjDurationType = 7;

            double pp = 1.0d;
            McNetGanttJobDurationType ddType = McNetGanttJobDurationType.Day;
            if (ParseDurationString(pprDuration, out pp, out ddType) && CheckChart())
            {
                // Uses the given calendar instead of the chart's current one, yet still requires
                // the chart to exist; the private overload then rejects a calendar that converts
                // to null.
                return ToMSPrjDuration(McGanttConverter.Convert(netCalendar), pp, ddType, out msProjDuration, out msProjDurationType);
            }

            return false;
        }
        /// <summary>
        /// The duration is turned into hours through the calendar and written as
        /// PT{hours}H{minutes}M{seconds}S, with hours not wrapped at a day. A null calendar or a
        /// negative duration leaves the defaults in place and returns false.
        /// </summary>
        private bool ToMSPrjDuration(Calendar calendar, double duration, McNetGanttJobDurationType netDurationType, out string msProjDuration, out int msProjDurationType)
        {
            msProjDuration = "PT8H0M0S";
            msProjDurationType = 7;

            if (calendar != null && duration >= 0.0d)
            {
                TaskDurationType ppDT = (TaskDurationType)netDurationType;

                // The unit code depends only on the duration type; the calendar affects only the
                // hour amount.
                msProjDurationType = McGanttConverter.PPRToMSPrjDurationUnit(ppDT);

                // Adding the hours to DateTime.MinValue and subtracting it again turns a
                // fractional hour count into a TimeSpan split into days, hours, minutes and
                // seconds.
                TimeSpan ts =
                    DateTime.MinValue.AddHours(McCalendarHelper.DurationToHours(calendar, duration, ppDT)) - DateTime.MinValue;
                // Full days are folded back into hours because the text carries no day field: 26.5
                // hours gives 1 day 2 h 30 min, printed as PT26H30M0S.
                msProjDuration = "PT" + (ts.Days * 24 + ts.Hours).ToString() + "H" + ts.Minutes.ToString() + "M" +
                                 ts.Seconds.ToString() + "S";

                return true;

            }

            return false;
        }

        //1.1.23
        public bool ToMSPrjDependenceDelay(McNetScheduleCalendar activeCalendar,
                                           string pprDuration,
                                           out int msprjDelayDuration,
                                           out int msprjDelayDurationType)
        {
            // The delay defaults to zero with the same default unit code used for durations; a
            // null calendar or an empty or unparsable string returns false with these values.
            msprjDelayDuration = 0;
            msprjDelayDurationType = 7;

            Double dValue;
            McNetGanttJobDurationType ddType;

            if (activeCalendar != null
                && !String.IsNullOrEmpty(pprDuration)
                && ParseDurationString(pprDuration, out dValue, out ddType))
            {
                return ToMSPrjDependenceDelay(activeCalendar,
                                              dValue,
                                              ddType,
                                              out msprjDelayDuration,
                                              out msprjDelayDurationType);
            }

            return false;
        }
        public bool ToMSPrjDependenceDelay(McNetScheduleCalendar activeCalendar,
            double pprDuration,
            McNetGanttJobDurationType pprDurationType,
            out int msprjDelayDuration,
            out int msprjDelayDurationType)
        {
            // The delay is measured in tenths of a minute: hours from the calendar are multiplied
            // by 600 and rounded, so 8 hours gives 4800 and 0.25 hours gives 150. A null calendar
            // or a negative duration returns false with a zero delay.
            msprjDelayDuration = 0;
            TaskDurationType ppDT = (TaskDurationType)pprDurationType;
            
            // The unit code is set before the argument check, so it reflects pprDurationType even
            // when false is returned.
            msprjDelayDurationType = McGanttConverter.PPRToMSPrjDurationUnit(ppDT);

            // 先验证对象是否正确
            if (activeCalendar != null && pprDuration >= 0.0d)
            {
                // 计算时间
                Double hours = McCalendarHelper.DurationToHours(McGanttConverter.Convert(activeCalendar), pprDuration, ppDT);

                // MSPrj 单位为1/10分钟
                msprjDelayDuration = (Int32)Math.Round(hours * 600);
                return true;
            }

            return false;
        }

        //1.1.24
        public bool ToPPRDuration(McNetScheduleCalendar netCalendar,
                                  string MSPrjDuration,
                                  Int32 MSPrjDurationType,
                                  out string netPPRDuration,
                                  out double netDuration,
                                  out McNetGanttJobDurationType netDurationType)
        {   
            // One Day and its formatted text are the defaults; they come back with false when the
            // input lacks the PT..H..M..S pattern or a number fails to parse.
            netDuration = 1.0d;
            netDurationType = McNetGanttJobDurationType.Day;
            netPPRDuration = GetDurationString(netDuration, netDurationType);

            // The result's duration type comes from the MSPrj unit code, although the text itself
            // is always in hours, minutes and seconds.
            TaskDurationType MSPDurType = McGanttConverter.MSPrjToPPRDurationType(MSPrjDurationType);

            // The pattern is not anchored, so it only has to occur somewhere in the text; the
            // IndexOf calls then take the first PT, H, M and S found.
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("PT\\d+H\\d+M\\d+S");

            if (re.Match(MSPrjDuration).Success)
            {
                // 找索引
                Int32 idTH = MSPrjDuration.IndexOf("PT");
                // For PT2H30M0S the indices are 0, 3, 6 and 8, so the substrings are 2, 30 and 0,
                // and the total is 2 + 30/60 + 0/3600 = 2.5 hours.
                Int32 idH = MSPrjDuration.IndexOf("H");
                Int32 idM = MSPrjDuration.IndexOf("M");
                Int32 idS = MSPrjDuration.IndexOf("S");

                // 转化为数值
                Int32 iH, iM, iS;

                if (Int32.TryParse(MSPrjDuration.Substring(idTH + 2, idH - idTH - 2), out iH)
                    && Int32.TryParse(MSPrjDuration.Substring(idH + 1, idM - idH - 1), out iM)
                    && Int32.TryParse(MSPrjDuration.Substring(idM + 1, idS - idM - 1), out iS))
                {
                    // 转为浮点数
                    Double dH = iH + iM / 60.0d + iS / 3600.0d;

                    // 
                    netDurationType = (McNetGanttJobDurationType)MSPDurType;
                    // The calendar turns the hours back into a count of the chosen unit, the
                    // reverse of the DurationToHours step used when converting to MSPrj.
                    netDuration = McCalendarHelper.HoursToDuration(McGanttConverter.Convert(netCalendar), dH, MSPDurType);
                    netPPRDuration = GetDurationString(netDuration, netDurationType);

                    return true;
                }
            }

            return false;
        }

        //1.1.25
        public bool ToPPRDependenceDelay(McNetScheduleCalendar activeCalendar,
                                         Int32 msPrjDuration,
                                         Int32 msPrjDurationType,
                                         out string pprDurationStr,
                                         out Double pprDuration,
                                         out McNetGanttJobDurationType pprDurationType)
        {
            // Starts from a zero-length Day delay. With a non-null calendar, a non-negative delay
            // and a positive unit code, the tenths of a minute are divided by 600 to get hours, so
            // 4800 gives 8, and the calendar converts those hours into the unit derived from the
            // code; otherwise the defaults come back with false.
            pprDuration = 0.0d;
            pprDurationType = McNetGanttJobDurationType.Day;
            pprDurationStr = GetDurationString(pprDuration, pprDurationType);

            // 先验证对象是否正确
            if (activeCalendar != null && msPrjDuration >= 0 && msPrjDurationType > 0)
            {
                // 转换类
                TaskDurationType MSPDurType = McGanttConverter.MSPrjToPPRDurationType(msPrjDurationType);

                // 转换Delay
                pprDurationType = (McNetGanttJobDurationType)MSPDurType;

                // msProjDuration单位是1/10分钟
                Double totalHours = msPrjDuration / 600.0d;             

                // 天数的持续时间
                pprDuration = McCalendarHelper.HoursToDuration(McGanttConverter.Convert(activeCalendar), totalHours, MSPDurType);
                // The text form is rebuilt from the converted number so both outputs agree.
                pprDurationStr = GetDurationString(pprDuration, pprDurationType);

                return true;
            }

            return false;

        }

        //1.1.27
        public List<McNetScheduleWeekDay> ToPPRDays(McNetScheduleConvertDayParameters param)
        {
            // Expands one recurrence description into dated days: each collected date becomes a
            // Day carrying param.Name and the converted time periods, and each Day is then
            // converted to the host type.
            var days = new List<Day>();            
            var tps = new List<TimePeriod>();
            // The periods are converted once, and the same list is passed to every Day built
            // below.
            foreach (var p in param.Periods)
            {
                tps.Add(McGanttConverter.Convert(p));
            }

            // DateTimes
            var dateTimes = new List<DateTime>();
            // The switch uses the numeric value of param.Type; 8, 9 and any unlisted value collect
            // no dates, so an empty list is returned.
            switch ((Int32)param.Type)
            {
                // 0:Last one; 
                case 1:                    
                    // A single date with the time of day removed; the other cases do not strip it
                    // from FromDate.
                    dateTimes.Add(param.FromDate.Date);
                    break;
                // 1: MonthDate 
                case 2:
                    // Yearly on a fixed month and day: starting from the first of January in
                    // FromDate's year, each year's candidate is built and kept only when it lies
                    // within FromDate..ToDate inclusive. The +1 shows that param.Month is
                    // zero-based.
                    for (DateTime firstYear = new DateTime(param.FromDate.Year, 1, 1); firstYear <= param.ToDate; firstYear = firstYear.AddMonths(12))
                    {
                        DateTime x = new DateTime(firstYear.Year, param.Month + 1, param.MonthDay);
                        if (x >= param.FromDate && x <= param.ToDate)
                        {
                            dateTimes.Add(x);
                        }
                    }
                    break;
                // 2: MonthDayWeek 
                case 3:
                    // Yearly on a relative weekday: GetDayInMonth picks the day number inside the
                    // month from MonthItem and MonthPosition, then the same range filter applies.
                    for (DateTime firstYear = new DateTime(param.FromDate.Year, 1, 1); firstYear <= param.ToDate; firstYear = firstYear.AddMonths(12))
                    {
                        var mStart = new DateTime(firstYear.Year, param.Month + 1, 1);
                        var dayStart = McGanttConverter.GetDayInMonth(mStart, param.MonthItem, param.MonthPosition);
                        DateTime x = new DateTime(firstYear.Year, param.Month + 1, dayStart);                        
                        if (x >= param.FromDate && x <= param.ToDate)
                        {
                            dateTimes.Add(x);
                        }
                    }
                    break;
                // 3: RelativeMonthDate 
                case 4:
                    // Every Period months on a fixed day: stepping starts at the first of
                    // FromDate's month, so with Period 3 the candidates fall in that month, three
                    // months later, six months later and so on, each kept only within the range.
                    for (DateTime d = new DateTime(param.FromDate.Year, param.FromDate.Month, 1); d <= param.ToDate; d = d.AddMonths(param.Period))
                    {
                        DateTime x = new DateTime(d.Year, d.Month, param.MonthDay);
                        if (x >= param.FromDate && x <= param.ToDate)
                        {
                            dateTimes.Add(x);
                        }
                    }
                    break;
                // 4: RelativeMonthDayWeek 
                case 5:
                    // Same stepping as the fixed-day case, but the day is chosen by GetDayInMonth
                    // separately for each stepped month.
                    for (DateTime d = new DateTime(param.FromDate.Year, param.FromDate.Month, 1); d <= param.ToDate; d = d.AddMonths(param.Period))
                    {
                        DateTime x = new DateTime(d.Year, d.Month, McGanttConverter.GetDayInMonth(d, param.MonthItem, param.MonthPosition));
                        if (x >= param.FromDate && x <= param.ToDate)
                        {
                            dateTimes.Add(x);
                        }
                    }
                    break;
                // 5: RelativeWeek
                case 6:
                    // Weekly pattern that walks one day at a time and adds each day whose weekday
                    // is in DaysOfWeek. On a Sunday it jumps (Period - 1) * 7 + 1 days, so Period
                    // 1 moves to the next Monday and Period 2 skips a whole week before the
                    // following Monday. Sunday therefore closes each week, and FromDate's time of
                    // day carries over to every date.
                    for (DateTime d = param.FromDate; d <= param.ToDate;)
                    {
                        if (McGanttConverter.IsEnterInDaysOfWeek(param.DaysOfWeek, d.DayOfWeek))
                        {
                            dateTimes.Add(d);
                        }

                        if (d.DayOfWeek == DayOfWeek.Sunday)
                        {
                            // 跳越周期
                            d = d.AddDays((param.Period - 1) * 7 + 1);
                        }
                        else
                        {
                            d = d.AddDays(1);
                        }
                    }
                    break;
                // 6: RelativeDay
                case 7:
                    // Every Period days from FromDate inclusive; Period 3 yields FromDate, then
                    // three days later, six days later and so on up to ToDate.
                    for (DateTime d = param.FromDate; d <= param.ToDate; d = d.AddDays(param.Period))
                    {
                        dateTimes.Add(d);
                    }
                    break;
                // 7:SpecifyWeekDays
                case 8:
                    break;
                // 8:Periods
                case 9:
                    break;
            }

            // Entities
            foreach (var t in dateTimes)
            {
                // Dates were added in ascending order within each case, so the returned days keep
                // that order.
                days.Add(new Day(param.Name, t, tps));
            }

            // Assign back
            var ret = new List<McNetScheduleWeekDay>();
            foreach (var d in days)
            {
                ret.Add(McGanttConverter.Convert(d));
            }

            return ret;
        }

        #endregion //chart provide interface

        #region Calendar Provide interface

        //3.1.1
        public bool SetCalendarCallBack(McNetCalendarPanelCallBack callBack)
        {
            // Unlike SetChartCallBack, a null callback is accepted here and clears the target. The
            // stored callback is read both by the chart's calendar data event and by the panel's
            // change event.
            if (_calendar != null && _calendarWindow != null)
            {
                _wrCalendarCallBack.Target = callBack;
                return true;
            }

            return false;
        }

        //3.1.2
        public bool SetCalendar(McNetScheduleCalendar netCalendar)
        {
            // Returns false without using netCalendar.
            return false;
        }

        #endregion //calendar provide interface

        #region Chart ViewModel property changed

        /// <summary>
        /// Translates chart task edits into host calls. Every timing-related change sends the whole
        /// converted task as a position change, Completed sends only the Id and new value, and
        /// ScheduleDone only the Id; other change types are ignored.
        /// </summary>
        private void CallBackChartOnTaskChanged(object sender, GanttChartPanelViewTaskChangedEventArgs e)
        {
            if (ChartCallBack() == null)
                return;

            switch (e.ChangedType)
            {
                case GanttChartPanelViewTaskChangedType.Start:
                case GanttChartPanelViewTaskChangedType.Finish:
                case GanttChartPanelViewTaskChangedType.Position:
                case GanttChartPanelViewTaskChangedType.Duration:
                case GanttChartPanelViewTaskChangedType.DurationType:
                    ChartCallBack().OnJobPositionChanged(McGanttConverter.Convert(e.Task));
                    break;
                case GanttChartPanelViewTaskChangedType.Completed:
                    ChartCallBack().OnJobCompletedChanged(e.Task.Id, e.Task.Completed);
                    break;
                case GanttChartPanelViewTaskChangedType.ScheduleDone:
                    ChartCallBack().OnJobScheduleDone(e.Task.Id);
                    break;
            }

        }
        /// <summary>
        /// Each dependence change is rebuilt as a McNetScheduleDepend from the event's two ends,
        /// type, delay and unit, then routed by change type to the create, remove or delay-changed
        /// call.
        /// </summary>
        private void CallBackChartOnDependenceChanged(object sender, GanttChartPanelViewDependenceChangedEventArgs e)
        {
            if (ChartCallBack() == null)
                return;

            switch (e.ChangedType)
            {
                case GanttChartPanelViewDependenceChangedType.Create:
                    ChartCallBack().OnJobsDependenceCreated(new McNetScheduleDepend(e.FromId, e.ToId, e.DependenceType,
                                                                                e.Duration,
                                                                                (McNetGanttJobDurationType)e.DurationUnit));
                    break;
                case GanttChartPanelViewDependenceChangedType.Remove:
                    ChartCallBack().OnJobsDependenceRemoved(new McNetScheduleDepend(e.FromId, e.ToId, e.DependenceType,
                                                                                e.Duration,
                                                                                (McNetGanttJobDurationType)e.DurationUnit));
                    break;
                case GanttChartPanelViewDependenceChangedType.DelayChanged:
                    ChartCallBack().OnChartDependenceDelayChanged(new McNetScheduleDepend(e.FromId, e.ToId, e.DependenceType,
                                                              e.Duration,
                                                              (McNetGanttJobDurationType)e.DurationUnit));
                    break;
            }
        }
        /// <summary>
        /// Reports the new top visible row index to the host.
        /// </summary>
        private void CallBackChartOnItemScrollChanged(object sender, GanttChartPanelViewItemScrollChangedEventArgs e)
        {
            if (ChartCallBack() != null)
            {
                ChartCallBack().OnScrollChanged(e.TopItemIndex);
            }
        }
        /// <summary>
        /// The shared duration helper follows the chart's scale even when no host callback is set.
        /// </summary>
        private void CallBackOnGanttChartChartScaleTypeChanged(object sender, GanttChartScaleTypeChangedEventArgs e)
        {
            if( e != null )
                ScheduleDurationHelper.Instance.SetCurrentScale(e.ScaleType);

            if (ChartCallBack() != null && e != null)
            {
                ChartCallBack().OnChartScaleTypeChanged(e.ScaleType);
            }
        }
        /// <summary>
        /// Added calendars are converted to the host type, while removed ones are reported by Name
        /// only. Items that are not a Calendar are skipped, and other actions such as Replace or
        /// Reset send nothing.
        /// </summary>
        private void CallBackOnCalendarCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (ChartCallBack() != null)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach (var item in e.NewItems)
                        {
                            var calendar = McGanttConverter.Convert(item as Calendar);
                            if (calendar != null)
                            {
                                ChartCallBack().OnChartCalendarAdded(calendar);
                            }
                        }                        
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (var item in e.OldItems)
                        {
                            var calendar = item as Calendar;
                            if (calendar != null)
                            {
                                ChartCallBack().OnChartCalendarRemoved(calendar.Name);
                            }
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Looks up the chart's own calendar with the same Name, compared ordinally, and pushes
        /// that instance rather than the event's object to the panel and the duration helper. When
        /// no name matches, null is passed to both.
        /// </summary>
        private void CallBackOnCurrentCalendarChanged(object sender, CalendarChangedEventArgs e)
        {
            if (CheckChart() && _ganttChartAndCalendarPanelAssociated && e != null && e.Calendar != null)
            {
                Calendar cleanCopyCalendar = _chartViewModel.Calendars.FirstOrDefault(item => String.CompareOrdinal(item.Name, e.Calendar.Name) == 0);

                if( _calendar != null )
                {
                    _calendar.SetCalendar(cleanCopyCalendar);
                }                
                ScheduleDurationHelper.Instance.SetCalendar(cleanCopyCalendar);
            }
        }
        private void CallBackOnGanttChartSelectTasksChanged(object sender, GanttChartPanelViewSelectedItemIdsChangedEventArgs e)
        {
            if (ChartCallBack() != null )
            {
                // The as cast yields null when SelectedTasksIds is not a List<UInt32>, and the
                // host then receives null.
                ChartCallBack().OnSelectedTasksChanged(e.SelectedTasksIds as List<UInt32>);
            }
        }
        private void CallBackOnGanttChartCurrentVariantChanged(object sender, GanttChartVariantChangedEventArgs e)
        {
            if (ChartCallBack() != null && e.Variant != null )
            {
                ChartCallBack().OnVariantSelectedChanged(e.Variant.Name);
            }
        }
        /// <summary>
        /// Adds send the converted variant and removes send only its name; other actions are
        /// ignored. The callback is checked for each item, so one collected mid-loop stops the
        /// remaining notifications.
        /// </summary>
        private void CallbackOnVariantCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        var variant = McGanttConverter.Convert(item as ScheduleVariant);
                        if (ChartCallBack() != null && variant != null )
                        {
                            ChartCallBack().OnVariantAdded(variant);
                        }
                    }                        
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        var variant = item as ScheduleVariant;
                        if (ChartCallBack() != null && variant != null)
                        {
                            ChartCallBack().OnVariantRemoved(variant.Name);
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Passes the variant's previous name together with its converted current data.
        /// </summary>
        private void CallBackOnVariantDataChanged(object sender, VariantDataChangedEventArgs e)
        {
            if (ChartCallBack() != null)
            {
                ChartCallBack().OnVariantDataChanged(e.OldName, McGanttConverter.Convert(e.Variant));
            }
        }
        /// <summary>
        /// Chart-side calendar edits go to the calendar callback, not the chart callback, keyed by
        /// the calendar's OldName.
        /// </summary>
        private void CallBackOnCalendarDataChanged(object sender, CalendarChangedEventArgs e)
        {
            if (CalendarCallBack() != null)
            {
                CalendarCallBack().OnCalendarDataChanged( e.Calendar.OldName
                    , McGanttConverter.Convert(e.Calendar));
            }
        }
        private void CallBackOnCalendarInPanelDataChanged(object sender, CalendarChangedEventArgs e)
        {
            if (CalendarCallBack() != null)
            {
                CalendarCallBack().OnCalendarDataChanged(e.Calendar.Name, McGanttConverter.Convert(e.Calendar));
            }

            if (CheckChart() && _ganttChartAndCalendarPanelAssociated)
            {
                _chartViewModel.ChangeCalendarData(e.Calendar, e.TimePeriodsChanged);
                ScheduleDurationHelper.Instance.SetCalendar(e.Calendar);
            }
        }
        /// <summary>
        /// Edits made in the calendar panel are reported to the host under the calendar's current
        /// Name and, while the two views are associated, applied to the chart view model and the
        /// shared duration helper.
        /// </summary>
        private void CallBackOnMCCalendarPanelCalendarChanged(object sender, McCalendarPanelCalendarChangedEventArgs eventArgs)
        {
            if (CalendarCallBack() != null)
            {
                CalendarCallBack().OnCalendarDataChanged(eventArgs.Calendar.Name, McGanttConverter.Convert(eventArgs.Calendar));
            }

            if (CheckChart() && _ganttChartAndCalendarPanelAssociated)
            {
                // 2种名称变化统一设为False
                bool bCalWork = 
                    eventArgs.ChangedType != McCalendarPanelCalendarChangedAction.DayNameChanged
                    && !(eventArgs.ChangedType == McCalendarPanelCalendarChangedAction.WeekNameChanged);

                // bCalWork is false only for day-name and week-name changes, so a pure rename
                // tells ChangeCalendarData that working time is unchanged; every other change type
                // passes true.
                _chartViewModel.ChangeCalendarData(eventArgs.Calendar, bCalWork );

                ScheduleDurationHelper.Instance.SetCalendar(eventArgs.Calendar);
            }
        }

        /// <summary>
        /// Forwards the chart's tree-update notification to the host with no data.
        /// </summary>
        private void CallBackTreeUpdate(object sender, EventArgs e)
        {
            if (ChartCallBack() != null)
            {
                ChartCallBack().JobTreeUpdate();
            }
        }

        private void ChartDispatcherOnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs eventArgs)
        {
            McContext.DebugOutputMessage(eventArgs.Exception);
        }
        private void CalendarDispatcherOnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs eventArgs)
        {
            McContext.DebugOutputMessage(eventArgs.Exception);
        }

        /// <summary>
        /// Reads the weak target afresh on every call; null means no callback was set or it has
        /// been collected.
        /// </summary>
        private McNetGanttChartCallBack ChartCallBack()
        {
            return (McNetGanttChartCallBack)_wrChartCallBack.Target;
         }
        private McNetCalendarPanelCallBack CalendarCallBack()
        {
            return (McNetCalendarPanelCallBack)_wrCalendarCallBack.Target;
        }

        #endregion

        #region Common

        /// <summary>
        /// Only the disposing path releases the hosting windows. The flag is set after the check on
        /// both paths, so a second call does nothing.
        /// </summary>
        private void Cleanup(Boolean disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (_chartWindow != null)
                    {
                        _chartWindow.Dispose();
                        _chartWindow = null;
                    }
                    if( _calendarWindow != null)
                    {
                        _calendarWindow.Dispose();
                        _calendarWindow = null;
                    }
                }
            }
            disposed = true;
        }

        /// <summary>
        /// Most chart entry points use this check so they run only when the view, the view model
        /// and the hosting window all exist.
        /// </summary>
        private bool CheckChart()
        {
            if (_chartView != null && _chartViewModel != null && _chartWindow != null)
            {
                return true;
            }

            return false;
        }
        private bool CheckCalendar()
        {
            if (_calendar != null && _calendarWindow != null)
            {
                return true;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Explicit interface implementation that forwards to the public SelectJobs, so calls
        /// through IWpfNetChartCtrl and direct calls behave the same.
        /// </summary>
        bool IWpfNetChartCtrl.SelectJobs(List<uint> iSelectedList)
        {
            return SelectJobs(iSelectedList); 
        }
    }
}
