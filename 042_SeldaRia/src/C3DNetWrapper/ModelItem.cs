/*
 * Wraps one model object for checking. It keeps an identifier, the source geometry, a mesh and the
 * object's properties, split by value type into string, bool and numeric dictionaries. Three
 * constructors cover three sources: an IFC item with a solid, a handle with a solid, and a handle
 * with curves and polylines. Each constructor fills fields only when its arguments pass its null,
 * range or emptiness tests. Otherwise the object stays empty, with ObjectId null and the
 * dictionaries empty. ObjectId gets the prefix "G" when built from GlobalId and "H" when built
 * from a handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SeldaRia.C3DNetWrapper
{
    public class ModelItem
    {
        public int IfcId { get; set; }
        public string ObjectId { get; set; }
        public string IfcType { get; set; }

        public Pelvira.Bim.IfcItem IfcItem { get; set; }
        public BelneNor.MbSolid Solid { get; set; }
        public List<BelneNor.MbCurve3D> MbCurves3D { get; set; }
        public List<Pelvira.Geometry.Polyline3d> Polylines3d { get; set; }

        public BelneNor.MbMesh Mesh { get; set; }

        private Dictionary<string, string> m_attributesString = new Dictionary<string, string>();
        public Dictionary<string, string> AttributesString { get => m_attributesString; set => m_attributesString = value; }

        private Dictionary<string, bool> m_attributesBool = new Dictionary<string, bool>();
        public Dictionary<string, bool> AttributesBool { get => m_attributesBool; set => m_attributesBool = value; }

        private Dictionary<string, double> m_attributesNumeric = new Dictionary<string, double>();
        public Dictionary<string, double> AttributesNumeric { get => m_attributesNumeric; set => m_attributesNumeric = value; }


        public ModelItem(Pelvira.Bim.IfcItem ifcItem, BelneNor.MbSolid mbSolid)
        {
            // If either argument is null, every field keeps its default and nothing is thrown.
            if ((ifcItem != null) && (mbSolid != null))
            {
                IfcItem = ifcItem;
                Solid = mbSolid;
                // The mesh is merged from the IFC item's own meshes, not computed from the solid.
                Mesh = Methods.CreateMergedMbMeshByIfcMeshes(IfcItem.Meshes);

                foreach (Pelvira.Bim.IfcProperty property in IfcItem.Properties)
                {
                    if (property.Name == "IfcId")
                    {
                        // This cast unboxes, so it throws unless the value is a boxed int.
                        IfcId = (int)property.Value;
                    }
                    else if (property.Name == "GlobalId")
                    {
                        // The null-conditional keeps a null value from throwing; ObjectId is then
                        // just "G".
                        ObjectId = "G" + property.Value?.ToString();
                    }
                    else if (property.Name == "IfcType")
                    {
                        IfcType = property.Value.ToString();
                    }

                    // The key is Category and Name joined by a dot; for example, category "Pset"
                    // with name "Width" gives "Pset.Width". Without a category, the key is the
                    // bare name. The identity properties handled above are stored here too.
                    string propertyName = string.IsNullOrEmpty(property.Category)
                        ? property.Name
                        : string.Format("{0}.{1}", property.Category, property.Name);
                    object value = property.Value;

                    if (value is string || value is char)
                    {
                        // Dictionary.Add throws on a key it already holds, so two properties with
                        // the same key abort construction.
                        AttributesString.Add(propertyName, Convert.ToString(value));
                    }
                    else if (value is bool)
                    {
                        AttributesBool.Add(propertyName, Convert.ToBoolean(value));
                    }
                    else
                    {
                        AttributesNumeric.Add(propertyName, Convert.ToDouble(value));
                    }
                }
            }
        }

        public ModelItem(long handle, BelneNor.MbSolid mbSolid)
        {
            // The handle must be positive and the solid non-null, or the item stays empty.
            if ((handle > 0) && (mbSolid != null))
            {
                ObjectId = "H" + handle.ToString();
                Solid = mbSolid;

                Mesh = new BelneNor.MbMesh();
                // The mesh is filled from the solid's grid using default step data.
                mbSolid.CalculateGrid(new BelneNor.MbStepData(), Mesh);
            }
        }

        public ModelItem(long handle, List<BelneNor.MbCurve3D> mbCurves3D, List<Pelvira.Geometry.Polyline3d> polylines3d)
        {
            // Both lists must be non-null and non-empty. An item built this way has no solid and
            // no mesh.
            if ((handle > 0) &&
                 (mbCurves3D != null) && mbCurves3D.Any() &&
                 (polylines3d != null) && polylines3d.Any())
            {
                ObjectId = "H" + handle.ToString();
                MbCurves3D = mbCurves3D;
                Polylines3d = polylines3d;
            }
        }
    }
}
