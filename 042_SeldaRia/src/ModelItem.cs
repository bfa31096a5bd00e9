/*
 * Wraps one checked object, either an IFC item with its properties or a handle-identified object
 * carrying a solid or a set of curves and polylines. Each constructor derives a prefixed id ("G"
 * plus GlobalId, or "H" plus handle) and a lower-cased type, then sorts attribute values into
 * string, bool or numeric dictionaries through AddPropertyToCategory. Equality and hashing use
 * only that id, so hash sets of items keep one entry per id. The Cube bounding box is built lazily
 * on first read, from the solid or from the union of the curve boxes, and then cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.Bim;
using Pelvira.Geometry;

namespace SeldaRia
{
    using BelneNor;
    /// <summary>Класс элемента модели.</summary>
    public class ModelItem
    {
        /// <summary>
        /// Stays null when the IFC item is null or has no GlobalId, or when the handle is not
        /// positive; such items all compare equal, since equality uses only this field.
        /// </summary>
        private string m_objectId;
        private string m_typeLower;
        private IfcItem m_ifcItem;
        private MbSolid m_solid;
        private List<MbCurve3D> m_mbCurves3D = new List<MbCurve3D>();
        private List<Polyline3d> m_polylines3d = new List<Polyline3d>();
        /// <summary>
        /// Marks the box as computed even when no box was found, so a null Cube is also cached and
        /// not recomputed.
        /// </summary>
        private bool m_isCubeCalculated;
        private MbCube m_cube;
        private Dictionary<string, string> m_attributesString = new Dictionary<string, string>();
        private Dictionary<string, double> m_attributesNumeric = new Dictionary<string, double>();
        private Dictionary<string, bool> m_attributesBool = new Dictionary<string, bool>();
        /// <summary>Идентификатор элемента.</summary>
        public string ObjectId { get => m_objectId; }
        /// <summary>Тип элемента в нижнем регистре.</summary>
        public string TypeLower { get => m_typeLower; }
        /// <summary>Ссылка на экземпляр класса IFC-объекта.</summary>
        public IfcItem IfcItem { get => m_ifcItem; }
        /// <summary>Ссылка на экземпляр класса твердотельного объекта.</summary>
        public MbSolid Solid { get => m_solid; }
        /// <summary>Ссылка на экземпляр списка кривых.</summary>
        public List<MbCurve3D> MbCurves3D { get => m_mbCurves3D; }
        /// <summary>Ссылка на экземпляр списка 3д-полилиний.</summary>
        public List<Polyline3d> Polylines3d { get => m_polylines3d; }
        /// <summary>Габарит элемента.</summary>
        public MbCube Cube
        {
            get
            {
                // The box is built only once, so later edits to the list returned by MbCurves3D do
                // not change it.
                if (!m_isCubeCalculated)
                {
                    if (m_solid != null)
                    {
                        var cube = new MbCube();
                        m_solid.CalculateGabarit(cube);
                        // A box with NaN or non-positive diagonal is rejected, so a degenerate
                        // solid leaves Cube null.
                        if (cube != null && !double.IsNaN(cube.diagonal) && cube.diagonal > 0)
                            m_cube = cube;
                    }
                    else
                        if (m_mbCurves3D != null && m_mbCurves3D.Any())
                    {
                        var cube = new MbCube();
                        // Keeps the still-empty starting box from being stored when no curve
                        // yields a box.
                        bool bAddNewCube = false;
                        foreach (var mbCurve3D in m_mbCurves3D)
                        {
                            var mbCurve3DCube = Methods.GetMbCurve3DCube(mbCurve3D);
                            // Each successful union grows the running box; a curve without a box
                            // is skipped.
                            if (mbCurve3DCube != null && cube.Union(cube, mbCurve3DCube))
                                bAddNewCube = true;                            
                        }
                        if (bAddNewCube)
                            m_cube = cube;
                    }
                    m_isCubeCalculated = true;
                }
                return m_cube;
            }
        }
        /// <summary>Атрибуты строкового типа,</summary>
        public Dictionary<string, string> AttributesString { get => m_attributesString; set => m_attributesString = value; }
        /// <summary>Атрибуты числовые.</summary>
        public Dictionary<string, double> AttributesNumeric { get => m_attributesNumeric; set => m_attributesNumeric = value; }
        /// <summary>Атрибуты булевые.</summary>
        public Dictionary<string, bool> AttributesBool { get => m_attributesBool; set => m_attributesBool = value;  }
        /// <summary>Создать элемент по IFC-объекту и его твердому телу.</summary>
        /// <param name="ifcItem">Ссылка на экземпляр класса IFC-объекта.</param>
        /// <param name="mbSolid">Ссылка на экземпляр класса твердотельного объекта.</param>
        public ModelItem(IfcItem ifcItem, MbSolid mbSolid)
        {
            if (ifcItem != null)
            {
                m_ifcItem = ifcItem;
                // The first GlobalId and IfcType properties win; later ones with those names only
                // become attributes.
                foreach (var property in m_ifcItem.Properties)
                {
                    if (property.Name != null && property.Value != null)
                    {
                        if (m_objectId == null && property.Name == "GlobalId")
                            m_objectId = "G" + property.Value?.ToString();
                        if (m_typeLower == null && property.Name == "IfcType")
                            m_typeLower = property.Value.ToString().ToLower();                        
                        // A category prefixes the name, so category "Pset" and name "Width" give
                        // the key "Pset.Width".
                        string attributeName = string.IsNullOrEmpty(property.Category) ? property.Name : string.Format("{0}.{1}", property.Category, property.Name);
                        // добавить в соответствующий словарь по типу значения
                        object attributeValue = property.Value;
                        // Dictionary.Add is used, so a repeated attribute name throws
                        // ArgumentException.
                        AddPropertyToCategory(attributeName, attributeValue);
                    }
                }
                // The solid is attached only when an IFC item is given.
                if (mbSolid != null)
                    m_solid = mbSolid;
            }
        }
        /// <summary>Создать элемент по описательной информации от ЦКрипта и его твердому телу.</summary>
        /// <param name="handle">Хендл объекта.</param>
        /// <param name="type">Тип (класс) объекта.</param>
        /// <param name="mbSolid">Ссылка на экземпляр класса твердотельного объекта.</param>
        /// <param name="properties">Информация об атрибутах объекта.</param>
        public ModelItem(long handle, string type, MbSolid mbSolid, Dictionary<string, string> properties)
        {
            // Both a positive handle and a solid are required; otherwise the item keeps a null id
            // and empty attributes.
            if (handle > 0 && mbSolid != null)
            {
                m_objectId = "H" + handle;
                if (type != null)
                    m_typeLower = type.ToLower();
                m_solid = mbSolid;
                if (properties != null)
                {
                    foreach (var property in properties)
                    {
                        string attributeName = property.Key;
                        object attributeValue = property.Value;
                        // Values here are strings, so each lands in AttributesString.
                        AddPropertyToCategory(attributeName, attributeValue);
                    }
                }
            }
        }
        /// <summary>Создавать объект по ЦКрипта.</summary>
        /// <param name="handle">Хендл объекта.</param>
        /// <param name="type">Тип (класс) объекта.</param>
        /// <param name="mbCurves3D">Список кривых.</param>
        /// <param name="polylines3d">Список 3д-полилиний.</param>
        /// <param name="properties">Информация об атрибутах объекта.</param>
        public ModelItem(long handle, string type, List<MbCurve3D> mbCurves3D, List<Polyline3d> polylines3d, Dictionary<string, string> properties)
        {
            if (handle > 0)
            {
                m_objectId = "H" + handle;
                if (type != null)
                    m_typeLower = type.ToLower();
                // A null or empty list keeps the field's own empty list, so MbCurves3D and
                // Polylines3d are not null after construction; a non-empty list is stored by
                // reference.
                if (mbCurves3D != null && mbCurves3D.Any())
                    m_mbCurves3D = mbCurves3D;
                if (polylines3d != null && polylines3d.Any())
                    m_polylines3d = polylines3d;
                if (properties != null)
                {
                    foreach (var property in properties)
                    {
                        string attributeName = property.Key;
                        object attributeValue = property.Value;
                        AddPropertyToCategory(attributeName, attributeValue);
                    }
                }
            }
        }
        private void AddPropertyToCategory(string propertyName, object propertyValue)
        {
            if (propertyValue is string || propertyValue is char)
                AttributesString.Add(propertyName, Methods.ConvertToString(propertyValue));
            else
                if (propertyValue is bool)
                AttributesBool.Add(propertyName, Convert.ToBoolean(propertyValue));
            else
                AttributesNumeric.Add(propertyName, Convert.ToDouble(propertyValue));
        }
        
        public override bool Equals(object obj)
        {
            // Geometry, type and attributes are ignored; two items with the same id are equal.
            return obj is ModelItem item &&
                   m_objectId == item.m_objectId;
        }

        public override int GetHashCode()
        {
            // Hashes only the id, matching Equals; the default string comparer gives a null id a
            // hash of 0.
            return -2071069809 + EqualityComparer<string>.Default.GetHashCode(m_objectId);
        }

        public static bool operator ==(ModelItem item1, ModelItem item2)
        {
            // The default comparer checks for null before calling Equals, so comparing with null
            // does not throw.
            return EqualityComparer<ModelItem>.Default.Equals(item1, item2);
        }

        public static bool operator !=(ModelItem item1, ModelItem item2)
        {
            return !(item1 == item2);
        }
    }
}
