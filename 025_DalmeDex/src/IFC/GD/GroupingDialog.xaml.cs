/*
 * Dialog that lets the user build a grouping pattern for the IFC tree view from a column of combo
 * boxes and turn folder display on or off. The constructor creates one combo box per entry of
 * GdGlobals.RegularGroupingTypesDictionary (10 boxes). It preselects the document's current
 * GroupingPattern in order and the last index for the remaining boxes. On OK or Enter,
 * ApplyGrouping reads the selections back and writes them into the DocRep's GroupingPattern and
 * UserGroupingPattern when they changed. It rebuilds the tree only if the pattern or the folder
 * setting changed, and Escape closes without applying anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelvira.BimAccess;
using Pelvira.AplicationServices;
using Pelvira.Wpf;
using Pelvira.Wpf.Extensions;
using DalmeDex.IFC.TreeViewClasses;

namespace DalmeDex.IFC.GD
{
	public partial class GroupingDialog : McWindow
	{
		private IfcWindow m_ifcWindow = null;
		private DocRep m_aDocRep = null;
		private ComboBox m_groupingTypeComboBox = null;

		private List<ComboBox> m_comboBoxes = new List<ComboBox>();

		public Dictionary<int, GroupingElement> ComboBoxItems
		{
			get { return GdGlobals.RegularGroupingTypesDictionary; }
		}

		public List<ComboBox> ComboBoxes
		{
			get { return m_comboBoxes; }
		}

		public GroupingDialog(IfcWindow ifcWindow, DocRep aDocRep, ComboBox groupingTypeComboBox)
		{
			// With no document the constructor stops before InitializeComponent, so every field
			// stays null and no combo boxes are created.
			if (aDocRep == null)
			{
				return;
			}
			
			InitializeComponent();
			
			this.SetWin32Owner(McContext.MainWindowHandle);

			m_ifcWindow = ifcWindow;
			m_aDocRep = aDocRep;
			
			checkBoxShowFolders.IsChecked = m_aDocRep.IsShowFolders;

			m_groupingTypeComboBox = groupingTypeComboBox;

			// Saved entries fill the first boxes in order. For example, with two entries, boxes 0
			// and 1 show them and boxes 2 to 9 get index 9.
			int grouptingCounter = m_aDocRep.GroupingPattern.Count();

			for (int i = 0; i < GdGlobals.RegularGroupingTypesDictionary.Count; i++)
			{
				var comboBox = new ComboBox();
				comboBox.ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(VirtualizingStackPanel)));
				comboBox.ItemsSource = aDocRep.GroupingTypes;

				if (i < grouptingCounter)
				{
					comboBox.SelectedItem = m_aDocRep.GroupingPattern[i];
				}
				else
				{
					// Index Count - 1 (9) is the value CreateUserGroupingPattern treats as no
					// choice and skips.
					comboBox.SelectedIndex = GdGlobals.RegularGroupingTypesDictionary.Count - 1;
				}

				m_comboBoxes.Add(comboBox);
			}
		}

		private void ButtonOk_Click(object sender, RoutedEventArgs e)
		{
			// The wait cursor covers the tree rebuild in ApplyGrouping and is restored after the
			// window closes.
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			ApplyGrouping();
			Close();

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		private void McWindow_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Escape: Close(); break;
				case Key.Enter:
					ApplyGrouping();
					Close();
					break;
			}
		}

		private void ApplyGrouping()
		{
			if (m_aDocRep != null && m_ifcWindow != null && m_ifcWindow.treeView != null)
			{
				bool reshow = false;

				var userGroupingPattern = CreateUserGroupingPattern();
				// Only a pattern that differs from the one in effect goes further; an identical
				// pattern leaves the grouping untouched.
				if (!userGroupingPattern.SequenceEqual(m_aDocRep.GroupingPattern))
				{
					if ((userGroupingPattern.Any() || m_aDocRep.UserGroupingPattern.Any()) && userGroupingPattern.SequenceEqual(m_aDocRep.UserGroupingPattern))
					{
						//Соответствует группировке, сохраненной на предыдущем сеансе. Ничего делать не надо.
					}
					else
					{
						// Cleared because the reshow step below rebuilds the tree from scratch.
						m_aDocRep.LastExpandedTreeViewItem = null;
						m_aDocRep.GroupingPattern.Clear();
						m_aDocRep.UserGroupingPattern.Clear();

						foreach (KeyValuePair<int, GroupingElement> pair in userGroupingPattern)
						{
							m_aDocRep.GroupingPattern.Add(pair);
							m_aDocRep.UserGroupingPattern.Add(pair);
						}

						if (m_groupingTypeComboBox != null)
						{
							//Переключить на "пользовательская структура"
							m_groupingTypeComboBox.SelectedIndex = 5;
						}

						reshow = true;
					}
				}

				// The folder setting is checked separately, so toggling it alone still rebuilds
				// the tree.
				if (m_aDocRep.IsShowFolders != checkBoxShowFolders.IsChecked.Value)
				{
					m_aDocRep.IsShowFolders = checkBoxShowFolders.IsChecked.Value;
					reshow = true;
				}

				if (reshow)
				{
					m_ifcWindow.treeView.Reset();
					m_ifcWindow.ShowIfcInTreeView(null);
				}
			}
		}

		private List<KeyValuePair<int, GroupingElement>> CreateUserGroupingPattern()
		{
			var userGroupingPattern = new List<KeyValuePair<int, GroupingElement>>();

			// Boxes are read in listView order, so a box's position sets its grouping level. Boxes
			// at -1 or at the last index add nothing, so a dialog with every box on the last index
			// yields an empty pattern.
			foreach (Control control in listView.Items)
			{
				var comboBox = control as ComboBox;
				if (comboBox != null && comboBox.SelectedIndex != -1 && comboBox.SelectedIndex != ComboBoxItems.Count - 1)
				{
					// SelectedItem is cast directly, so the items in GroupingTypes must be
					// KeyValuePair<int, GroupingElement> or this cast throws.
					userGroupingPattern.Add((KeyValuePair<int, GroupingElement>)comboBox.SelectedItem);
				}
			}

			return userGroupingPattern;
		}
	}
}
