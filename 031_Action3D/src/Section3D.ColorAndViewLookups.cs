using System.Collections.Generic;
using System.Linq;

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
        public void SetColor(bool bOk, McObjectId id)
        {
            SetColor(bOk, id.GetObjectOfType<McDbEntity>());
        }

        /// <summary>
        /// Tries the object as a database entity, then as an entity's DbEntity. If neither works,
        /// nothing is coloured.
        /// </summary>
        public void SetColor(bool bOk, McObject obj)
        {
            McDbEntity entity = null;
            try
            {
                entity = obj.Cast<McDbEntity>();
            }
            catch
            {
            }
            if (entity == null)
            {
                McEntity greentity = null;
                try
                {
                    greentity = obj.Cast<McEntity>();
                }
                catch
                {
                }

                if (greentity == null)
                    return;

                entity = greentity.DbEntity;
            }

            // Pure green on pass, standard red on fail.
            entity.Color = bOk ? System.Drawing.Color.FromArgb(00, 0xFF, 00) : System.Drawing.Color.Red;
            entity.Update();
        }

        public static List<EntityGeometry> GetGeometryFromDrView(long view)
        {
            var entArr = new List<EntityGeometry>();

            var id = McObjectId.FromHandle(view);
            var dv = id.GetObjectOfType<DrawingView>();

            foreach (EntityGeometry el in dv.GeometryCache)
            {
                if (el.GeometryType!=EntityGeometry.GeometryTypes.Dot3d)
                    entArr.Add(new EntityGeometry(el));   
            }
               
            return entArr;
        }
                
        /// <summary>
        /// Returns, in world coordinates, the centre of the first arc sketch on the current sheet.
        /// The loop ends when a centre with non-zero X is found or the sketches run out, so an arc
        /// centred at X = 0 does not stop it.
        /// </summary>
        public static Point3d PtOnSketchFinder()
        {
            var i = 0;
            Point3d refPt = new Point3d();

            var filter = new ObjectFilter();
            //записываем в ObjectFilter линии принадлежащие текущему листу с привязкой к карточке вида  
            filter.SetCurrentSheet();
            filter.AddType(PlanarSketch.TypeID);
            var sketchIDs = filter.GetObjects();

            Matrix3d m = new Matrix3d();

            while (refPt.X==0 && i < sketchIDs.Count())
            {                
                //получаем карточку вида
                CircArc3d arc3 = sketchIDs[i].GetObjectOfType<McDbEntity>().Entity.GeometryCache[0].CircArc;

                if (arc3 != null)
                {
                    //определяем ECS
                    sketchIDs[i].GetObjectOfType<McEntity>().GetECS(out m);
                    //вызываем преобразование по матрице
                    arc3.TransformBy(m);

                    refPt = arc3.Center;
                }
                i++;
            }

            return refPt;
        }
    }
}
