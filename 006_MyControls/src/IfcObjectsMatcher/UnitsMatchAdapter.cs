/*
 * Adapts an associated object for a match tree that has a unit column. It keeps a detected unit,
 * read from a SimpleProperty in the constructor, and a manual override. GetMemberString answers
 * the "Caption" and "Unit" members. NotifyPropertyChanged writes the override, or else the
 * detected unit, into the node's Unit cell and refreshes the view. Changing UnitOverwrite also
 * clears the node's matched objects and adds each one back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;

namespace IfcObjectsMatcher
{
	internal sealed class UnitsMatchAdapter<TAssocObj> : MatchObjectTreeViewAdapter<TAssocObj, UnitsMatchAdapter<TAssocObj>>
	{
		private string unit;
		private string unitOverwrite;
		internal string UnitOverwrite
		{
			get { return unitOverwrite; }
			set
			{ if (unitOverwrite != value)
			{
				unitOverwrite = value;
				// Raises "Unit" because the column is bound to that data member; the override is
				// shown in the same cell in place of the detected unit.
				NotifyPropertyChanged("Unit");
				//переназначить всех, на кого повесили (жутковатый костыль)
				ReadOnlyCollection<MatchObject<UnitsMatchAdapter<TAssocObj>>> neededObjects = MatchObjectNode.MatchedObjects;
				MatchObjectNode.ClearMatchedObjects();
				foreach (MatchObject<UnitsMatchAdapter<TAssocObj>> syncAdapter in neededObjects)
				{
					MatchObjectNode.AddMatchedObject(syncAdapter);
				}
			} } 
		}
		internal string Unit
		{
			get { return unit; }
			set
			{
				if (unit != value)
				{
					unit = value;
					NotifyPropertyChanged("Unit");
				}
			}
		}
		internal UnitsMatchAdapter(TAssocObj associatedObject)
			: base(associatedObject)
		{
            // Only a SimpleProperty supplies a unit; for any other object the detected unit stays
            // null.
            if (AssociatedObject as SimpleBim.IfcAccess.SimpleProperty != null)
            {
                SimpleBim.Internal.Unit unit = (AssociatedObject as SimpleBim.IfcAccess.SimpleProperty).Unit;
                this.unit = unit != null ? unit.ToString() : null;
            }
        }
		protected override List<string> GetMemberString(string Name)
		{
			// Members the base class resolves win; only names it leaves empty reach the switch
			// below.
			List<string> res = base.GetMemberString(Name);
			if (res.Count > 0)
				return res;
            switch (Name)
            {
                case "Caption":
					{
						string name = MatchObjectNode.ToString();
						if (AssociatedObject != null)
						{
							// Example: a PropertySet owned by a BaseType named Wall gets "<T_Wall
							// PS> " before the node text. A plain BaseObject gets "<O> ", and a
							// DynamicProperty's caption is replaced by its DisplayName.
							if (AssociatedObject is SimpleBim.IfcAccess.AbstractPropertySet)
							{
								string type = "";
								if (AssociatedObject is SimpleBim.IfcAccess.PropertySet)
									type = "PS";
								if (AssociatedObject is SimpleBim.IfcAccess.QuantitySet)
									type = "QS";
								if ((AssociatedObject as SimpleBim.IfcAccess.AbstractPropertySet).Owner is SimpleBim.Internal.BaseType)
									type = "T_" + (AssociatedObject as SimpleBim.IfcAccess.AbstractPropertySet).Owner.Name.ToString() + " " + type;
								if (type != "")
									type = "<" + type + "> ";
								name = type + name;
							}
							else if (AssociatedObject is SimpleBim.BaseObject)
								name = "<O> " + name;
							else if (AssociatedObject is SimpleBim.DynamicProperty)
								name = (AssociatedObject as SimpleBim.DynamicProperty).DisplayName;
						}
						res.Add(name);
						break;
					}
            	case "Unit":
					{
						// Both values may be added, override first, so the cell can list two
						// units.
						if (UnitOverwrite!=null)
							res.Add(UnitOverwrite);
						if (Unit!=null)
							res.Add(Unit);
                		break;
					}
            }
			return res;
		}
		protected override void NotifyPropertyChanged(string propertyName = "")
		{
			base.NotifyPropertyChanged(propertyName);

			// Nothing is written when the adapter has no tree node. Only the first column whose
			// DataMember is "Unit" is updated, with the override when set and otherwise the
			// detected unit.
			if (TreeViewNode != null)
				switch (propertyName)
				{
					case "Unit":
						foreach (MyControls.TableTreeView.TableTreeViewColumn col in TreeViewNode.DataColumns)
						{
							if (col.DataMember == "Unit")
							{
								if (UnitOverwrite != null)
									TreeViewNode.CellsValues[col.Index] = new List<string>() { UnitOverwrite };
								else TreeViewNode.CellsValues[col.Index] = new List<string>() { Unit };
								
								if (TreeViewNode.TreeView != null)
									TreeViewNode.TreeView.Refresh();
								break;
							}
						}
						break;
				}
		}
		/// <summary>
		/// Match changes report "MatchingObject", which the "Unit" branch ignores, so the unit cell
		/// is left alone.
		/// </summary>
		protected override void OnMatchAdded()
		{
			NotifyPropertyChanged("MatchingObject");
		}
		protected override void OnMatchRemoved()
		{
			NotifyPropertyChanged("MatchingObject");
		}
	}
}
