/*
 * Context-menu commands for section objects in the history tree. TurnLiveSectionCommand toggles
 * LiveSectionEnabled through an abstract target value, and the Enable and Disable singletons fix
 * that value to true and false. InvertSectionDirectionCommand flips the section's viewing
 * direction and mirrors its vertices to match. Items that are not sections, or that have no
 * Section object, fall back to the base class's support check.
 */
using System.Collections.Generic;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public abstract class TurnLiveSectionCommand : CmdRequiredMenuCommandBase
    {
        protected TurnLiveSectionCommand()
        {
            // ValueToSet is read in the base constructor; C# calls the subclass override, which
            // returns a constant, so each subclass gets the matching header.
            Header = ValueToSet ? Resources.CommandHeader_EnableLiveSection : Resources.CommandHeader_DisableLiveSection;
        }
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (item is SectionTreeItemViewModel sectionItem)
            {
                var sectionObj = sectionItem.GetObjectOfType<Section>();
                if (sectionObj != null)
                    return sectionObj.LiveSectionEnabled != ValueToSet;
            }
            return base.SupportedByItem(item);
        }
        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            if (item is SectionTreeItemViewModel sectionItem)
            {
                var section = sectionItem.GetObjectOfType<Section>();
                if (section != null)
                {
                    // The section is opened for modification before the property is written.
                    section.TryModify();
                    section.LiveSectionEnabled = ValueToSet;
                }
            }
        }
        protected abstract bool ValueToSet { get; }
    }

    public class EnableLiveSectionCommand : TurnLiveSectionCommand
    {
        public EnableLiveSectionCommand() { }
        protected override bool ValueToSet => true;
        public static readonly EnableLiveSectionCommand Instance = new EnableLiveSectionCommand();
    }

    public class DisableLiveSectionCommand : TurnLiveSectionCommand
    {
        public DisableLiveSectionCommand() { }
        protected override bool ValueToSet => false;
        public static readonly DisableLiveSectionCommand Instance = new DisableLiveSectionCommand();
    }

    public class InvertSectionDirectionCommand : CmdRequiredMenuCommandBase
    {
        private InvertSectionDirectionCommand()
        {
            Header = Resources.CommandHeader_InvertSectionDirection;
        }

        /// <inheritdoc/>
        public override bool SupportedByItem(TreeItemViewModel item)
        {
            if (item is SectionTreeItemViewModel)
            {
                return true;
            }
            return base.SupportedByItem(item);
        }

        /// <inheritdoc/>
        protected override void ExecuteForItem(TreeItemViewModel item)
        {
            if (item is SectionTreeItemViewModel)
            {
                var section = ((SectionTreeItemViewModel)item).GetObjectOfType<Section>();
                if (section != null)
                {
                    // The direction is negated first, and then it serves as the normal of the
                    // mirror plane through the first vertex. For example, direction (0,0,1)
                    // becomes (0,0,-1); with vertices[0] at z=0, a vertex at z=5 moves to z=-5,
                    // and vertices[0] stays where it is.
                    section.ViewingDirection = -section.ViewingDirection;
                    var vertices = section.GetVertices();
                    // With no vertices, only the direction is flipped.
                    if (vertices != null && vertices.Count > 0)
                    {
                        var mirrorMatrix = Geometry.Matrix3d.Mirroring(new Geometry.Plane3d(vertices[0], section.ViewingDirection));
                        var newVertices = new List<Geometry.Point3d>();
                        foreach (var pnt in vertices)
                        {
                            newVertices.Add(pnt.TransformBy(mirrorMatrix));
                        }
                        section.SetVertices(newVertices);
                    }
                }
            }
        }

        /// <summary>
        /// Команда для инвертированной директории смотрения сечения.
        /// </summary>
        public static readonly InvertSectionDirectionCommand Instance = new InvertSectionDirectionCommand();
    }
}
