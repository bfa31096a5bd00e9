/*
 * Holds a floor plan's bounding block and its IFC nodes grouped by category, and maps saved
 * geometry type names onto the geometry types loaded now. FloorPlan starts with a fresh BoundBlock
 * and a dictionary already holding an empty list for each of eight categories, and each setter
 * replaces its field only when the new value differs. BimGeometryBinder resolves a type by the
 * start of its full name, so stored geometry and its lists load whatever assembly wrote them.
 */
using System;
using System.Collections.Generic;
using PelviraNet;
using Pelvira.AplicationServices;
using Pelvira.BimAccess;

using Pelvira.Architecture.Openings;
using Pelvira.Composite;
using Pelvira.Geometry;
using Pelvira.ModelData;
using Pelvira.ModelData.Sets;
using Pelvira.Polynom;
using System.Linq;
using Pelvira.Architecture.Helpers;
using Pelvira.Architecture.Materials;
using System.Runtime.Serialization;


/* Мультимодульное пространство имен Pelvira.Architecture. */
using Pelvira.Architecture.Operations;
using Pelvira.Design;
using Pelvira.Geometry.Operations;

namespace Pelvira.Architecture.FloorPlans
{
   // ===========================================================================
   /// <summary>
   /// Класс плана этажа.
   /// </summary>
   // ===========================================================================
   [McNetType(TypeAccess.Public, ModelType.User)]
   public class FloorPlan
   {
      /// <summary>
      /// Created up front so the getter returns an object until something assigns a different
      /// value.
      /// </summary>
      private BoundBlock m_boundBlock = new BoundBlock();
      public BoundBlock BoundBlock
      {
         get
         {
            return m_boundBlock;
         }
         set
         {
            // An equal value leaves the current instance in place, so references already handed
            // out stay current.
            if (m_boundBlock == null || !m_boundBlock.Equals(value))
            {
               m_boundBlock = value;
            }
         }
      }

      /// <summary>
      /// Each of these eight keys, NULL included, maps to its own empty list, so callers can index
      /// by them and append without checking first.
      /// </summary>
      private Dictionary<IfcCommonType, List<McNetIfcNode>> m_nodesByType = new Dictionary<IfcCommonType, List<McNetIfcNode>>
      {
         { IfcCommonType.Column, new List<McNetIfcNode>() },
         { IfcCommonType.Door, new List<McNetIfcNode>() },
         { IfcCommonType.Face, new List<McNetIfcNode>() },
         { IfcCommonType.Opening, new List<McNetIfcNode>() },
         { IfcCommonType.Wall, new List<McNetIfcNode>() },
         { IfcCommonType.Window, new List<McNetIfcNode>() },
         { IfcCommonType.Railing, new List<McNetIfcNode>() },
         { IfcCommonType.NULL, new List<McNetIfcNode>() }
      };
      public Dictionary<IfcCommonType, List<McNetIfcNode>> NodesByType
      {
         get
         {
            return m_nodesByType;
         }
         set
         {
            // SequenceEqual compares pairs in enumeration order and the lists by reference, so a
            // new dictionary holding the same list objects in the same order keeps the current
            // one.
            if (m_nodesByType == null || !m_nodesByType.SequenceEqual(value))
            {
               m_nodesByType = value;
            }
         }
      }
   }
}

namespace Pelvira.Architecture.FloorPlans
{
   /// <summary>
   /// Binds the geometry types listed here whatever build saved them.
   /// </summary>
   class BimGeometryBinder : SerializationBinder
   {

      /// <summary>
      /// Only the prefix of typeName decides the result and assemblyName is used just in the
      /// warning, so any assembly-qualified suffix after the first type name is ignored.
      /// </summary>
      public override Type BindToType(string assemblyName, string typeName)
      {
         // The generic checks match the text after "List`1[[", so a name starting
         // "System.Collections.Generic.List`1[[Pelvira.Geometry.Polyline3d" binds to
         // List<Polyline3d>; the five prefixes never overlap, so their order does not matter.
         if (typeName.StartsWith("Pelvira.Geometry.EntityGeometry"))
            return typeof(EntityGeometry);
         else if (typeName.StartsWith("System.Collections.Generic.List`1[[Pelvira.Geometry.EntityGeometry"))
            return typeof(List<EntityGeometry>);
         else if (typeName.StartsWith("Pelvira.Geometry.Polyline3d"))
            return typeof(Polyline3d);
         else if (typeName.StartsWith("System.Collections.Generic.List`1[[Pelvira.Geometry.Polyline3d"))
            return typeof(List<Polyline3d>);
         else if (typeName.StartsWith("System.Collections.Generic.List`1[[System.Collections.Generic.List`1[[Pelvira.Geometry.Polyline3d"))
            return typeof(List<List<Polyline3d>>);
         else
         {
            // Any other type (a nested Point3d, a system type) is logged as a warning; null leaves
            // it to the formatter's own lookup, so it still loads.
            McContext.DebugOutputMessage(string.Format(McContext.GetCulture(), "BimGeometryBinder:\r\nUnknown TypeName = {0}\r\nAssemblyName = {1}", typeName, assemblyName), McContext.DebugMessageTypeEnum.Warning);
            return null;
         }
      }
   }

}
