/*
 * Holds shared constants and lookup data: file extensions, command name strings, storage key
 * names, small layout sizes and margins, grouping modes, BCF camera coefficients and a map from
 * IFC element kinds to tree-node icons. All members are static, so callers read these values from
 * one place instead of keeping their own copies.
 */
using Pelvira.BimAccess;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace DalmeDex
{
    public static class Globals
    {
        #region Extentions
        /// <summary>
        /// Each extension keeps its leading dot, so it compares directly with an extension string
        /// that also includes the dot.
        /// </summary>
        public const string IFC_EXTENSION_WITH_DOT = ".ifc";

        public const string BCF_EXTENSION_WITH_DOT = ".bcf";

        public const string BCFZIP_EXTENSION_WITH_DOT = ".bcfzip";

        public const string JSON_EXTENSION_WITH_DOT = ".json";
        #endregion

        #region Commands
        /// <summary>
        /// Command identifiers are plain strings and a value can differ from its constant name, as
        /// with IfcView3D here, so code matching commands must use the value.
        /// </summary>
        public const string COMMAND_IMPORT_IFC = "IfcView3D";

        public const string COMMAND_UPDATE_IFC_MODELS = "UpdateIfcModels";

        public const string COMMAND_UPDATE_SELECTED_CHANGED_IFC_MODELS = "UpdateSelectedChangedIfcModels";

        public const string COMMAND_REMOVE_SELECTED_NODES = "DeleteIfcEntity";

        public const string COMMAND_SET_NODES_VISIBILITY = "SetNodesVisibility";

        public const string COMMAND_SET_NODES_VISIBILITY_SHOW_HIDE_ONLY_THIS = "SetNodesVisibilityShowHideOnlyThis";

        public const string COMMAND_APPLY_BCF_SCENE_TO_MODEL_OBJECTS = "ApplyBcfSceneToModelObjects";

        public const string COMMAND_SET_IFC_PROPERTY_VALUE = "SetIfcPropertyValue";

        public const string COMMAND_DOCUMENT_CHANGED = "DocumentChanged";

        public const string COMMAND_BCF_CHANGED = "BcfChanged";
        #endregion

        #region Storages
        /// <summary>
        /// These strings are lookup keys, so changing a value stops matches against anything keyed
        /// by the old string.
        /// </summary>
        public const string IFC_FILE_PATHS_TO_VIRTUAL_CATALOG_PATHS_MAPPING_STORAGE = "IfcFilePathsToVirtualCatalogPathsMappingStorage";

        public const string IFC_PLANS_PATHS_STORAGE = "IfcPlansPathsStorage";

        public const string IFC_CHECK_MODEL_RULES_SCRIPT_STORAGE = "IfcCheckModelRulesScriptStorage";

        public const string IFC_CHECK_MODEL_REPORTS_STORAGE = "IfcCheckModelReportsStorage";
        #endregion

        public const int Size8 = 8;
        public const int Size16 = 16;

        /// <summary>
        /// Thickness takes left, top, right, bottom, so these margins only add a gap on the right.
        /// </summary>
        public static readonly Thickness RightMargin2 = new Thickness(0, 0, 2, 0);
        public static readonly Thickness RightMargin3 = new Thickness(0, 0, 3, 0);

        /// <summary>
        /// NotDefined is -1 so that Default keeps 0, the value an unassigned enum field gets.
        /// </summary>
        public enum GroupingModes
        {
            NotDefined = -1,
            Default = 0,
            Type = 1,
            BuildingStorey = 2,
            BuildingStoreySpace = 3,
            Layer = 4,
            UserDefined = 5
        }

        /// <summary>
        /// Dividing a model length by this gives metres, so 2500 units is 2.5.
        /// </summary>
        public const double BCF_COEF_UNITS = 1000.0;//1 meter has 1000 units
        public const double BCF_ORT_CAM_SCALE_COEF = 2.5;
        public const double BCF_PERSP_CAM_OPTIMAL_ANGLE = 65.0;

        /// <summary>
        /// Holds thirteen kinds; a kind not listed is not a key, so indexing with it throws
        /// KeyNotFoundException.
        /// </summary>
        public readonly static Dictionary<IfcCommonType, ImageSource> IfcNodeImages = new Dictionary<IfcCommonType, ImageSource>() 
        { 
            { IfcCommonType.DEFAULT, ImageStore.DefaultNode},
            { IfcCommonType.BUILDING, ImageStore.BuildingNode},
            { IfcCommonType.COLUMN, ImageStore.ColumnNode},
            { IfcCommonType.DOOR, ImageStore.DoorNode},
            { IfcCommonType.PROJECT, ImageStore.ProjectNode},
            { IfcCommonType.ROOF, ImageStore.RoofNode},
            { IfcCommonType.SITE, ImageStore.SiteNode},
            { IfcCommonType.SLAB, ImageStore.SlabNode},
            { IfcCommonType.SPACE, ImageStore.SpaceNode},
            { IfcCommonType.STAIR, ImageStore.StairNode},
            { IfcCommonType.STOREY, ImageStore.StoreyNode},
            { IfcCommonType.WALL, ImageStore.WallNode},
            { IfcCommonType.WINDOW, ImageStore.WindowNode},
        };
    }
}
