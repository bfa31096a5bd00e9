/*
 * Holds one IFC element in memory: its id, parent and child ids, a property list, meshes,
 * architectural data, placement and a bit set of processing errors. The string constants are the
 * keys for properties such as id, type, GlobalId, name, materials, layer, file name and file
 * modification time. The constructor creates every collection and sub-object, so readers can fill
 * the lists in place rather than replace them.
 */
using System;
using System.Collections.Generic;

using Pelvira.Geometry;

namespace Pelvira.Bim
{
   public class IfcItem
   {
      public const string IfcPropId = "IfcId";
      // IFC entity name
      public const string IfcPropType = "IfcType";
      // IFC GUID
      public const string IfcGlobalId = "GlobalId";
      public const string IfcObjectName = "Name";
      public const string IfcMaterialsName = "MaterialsName";

      public const string IfcLayerName = "LayerName";

      // IFC-file path
      public const string IfcFileName = "FileName";
      // Date and time of last modification of IFC-file
      public const string IfcFileLastModificationUtcTime = "IfcFileLastModificationUtcTime";

      /// <summary>
      /// Error bits combine with OR in Errors. For example, a failed shape with an invalid mesh
      /// gives 0x01 | 0x04 = 0x05.
      /// </summary>
      public const uint eShapeFailed = 0x01;
      public const uint eNoRepresentation = 0x02;
      public const uint eInvalidMesh = 0x04;

      uint _Errors;
      System.Guid _Id;
      System.Guid _IdParent;
      List<System.Guid> _IdsChildren;
      List<IfcProperty> _Properties;
      List<IfcMesh> _Meshes;
      ArchData _ArchData;
      ObjectPlacement _Placement;

      public IfcItem()
      {
         _Errors = 0;
         _Id = System.Guid.Empty;
         _IdParent = System.Guid.Empty;
         _IdsChildren = new List<System.Guid>();
         _Properties = new List<IfcProperty>();
         _Meshes = new List<IfcMesh>();
         _ArchData = new ArchData();
         _Placement = new ObjectPlacement();
      }

      public uint Errors
      {
         get { return _Errors; }
         set { _Errors = value; }
      }

      public System.Guid Id
      {
         get { return _Id; }
         set { _Id = value; }
      }

      public System.Guid ParentId
      {
         get { return _IdParent; }
         set { _IdParent = value; }
      }
      public List<System.Guid> ChildrenIds
      {
         get { return _IdsChildren; }
      }
      public List<IfcProperty> Properties
      {
         get { return _Properties; }
      }
      public List<IfcMesh> Meshes
      {
         get { return _Meshes; }
      }
      public ArchData Architecture
      {
         get { return _ArchData; }
         // A null assignment is ignored here and in Placement. Both keep their constructor-created
         // objects, so their getters never return null.
         set { if (value != null) _ArchData = value; }
      }
      public ObjectPlacement Placement
      {
         get { return _Placement; }
         set { if (value != null) _Placement = value; }
      }
   }
}
