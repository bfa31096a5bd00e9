/*
 * Tests a table-tree control and a unit-assignment dialog. The first three tests press the mouse
 * through a subclass that calls OnMouseDown at a computed glyph point, then check VisibleNodes and
 * what HitTest reports. The other tests build one property row with PropertyRow and open
 * UnitAssignmentForm over that row's match node. They set the combo box, press OK or Cancel by
 * control name, and then check the adapter's UnitOverwrite, its Unit cell and its matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using IfcObjectsMatcher;
using MyControls.TableTreeView;
using SimpleBim.IfcAccess;
using Xunit;

namespace MyControls.Tests
{
	public class TableTreeViewTests
	{
		/// <summary>
		/// Exposes the protected OnMouseDown so a test can press the left button at a point without
		/// real input: one click, no wheel delta.
		/// </summary>
		class ClickableTree : TableTreeView.TableTreeView
		{
			public void Click(Point p) { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0)); }
		}

		/// <summary>
		/// Point on the expand glyph: x is 16 pixels of indent per level plus 5, and y is the
		/// middle of the node's row. For a root node (level 0) whose row has top 20 and height 16,
		/// this gives (5, 28).
		/// </summary>
		static Point Glyph(TableTreeNode node) { return new Point(node.Level * 16 + 5, node.Bounds.Top + node.Bounds.Height / 2); }

		[Fact]
		public void TreeTableShowsColumnsAndExpandsAndCollapsesOnTheGlyph()
		{
			using (Form form = new Form())
			{
				// Docked in a form that is shown, so the control gets a real size and layout
				// before node bounds and hit tests are read.
				ClickableTree tree = new ClickableTree { Dock = DockStyle.Fill };
				form.Controls.Add(tree);
				// The Name column gets null as its second argument and the Unit column gets
				// "Unit". Column 1's text comes from CellsValues[1], set below.
				tree.AddColumn("Name", null, 120);
				tree.AddColumn("Unit", "Unit", 80);
				TableTreeNode wall = new TableTreeNode("Wall", tree);
				TableTreeNode width = new TableTreeNode("Width", tree);
				// Cell values are lists of strings. Index 1 is the second column, Unit.
				width.CellsValues[1] = new List<string> { "mm" };
				wall.Nodes.Add(width);
				tree.Nodes.Add(wall);
				form.Show();
				// Lets the shown form process its pending messages before VisibleNodes and Bounds
				// are read.
				Application.DoEvents();

				Assert.Equal(new[] { wall }, tree.VisibleNodes);
				// A point 2 pixels below the top lies in the column header, above the first row.
				Assert.Equal(TableTreeViewHitTarget.Header, tree.HitTest(new Point(130, 2)).Type);
				Assert.Equal(TreeViewHitTestLocations.PlusMinus, tree.HitTest(Glyph(wall)).HitLocation);

				// The first press on the glyph expands wall, so width becomes visible below it.
				tree.Click(Glyph(wall));
				Assert.Equal(new[] { wall, width }, tree.VisibleNodes);
				// x = 130 is past the 120-pixel Name column, so the hit lands in the Unit column,
				// index 1.
				TableTreeViewHitTestInfo hit = tree.HitTest(new Point(130, width.Bounds.Top + 2));
				Assert.Same(width, hit.Node);
				Assert.Equal(1, hit.ColumnIndex);

				tree.Click(Glyph(wall));
				Assert.Equal(new[] { wall }, tree.VisibleNodes);
				// Once wall is collapsed, the row where width stood is empty space and the hit
				// test finds nothing there.
				Assert.Equal(TableTreeViewHitTarget.None, tree.HitTest(new Point(130, width.Bounds.Top + 2)).Type);
			}
		}

		[Fact]
		public void BeforeExpandHandlerCanRefuseTheExpansion()
		{
			ClickableTree tree = new ClickableTree { Size = new Size(200, 100) };
			TableTreeNode wall = tree.Nodes.Add("Wall");
			wall.Nodes.Add("Width");
			// Setting Cancel in BeforeExpand must stop the glyph press from expanding the node.
			tree.BeforeExpand += (s, e) => e.Cancel = true;
			tree.Click(Glyph(wall));
			Assert.False(wall.IsExpanded);
			Assert.Single(tree.VisibleNodes);
		}

		[Fact]
		public void ClearingShownChildrenLaysTheTreeOutAgain()
		{
			ClickableTree tree = new ClickableTree { Size = new Size(200, 100) };
			TableTreeNode wall = tree.Nodes.Add("Wall");
			wall.Nodes.Add("Width");
			tree.Click(Glyph(wall));
			Assert.Equal(2, tree.VisibleNodes.Count);
			// Clearing the children of an expanded node must drop them from VisibleNodes without
			// another click.
			wall.Nodes.Clear();
			Assert.Equal(new[] { wall }, tree.VisibleNodes);
		}

		/// <summary>
		/// Builds the row shared by the dialog tests: a Property column bound to "Caption", a Unit
		/// column bound to "Unit", and an adapter over a SimpleProperty named Width whose detected
		/// unit is "метр". The node the adapter creates is added as a root, and the adapter is
		/// returned so a test can reach its match node and tree node.
		/// </summary>
		static UnitsMatchAdapter<object> PropertyRow(TableTreeView.TableTreeView tree)
		{
			tree.AddColumn("Property", "Caption", 120);
			tree.AddColumn("Unit", "Unit", 80);
			UnitsMatchAdapter<object> adapter = new UnitsMatchAdapter<object>(new SimpleProperty { Name = "Width", Unit = new SimpleBim.Internal.Unit { Name = "метр" } });
			tree.Nodes.Add(adapter.CreateTreeViewNode(tree));
			return adapter;
		}

		[Fact]
		public void UnitDialogOverridesTheDetectedUnitAndKeepsTheMatches()
		{
			TableTreeView.TableTreeView tree = new TableTreeView.TableTreeView();
			UnitsMatchAdapter<object> adapter = PropertyRow(tree);
			var target = new UnitsMatchAdapter<object>("Thickness");
			// A matched object is added before the dialog opens, so the test can check that
			// accepting a unit keeps the match list.
			adapter.MatchObjectNode.AddMatchedObject(target.MatchObjectNode);
			Assert.Equal(new[] { "метр" }, adapter.TreeViewNode.CellsValues[1]);

			using (UnitAssignmentForm form = new UnitAssignmentForm(adapter.MatchObjectNode))
			{
				form.Show();
				// The label must name the detected unit метр, the property Width and the type
				// SimpleProperty. Selecting index 2 is expected to pick "километр", as the
				// assertions after the dialog closes show.
				Assert.Contains("автоматически определенную единицу измерения метр свойства Width объекта SimpleProperty", form.Controls["label1"].Text);
				((ComboBox)form.Controls["comboBox1"]).SelectedIndex = 2;
				((Button)form.Controls["OK"]).PerformClick();
			}

			Assert.Equal("километр", adapter.UnitOverwrite);
			Assert.Equal(new[] { "километр" }, adapter.TreeViewNode.CellsValues[1]);
			Assert.Equal(new[] { "Thickness" }, adapter.MatchObjectNode.MatchedObjects.Select(m => m.Name));
		}

		[Fact]
		public void UnitDialogTakesATypedUnit()
		{
			UnitsMatchAdapter<object> adapter = PropertyRow(new TableTreeView.TableTreeView());
			using (UnitAssignmentForm form = new UnitAssignmentForm(adapter.MatchObjectNode))
			{
				form.Show();
				ComboBox unit = (ComboBox)form.Controls["comboBox1"];
				// Clearing the selection first means the typed text, not a list item, is the only
				// source of the unit.
				unit.SelectedIndex = -1;
				unit.Text = "сантиметр";
				((Button)form.Controls["OK"]).PerformClick();
			}
			Assert.Equal("сантиметр", adapter.UnitOverwrite);
		}

		[Fact]
		public void UnitDialogCancelLeavesTheUnit()
		{
			UnitsMatchAdapter<object> adapter = PropertyRow(new TableTreeView.TableTreeView());
			using (UnitAssignmentForm form = new UnitAssignmentForm(adapter.MatchObjectNode))
			{
				form.Show();
				((Button)form.Controls["Cancel"]).PerformClick();
			}
			// Cancel leaves UnitOverwrite null, and the Unit cell still shows the detected unit.
			Assert.Null(adapter.UnitOverwrite);
			Assert.Equal(new[] { "метр" }, adapter.TreeViewNode.CellsValues[1]);
		}
	}
}
