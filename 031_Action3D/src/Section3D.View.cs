/*
 * Holds per-view test data for test_3dSection: the direction, the handle of a template frame, the
 * view name, and the template and created geometry lists that get compared.
 */
using System.Collections.Generic;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Mc3D;

namespace Action3D
{
    internal partial class Section3D
    {
                class View
        {
            public ViewType mType;
            public int mHTmpView;
            public string mNameView = "";
            public List<EntityGeometry> mTemplateGeomView;
            public List<EntityGeometry> mCreatedGeomView;

            public View() { }

            public View(ViewType refType, int hView, string nameView)
            {
                mType = refType;
                mHTmpView = hView;
                mNameView = nameView;
            }

            public void SetHandleTmpView(int hTmpView)
            {
                mHTmpView = hTmpView;
            }

            /// <summary>
            /// These numbers are cast directly to DrawingView.ViewDirectionType when child views
            /// are created, so each value is read as that enum's member with the same number; the
            /// gaps at 1 and 6 are not used here.
            /// </summary>
            public enum ViewType
            {
                Front = 0,
                Top = 2,
                Bottom = 3,
                Left = 4,
                Right = 5,

                TopRight = 7,
                TopLeft = 8,
                BottomRight = 9,
                BottomLeft = 10
            }
        }
    }
}
