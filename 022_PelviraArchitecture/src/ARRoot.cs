using System.Collections.Generic;
using System.Linq;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Shared helpers and the node and property name strings used when reading and writing object
    /// data.
    /// </summary>
    public static class ARRoot
    {
        /// <summary>
        /// Преобразует коллекцию слоев материала в строку вида "{название материала 1}{ширина слоя 1} {название материала 2}{ширина слоя 2} {название материала 3}{ширина слоя 3}" (название необязательно)
        /// </summary>
        internal static string GenerateMaterialCollectionName(MaterialLayerCollectionBase materialLayers)
        {
            // A null collection gives an empty string. An empty collection also ends as an empty
            // string, through Join over no items.
            if (materialLayers == null) return string.Empty;

            List<string> names = new List<string>();

            foreach (var currentLayer in materialLayers)
            {
                // "0.##" keeps at most two decimals and drops trailing zeros: 250 gives "250",
                // 12.345 gives "12.35" and 0.5 gives "0.5". It formats with the current culture,
                // so the decimal separator can be a comma.
                string widthStr = currentLayer.Width.ToString("0.##");

                if (currentLayer.Material != null)
                {
                    // A material whose name is null produces the same text as a layer with no
                    // material: the width alone.
                    string matName = currentLayer.Material.Name ?? string.Empty;
                    names.Add(matName + widthStr);
                }
                else
                    names.Add(widthStr);
            }

            // For example, a "Brick" layer of 250 followed by a layer of 50 with no material gives
            // "Brick250 50".
            return string.Join(" ", names.ToArray());
        }



        // УЗЛЫ dbXmlRecord
        public static class Keys
        {
            // 1) Архитектура
            // Узел описания настроек документа AECproject. Содержит в себе узлы Site, Building.
            public const string ProjectOptions = "Options";
            // Узел описания некоторых свойств документа. Содержит в себе узлы building, storey, styles, Options, reports.
            // Каждый из этих узлов реализует проект по интерфейсу IArProject, прдоставляя доступ к свойствам проекта.
            public const string DocSettings = "doc_settings";
            // Узел с настройками, характерными для здания. Содержит в себе узлы storey.
            public const string Building = "building";
            // Узел описания этажа. Содержит в себе узлы storey_plan, wall, window,door, space,storage, slab, roof.
            public const string Storey = "storey";
            // Узел плана этажа. Может содержать в себе узлы wall, door, window.
            public const string FloorPlan = "storey_plan";
            // Узел с характеристиками стилей стен, дверей, окон, помещений. Содержит в себе узлы style_group.
            public const string StylesRoot = "styles";
            // Узел с характеристиками однотипных стилей стен, дверей, окон, помещений. Содержит в себе узлы style.
            public const string StyleGroup = "style_group";
            // Узел описания одного стиля стен, дверей, окон, помещений.
            public const string Style = "style";
            
            // Узел описания характеристик стены.
            public const string Wall = "wall";
            // Узел описания характеристик окна. 
            public const string Window = "window";
            // Узел описания характеристик двери.
            public const string Door = "door";
            // Узел описания характеристик помещения.
            public const string Space = "space";
            // Узел описания характеристик кладовой.
            public const string Storage = "storage";
            // Общий корневой узел для различных параметрических объектов.
            public const string CommonPropsNode = "";
            
            // Узел описания позиции окна, двери.
            public const string Position = "pos";
            // Узел, содержащий узлы описания позиций окон, дверей
            public const string Positions = "positions";

            // Узел описания границы этажа.
            public const string FloorBorder = "zone";
            // Узел описания колоны.
            public const string Column = "column";
            // Узел описания отметки этажа.
            public const string Level = "level";
            /// <summary>
            /// The values in Keys are node names written into document data. Renaming a value
            /// changes which nodes existing documents are read from, so only the constant names can
            /// change safely.
            /// </summary>
            public const string LevelId = "level_id";
            // Узел описания отметок этажа.
            public const string Levels = "levels";
            // Узел описания лестницы.
            public const string Stair = "stair";
            // Узел описания плиты из которой разрешено вырезать тела
            public const string Slab = "slab";
            // Тоже самое только для крыш
            public const string Roof = "roof";
            // Узел описания штриховки.
            public const string Hatch = "hatch";


            // 2) Материалы
            // Узел описания загружаемых материалов.
            public const string MaterialsRoot = "materials";
            // Узел описания группы материалов.
            public const string MaterialGroup = "materials_category";
            // Узел описания слоя материала.
            public const string MaterialLayer = "material_layer";
            // Узел описания слоистого материала - стен и плит.
            public const string MaterialLayerCollection = "material_layer_collection";
            // Имя.
            public const string Name = "Name";


            // 3) Проекты
            // Узел описания отчёта об объёмах материалов
            public const string Reports = "reports";
            // Узел описания одного отчёта об объёмах материалов.
            public const string Report = "report";
            // Узел настроек площадки.
            public const string Site = "site";
            // Узел общих настроек проекта.
            public const string Project = "project";
            // Узел описания общих настроек решения.
            public const string Solution = "solution";


            // 4) Прочее
            // Отображаемые названия свойств объектов
            public const string PropertyNamesStorage = "property_display_names";
            // Узел описания для осей
            public const string Axis = "axis";
            // УЗЕЛ ТИПА ПРОЕКТА (НА ДАННЫЙ МОМЕНТ ОДИН ИЗ 3)
            public const string ProjectRoot = "prjType";

            /// <summary>
            /// Узел описания списка IFC-сущностей, сгенерированных в IFC-импорте (для последующего использования в IFC-экспорте)
            /// </summary>
            public const string IfcEntityStore = "IfcEntityStore";

            /// <summary>
            /// Описания одной IFC-сущности, сгенерированной в IFC-импорте.
            /// </summary>
            public const string IfcEntity = "IfcEntity";

            /// <summary>
            /// Узел описания группы крыш, созданной в IFC-импорте.
            /// </summary>
            public const string RoofGroup = "RoofGroup";

            /// <summary>
            /// The value differs from the constant name. Documents store "UbiquitousPlan".
            /// </summary>
            public const string UbiquitousFloorPlan = "UbiquitousPlan";

            public const string CustomAxisGrid = "CustomAxisGrid";

            public const string IfcModifications = "IfcModifications";

            public const string ContourNode = "Contour";
        }

        // НАЗВАНИЯ СВОЙСТВ
        public static class PropertyNames
        {
            /// <summary>
            /// As with Keys, these values are the property names stored with objects, and a
            /// constant's name does not always match its stored text.
            /// </summary>
            public static class Door
            {
                // Свойство вида McUInt. Определяет тип отпирания двери.
                public const string OperationType = "OperationType";
            }

            public static class Storey
            {
                public const string Elevations = "elevations";
            }

            public static class TemplatedObj
            {
                public const string TemplateId = "template_id";
                public const string TemplateName = "Template";
            }

            public static class Wall
            {
                public const string IsArc = "is_arc";
                /// <summary>
                /// Start point and end point names contain a space and must match exactly,
                /// including case.
                /// </summary>
                public const string EndPoint = "End point";
                public const string Bulge = "bulge";
                // Свойство, которое будет называться "Start point". Содержит в себе координаты начальной точки оси стены.
                public const string StartPoint = "Start point";
                // Свойство, которое будет называться "axis_offset". Содержит в себе смещение середины
                // стены относительно оси, по которой она построена.
                public const string OffsetFromCenter = "axis_offset";
                // Свойство, которое будет называться "Justify".
                public const string AxisJustify = "Justify";
                // Свойство, которое будет называться "Type".
                public const string Type = "Type";
                // Свойство, которое будет называться "Height".
                public const string Height = "Height";
                // Свойство, которое будет называться "Width".
                public const string Thickness = "Width";
                // Свойство, которое будет называться "Representation".
                public const string Representation = "Representation";
                // Свойство, которое будет называться "Segment".
                public const string Segment = "Segment";
            }

            public static class WallObj
            {
                /// <summary>
                /// RadianAngle and Position here have the same values as in Column, so both object
                /// kinds share these property names.
                /// </summary>
                public const string RadianAngle = "radianAngle";
                public const string Position = "pPosition";
                public const string Height = "H1";
                /// <summary>
                /// Width is stored as "rLength", while LeftPanelWidth and RightPanelWidth are
                /// "rLength1" and "rLength2".
                /// </summary>
                public const string Width = "rLength";
                public const string PanelDisposition = "rDisp";
                public const string HeightAboveFloor = "rHfloor";
                public const string LeftPanelWidth = "rLength1";
                public const string RightPanelWidth = "rLength2";
                public const string Gabarit = "rGabarit";
                public const string ParentPosId = "ParentPosId";
                public const string Representation = "Representation";
            }

            public static class Column
            {
                public const string RadianAngle = "radianAngle";
                public const string Position = "pPosition";
                /// <summary>
                /// Diameter is stored under the name "rColumnRadius". The value it holds is defined
                /// by code that reads it, not here.
                /// </summary>
                public const string Diameter = "rColumnRadius";
                public const string Width = "rH";
                public const string Length = "rL";
                public const string Height = "rHeight";
            }

            public static class Space
            {
                public const string Number = "number";
                public const string Perimeter = "mc_perimeter";
                public const string LongName = "description";
                /// <summary>
                /// Type is stored as "group" and LongName as "description". The top-level LongName
                /// "LongName" is a different property.
                /// </summary>
                public const string Type = "group";
                public const string ShowBorder = "draw_boundary";
                public const string Height = "height";
                public const string ShowMarkers = "show_markers";
            }

            public static class Project
            {
                public const string LevelsStringSeparator = "LevelsSeparator";
                public const string FileName = "FileName";
                public const string IfcFileLastModificationDate = "IfcFileLastModificationDate";
                public const string Phase = "Phase";
                public const string TrueNorthDirection = "TrueNorthDirection";
            }

            public static class Slab
            {
                public const string AxisAlignment = "AxisAlignment";

                public const string SlabType = "SlabType";
                public const string EdgeType = "EdgeType";
                public const string PivotAxisStartPoint = "PivotAxisStartPoint";
                public const string PivotAxisEndPoint = "PivotAxisEndPoint";
                public const string EdgeAngle = "EdgeAngle";
                public const string SlopeAngle = "SlopeAngle";
                public const string OffsetFromAxis = "OffsetFromAxis";

                /// <summary>
                /// These names carry a "slab_emb_el_" prefix that keeps them distinct from other
                /// slab properties.
                /// </summary>
                public static class EmbeddedElement
                {
                    public const string Type = "slab_emb_el_type";
                    public const string Comment = "slab_emb_el_comment";
                    public const string NodeId = "slab_emb_el_NodeId";

                }
            }

            public static class Axis
            {
                /// <summary>
                /// Axis property names are readable phrases with spaces, unlike most other names in
                /// this file.
                /// </summary>
                public const string MarkerRadianAngle = "Axis marker angle";

                public const string MarkerPosition = "Marker position";

                public const string Type = "Axis type";
                public const string Name = "Axis name";
                public const string HasName2 = "Has name 2";
                public const string Name2 = "Axis name 2";
                public const string HasName3 = "Has name 3";
                public const string Name3 = "Axis name 3";

                public const string StartPoint = "Axis start";
                public const string EndPoint = "Axis end";
                public const string CenterPoint = "Axis center";
                public const string Radius = "Axis radius";

                public const string StartRadianAngle = "Axis start angle";
                public const string EndRadianAngle = "Axis end angle";
            }

            public static class McFormat
            {
                public const string Origin = "Origin";
                public const string Format = "Format";
                public const string Multiplicity = "Multiplicity";
                public const string Orientation = "Orientation";
                /// <summary>
                /// The stored name ends in "1" while the constant does not.
                /// </summary>
                public const string DrawingName = "DrawingName1";
            }

            // Имена свойств (без имени группы свойств)
            // Исключение: параметры вставки
            public const string Scale = "Scale";
            public const string DimScale = "DimScale";
            public const string Contours = "loops";
            public const string Thickness = "thickness";
            public const string MaterialLayersId = "material_layers_id";
            public const string Origin = "Origin";
            public const string Direction = "Direction";
            public const string MajorVersion = "MajorVersion";
            public const string MinorVersion = "MinorVersion";
            public const string IfcGuid = "IfcGlobalId";
            public const string IfcId = "IfcId";
            public const string IfcType = "IfcType";
            public const string ComponentsAreReversed = "ComponentsAreReversed";
            public const string LongName = "LongName";
            public static class IfcEntity
            {
                public const string TransformationMatrix = "tfm";
            }
            /// <summary>
            /// Floor is stored as "FloorRW".
            /// </summary>
            public const string Floor = "FloorRW";
            public const string DbEntityId = "DbEntityId";
            //UbiquitousFloorPlan
            
            public const string Description = "Description";
            public const string Level = "Level";
            /// <summary>
            /// InStoreyLevel is stored as "Elevation", which is a different string from
            /// Storey.Elevations ("elevations").
            /// </summary>
            public const string InStoreyLevel = "Elevation";
        }
    }
}
