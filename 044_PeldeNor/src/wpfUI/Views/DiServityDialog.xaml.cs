using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using Pelvira.Wpf;
using Pelvira.Wpf.AttachedProperties;
using Pelvira.Wpf.Extensions;
using PeldeNor.Resources;
using PeldeNor.wpfUI.ViewModels;

namespace PeldeNor.wpfUI.Views
{
	public class DiversitySchemeSettingsDialog : McWindow, IComponentConnector
	{
		
		private DiversitySchemeSettingsDialog_ViewModel m_DialogVM;

		private bool _contentLoaded;
		
		public DiversitySchemeSettingsDialog(IntPtr parentWindowHandle, DiversitySchemeSettingsDialog_ViewModel dialogVM)
		{
			InitializeComponent();

			m_DialogVM = dialogVM;
			DataContext = m_DialogVM;
			
			SpecialCloseBehaviorEnabled = false;
			IsHitTestVisible = false;
			
			ContentRendered += OnContentRendered;
			Loaded += CommonWindow_Loaded;
			new WindowInteropHelper(this).Owner = parentWindowHandle;
		}
		
		
		protected override WindowPersistedParameters PersistedParameters => WindowPersistedParameters.All;
		
		
		protected override wmHostKeepFocus HostKeepFocusMessage => wmHostKeepFocus.WsrpBklHsFd;
		
		private void OnContentRendered(object sender, EventArgs e)
		{
			IsHitTestVisible = true;
			Focus();
		}
		
		private void btnDialogOk_Click(object sender, RoutedEventArgs e)
		{
			WindowAttached.SetIsClosedByOKButton(this, true);
			if (ComponentDispatcher.IsThreadModal)
			{
				DialogResult = true;
				return;
			}
			Close();
		}
		
		private void btnDialogCancel_Click(object sender, RoutedEventArgs e)
		{
			if (ComponentDispatcher.IsThreadModal)
			{
				DialogResult = false;
				return;
			}
			Close();
		}
		
		private void SelectObjectsButton_Click(object sender, RoutedEventArgs e)
		{
			if (m_DialogVM == null) { return; }
			m_DialogVM.Async_SelectObjectsCommand();
		}
		
		private void SelectDiversityPoint_Click(object sender, RoutedEventArgs e)
		{
			if (m_DialogVM == null) { return; }
			m_DialogVM.Async_SelectDiversityPointCommand();
		}
		
		
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "9.0.4.0")]
		public void InitializeComponent()
		{
			if (_contentLoaded)
			{
				return;
			}
			_contentLoaded = true;
			Uri resourceLocater = new Uri("/PeldeNor;component/wpfui/views/diversityschemesettingsdialog.xaml", UriKind.Relative);
			Application.LoadComponent(this, resourceLocater);
		}
		
		
		[DebuggerNonUserCode]
		[GeneratedCode("PresentationBuildTasks", "9.0.4.0")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IComponentConnector.Connect(int connectionId, object target)
		{

			switch (connectionId)
			{
			case 1:
				((Button)target).Click += new RoutedEventHandler(this.SelectObjectsButton_Click);
				return;
			case 2:
				((Button)target).Click += new RoutedEventHandler(this.SelectDiversityPoint_Click);
				return;
			case 3:
				((Button)target).Click += new RoutedEventHandler(this.btnDialogCancel_Click);
				return;
			case 4:
				((Button)target).Click += new RoutedEventHandler(this.btnDialogOk_Click);
				return;
			}
			this._contentLoaded = true;
		}
		
		
	}
}
