/*
 * Turns SimpleBim model objects into IfcItem records in two stages. Convert gives each object a
 * non-empty Guid not used before, creates an item holding only that Id, and queues the item and
 * the object in IfcViewer's deferred collections. DeferredConvert then fills an item from its
 * object: IFC type and id, material name, provider properties, presentation layer, placement and
 * triangle meshes built from xBIM shape instances. Shape-data failures and empty meshes are
 * recorded as bit flags in item.Errors instead of ending the conversion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Pelvira.Bim;
using Pelvira.Ifc.IfcViewer.Tools;

using Xbim.Common;
using Xbim.Common.Geometry;
using Xbim.Common.Metadata;
using Xbim.Ifc4.Interfaces;

using SimpleBim;
using SimpleBim.Internal;

namespace Pelvira.Ifc.IfcViewer
{
    /// <summary>
	/// Реализует конвертер из сущности IfcProduct объектной модели SimpleBim к объекту IfcItem
    /// </summary>
    internal class IfcToBimIfcItemConverter : IConverter<BaseObject, IfcItem>
    {
        /// <summary>
        /// Supplies shape instances and triangulated meshes for measurable objects; its Model also
        /// gives access to the xBIM model.
        /// </summary>
        private readonly ModelGeometryAccessor _geometryAccessor;
        /// <summary>
        /// Express metadata of the underlying xBIM model, used to resolve the IFC type name of each
        /// object.
        /// </summary>
        private readonly ExpressMetaData _metadata;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="geometryAccessor">Поставщик геометрии модели SimpleBim</param>
        public IfcToBimIfcItemConverter(ModelGeometryAccessor geometryAccessor)
        {
            // A null accessor is rejected at once, since both the metadata below and all geometry
            // come from it.
            if (geometryAccessor == null)
            {
                throw new ArgumentNullException("geometryAccessor");
            }

            _geometryAccessor = geometryAccessor;
            _metadata = geometryAccessor.Model.XBimModel.Metadata;
        }

        /// <summary>
        /// Поставщик свойств IFC-объектов
        /// </summary>
        public IIfcPropertyProvider IfcPropertyProvider { get; set; }

        /// <summary>
        /// Поставщик стилей моделирования IFC-объектов
        /// </summary>
        public IIfcEntityStyleProvider IfcEntityStyleProvider { get; set; }

        /// <summary>
        /// Преобразует IFC-объект IfcProduct к объекту IfcItem
        /// </summary>
        /// <param name="sbimObject">IFC-объект модели SimpleBim</param>
        /// <returns>Объект IfcItem</returns>
        public IfcItem Convert(BaseObject sbimObject)
        {
            // An empty Guid cannot serve as an item key, so a fresh one is assigned.
            while (sbimObject.Guid == Guid.Empty)
            {
                sbimObject.Guid = Guid.NewGuid();
            }

            // Add returns false when the Guid is already registered, for example when two objects
            // carry the same Guid; new Guids are drawn until one is unused, so each queued item
            // gets a distinct Id. The object's Guid is overwritten, so it stays equal to item.Id.
            while (!IfcViewer.DeferredGuids.Add(sbimObject.Guid))
            {
                sbimObject.Guid = Guid.NewGuid();
            }

            // Only the Id is set here; properties, placement and meshes stay empty until
            // DeferredConvert fills them.
            IfcItem item = new IfcItem()
            {
                Id = sbimObject.Guid,
            };

            // The item and its source object are added to two separate deferred collections, one
            // of each per call.
            IfcViewer.DeferredItems.Add(item);

            IfcViewer.DeferredSBimObjects.Add(sbimObject);

            return item;
        }

        /// <summary>
        /// Fills a created item from its SimpleBim object. Properties are added in a fixed order:
        /// IfcType, IfcId, MaterialsName if present, provider properties, then LayerName. Objects
        /// that are not MeasurableObject get properties only.
        /// </summary>
        public void DeferredConvert(BaseObject sbimObject, IfcItem item)
        {
            // Создаем свойство с типом IFC-объекта
            var ifcType = _metadata.ExpressType(sbimObject.IfcObject);
            item.Properties.Add(new IfcProperty("IfcType", ifcType.Name));
            // Создаем свойство с идентификатором IFC-объекта
            item.Properties.Add(new IfcProperty("IfcId", sbimObject.IfcId));

            // Создаем свойство с материалом
            MaterialElement materialElement = sbimObject as MaterialElement;
            // Only material elements have a material collection; its Name becomes MaterialsName,
            // skipped when the collection is null.
            if (materialElement != null)
            {

                var materialCollection = materialElement.Materials;
                if (materialCollection != null)
                {
                    item.Properties.Add(new IfcProperty("MaterialsName", materialCollection.Name));
                }

            }

            #region Свойства объекта
            // Добавление свойств
            string ifcName = "";

            // A null Value is replaced with an empty string before adding, so the ToString below
            // cannot fail. ifcName keeps the value of the last property named Name and is used
            // only in log messages.
            foreach (var property in GetProperties(sbimObject))
            {
                if (property.Value == null)
                {
                    property.Value = "";
                }
                item.Properties.Add(property);

                if (property.Name == "Name")
                {
                    ifcName = property.Value.ToString();
                }

            }
            #endregion

            #region Геометрия
            // Создание мешей объекта
            MeasurableObject modelObject = sbimObject as MeasurableObject;
            if (modelObject != null)
            {
                
                // A null layer result adds no LayerName property.
                string layerName = GetIfcProductLayer(modelObject);
                if (layerName != null)
                    item.Properties.Add(new IfcProperty("LayerName", layerName));

                // Получаем матрицу трансформации
                var modelTransform0 = _geometryAccessor.Model.ModelTransform;
                // Multiplying by identity at the mesh step leaves each instance transformation
                // unchanged.
                var modelTransform = XbimMatrix3D.Identity; //перенос начала координат уже учтен в трансформации экземпляров
                IEnumerable<XbimShapeInstance> shapeInstances = null;
                // A failure here is logged with type, name and IFC id and flagged CE_FAILCONV;
                // shapeInstances stays null, so the method returns at the next check with no
                // placement or meshes.
                try
                {
                    shapeInstances = _geometryAccessor.GetInstanceShapeData(modelObject);
                }
                catch (Exception ex)
                {
                    Log.ErrorMessage(string.Format("SimpleBim::DeferredConvert Generation ShapeData for object [ IfcType='{0}', IfcName='{1}', IfcId='{2}' ] FAILED!",
                        ifcType.Name,
                        ifcName, 
                        sbimObject.IfcId));
                    Log.ErrorMessage(ex.Message);
                    item.Errors |= (uint)conv_errors.CE_FAILCONV;
                }


                // Without shape instances the item keeps its properties but gets no Placement and
                // no meshes.
                if (shapeInstances == null || shapeInstances.Count() == 0)
                    return;

                // Положение объекта задается его мировой матрицей
                var m3d = modelObject.WorldMatrix;
                item.Placement = new ObjectPlacement(m3d.Origin, m3d.Axes.X, m3d.Axes.Z);   //Z ось Y редактора фич

                // When true, OpeningsAndAdditionsExcluded instances are skipped below; it becomes
                // false only if no Included instance exists and the material element has
                // modifiers.
                bool isIncludeShape = true;
                // Определить есть ли IncludedShapes, если нет, то потребовать включить ExcludedShapes
                int shapeIncludedShapeRepresCount = 0;
                foreach (var shapeInstance in shapeInstances)
                {
                    if (shapeInstance.RepresentationType == XbimGeometryRepresentationType.OpeningsAndAdditionsIncluded)
                    {
                        shapeIncludedShapeRepresCount++;
                    }
                }

                if (shapeIncludedShapeRepresCount == 0  && materialElement != null && materialElement.Modifiers.Count() > 0)
                {
                    //принудительно включаем ExcludedShapes
                    Log.Message(string.Format("SimpleBim::DeferredConvert ExcludedShapes will be upgrade to IncludedShapes for object [ IfcType='{0}', IfcName='{1}', IfcId='{2}' ]",
                        ifcType.Name, 
                        ifcName,
                        sbimObject.IfcId), 
                        Log.MessageType.mtWarning);
                    isIncludeShape = false; 
                }


                // Добавляем IncludedShapes, а ExcludedShapes - только при их принудительном включении
                foreach (var shapeInstance in shapeInstances)
                {
                    // Отсекаем элементы, представленные именно по высокоуровневому представлению
                    if (shapeInstance.RepresentationType == XbimGeometryRepresentationType.OpeningsAndAdditionsExcluded)
                    {
                        // Example: instances {Excluded, BoundingBox} with modifiers give one mesh
                        // from the Excluded instance; without modifiers they give none. Bounding
                        // boxes are always skipped.
                        if (isIncludeShape)
                            continue;
                    }
                    else if (shapeInstance.RepresentationType == XbimGeometryRepresentationType.BoundingBox)
                        continue;

                    // A null mesh sets CE_EMPTYMESH and only this instance is skipped; the
                    // remaining instances are still meshed.
                    var mesh = _geometryAccessor.GetInstanceMesh(shapeInstance, XbimMatrix3D.Multiply(shapeInstance.Transformation, modelTransform));
                    if (mesh == null)                   
                    {
                        item.Errors |= (uint)conv_errors.CE_EMPTYMESH;
                        continue;
                    }

                    // Создаем экземпляр IfcMesh                    
                    IfcMesh ifcMesh = new IfcMesh();

                    // Добавляем координаты вершин
                    int index = 0;
                    var numbPos = mesh.Positions.Count;
                    // Vertices are flattened into x, y, z triples: 4 positions give a 12-element
                    // array with the third vertex at indices 6..8. Per-axis min and max are
                    // updated from whatever starting values IfcMesh holds.
                    ifcMesh.PositionCoordinates = new double[numbPos * 3];
                    for (int i = 0; i < numbPos; i++)
                    {
                        var pos = mesh.Positions[i];
                        ifcMesh.PositionCoordinates[index++] = pos.X;
                        ifcMesh.PositionCoordinates[index++] = pos.Y;
                        ifcMesh.PositionCoordinates[index++] = pos.Z;

                        if (pos.X < ifcMesh.MinPositionCoordinates[0])
                            ifcMesh.MinPositionCoordinates[0] = pos.X;
                        if (pos.Y < ifcMesh.MinPositionCoordinates[1])
                            ifcMesh.MinPositionCoordinates[1] = pos.Y;
                        if (pos.Z < ifcMesh.MinPositionCoordinates[2])
                            ifcMesh.MinPositionCoordinates[2] = pos.Z;

                        if (pos.X > ifcMesh.MaxPositionCoordinates[0])
                            ifcMesh.MaxPositionCoordinates[0] = pos.X;
                        if (pos.Y > ifcMesh.MaxPositionCoordinates[1])
                            ifcMesh.MaxPositionCoordinates[1] = pos.Y;
                        if (pos.Z > ifcMesh.MaxPositionCoordinates[2])
                            ifcMesh.MaxPositionCoordinates[2] = pos.Z;
                    }


                    // Добавляем координаты нормалей
                    index = 0;
                    // Normals use the same triple layout and their own bounds, sized from
                    // Normals.Count independently of the vertex count.
                    ifcMesh.NormalCoordinates = new double[mesh.Normals.Count * 3];
                    for (int i = 0; i < mesh.Normals.Count; i++)
                    {
                        var normal = mesh.Normals[i];
                        ifcMesh.NormalCoordinates[index++] = normal.X;
                        ifcMesh.NormalCoordinates[index++] = normal.Y;
                        ifcMesh.NormalCoordinates[index++] = normal.Z;

                        if (normal.X < ifcMesh.MinNormalCoordinates[0])
                            ifcMesh.MinNormalCoordinates[0] = normal.X;
                        if (normal.Y < ifcMesh.MinNormalCoordinates[1])
                            ifcMesh.MinNormalCoordinates[1] = normal.Y;
                        if (normal.Z < ifcMesh.MinNormalCoordinates[2])
                            ifcMesh.MinNormalCoordinates[2] = normal.Z;

                        if (normal.X > ifcMesh.MaxNormalCoordinates[0])
                            ifcMesh.MaxNormalCoordinates[0] = normal.X;
                        if (normal.Y > ifcMesh.MaxNormalCoordinates[1])
                            ifcMesh.MaxNormalCoordinates[1] = normal.Y;
                        if (normal.Z > ifcMesh.MaxNormalCoordinates[2])
                            ifcMesh.MaxNormalCoordinates[2] = normal.Z;
                    }

                    // Добавляем индексы вершин
                    ifcMesh.TriangleIndices = new int[mesh.TriangleIndices.Count];
                    // Indices are copied unchanged; the min and max give the range of vertex
                    // numbers the triangles use.
                    mesh.TriangleIndices.CopyTo(ifcMesh.TriangleIndices, 0);
                    ifcMesh.MinTriangleIndex = ifcMesh.TriangleIndices.Min();
                    ifcMesh.MaxTriangleIndex = ifcMesh.TriangleIndices.Max();
                    // Добавляем цвет и прозрачность
                    Color color = Color.Gray;
                    double transparency = 0;
                    
                    // Without a style provider every mesh is gray with transparency 0; the
                    // provider may overwrite both through ref and receives null for objects that
                    // are not material elements.
                    if (IfcEntityStyleProvider != null)
                    {
                        IfcEntityStyleProvider.ProvideColorAndTransparency(shapeInstance, modelObject as MaterialElement, ref color, ref transparency);
                    }
                    ifcMesh.Color = color;
                    ifcMesh.Transparency = (float)transparency;

                    item.Meshes.Add(ifcMesh);
                }

                // Ни одного меша не построено из-за пустых мешей: помечаем объект как не сконвертированный
                if (item.Meshes.Count == 0 && (item.Errors & (uint)conv_errors.CE_EMPTYMESH) != 0)
                {
                    // Set only when no mesh was built and at least one instance gave a null mesh;
                    // a mix of empty and good meshes leaves just CE_EMPTYMESH.
                    item.Errors |= (uint)conv_errors.CE_FAILCONV_AFTER_EMPTYMESH;
                }


            }

            #endregion
        }

       
#region Свойства IfcProperty

        /// <summary>
        /// Without an IfcPropertyProvider an empty list is returned, so the caller adds no
        /// properties.
        /// </summary>
        private IEnumerable<IfcProperty> GetProperties(BaseObject ifcEntity)
        {
            if (this.IfcPropertyProvider != null)
            {
                return this.IfcPropertyProvider.ProvideFrom(ifcEntity);
            }

            return new List<IfcProperty>();
        }

#endregion
        /// <summary>
        /// Representations are checked in order: a representation's first layer assignment wins,
        /// otherwise its items are scanned for the first one with an assignment, and the search
        /// stops once a name is found. Returns null when the product has no representation or no
        /// assignment.
        /// </summary>
        private string GetIfcProductLayer(MeasurableObject ifcProduct)
        {
            string layerName = null;

            IIfcProductRepresentation productRepresentation = ifcProduct.Native.Representation;

            if (productRepresentation == null)
                return layerName;

            foreach (IIfcRepresentation representation in productRepresentation.Representations)
            {
                IIfcPresentationLayerAssignment layerAssigment = representation.LayerAssignments.FirstOrDefault();
                if (layerAssigment != null)
                {
                    layerName = layerAssigment.Name;
                    break;
                } 
                else
                {

                    foreach (IIfcRepresentationItem item in representation.Items)
                    {
                        layerAssigment = item.LayerAssignment.FirstOrDefault();
                        if (layerAssigment != null)
                        {
                            layerName = layerAssigment.Name;
                            break;
                        }
                    }
                }

                if(layerName!=null)
                    break;

            }

            return layerName;
        }
    }
}
