/*
 * Code-behind for a resource dictionary; the constructor only loads its markup.
 */
using System.Windows;

namespace Pelvira.Wpf {
	public partial class StandardPresentation : ResourceDictionary {
		public StandardPresentation() {
			InitializeComponent();
		}
	}
}
