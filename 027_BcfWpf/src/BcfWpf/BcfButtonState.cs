/*
 * Tracks whether each BCF button is enabled and which icon it shows, for WPF bindings through
 * INotifyPropertyChanged. BcfButtonStateProvider exposes one shared static BcfButtonState, so
 * every caller reads and changes the same state. Each Enabled setter does nothing when the value
 * is unchanged. Otherwise it stores the flag, raises PropertyChanged for it, then picks the normal
 * or disabled icon from ImageStore and raises PropertyChanged for the icon property. The icon
 * setters are private, so icons only change through their Enabled flag and stay in step with it.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Media;
using LorraLix;

namespace BcfWpf
{
	public static class BcfButtonStateProvider
	{
		/// <summary>
		/// Created once when the class is first used; the property has no setter, so the instance
		/// is never swapped and bindings to it stay valid.
		/// </summary>
		private static BcfButtonState m_buttonState = new BcfButtonState();

		public static BcfButtonState ButtonState
		{
			get { return m_buttonState; }
		}
	}

	// Class for enabling/disabling BCF buttons
	public class BcfButtonState : INotifyPropertyChanged
	{
		/// <summary>
		/// Every button but help starts disabled with its disabled icon, and each enabled setter
		/// swaps the icon in step.
		/// </summary>
		private bool m_buttonHelpEnabled = true;
		private ImageSource m_buttonHelpImage = LorraLix.ImageStore.Help;

		private bool m_buttonImportBcfEnabled;
		/// <summary>
		/// Import starts with the disabled icon, matching its false flag, so the first set to true
		/// switches to OpenFile.
		/// </summary>
		private ImageSource m_buttonImportBcfImage = LorraLix.ImageStore.OpenFile_dis;

		private bool m_buttonCreateBcfEnabled;
		private ImageSource m_buttonCreateBcfImage = LorraLix.ImageStore.Create_dis;

		private bool m_buttonExportBcfEnabled;
		private ImageSource m_buttonExportBcfImage = LorraLix.ImageStore.ListExport_dis;

		private bool m_buttonViewEditEnabled;
		private ImageSource m_buttonViewEditImage = LorraLix.ImageStore.ViewEdit_dis;

		private bool m_buttonAddCommentEnabled;
		private ImageSource m_buttonAddCommentImage = LorraLix.ImageStore.Comment_dis;

		private bool m_buttonDeleteEnabled;
		private ImageSource m_buttonDeleteImage = LorraLix.ImageStore.Delete_dis;

		private bool m_buttonSaveEnabled;
		private ImageSource m_buttonSaveImage = LorraLix.ImageStore.Save_dis;

		/// <summary>
		/// Raised through Utils.PropertyChangedNotify, which receives this object, a lambda naming
		/// the changed property and the event itself.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		// HELP BUTTON
		public bool ButtonHelpEnabled
		{
			get
			{
				return m_buttonHelpEnabled;
			}
			set
			{
				// The guard keeps repeated assignments of the same value from raising events:
				// setting true twice raises notifications only on the first call, one for the flag
				// and one for the icon.
				if (m_buttonHelpEnabled != value)
				{
					m_buttonHelpEnabled = value;
					// The flag is announced before the icon changes, so a listener reacting to the
					// flag still reads the old icon at that moment.
					Utils.PropertyChangedNotify(this, () => ButtonHelpEnabled, PropertyChanged);

					// Enabled maps to Help and disabled to Help_dis; the private setter writes the
					// field without notifying, so the next line raises the event.
					ButtonHelpImage = (m_buttonHelpEnabled) ? LorraLix.ImageStore.Help : LorraLix.ImageStore.Help_dis;
					Utils.PropertyChangedNotify(this, () => ButtonHelpImage, PropertyChanged);
				}
			}
		}
		public ImageSource ButtonHelpImage
		{
			get { return m_buttonHelpImage; }
			// Private so only ButtonHelpEnabled changes the icon; it raises nothing itself.
			private set
			{
				m_buttonHelpImage = value;
			}
		}

		// IMPORT BCF BUTTON
		public bool ButtonImportBcfEnabled
		{
			get { return m_buttonImportBcfEnabled; }
			set
			{
				if (m_buttonImportBcfEnabled != value)
				{
					m_buttonImportBcfEnabled = value;
					Utils.PropertyChangedNotify(this, () => ButtonImportBcfEnabled, PropertyChanged);

					// Same pattern as the help button: true gives OpenFile, false gives
					// OpenFile_dis, then the icon change is announced.
					ButtonImportBcfImage = (m_buttonImportBcfEnabled) ? LorraLix.ImageStore.OpenFile : LorraLix.ImageStore.OpenFile_dis;
					Utils.PropertyChangedNotify(this, () => ButtonImportBcfImage, PropertyChanged);
				}
			}
		}
		public ImageSource ButtonImportBcfImage
		{
			get { return m_buttonImportBcfImage; }
			private set
			{
				m_buttonImportBcfImage = value;
			}
		}

		// CREATE BCF BUTTON
		public bool ButtonCreateBcfEnabled
		{
			get { return m_buttonCreateBcfEnabled; }
			set
			{
				if (m_buttonCreateBcfEnabled != value)
				{
					m_buttonCreateBcfEnabled = value;
					Utils.PropertyChangedNotify(this, () => ButtonCreateBcfEnabled, PropertyChanged);

					ButtonCreateBcfImage = (m_buttonCreateBcfEnabled) ? LorraLix.ImageStore.Create : LorraLix.ImageStore.Create_dis;
					Utils.PropertyChangedNotify(this, () => ButtonCreateBcfImage, PropertyChanged);
				}
			}
		}
		public ImageSource ButtonCreateBcfImage
		{
			get { return m_buttonCreateBcfImage; }
			private set
			{
				m_buttonCreateBcfImage = value;
			}
		}

		// EXPORT BCF BUTTON
		public bool ButtonExportBcfEnabled
		{
			get { return m_buttonExportBcfEnabled; }
			set
			{
				if (m_buttonExportBcfEnabled != value)
				{
					m_buttonExportBcfEnabled = value;
					Utils.PropertyChangedNotify(this, () => ButtonExportBcfEnabled, PropertyChanged);

					// The export button shows ListExport when enabled and ListExport_dis
					// otherwise.
					ButtonExportBcfImage = (m_buttonExportBcfEnabled) ? LorraLix.ImageStore.ListExport : LorraLix.ImageStore.ListExport_dis;
					Utils.PropertyChangedNotify(this, () => ButtonExportBcfImage, PropertyChanged);
				}
			}
		}
		public ImageSource ButtonExportBcfImage
		{
			get { return m_buttonExportBcfImage; }
			private set
			{
				m_buttonExportBcfImage = value;
			}
		}

		// VIEW/EDIT BUTTON
		public bool ButtonViewEditEnabled
		{
			get { return m_buttonViewEditEnabled; }
			set
			{
				if (m_buttonViewEditEnabled != value)
				{
					m_buttonViewEditEnabled = value;
					Utils.PropertyChangedNotify(this, () => ButtonViewEditEnabled, PropertyChanged);

					ButtonViewEditImage = (m_buttonViewEditEnabled) ? LorraLix.ImageStore.ViewEdit : LorraLix.ImageStore.ViewEdit_dis;
					Utils.PropertyChangedNotify(this, () => ButtonViewEditImage, PropertyChanged);
				}
			}
		}
		public ImageSource ButtonViewEditImage
		{
			get { return m_buttonViewEditImage; }
			private set
			{
				m_buttonViewEditImage = value;
			}
		}

		// ADD COMMENT BUTTON
		public bool ButtonAddCommentEnabled
		{
			get { return m_buttonAddCommentEnabled; }
			set
			{
				if (m_buttonAddCommentEnabled != value)
				{
					m_buttonAddCommentEnabled = value;
					Utils.PropertyChangedNotify(this, () => ButtonAddCommentEnabled, PropertyChanged);

					ButtonAddCommentImage = (m_buttonAddCommentEnabled) ? LorraLix.ImageStore.Comment : LorraLix.ImageStore.Comment_dis;
					Utils.PropertyChangedNotify(this, () => ButtonAddCommentImage, PropertyChanged);
				}
			}
		}
		public ImageSource ButtonAddCommentImage
		{
			get { return m_buttonAddCommentImage; }
			private set
			{
				m_buttonAddCommentImage = value;
			}
		}

		/// <summary>
		/// Delete and save follow the same flag-then-icon sequence as the buttons above, and both
		/// start disabled.
		/// </summary>
		public bool ButtonDeleteEnabled
		{
			get { return m_buttonDeleteEnabled; }
			set
			{
				if (m_buttonDeleteEnabled != value)
				{
					m_buttonDeleteEnabled = value;
					Utils.PropertyChangedNotify(this, () => ButtonDeleteEnabled, PropertyChanged);

					ButtonDeleteImage = (m_buttonDeleteEnabled) ? LorraLix.ImageStore.Delete : LorraLix.ImageStore.Delete_dis;
					Utils.PropertyChangedNotify(this, () => ButtonDeleteImage, PropertyChanged);
				}
			}
		}
		public ImageSource ButtonDeleteImage
		{
			get { return m_buttonDeleteImage; }
			private set
			{
				m_buttonDeleteImage = value;
			}
		}

		public bool ButtonSaveEnabled
		{
			get { return m_buttonSaveEnabled; }
			set
			{
				if (m_buttonSaveEnabled != value)
				{
					m_buttonSaveEnabled = value;
					Utils.PropertyChangedNotify(this, () => ButtonSaveEnabled, PropertyChanged);

					ButtonSaveImage = (m_buttonSaveEnabled) ? LorraLix.ImageStore.Save : LorraLix.ImageStore.Save_dis;
					Utils.PropertyChangedNotify(this, () => ButtonSaveImage, PropertyChanged);
				}
			}
		}
		public ImageSource ButtonSaveImage
		{
			get { return m_buttonSaveImage; }
			private set
			{
				m_buttonSaveImage = value;
			}
		}
	}
}
