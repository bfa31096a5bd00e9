/*
 * Contract for an entity in an IFC viewer tree. It carries a layer, a type name, visibility and a
 * transform, holds properties and attribute values by name, and takes meshes with color and
 * transparency. It also links to a parent and to children.
 */
using Pelvira.Publishing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Pelvira.Ifc.IfcViewer
{
    public interface IMcIfcEntity : IVisible
    {
        String Layer { get; set; } // имя слоя в пространстве
        /// <summary>
        /// Redeclares IVisible's IsVisible; a single public property in an implementing class
        /// satisfies both.
        /// </summary>
        bool IsVisible { get; set; }
        string IfcType { get; set; } // IfcBeam, etc.

        Pelvira.Geometry.Matrix3d TransformationMatrix { get; set; }

        System.Collections.Generic.IEnumerable<IMcIfcEntity> GetChildren();
        
        System.Collections.Generic.IEnumerable<McProperty> GetProperties();
        void AddProperty(string stName, string stCategory, int iIfcCategoryIndex, object value);

        object GetAttributeProperty(string stName);
        void SetAttributeProperty(string stName, object value);

        void AddMesh(Pelvira.Geometry.Mesh mesh, Color color, double transparency);

        event EventHandler Selected;

        void AddChild(IMcIfcEntity mcObject);
        void ClearChildren();

        /// <summary>
        /// Id is a read-only Guid, while IfcId is a settable int, so only IfcId can be reassigned.
        /// </summary>
        Guid Id { get; }
        int IfcId { get; set; }

        Pelvira.Ifc.IfcViewer.IMcIfcEntity Parent { get; set; }
        bool Erase();
    }
}
