using System;
using System.Windows;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Interop;

using Pelvira.Wpf;
using Pelvira.Wpf.AttachedProperties;
using Pelvira.Wpf.Extensions;

using PeldeNor.Resources;
using PeldeNor.wpfUI.ViewModels;
using PeldeNor.AnimationCore;
using PeldeNor.AnimationApp;

namespace PeldeNor.wpfUI.Views
{
	public class PlayerSettingsDialog : McWindow, IComponentConnector
	{

		private PlayerSettingsDialog_ViewModel m_DialogVM;

		private bool _contentLoaded;
		
		public PlayerSettingsDialog(IntPtr parentWindowHandle, PlayerSettingsDialog_ViewModel dialogVM)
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

		private void btnSelectRecordingVideoSaveFolder_Click(object sender, RoutedEventArgs e)
		{
			if (m_DialogVM == null) { return; }

			using (var folderDlg = new System.Windows.Forms.FolderBrowserDialog())
			{
				folderDlg.Description = Strings.RecordedVideoSavePath;
				folderDlg.SelectedPath = m_DialogVM.RecordedVideoSavePath;
				folderDlg.ShowNewFolderButton = true;

				var result = folderDlg.ShowDialog();
				if (result == System.Windows.Forms.DialogResult.OK)
				{
					m_DialogVM.RecordedVideoSavePath = folderDlg.SelectedPath;
				}
			}
		}

		private void btnSelectFFmpegComponent_Click(object sender, RoutedEventArgs e)
		{
			if (m_DialogVM == null) { return; }

			using (var fileDlg = new System.Windows.Forms.OpenFileDialog())
			{
				string fileName = string.Empty;
				string initialDir = string.Empty;
				if (!string.IsNullOrEmpty(m_DialogVM.FFmpegComponent_Path) && 
					System.IO.File.Exists(m_DialogVM.FFmpegComponent_Path))
				{
					fileName = System.IO.Path.GetFileName(m_DialogVM.FFmpegComponent_Path);
					initialDir = System.IO.Path.GetDirectoryName(m_DialogVM.FFmpegComponent_Path);
					if (!System.IO.Directory.Exists(initialDir))
					{
						initialDir = string.Empty;
						fileName = string.Empty;
					}
				}

				if(!string.IsNullOrEmpty(initialDir)) { fileDlg.InitialDirectory = initialDir; }
				if(!string.IsNullOrEmpty(fileName)) { fileDlg.FileName = fileName; }
				fileDlg.Title = Strings.FFmpegComponentSelection;
				fileDlg.Filter = "ffmpeg.exe |ffmpeg.exe";
				fileDlg.RestoreDirectory = true;

				var result = fileDlg.ShowDialog();
				if (result == System.Windows.Forms.DialogResult.OK)
				{
					m_DialogVM.FFmpegComponent_Path = fileDlg.FileName;
				}
			}
		}

		private void btnReturnDefaultVideoFormat_Click(object sender, RoutedEventArgs e)
		{
			if (m_DialogVM == null) { return; }
			m_DialogVM.VideoFormat = AnimationUtils.sDefault_VideoFormat;
		}

		private void btnReturnDefaultVideoResolution_Click(object sender, RoutedEventArgs e)
		{
			if (m_DialogVM == null) { return; }
			m_DialogVM.VideoResolution = AnimationApp.VideoResolution.sDefaultResolution;
		}

		private void btnReturnDefaultFPS_Click(object sender, RoutedEventArgs e)
		{
			if (m_DialogVM == null) { return; }
			m_DialogVM.FramesPerSecond = AnimationUtils.sDefault_FramePerSecond;
		}

		private void btnReturnDefaultBitrate_Click(object sender, RoutedEventArgs e)
		{
			if (m_DialogVM == null) { return; }
			m_DialogVM.Bitrate_kbps = AnimationUtils.sDefault_Bitrate_kbps;
		}

		private void btnReturnDefaultCodec_Click(object sender, RoutedEventArgs e)
		{
			if (m_DialogVM == null) { return; }
			if (m_DialogVM.VideoFormat == null) { return; }
			ICodec deafaultCodec = m_DialogVM.VideoFormat.DefaultCodec;
			if (deafaultCodec == null) { return; }
			m_DialogVM.Codec = deafaultCodec;
		}

		private void btnReturnDefaultImageExtension_Click(object sender, RoutedEventArgs e)
		{
			if (m_DialogVM == null) { return; }
			m_DialogVM.TemporaryImage_Extension = TempImageFormat.sDefaultTempImageExtension;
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
			Uri resourceLocater = new Uri("/PeldeNor;component/wpfui/views/playersettingsdialog.xaml", UriKind.Relative);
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
				((Button)target).Click += new RoutedEventHandler(this.btnSelectRecordingVideoSaveFolder_Click);
				return;
			case 2:
				((Button)target).Click += new RoutedEventHandler(this.btnSelectFFmpegComponent_Click);
				return;
			case 3:
				((Button)target).Click += new RoutedEventHandler(this.btnReturnDefaultVideoResolution_Click);
				return;
			case 4:
				((Button)target).Click += new RoutedEventHandler(this.btnReturnDefaultVideoFormat_Click);
				return;
			case 5:
				((Button)target).Click += new RoutedEventHandler(this.btnReturnDefaultCodec_Click);
				return;
			case 6:
				((Button)target).Click += new RoutedEventHandler(this.btnReturnDefaultImageExtension_Click);
				return;
			case 7:
				((Button)target).Click += new RoutedEventHandler(this.btnReturnDefaultFPS_Click);
				return;
			case 8:
				((Button)target).Click += new RoutedEventHandler(this.btnReturnDefaultBitrate_Click);
				return;
			case 9:
				((Button)target).Click += new RoutedEventHandler(this.btnDialogCancel_Click);
				return;
			case 10:
				((Button)target).Click += new RoutedEventHandler(this.btnDialogOk_Click);
				return;
			}
			this._contentLoaded = true;
		}
		
	}
}
