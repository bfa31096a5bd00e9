using System.Windows;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Runtime;
using Pelvira.Mc3D.GUI;
using Pelvira.Mc3D.GUI.Mc3dHistory;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public abstract class TurnLiveSectionCommand : CmdRequiredMenuCommandBase
	{
		/// <summary>
		/// Read by the base constructor, so overrides must not depend on fields set in a derived
		/// constructor; both overrides here return constants.
		/// </summary>
		protected abstract bool ValueToSet { get; }

		/// <summary>
		/// Switches a section's live-section mode on or off. Each subclass fixes the target value
		/// through ValueToSet, and the command is offered only when the section's current state
		/// differs from that value. Running it sets the flag after calling TryModify on the
		/// section.
		/// </summary>
		protected TurnLiveSectionCommand()
		{
			Header = ValueToSet ? Resources.CommandHeader_EnableLiveSection : Resources.CommandHeader_DisableLiveSection;
		}

		public override bool SupportedByItem(TreeItemViewModel item)
		{
			if (item is SectionTreeItemViewModel)
			{
				Section section = ((SectionTreeItemViewModel) item).GetObjectOfType<Section>();

				if (section != null)
				{
					// For example, the enable command is shown only while live section is off, and
					// the disable command only while it is on.
					return section.LiveSectionEnabled != ValueToSet;
				}
			}

			// Non-section items, and section items with no Section object, fall back to the base
			// rule.
			return base.SupportedByItem(item);
		}

		protected override void ExecuteForItem(TreeItemViewModel item)
		{
			if (item is SectionTreeItemViewModel)
			{
				Section section = ((SectionTreeItemViewModel) item).GetObjectOfType<Section>();

				if (section != null)
				{
					section.TryModify();

					section.LiveSectionEnabled = ValueToSet;
				}
			}
		}

	}

	public class EnableLiveSectionCommand : TurnLiveSectionCommand
	{
		/// <summary>
		/// Menus use this shared instance, although the public constructor allows further
		/// instances.
		/// </summary>
		public static readonly EnableLiveSectionCommand Instance = new EnableLiveSectionCommand();

		protected override bool ValueToSet
		{
			get { return true; }
		}

		public EnableLiveSectionCommand()
		{ }
	}

	public class DisableLiveSectionCommand : TurnLiveSectionCommand
	{
		/// <summary>
		/// Mirrors EnableLiveSectionCommand with the value false, so the header and the
		/// availability test are reversed.
		/// </summary>
		public static readonly DisableLiveSectionCommand Instance = new DisableLiveSectionCommand();

		protected override bool ValueToSet
		{
			get { return false; }
		}

		public DisableLiveSectionCommand()
		{ }
	}
}
