/*
 * Runs the solid-feature parameter dialog. The constructor binds the window to its view model,
 * makes the main application window its owner, and hooks the focus, render, load and closing
 * events. OnInitialized sizes the window from the view model and restores the child layout from
 * the registry. OnClosing marks the view model as closing and saves its data and the layout. The
 * expander handlers keep the view model's set of expanded group names in step with the UI, and
 * focus tracking remembers the focused text box and its starting text so Escape can restore it and
 * Return can commit it.
 */
using Microsoft.Win32;
using Renlelia.Settings;
using Pelvira;
using Pelvira.ApplicationServices;
using Pelvira.Wpf;
using Pelvira.Wpf.Controls;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace VelleVel.UserInterface
{
    /// <summary>
    /// Interaction logic for SolidFeatureWindow.xaml
    /// </summary>
    public partial class SolidFeatureWindow : McWindow, Views.IWindow
    {
        #region Private members
        /// <summary>
        /// ViewModel
        /// </summary>
        private SolidFeatureWindowViewModel m_VM = null;

        /// <summary>
        /// Set after Escape restores the text, so a second Escape passes to the base handler. It is
        /// cleared on any text or selection change and whenever the tracked text box changes.
        /// </summary>
        private bool m_EscapeWasPressed = false;
        /// <summary>
        /// Text the tracked box held when FocusedTextBox picked it up; Escape writes this value
        /// back.
        /// </summary>
        private string m_FocusedTextBoxBackupText = null;
        private TextBox m_FocusedTextBox = null;

        /// <summary>
        /// Main application window handle, used as the Win32 owner of this window when it is
        /// non-zero.
        /// </summary>
        private IntPtr m_ParentWindowHandle = IntPtr.Zero;
        #endregion

		#region Construction
		/// <summary>
		/// Initializes a new instance of the SolidFeatureWindow class.
		/// </summary>
		public SolidFeatureWindow(SolidFeatureWindowViewModel vm)
        {
            // The view model must be stored before InitializeComponent, because OnInitialized runs
            // while the XAML loads and reads m_VM for the size and registry path.
            m_VM = vm;

            InitializeComponent();

			this.DataContext = m_VM;

			m_ParentWindowHandle = McContext.MainWindowHandle;
            if(IntPtr.Zero != m_ParentWindowHandle)
            {
                var helper = new System.Windows.Interop.WindowInteropHelper(this);
                // Setting the owner by handle keeps this dialog tied to, and above, the main
                // application window.
                helper.Owner = m_ParentWindowHandle;
            }

            SpecialCloseBehaviorEnabled = false;

            PreviewGotKeyboardFocus += Window_PreviewGotKeyboardFocus;
            // Picks up a text box that already has focus, so its text is backed up even before the
            // first focus-change event.
            FocusedTextBox = Keyboard.FocusedElement as TextBox;

			// Mouse hit testing stays off until the content is first rendered; OnContentRendered
			// turns it back on.
			IsHitTestVisible = false;

			ContentRendered += OnContentRendered;

			Loaded += CommonWindow_Loaded;
			Closing += OnClosing;
		}
        #endregion

		#region Properties
		/// <summary>
		/// Saving parameteres of window (size, position) in registry
		/// </summary>
		protected override WindowPersistedParameters PersistedParameters { get { return WindowPersistedParameters.None; } }
		protected override wmHostKeepFocus HostKeepFocusMessage { get { return wmHostKeepFocus.All; } }

        /// <summary>
        /// Text box tracked for Escape and Return handling. Changing it moves the SelectionChanged
        /// and TextChanged subscriptions from the old box to the new one, snapshots the new box's
        /// text as the backup, and clears the Escape flag. Setting the same box again does nothing,
        /// so the backup is not refreshed.
        /// </summary>
        public TextBox FocusedTextBox
        {
            get
            {
                return m_FocusedTextBox;
            }
            set
            {
                if (value != m_FocusedTextBox && m_FocusedTextBox != value)
                {
                    if (m_FocusedTextBox != null)
                    {
                        m_FocusedTextBoxBackupText = null;
                        m_FocusedTextBox.SelectionChanged -= FocusedTextBox_SelectionChanged;
                        m_FocusedTextBox.TextChanged -= FocusedTextBox_TextChanged;
                    }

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

                    m_EscapeWasPressed = false;
                }
            }
        }
		#endregion

		#region IWindow
		/// <summary>
		/// These explicit IWindow members forward to the base Window, so callers holding the
		/// interface get ordinary Window closing and showing.
		/// </summary>
		event EventHandler Views.IWindow.Closed
		{
			add
			{
				base.Closed += value;
			}
			remove
			{
				base.Closed -= value;
			}
		}

		void Views.IWindow.Show()
		{
			base.Show();
		}

		void Views.IWindow.Close()
		{
			base.Close();
		}
		#endregion

		#region Event handlers
        /// <summary>
        /// Window size comes from the view model. With the eUseDefWidth or UseDefHeight flag, the
        /// default size also becomes the minimum; otherwise the XAML minimum is replaced by the
        /// current size only when Util.FLT holds for the size and the minimum.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
			base.OnInitialized(e);

			if (m_VM != null)
			{
				this.Width = m_VM.DefaultWindowWidth;
				this.Height = m_VM.DefaultWindowHeight;

				if (m_VM.WindowMinSize.HasFlag(SolidFeatureWindowViewModel.eWindowMinSize.eUseDefWidth))
				{
					this.MinWidth = m_VM.DefaultWindowWidth;
				}
				else if (Util.FLT(Width, MinWidth))
				{
					this.MinWidth = Width;
				}

				if (m_VM.WindowMinSize.HasFlag(SolidFeatureWindowViewModel.eWindowMinSize.UseDefHeight))
				{
					this.MinHeight = m_VM.DefaultWindowHeight;
				}
				else if (Util.FLT(Height, MinHeight))
				{
					this.MinHeight = Height;
				}
			}

			// Load параметров компоновки дочерних элементов
			string regSubPath = SmUtils.RegGetModulePath() + "\\" + m_VM.RegSubPath;
			// Restores the child-element layout stored under the module registry path plus the
			// view model's sub-path; OnClosing saves to the same path.
			this.LoadParameters(regSubPath);
		}

		/// <summary>
		/// Runs for OK, Cancel and any other close. RegSaveData persists the expanded group names
		/// collected by the expander handlers.
		/// </summary>
		private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (m_VM != null)
			{
				m_VM.IsDialogClosing = true;
				m_VM.RegSaveData();
			}

			// Save параметров компоновки дочерних элементов
			string regSubPath = SmUtils.RegGetModulePath() + "\\" + m_VM.RegSubPath;
			this.SaveParameters(regSubPath);
		}

		/// <summary>
		/// Only this button sets IsDialogClosedByOK; closing any other way leaves the flag
		/// unchanged.
		/// </summary>
		private void OK_Button_Click(object sender, RoutedEventArgs e)
        {
			if (m_VM != null)
			{
				m_VM.IsDialogClosedByOK = true;
			}
			Close();
        }

        private void CANCEL_Button_Click(object sender, RoutedEventArgs e)
        {
			Close();
		}

		#region Backuping/restoring expand/colapse statuses for parameters groups
		/// <summary>
		/// Each group expander starts collapsed unless its group name is in the view model's
		/// expanded set, which RegReadData filled from the registry. A group with an empty name
		/// always starts collapsed.
		/// </summary>
		private void ParametersGroupExpander_Loaded(object sender, RoutedEventArgs e)
		{
			if (m_VM == null)
				return;

			Expander expander = sender as Expander;
			if (expander == null)
				return;

			CollectionViewGroup collViewGrp = expander.DataContext as CollectionViewGroup;
			if (collViewGrp == null)
				return;

			string coll_view_grp_name = collViewGrp.Name.ToString();
			bool isExpanded = false;
			if (!String.IsNullOrEmpty(coll_view_grp_name))
			{
				if (m_VM.m_ExpandedGroupNamesSet.Contains(coll_view_grp_name))
					isExpanded = true;
			}
			expander.IsExpanded = isExpanded;
		}

		/// <summary>
		/// Records the group as expanded. The Contains check means expanding the same group twice
		/// keeps a single entry.
		/// </summary>
		private void ParametersGroupExpander_Expanded(object sender, RoutedEventArgs e)
		{
			if (m_VM == null)
				return;

			Expander expander = sender as Expander;
			if (expander == null)
				return;

			CollectionViewGroup collViewGrp = expander.DataContext as CollectionViewGroup;
			if (collViewGrp == null)
				return;

			var coll_view_grp_name = collViewGrp.Name.ToString();

			if (!String.IsNullOrEmpty(coll_view_grp_name))
			{
				if (!m_VM.m_ExpandedGroupNamesSet.Contains(coll_view_grp_name))
					m_VM.m_ExpandedGroupNamesSet.Add(coll_view_grp_name);
			}
		}

		/// <summary>
		/// Drops the group from the set, so after RegSaveData runs on closing the group starts
		/// collapsed the next time the dialog opens.
		/// </summary>
		private void ParametersGroupExpander_Collapsed(object sender, RoutedEventArgs e)
		{
			if (m_VM == null)
				return;

			Expander expander = sender as Expander;
			if (expander == null)
				return;

			CollectionViewGroup collViewGrp = expander.DataContext as CollectionViewGroup;
			if (collViewGrp == null)
				return;

			var coll_view_grp_name = collViewGrp.Name.ToString();

			if (!String.IsNullOrEmpty(coll_view_grp_name))
			{
				if (m_VM.m_ExpandedGroupNamesSet.Contains(coll_view_grp_name))
					m_VM.m_ExpandedGroupNamesSet.Remove(coll_view_grp_name);
			}
		}
		#endregion

		/// <summary>
		/// After the first render, the window accepts mouse input again and takes keyboard focus.
		/// </summary>
		private void OnContentRendered(object sender, EventArgs e)
		{
			IsHitTestVisible = true;
			Focus();
		}

		/// <summary>
		/// Selects all text when a text box gains focus, so typing replaces the whole value.
		/// </summary>
		private void On_TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			TextBox text_box = sender as TextBox;
			if (text_box == null)
				return;

			text_box.SelectAll();
		}


		/// <summary>
		/// On a tracked text box, Escape restores the backed-up text and pushes it to the bound
		/// source, but only once; a second Escape with no edit in between is left unhandled here
		/// and goes to the base handler. Return commits the text box binding and moves focus to the
		/// next element. Any other key, or having no tracked box, goes straight to the base
		/// handler.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
        {
            var focusedTextBox = FocusedTextBox;
            if (focusedTextBox != null)
            {
                if (e.Key == Key.Escape)
                {
                    if (!m_EscapeWasPressed)
                    {
                        var bindingExpression = focusedTextBox.GetBindingExpression(TextBox.TextProperty);
                        if (bindingExpression == null)
                        {
                            // A text box inside a ComboBox template may have no Text binding of
                            // its own; in that case the ComboBox's Text binding is used.
                            var comboBox = focusedTextBox.TemplatedParent as FrameworkElement;
                            if (comboBox is System.Windows.Controls.ComboBox)
                            {
                                bindingExpression = comboBox.GetBindingExpression(System.Windows.Controls.ComboBox.TextProperty);
                            }
                        }

                        focusedTextBox.Text = m_FocusedTextBoxBackupText;
                        // Exceptions from updating the source are ignored, so the select-all and
                        // the flag update still run.
                        try
                        {
                            bindingExpression.UpdateSource();
                        }
                        catch { }
                        focusedTextBox.SelectAll();

                        m_EscapeWasPressed = true;
                        e.Handled = true;
                    }
                }
                else if(e.Key == Key.Return)
                {
                    BindingExpression bindingExpression = focusedTextBox.GetBindingExpression(TextBox.TextProperty);
                    if (bindingExpression != null)
                    {
                        bindingExpression.UpdateSource();
                    }
                    // Moving focus raises PreviewGotKeyboardFocus, which switches tracking to the
                    // next element.
                    focusedTextBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
           
            if (!e.Handled)
                base.OnKeyDown(e);
        }

        /// <summary>
        /// Tracks the newly focused element when it is a TextBox, or clears tracking when it is
        /// not. When there was no previously focused element, tracking is left unchanged.
        /// </summary>
        private void Window_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            var window = sender as Window;
            if (window == null || e == null)
                return;

			if (e.OldFocus != null)
            {
                FocusedTextBox = e.NewFocus as TextBox;
            }
        }

        /// <summary>
        /// Any edit or caret move re-arms Escape, so the backup can be restored again.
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
