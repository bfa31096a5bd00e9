/*
 * Supplies a themed dialog button panel: standard OK, Cancel and Apply buttons, optional Help and
 * Options buttons, and custom content, with templates chosen from component resources keyed to
 * DialogPanel. Two internal template selectors do the choosing. One turns ControlButtons into the
 * Ok, OkCancel or OkCancelApply template. The other picks one of three tool strip templates
 * depending on whether help and options commands exist. HelpID and OptionsID each build a fallback
 * command unless an explicit HelpCommand or OptionsCommand is set, and the resolved command is
 * kept in an internal property that the selector reads. The constructor binds every command
 * parameter to the enclosing Window, which the default OK and Cancel commands use to set
 * DialogResult or close the window.
 */
using ToolStrip = System.Windows.Controls.ToolBar;
using Pelvira.Wpf.Extensions;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Child content written inside the element in XAML is assigned to ToolStripCustomContent,
    /// since Control itself has no Content property.
    /// </summary>
    [ContentProperty("ToolStripCustomContent")]
    public class DialogPanel : Control
    {
        #region enum ControlButtonSet

        /// <summary>
        /// Selects the standard button row; ControlStripDataTemplateSelector maps Ok, OkCancel and
        /// OkCancelApply to their own template resources, and None or any other value to an empty
        /// template.
        /// </summary>
        public enum ControlButtonSet
        {
            None = 0,
            Ok = 1,
            OkCancel = 2,
            OkCancelApply = 3
        }

        #endregion

        #region OkDataTemplate

        /// <summary>
        /// Resource id of the template shown for ControlButtonSet.Ok; looked up only by
        /// ControlStripDataTemplateSelector.
        /// </summary>
        private const string OkDataTemplateId = "OkDataTemplate";

        private static ResourceKey OkDataTemplateKey
        {
            get
            {
                return CreateComponentResourceKey(OkDataTemplateId);
            }
        }

        #endregion

        #region OkCancelDataTemplate

        private const string OkCancelDataTemplateId = "OkCancelDataTemplate";

        private static ResourceKey OkCancelDataTemplateKey
        {
            get
            {
                return CreateComponentResourceKey(OkCancelDataTemplateId);
            }
        }

        #endregion

        #region OkCancelApplyDataTemplate

        private const string OkCancelApplyDataTemplateId = "OkCancelApplyDataTemplate";

        private static ResourceKey OkCancelApplyDataTemplateKey
        {
            get
            {
                return CreateComponentResourceKey(OkCancelApplyDataTemplateId);
            }
        }

        #endregion

        #region ControlStripTemplateSelectorInternal

        /// <summary>
        /// Holds the shared ControlStripDataTemplateSelector as its metadata default, so every
        /// DialogPanel gets the same selector instance without assigning anything.
        /// </summary>
        internal static readonly DependencyProperty ControlStripTemplateSelectorInternalProperty =
            DependencyProperty.Register(
                "ControlStripTemplateSelectorInternal", typeof(DataTemplateSelector), typeof(DialogPanel),
                new PropertyMetadata(ControlStripDataTemplateSelector.Instance));

        internal DataTemplateSelector ControlStripTemplateSelectorInternal
        {
            get { return (DataTemplateSelector)GetValue(ControlStripTemplateSelectorInternalProperty); }
            set { }
        }

        /// <summary>
        /// Maps a ControlButtonSet value to a DataTemplate found in the resources of the element
        /// being templated.
        /// </summary>
        internal class ControlStripDataTemplateSelector : DataTemplateSelector
        {
            /// <summary>
            /// Weak reference to the single selector. The registered property metadata keeps the
            /// instance as its default value, which keeps it reachable after its first use.
            /// </summary>
            private static WeakReference _instance = new WeakReference(null);
            public static ControlStripDataTemplateSelector Instance
            {
                get
                {
                    // A new selector is created only if the earlier one has been collected;
                    // otherwise the same object is returned.
                    if (_instance.IsAlive)
                    {
                        return (ControlStripDataTemplateSelector)_instance.Target;
                    }
                    else
                    {
                        ControlStripDataTemplateSelector instance = new ControlStripDataTemplateSelector();
                        _instance.Target = instance;
                        return instance;
                    }
                }
            }

            /// <summary>
            /// Private constructor, so instances are obtained only through Instance.
            /// </summary>
            private ControlStripDataTemplateSelector() { }

            #region DataTemplateSelector

            /// <summary>
            /// Here item is the ControlButtons value and container is the element whose resources
            /// are searched. For example, OkCancel looks up the OkCancelDataTemplate component key
            /// from container upward through application and theme resources.
            /// </summary>
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                // Any other item type, or a container that cannot search resources, gets an empty
                // template so nothing is shown.
                if (!(item is ControlButtonSet) || !(container is FrameworkElement))
                {
                    return new DataTemplate();
                }

                try
                {
                    var controlButtons = (ControlButtonSet)item;
                    var element = (FrameworkElement)container;

                    switch (controlButtons)
                    {
                        case ControlButtonSet.Ok:
                            // The 'as' cast yields null when the resource exists but is not a
                            // DataTemplate.
                            return element.FindResource(OkDataTemplateKey) as DataTemplate;
                        case ControlButtonSet.OkCancel:
                            return element.FindResource(OkCancelDataTemplateKey) as DataTemplate;
                        case ControlButtonSet.OkCancelApply:
                            return element.FindResource(OkCancelApplyDataTemplateKey) as DataTemplate;
                        default:
                            return new DataTemplate();
                    }
                }
                catch
                {
                    // FindResource throws when the key is found nowhere; that failure becomes an
                    // empty template.
                    return new DataTemplate();
                }
            }

            #endregion
        }

        #endregion

        #region ControlStripGap

        /// <summary>
        /// Declared const, so its value is compiled into every assembly that references it;
        /// changing it requires rebuilding those callers.
        /// </summary>
        public const double ControlStripGap = 6;

        #endregion

        #region ControlStripMarginLeft / Right

        private const string ControlStripLeftMarginId = "ControlStripLeftMargin";
        private const string ControlStripRightMarginId = "ControlStripRightMargin";

        /// <summary>
        /// Public keys so the control template and consumers can reference or override the strip
        /// margins by resource key.
        /// </summary>
        public static ResourceKey ControlStripLeftMarginKey { get { return CreateComponentResourceKey(ControlStripLeftMarginId); } }
        public static ResourceKey ControlStripRightMarginKey { get { return CreateComponentResourceKey(ControlStripRightMarginId); } }

        #endregion

        #region ControlStripCustomContent

        /// <summary>
        /// Extra content for the button strip. It is separate from ToolStripCustomContent, which
        /// receives the XAML child content.
        /// </summary>
        public static readonly DependencyProperty ControlStripCustomContentProperty =
            DependencyProperty.Register(
                "ControlStripCustomContent", typeof(object), typeof(DialogPanel), new PropertyMetadata());

        public object ControlStripCustomContent
        {
            get { return GetValue(ControlStripCustomContentProperty); }
            set { SetValue(ControlStripCustomContentProperty, value); }
        }

        #endregion

        #region ControlButtons

        /// <summary>
        /// Defaults to None, which the selector renders as an empty template.
        /// </summary>
        public static readonly DependencyProperty ControlButtonsProperty =
            DependencyProperty.Register(
                "ControlButtons", typeof(ControlButtonSet), typeof(DialogPanel),
                new PropertyMetadata(ControlButtonSet.None));

        public ControlButtonSet ControlButtons
        {
            get { return (ControlButtonSet)GetValue(ControlButtonsProperty); }
            set { SetValue(ControlButtonsProperty, value); }
        }

        #endregion

        #region ControlButtonStyle

        private const string ControlButtonStyleId = "ControlButtonStyle";

        public static ResourceKey ControlButtonStyleKey { get { return CreateComponentResourceKey(ControlButtonStyleId); } }

        #endregion

        #region ApplyButtonStyle

        private const string ApplyButtonStyleId = "ApplyButtonStyle";

        public static ResourceKey ApplyButtonStyleKey { get { return CreateComponentResourceKey(ApplyButtonStyleId); } }

        /// <summary>
        /// Registered under the same name as its resource id. This property holds a Style set per
        /// instance, while ApplyButtonStyleKey names a resource.
        /// </summary>
        public static readonly DependencyProperty ApplyButtonStyleProperty =
            DependencyProperty.Register(
                ApplyButtonStyleId, typeof(Style), typeof(DialogPanel), new PropertyMetadata());

        public Style ApplyButtonStyle
        {
            get { return (Style)GetValue(ApplyButtonStyleProperty); }
            set { SetValue(ApplyButtonStyleProperty, value); }
        }

        #endregion

        #region ApplyCommand

        /// <summary>
        /// Defaults to null, unlike OkCommand and CancelCommand, which default to shared
        /// window-closing commands.
        /// </summary>
        public static readonly DependencyProperty ApplyCommandProperty =
            DependencyProperty.Register(
                "ApplyCommand", typeof(ICommand), typeof(DialogPanel), new PropertyMetadata());

        public ICommand ApplyCommand
        {
            get { return (ICommand)GetValue(ApplyCommandProperty); }
            set { SetValue(ApplyCommandProperty, value); }
        }

        #endregion

        #region ApplyCommandParameter

        /// <summary>
        /// Bound to the enclosing Window by the constructor; assigning a local value replaces that
        /// binding.
        /// </summary>
        public static readonly DependencyProperty ApplyCommandParameterProperty =
            DependencyProperty.Register(
                "ApplyCommandParameter", typeof(object), typeof(DialogPanel), new PropertyMetadata());

        public object ApplyCommandParameter
        {
            get { return GetValue(ApplyCommandParameterProperty); }
            set { SetValue(ApplyCommandParameterProperty, value); }
        }

        #endregion

        #region CancelButtonStyle

        private const string CancelButtonStyleId = "CancelButtonStyle";

        public static ResourceKey CancelButtonStyleKey { get { return CreateComponentResourceKey(CancelButtonStyleId); } }

        public static readonly DependencyProperty CancelButtonStyleProperty =
            DependencyProperty.Register(
                CancelButtonStyleId, typeof(Style), typeof(DialogPanel), new PropertyMetadata());

        public Style CancelButtonStyle
        {
            get { return (Style)GetValue(CancelButtonStyleProperty); }
            set { SetValue(CancelButtonStyleProperty, value); }
        }

        #endregion

        #region CancelCommand

        /// <summary>
        /// Must be declared before CancelCommandProperty. Static field initializers run in textual
        /// order, so DefaultCancelCommand is already set when that property's default metadata is
        /// built; declared below it, the default would be null.
        /// </summary>
        private static ICommand _defaultCancelCommand =
            new DelegateCommand(DefaultCancel);

        /// <summary>
        /// One command object is the default for every DialogPanel. It receives
        /// CancelCommandParameter, which the constructor binds to the enclosing Window.
        /// </summary>
        public static readonly DependencyProperty CancelCommandProperty =
            DependencyProperty.Register(
                "CancelCommand", typeof(ICommand), typeof(DialogPanel),
                new PropertyMetadata(DefaultCancelCommand));

        public ICommand CancelCommand
        {
            get { return (ICommand)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        public static ICommand DefaultCancelCommand
        {
            get { return _defaultCancelCommand; }
        }

        /// <summary>
        /// Ends the dialog with a false result. The parameter may be the Window itself or any
        /// element inside it, whose visual ancestors are searched. A parameter that is not a
        /// DependencyObject, null included, is ignored.
        /// </summary>
        private static void DefaultCancel(DelegateCommand command, object parameter)
        {
            if (!(parameter is DependencyObject))
            {
                return;
            }

            Window window = null;

            if (parameter is Window)
            {
                window = (Window)parameter;
            }
            else
            {
                // When the visual parent search returns null, the method falls through and does
                // nothing.
                window = ((DependencyObject)parameter).FindVisualParent<Window>();
            }

            if (window != null)
            {
                // Inside a modal loop, setting DialogResult records false and closes the window if
                // that window was shown with ShowDialog.
                if (System.Windows.Interop.ComponentDispatcher.IsThreadModal)
                {
                    try
                    {
                        // WPF throws InvalidOperationException when this window was not opened
                        // with ShowDialog, for example when a different window is the modal one;
                        // the catch then closes it without a result.
                        window.DialogResult = false;
                    }
                    catch (InvalidOperationException)
                    {
                        window.Close();
                    }
                }
                else
                {
                    // Outside a modal loop, DialogResult is not used and the window is simply
                    // closed.
                    window.Close();
                }
            }
        }

        #endregion

        #region CancelCommandParameter

        /// <summary>
        /// Setting this replaces the constructor's Window binding. The default Cancel command then
        /// acts only if the new value is a Window or an element inside one.
        /// </summary>
        public static readonly DependencyProperty CancelCommandParameterProperty =
            DependencyProperty.Register(
                "CancelCommandParameter", typeof(object), typeof(DialogPanel), new PropertyMetadata());

        public object CancelCommandParameter
        {
            get { return GetValue(CancelCommandParameterProperty); }
            set { SetValue(CancelCommandParameterProperty, value); }
        }

        #endregion

        #region OkButtonStyle

        private const string OkButtonStyleId = "OkButtonStyle";

        public static ResourceKey OkButtonStyleKey { get { return CreateComponentResourceKey(OkButtonStyleId); } }

        public static readonly DependencyProperty OkButtonStyleProperty =
            DependencyProperty.Register(
                OkButtonStyleId, typeof(Style), typeof(DialogPanel), new PropertyMetadata());

        public Style OkButtonStyle
        {
            get { return (Style)GetValue(OkButtonStyleProperty); }
            set { SetValue(OkButtonStyleProperty, value); }
        }

        #endregion

        #region OkCommand

        /// <summary>
        /// Same ordering rule as _defaultCancelCommand: it must precede OkCommandProperty so the
        /// metadata default is not null.
        /// </summary>
        private static ICommand _defaultOkCommand =
            new DelegateCommand(DefaultOk);

        /// <summary>
        /// Defaults to the shared DefaultOkCommand, which receives OkCommandParameter, normally the
        /// enclosing Window.
        /// </summary>
        public static readonly DependencyProperty OkCommandProperty =
            DependencyProperty.Register(
                "OkCommand", typeof(ICommand), typeof(DialogPanel),
                new PropertyMetadata(DefaultOkCommand));

        public ICommand OkCommand
        {
            get { return (ICommand)GetValue(OkCommandProperty); }
            set { SetValue(OkCommandProperty, value); }
        }

        public static ICommand DefaultOkCommand
        {
            get { return _defaultOkCommand; }
        }

        /// <summary>
        /// Mirror of DefaultCancel that reports true. For example, OK clicked in a window opened
        /// with ShowDialog makes that ShowDialog call return true; in a window opened with Show,
        /// the window just closes.
        /// </summary>
        private static void DefaultOk(DelegateCommand command, object parameter)
        {
            if (!(parameter is DependencyObject))
            {
                return;
            }

            Window window = null;

            if (parameter is Window)
            {
                window = (Window)parameter;
            }
            else
            {
                window = ((DependencyObject)parameter).FindVisualParent<Window>();
            }

            if (window != null)
            {
                if (System.Windows.Interop.ComponentDispatcher.IsThreadModal)
                {
                    try
                    {
                        // Throws when the window was not shown with ShowDialog; the catch falls
                        // back to a plain close with no result.
                        window.DialogResult = true;
                    }
                    catch (InvalidOperationException)
                    {
                        window.Close();
                    }
                }
                else
                {
                    window.Close();
                }
            }
        }

        #endregion

        #region OkCommandParameter

        /// <summary>
        /// Bound to the enclosing Window by the constructor; a locally assigned value replaces the
        /// binding, and DefaultOk then uses that value.
        /// </summary>
        public static readonly DependencyProperty OkCommandParameterProperty =
            DependencyProperty.Register(
                "OkCommandParameter", typeof(object), typeof(DialogPanel), new PropertyMetadata());

        public object OkCommandParameter
        {
            get { return GetValue(OkCommandParameterProperty); }
            set { SetValue(OkCommandParameterProperty, value); }
        }

        #endregion

        #region OkAsClose

        public static readonly DependencyProperty OkAsCloseProperty =
            DependencyProperty.Register(
                "OkAsClose", typeof(bool), typeof(DialogPanel),
                new PropertyMetadata(false));

        public bool OkAsClose
        {
            get { return (bool)GetValue(OkAsCloseProperty); }
            set { SetValue(OkAsCloseProperty, value); }
        }

        #endregion

        #region ToolStrip Resources

        /// <summary>
        /// ToolStrip aliases the WPF ToolBar, so these keys give tool strip content the standard
        /// toolbar item styles by way of DialogPanel.
        /// </summary>
        public static ResourceKey ToolButtonStyleKey { get { return ToolStrip.ButtonStyleKey; } }

        public static ResourceKey ToolCheckBoxStyleKey { get { return ToolStrip.CheckBoxStyleKey; } }

        public static ResourceKey ToolComboBoxStyleKey { get { return ToolStrip.ComboBoxStyleKey; } }

        public static ResourceKey ToolMenuStyleKey { get { return ToolStrip.MenuStyleKey; } }

        public static ResourceKey ToolRadioButtonStyleKey { get { return ToolStrip.RadioButtonStyleKey; } }

        public static ResourceKey ToolSeparatorStyleKey { get { return ToolStrip.SeparatorStyleKey; } }

        public static ResourceKey ToolTextBoxStyleKey { get { return ToolStrip.TextBoxStyleKey; } }

        public static ResourceKey ToolToggleButtonStyleKey { get { return ToolStrip.ToggleButtonStyleKey; } }

        #endregion

        #region ToolStripCustomContent

        /// <summary>
        /// Receives XAML child content through the ContentProperty attribute on the class.
        /// </summary>
        public static readonly DependencyProperty ToolStripCustomContentProperty =
            DependencyProperty.Register(
                "ToolStripCustomContent", typeof(object), typeof(DialogPanel), new PropertyMetadata());

        public object ToolStripCustomContent
        {
            get { return GetValue(ToolStripCustomContentProperty); }
            set { SetValue(ToolStripCustomContentProperty, value); }
        }

        #endregion

        #region HelpCommand

        /// <summary>
        /// Registered with a change callback that keeps HelpCommandInternal in step with this value
        /// and HelpID.
        /// </summary>
        public static readonly DependencyProperty HelpCommandProperty =
            DependencyProperty.Register(
                "HelpCommand", typeof(ICommand), typeof(DialogPanel),
                new PropertyMetadata(null, HelpCommandPropertyChanged));

        public ICommand HelpCommand
        {
            get { return (ICommand)GetValue(HelpCommandProperty); }
            set { SetValue(HelpCommandProperty, value); }
        }

        /// <summary>
        /// Resolves HelpCommandInternal. An explicit command wins; once it is cleared, HelpID is
        /// used to build a CallHelpCommand; with neither, the internal value is cleared. Example:
        /// setting HelpID "A" first gives CallHelpCommand("A"), assigning HelpCommand X replaces it
        /// with X, and setting HelpCommand back to null restores a new CallHelpCommand("A").
        /// </summary>
        private static void HelpCommandPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is DialogPanel))
            {
                return;
            }

            if (e.NewValue != null)
            {
                obj.SetValue(HelpCommandInternalProperty, e.NewValue);
            }
            else
            {
                string helpID = (string)obj.GetValue(HelpIDProperty);

                if (helpID != null)
                {
                    obj.SetValue(HelpCommandInternalProperty, new CallHelpCommand(helpID));
                }
                else
                {
                    // ClearValue returns the internal property to its default of null, so the tool
                    // strip selector treats help as absent.
                    obj.ClearValue(HelpCommandInternalProperty);
                }
            }
        }

        #endregion

        #region HelpCommandParameter

        /// <summary>
        /// Bound to the enclosing Window by the constructor, like the other command parameters.
        /// </summary>
        public static readonly DependencyProperty HelpCommandParameterProperty =
            DependencyProperty.Register(
                "HelpCommandParameter", typeof(object), typeof(DialogPanel), new PropertyMetadata());

        public object HelpCommandParameter
        {
            get { return GetValue(HelpCommandParameterProperty); }
            set { SetValue(HelpCommandParameterProperty, value); }
        }

        #endregion

        #region HelpID

        public static readonly DependencyProperty HelpIDProperty =
            DependencyProperty.Register(
                "HelpID", typeof(string), typeof(DialogPanel),
                new PropertyMetadata(null, HelpIDPropertyChanged));

        public string HelpID
        {
            get { return (string)GetValue(HelpIDProperty); }
            set { SetValue(HelpIDProperty, value); }
        }

        /// <summary>
        /// Rebuilds the fallback only while no explicit HelpCommand is set, so a HelpID change
        /// never overrides an assigned command.
        /// </summary>
        private static void HelpIDPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is DialogPanel))
            {
                return;
            }

            if (obj.GetValue(HelpCommandProperty) == null)
            {
                if (e.NewValue != null)
                {
                    // A new CallHelpCommand is created on each HelpID change; the previous one is
                    // replaced.
                    obj.SetValue(HelpCommandInternalProperty, new CallHelpCommand((string)e.NewValue));
                }
                else
                {
                    obj.ClearValue(HelpCommandInternalProperty);
                }
            }
        }

        #endregion

        #region HelpCommandInternal

        /// <summary>
        /// Resolved help command that ToolStripDataTemplateSelector reads; it is written by the
        /// HelpCommand and HelpID callbacks above.
        /// </summary>
        internal static DependencyProperty HelpCommandInternalProperty =
            DependencyProperty.Register(
                "HelpCommandInternal", typeof(ICommand), typeof(DialogPanel), new PropertyMetadata());

        internal ICommand HelpCommandInternal
        {
            get { return (ICommand)GetValue(HelpCommandInternalProperty); }
            set { SetValue(HelpCommandInternalProperty, value); }
        }

        #endregion

        #region OptionsCommand

        public static readonly DependencyProperty OptionsCommandProperty =
            DependencyProperty.Register(
                "OptionsCommand", typeof(ICommand), typeof(DialogPanel),
                new PropertyMetadata(null, OptionsCommandPropertyChanged));

        public ICommand OptionsCommand
        {
            get { return (ICommand)GetValue(OptionsCommandProperty); }
            set { SetValue(OptionsCommandProperty, value); }
        }

        /// <summary>
        /// Same resolution as HelpCommandPropertyChanged, for options: an explicit OptionsCommand
        /// wins, otherwise OptionsID yields a CallOptionsCommand, otherwise the internal value is
        /// cleared.
        /// </summary>
        private static void OptionsCommandPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is DialogPanel))
            {
                return;
            }

            if (e.NewValue != null)
            {
                obj.SetValue(OptionsCommandInternalProperty, e.NewValue);
            }
            else
            {
                string optionsID = (string)obj.GetValue(OptionsIDProperty);

                if (optionsID != null)
                {
                    obj.SetValue(OptionsCommandInternalProperty, new CallOptionsCommand(optionsID));
                }
                else
                {
                    obj.ClearValue(OptionsCommandInternalProperty);
                }
            }
        }

        #endregion

        #region OptionsCommandParameter

        public static readonly DependencyProperty OptionsCommandParameterProperty =
            DependencyProperty.Register(
                "OptionsCommandParameter", typeof(object), typeof(DialogPanel), new PropertyMetadata());

        public object OptionsCommandParameter
        {
            get { return GetValue(OptionsCommandParameterProperty); }
            set { SetValue(OptionsCommandParameterProperty, value); }
        }

        #endregion

        #region OptionsID

        public static readonly DependencyProperty OptionsIDProperty =
            DependencyProperty.Register(
                "OptionsID", typeof(string), typeof(DialogPanel),
                new PropertyMetadata(null, OptionsIDPropertyChanged));

        public string OptionsID
        {
            get { return (string)GetValue(OptionsIDProperty); }
            set { SetValue(OptionsIDProperty, value); }
        }

        /// <summary>
        /// Acts only while OptionsCommand is null, so an assigned options command is never replaced
        /// by a change of OptionsID.
        /// </summary>
        private static void OptionsIDPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (!(obj is DialogPanel))
            {
                return;
            }

            if (obj.GetValue(OptionsCommandProperty) == null)
            {
                if (e.NewValue != null)
                {
                    obj.SetValue(OptionsCommandInternalProperty, new CallOptionsCommand((string)e.NewValue));
                }
                else
                {
                    obj.ClearValue(OptionsCommandInternalProperty);
                }
            }
        }

        #endregion

        #region OptionsCommandInternal

        /// <summary>
        /// Resolved options command that ToolStripDataTemplateSelector checks for null when
        /// choosing the tool strip template.
        /// </summary>
        internal static DependencyProperty OptionsCommandInternalProperty =
            DependencyProperty.Register(
                "OptionsCommandInternal", typeof(ICommand), typeof(DialogPanel), new PropertyMetadata());

        internal ICommand OptionsCommandInternal
        {
            get { return (ICommand)GetValue(OptionsCommandInternalProperty); }
            set { SetValue(OptionsCommandInternalProperty, value); }
        }

        #endregion

        #region HelpDataTemplate

        /// <summary>
        /// The three tool strip templates cover help only, options only, and both;
        /// ToolStripDataTemplateSelector picks among them.
        /// </summary>
        private const string HelpDataTemplateId = "HelpDataTemplate";

        private static ResourceKey HelpDataTemplateKey
        {
            get
            {
                return CreateComponentResourceKey(HelpDataTemplateId);
            }
        }

        #endregion

        #region OptionsDataTemplate

        private const string OptionsDataTemplateId = "OptionsDataTemplate";

        private static ResourceKey OptionsDataTemplateKey
        {
            get
            {
                return CreateComponentResourceKey(OptionsDataTemplateId);
            }
        }

        #endregion

        #region HelpOptionsDataTemplate

        private const string HelpOptionsDataTemplateId = "HelpOptionsDataTemplate";

        private static ResourceKey HelpOptionsDataTemplateKey
        {
            get
            {
                return CreateComponentResourceKey(HelpOptionsDataTemplateId);
            }
        }

        #endregion

        #region ToolStripTemplateSelectorInternal

        /// <summary>
        /// Same pattern as ControlStripTemplateSelectorInternal, except this selector is given the
        /// DialogPanel itself so it can inspect both internal commands.
        /// </summary>
        internal static readonly DependencyProperty ToolStripTemplateSelectorInternalProperty =
            DependencyProperty.Register(
                "ToolStripTemplateSelectorInternal", typeof(DataTemplateSelector), typeof(DialogPanel),
                new PropertyMetadata(ToolStripDataTemplateSelector.Instance));

        internal DataTemplateSelector ToolStripTemplateSelectorInternal
        {
            get { return (DataTemplateSelector)GetValue(ToolStripTemplateSelectorInternalProperty); }
            set { }
        }

        /// <summary>
        /// Chooses the tool strip template from whether resolved help and options commands exist.
        /// </summary>
        internal class ToolStripDataTemplateSelector : DataTemplateSelector
        {
            private static WeakReference _instance = new WeakReference(null);
            public static ToolStripDataTemplateSelector Instance
            {
                get
                {
                    if (_instance.IsAlive)
                    {
                        return (ToolStripDataTemplateSelector)_instance.Target;
                    }
                    else
                    {
                        ToolStripDataTemplateSelector instance = new ToolStripDataTemplateSelector();
                        _instance.Target = instance;
                        return instance;
                    }
                }
            }

            private ToolStripDataTemplateSelector() { }

            #region DataTemplateSelector

            /// <summary>
            /// With help and options it returns the HelpOptions template, with only help the Help
            /// template, with only options the Options template, and with neither an empty
            /// template.
            /// </summary>
            public override DataTemplate SelectTemplate(object item, DependencyObject container)
            {
                if (!(item is DialogPanel) || !(container is FrameworkElement))
                {
                    return new DataTemplate();
                }

                try
                {
                    var dialogPanel = (DialogPanel)item;
                    var element = (FrameworkElement)container;
                    bool help = dialogPanel.HelpCommandInternal != null;
                    bool options = dialogPanel.OptionsCommandInternal != null;

                    if (help && options)
                    {
                        // The direct cast throws if the resource is not a DataTemplate; the catch
                        // below turns that, or a missing key, into an empty template.
                        return (DataTemplate)element.FindResource(HelpOptionsDataTemplateKey);
                    }
                    else if (help)
                    {
                        return (DataTemplate)element.FindResource(HelpDataTemplateKey);
                    }
                    else if (options)
                    {
                        return (DataTemplate)element.FindResource(OptionsDataTemplateKey);
                    }
                    return new DataTemplate();
                }
                catch
                {
                    return new DataTemplate();
                }
            }

            #endregion
        }

        #endregion

        #region CreateComponentResourceKey

        /// <summary>
        /// ComponentResourceKey compares by type and id, so each call's new key object still
        /// matches the same resource entry. Tying the key to DialogPanel's type also directs theme
        /// lookup to this control's assembly.
        /// </summary>
        private static ComponentResourceKey CreateComponentResourceKey(object resourceId)
        {
            return new ComponentResourceKey(typeof(DialogPanel), resourceId);
        }

        #endregion

        #region DialogPanel

        /// <summary>
        /// Makes the control use the theme style keyed by its own type rather than Control's, so
        /// its template comes from theme resources.
        /// </summary>
        static DialogPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(DialogPanel), new FrameworkPropertyMetadata(typeof(DialogPanel)));
        }

        /// <summary>
        /// Binds all five command parameters to the nearest ancestor Window. The binding has
        /// AncestorLevel 1 and no Path, so its value is the Window object itself. It resolves once
        /// the panel is inside a window's tree; without one, no Window is supplied and the default
        /// OK and Cancel commands do nothing.
        /// </summary>
        public DialogPanel()
        {
            var relativeSource =
                new System.Windows.Data.RelativeSource(
                    System.Windows.Data.RelativeSourceMode.FindAncestor,
                    typeof(Window), 1);

            // One RelativeSource is shared, but each property gets its own Binding instance.
            SetBinding(
                ApplyCommandParameterProperty,
                new System.Windows.Data.Binding() { RelativeSource = relativeSource });

            SetBinding(
                CancelCommandParameterProperty,
                new System.Windows.Data.Binding() { RelativeSource = relativeSource });

            SetBinding(
                OkCommandParameterProperty,
                new System.Windows.Data.Binding() { RelativeSource = relativeSource });

            SetBinding(
                HelpCommandParameterProperty,
                new System.Windows.Data.Binding() { RelativeSource = relativeSource });

            SetBinding(
                OptionsCommandParameterProperty,
                new System.Windows.Data.Binding() { RelativeSource = relativeSource });
        }

        #endregion
    }
}
