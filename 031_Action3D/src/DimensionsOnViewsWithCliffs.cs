/*
 * Marks drawing entities green or red for a pass/fail result and finds a dimension on the current
 * sheet. SetColor resolves an object directly as a database entity or through an entity's DbEntity
 * before setting its color; DimFinder returns the first dimension found, or null.
 */
using System.Linq;
using Pelvira;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using Pelvira.Dimensions;
using Pelvira.Mc3D;

namespace Action3D
{
    class DimensionsOnViewsWithCliffs
    {
        public void SetColor(bool bOk,McObjectId id)
        {
            SetColor(bOk, id.GetObjectOfType<McDbEntity>());
        }
        public void SetColor(bool bOk, McObject obj)
        {
            McDbEntity dbEnt = null;
            // A failed cast is ignored so the object can still be tried as an McEntity; if neither
            // cast succeeds, nothing is colored.
            try { dbEnt = obj.Cast<McDbEntity>(); } catch {}
            if (dbEnt == null)
            {
                McEntity ent=null;
                try { ent = obj.Cast<McEntity>(); } catch { }
                if (ent == null) return;
                dbEnt = ent.DbEntity;
            }
            // True gives pure green (0, 255, 0) and false gives red.
            dbEnt.Color = bOk ? System.Drawing.Color.FromArgb(0, 255, 0) : System.Drawing.Color.Red;
            dbEnt.Update();
        }
         public static McDimension DimFinder()
        {
            McDimension pRes = null;
            ObjectFilter flt = new ObjectFilter();
            flt.SetCurrentSheet();
            flt.AddType(McDimension.TypeID);
            foreach (McObjectId item in flt.GetObjects())
            {

                // Ids whose object does not resolve are skipped; if none resolves, null is
                // returned.
                if (item.GetObjectOfType<McDimension>() != null)
                {
                    pRes = item.GetObjectOfType<McDimension>();
                    break;
                }
            }
            return pRes;
        }
    }
}
