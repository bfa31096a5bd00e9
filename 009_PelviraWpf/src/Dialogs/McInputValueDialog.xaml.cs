/*
 * Shows a modal prompt titled by the caller and returns the text the user typed. Only the window
 * location is persisted between uses.
 */
using System;
using System.Windows;

using Pelvira.Wpf.Extensions;

namespace Pelvira.Wpf.Dialogs
{
	/// <summary>
	/// Interaction logic for McInputValueDialog.xaml
	/// </summary>
	public partial class McInputValueDialog : McWindow
	{
		public McInputValueDialog()
		{
			InitializeComponent();
		}

		protected override WindowPersistedParameters PersistedParameters
		{
			get { return WindowPersistedParameters.Location; }
		}

		/// <summary>
		/// Returns false with null unless the dialog result is true; in that case a missing value
		/// becomes an empty string.
		/// </summary>
		public static Boolean GetStringValue(String title, out String stringValue)
		{
			stringValue = null;

			McInputValueDialog dialog = new McInputValueDialog();

			dialog.Title = title;

			Boolean? retValue = dialog.ShowDialog();

			if (retValue.HasValue && retValue.Value)
			{
				String value = dialog.ValueTextBox.Text;

				stringValue = !String.IsNullOrEmpty(value) ? value : String.Empty;

				return true;
			}

			return false;
		}
	}
}
