/*
 * A context-menu command that reverses a section's viewing direction and mirrors the section's
 * outline to match.
 */
using System.Collections.Generic;
using System.Windows;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.Mc3D.GUI;
using Pelvira.Mc3D.GUI.Mc3dHistory;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class InvertSectionDirectionCommand : CmdRequiredMenuCommandBase
	{
		public static readonly InvertSectionDirectionCommand Instance = new InvertSectionDirectionCommand();

		private InvertSectionDirectionCommand()
		{
			Header = Resources.CommandHeader_InvertSectionDirection;
		}

		public override bool SupportedByItem(TreeItemViewModel item)
		{
			if (item is SectionTreeItemViewModel)
			{
				return true;
			}

			// Non-section items fall back to the base class's rule.
			return base.SupportedByItem(item);
		}

		protected override void ExecuteForItem(TreeItemViewModel item)
		{

			if (item is SectionTreeItemViewModel)
			{
				Section section = ((SectionTreeItemViewModel)item).GetObjectOfType<Section>();

				if (section != null)
				{
					// The direction is negated first, and the mirror plane below is then built
					// from the new direction.
					section.ViewingDirection = -section.ViewingDirection;

					List<Point3d> vertices = section.GetVertices();

					if (vertices != null && vertices.Count > 0)
					{
						// The plane passes through the first vertex with the direction as its
						// normal, so that vertex stays fixed and the others are reflected. For
						// example, with the first vertex at z=0 and direction (0,0,-1), a vertex
						// at z=5 moves to z=-5.
						Matrix3d mirror = Matrix3d.Mirroring(new Plane3d(vertices[0], section.ViewingDirection));


						List<Point3d> newVertices = new List<Point3d>();

						foreach (Point3d p in vertices)
						{
							newVertices.Add(p.TransformBy(mirror));
						}

						// If the vertex list is null or empty, only the direction is flipped.
						section.SetVertices(newVertices);
					}




				}
			}
		}
	}
}
