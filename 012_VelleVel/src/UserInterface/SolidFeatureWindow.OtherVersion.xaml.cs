/*
 * Hosts the feature-parameters dialog, which binds to a SolidFeatureWindowViewModel. The
 * constructor makes the main window its owner, and the window ignores clicks until its content is
 * first rendered. It tracks whichever text box has keyboard focus, so that Escape can restore the
 * box's text from when it got focus and Enter can commit the value and move on. The expander
 * handlers keep the view model's set of expanded group names in step with the UI, and the view
 * model writes that set on closing. Window position and size are read in OnInitialized and saved
 * in OnClosing under the same registry path. IWindow is implemented explicitly by forwarding to
 * the base window.
 */
using Pelvira.AplicationServices;
using Pelvira.Wpf;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;

namespace VelleVel.UserInterface
{
    /// <summary>
    /// Interaction logic for SolidFeatureWindow.xaml
    /// </summary>
    public partial class SolidFeatureWindow : Pelvira.Wpf.McWindow, VelleVel.UserInterface.Views.IWindow
    {
        /// <summary>
        /// View model passed to the constructor; it is the DataContext for bindings and also holds
        /// the expanded group names and the registry subpath.
        /// </summary>
        SolidFeatureWindowViewModel m_VM;

        private IntPtr m_ParentWindowHandle = IntPtr.Zero;
        /// <summary>
        /// True once Escape has restored the backup text. It is cleared when the tracked text box
        /// changes, or when its text or selection changes, so the next Escape restores again.
        /// </summary>
        private bool m_EscapeWasPressed = false;
        /// <summary>
        /// Text the tracked box held when it became the tracked box; Escape puts it back.
        /// </summary>
        private string m_FocusedTextBoxBackupText;
        private TextBox m_FocusedTextBox;
        public SolidFeatureWindow(SolidFeatureWindowViewModel vm)
        {
            m_VM = vm;
            InitializeComponent();
            this.DataContext = m_VM;
            
            // Установка родительского окна
            m_ParentWindowHandle = McContext.MainWindowHandle; // handle главного окна системы
            if (IntPtr.Zero != m_ParentWindowHandle)
            {
                // Making the native main window the owner keeps this dialog above it and ties the
                // dialog to that window's lifetime.
                new WindowInteropHelper(this).Owner = m_ParentWindowHandle;
            }
            SpecialCloseBehaviorEnabled = false;
            PreviewGotKeyboardFocus += Window_PreviewGotKeyboardFocus;
            // Picks up a text box that already has focus at construction; later focus moves arrive
            // through Window_PreviewGotKeyboardFocus.
            FocusedTextBox = Keyboard.FocusedElement as TextBox;

            // Not interactive until the content is rendered
            IsHitTestVisible = false;
            // OnContentRendered turns hit testing back on and takes focus.
            ContentRendered += OnContentRendered;

            // Основные обработчики
            Loaded += McWindow.CommonWindow_Loaded;
            // OnClosing saves the view model's data and the window placement.
            Closing += OnClosing;
        }
        /// <summary>
        /// Returns None; this window loads and saves its position and size itself, in OnInitialized
        /// and OnClosing.
        /// </summary>
        protected override WindowPersistedParameters PersistedParameters
        {
            get
            {
                return WindowPersistedParameters.None;
            }
        }


        protected override McWindow.wmHostKeepFocus HostKeepFocusMessage
        {
            get
            {
                return McWindow.wmHostKeepFocus.KeepFocusOnMainWindow;
            }
        }

        #region Event Handling Helpers

        /// <summary>
        /// Setting a different box moves the SelectionChanged and TextChanged handlers from the old
        /// box to the new one and snapshots the new box's text as the Escape backup. Setting the
        /// same box returns early, so the backup is not retaken mid-edit.
        /// </summary>
        public TextBox FocusedTextBox
        {
            get { return m_FocusedTextBox; }
            set
            {
                if (value == m_FocusedTextBox || m_FocusedTextBox == value)
                    return;

                // Detach the handlers from the previous control
                if (m_FocusedTextBox != null)
                {
                    m_FocusedTextBoxBackupText = null;
                    m_FocusedTextBox.SelectionChanged -= FocusedTextBox_SelectionChanged;
                    m_FocusedTextBox.TextChanged -= FocusedTextBox_TextChanged;
                }

                // Attach the handlers to the new control
                m_FocusedTextBox = value;
                if (m_FocusedTextBox != null)
                {
                    m_FocusedTextBoxBackupText = m_FocusedTextBox.Text;
                    m_FocusedTextBox.SelectionChanged += FocusedTextBox_SelectionChanged;
                    m_FocusedTextBox.TextChanged += FocusedTextBox_TextChanged;
                }
                else
                {
                    m_FocusedTextBoxBackupText = null;
                }

                //init/reset the flag
                m_EscapeWasPressed = false;
            }
        }
        #endregion

        #region Event Delegates
        /// <summary>
        /// The view model's default size is applied first; LoadParameters may then replace
        /// position, width and height with values stored under the module registry path plus
        /// RegSubPath.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Установка размеров окна
            if (m_VM != null)
            {
                Width = m_VM.DefaultWindowWidth;
                Height = m_VM.DefaultWindowHeight;
            }
            // Обработка автозагрузки данных из реестра
            string regSubPath = SmUtils.RegGetModulePath() + "\\" + m_VM.RegSubPath;
            this.LoadParameters(regSubPath,
                WindowPersistedParameters.Position |
                WindowPersistedParameters.Width |
                WindowPersistedParameters.Height);
        }

        /// <summary>
        /// Flags the view model as closing and lets it write the expanded group names, then stores
        /// position and size under the key that OnInitialized reads.
        /// </summary>
        private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (m_VM != null)
            {
                m_VM.IsDialogClosing = true;
                m_VM.RegSaveData();
            }
            string regSubPath = SmUtils.RegGetModulePath() + "\\" + m_VM.RegSubPath;
            this.SaveParameters(regSubPath,
                WindowPersistedParameters.Position |
                WindowPersistedParameters.Width |
                WindowPersistedParameters.Height);
        }

        private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
            if (m_VM != null)
            {
                // Only OK sets this flag; Cancel and any other close leave IsDialogClosedByOK
                // false.
                m_VM.IsDialogClosedByOK = true;
            }
            this.Close();
        }
        private void CANCEL_Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// An expander's DataContext is the CollectionViewGroup made by grouping on Category. The
        /// expander starts open only if the group's name is in the view model's expanded set, so
        /// groups the user left open stay open between sessions.
        /// </summary>
        private void ParametersGroupExpander_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_VM is null) { return; }
            var expander = sender as Expander;
            if (expander is null) { return; }
            var groupData = expander.DataContext as CollectionViewGroup;
            if (groupData is null) { return; }
            var groupName = groupData.Name.ToString();
            bool bExpand = false;
            if (!string.IsNullOrEmpty(groupName) &&
                m_VM.m_ExpandedGroupNamesSet.Contains(groupName))
            {
                bExpand = true;
            }
            expander.IsExpanded = bExpand;
        }

        /// <summary>
        /// Records the group as open so that RegSaveData persists it.
        /// </summary>
        private void ParametersGroupExpander_Expanded(object sender, RoutedEventArgs e)
        {
            if (m_VM is null) { return; }
            var expander = sender as Expander;
            if (expander is null) { return; }
            var groupData = expander.DataContext as CollectionViewGroup;
            if (groupData is null) { return; }
            var groupName = groupData.Name.ToString();
            if (!string.IsNullOrEmpty(groupName) &&
                !m_VM.m_ExpandedGroupNamesSet.Contains(groupName))
            {
                m_VM.m_ExpandedGroupNamesSet.Add(groupName);
            }
        }

        /// <summary>
        /// Removes the group name, so the group starts collapsed the next time the window opens.
        /// </summary>
        private void ParametersGroupExpander_Collapsed(object sender, RoutedEventArgs e)
        {
            if (m_VM is null) { return; }
            var expander = sender as Expander;
            if (expander is null) { return; }
            var groupData = expander.DataContext as CollectionViewGroup;
            if (groupData is null) { return; }
            var groupName = groupData.Name.ToString();
            if (!string.IsNullOrEmpty(groupName) && 
                m_VM.m_ExpandedGroupNamesSet.Contains(groupName))
            {
                m_VM.m_ExpandedGroupNamesSet.Remove(groupName);
            }
        }

        private void OnContentRendered(object sender, EventArgs e)
        {
            IsHitTestVisible = true;
            Focus();
        }

        private void On_TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
                return;

            // Selecting all text on focus lets typing replace the whole value.
            textBox.SelectAll();
        }
        /// <summary>
        /// Handles keys only while a text box is tracked; any key left unhandled goes on to the
        /// base window.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            TextBox textBox = FocusedTextBox;
            if (textBox != null)
            {
                switch (e.Key)
                {
                    case Key.Escape:
                        // The first Escape press after gaining focus restores the initial value, the next one is passed on.
                        if (!m_EscapeWasPressed)
                        {
                            BindingExpression bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
                            if (bindingExpression == null)
                            {
                                // A text box inside a ComboBox template has no Text binding of its
                                // own, so the ComboBox's Text binding is used instead.
                                FrameworkElement parent = textBox.TemplatedParent as FrameworkElement;
                                if (parent is ComboBox)
                                {
                                    bindingExpression = parent.GetBindingExpression(ComboBox.TextProperty);
                                }
                            }
                            textBox.Text = m_FocusedTextBoxBackupText;
                            // Any exception while pushing the restored text to the source is
                            // ignored; the box still shows the restored text.
                            try
                            {
                                bindingExpression.UpdateSource();
                            }
                            catch
                            {}
                            textBox.SelectAll();
                            // Set last, because assigning Text and calling SelectAll raise
                            // TextChanged and SelectionChanged, whose handlers clear this flag.
                            m_EscapeWasPressed = true;
                            e.Handled = true;
                        }
                        break;
                    case Key.Return:
                        //Update source value
                        BindingExpression exp1 = textBox.GetBindingExpression(TextBox.TextProperty);
                        if (exp1 != null)
                        {
                            exp1.UpdateSource();
                        }
                        //Move focus to next control
                        textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        e.Handled = true;
                        break;
                }
            }
            if (!e.Handled)
                base.OnKeyDown(e);
        }
        /// <summary>
        /// The explicit IWindow members let a caller drive this window or a FakeWindow through the
        /// same interface.
        /// </summary>
        void VelleVel.UserInterface.Views.IWindow.Show()
        {
            base.Show();
        }
        void VelleVel.UserInterface.Views.IWindow.Close()
        {
            base.Close();
        }
        event EventHandler VelleVel.UserInterface.Views.IWindow.Closed
        {
            add { base.Closed += value; }
            remove { base.Closed -= value; }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Re-targets FocusedTextBox on each focus move inside the window. Focus moving to anything
        /// other than a text box sets it to null. Focus arriving with no previous element (OldFocus
        /// null) is ignored.
        /// </summary>
        private void Window_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (!(sender is Window) || e == null)
                return;

            if (e.OldFocus != null)
            {
                FocusedTextBox = e.NewFocus as TextBox;
            }
        }

        /// <summary>
        /// Any selection change or edit re-arms Escape, so the next press restores the backup
        /// again.
        /// </summary>
        private void FocusedTextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            m_EscapeWasPressed = false;
        }

        private void FocusedTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            m_EscapeWasPressed = false;
        }
        #endregion
    }
}
