/*
 * Dialog that assigns a unit to one matched property. The constructor takes the adapter from the
 * match object and picks one of three prompts from its state. OK writes the chosen unit into the
 * adapter's UnitOverwrite, whose setter updates the tree row.
 */
using System;
using System.Windows.Forms;

namespace IfcObjectsMatcher
{
	public partial class UnitAssignmentForm : Form
	{
		UnitsMatchAdapter<object> matchSyncNode;
		internal UnitAssignmentForm(MatchObject<UnitsMatchAdapter<object>> matchObject)
		{
			InitializeComponent();
			// Preselects the first listed unit, so pressing OK straight away still yields a value.
			comboBox1.SelectedIndex = 0;
			matchSyncNode = matchObject.AssociatedObject;
			// A manual override outranks the detected Unit here, as in the adapter's cell. Only
			// when both are missing does the prompt ask to set a unit rather than replace one.
			if (matchSyncNode.UnitOverwrite != null)
				label1.Text = String.Format("Вы уверены, что хотите заменить единицу измерения {0} свойства {1} объекта {2} на",
					matchSyncNode.UnitOverwrite, matchObject.Name, matchSyncNode.AssociatedObject.GetType().Name);
			else {
				if (!string.IsNullOrEmpty(matchSyncNode.Unit))
				label1.Text = String.Format("Вы уверены, что хотите заменить автоматически определенную единицу измерения {0} свойства {1} объекта {2} на",
					matchSyncNode.Unit, matchObject.Name, matchSyncNode.AssociatedObject.GetType().Name);
				else
					label1.Text = String.Format("Вы уверены, что хотите задать свойству {0} объекта {1} единицу измерения",
					 matchObject.Name, matchSyncNode.AssociatedObject.GetType().Name);
			}
		}

		private void OK_Click(object sender, EventArgs e)
		{
			// Text is used when nothing is selected, so typed input counts. An empty result leaves
			// the override as it was.
			string unit = comboBox1.SelectedItem != null ? comboBox1.SelectedItem.ToString() : comboBox1.Text;
			if (!string.IsNullOrEmpty(unit))
				matchSyncNode.UnitOverwrite = unit;
			Close();
		}

		private void Cancel_Click(object sender, EventArgs e)
		{
			Close();
		}
	}
}
