// The strings of Resources.resx: command names, units, colours and messages of the library.
namespace Talveria.Properties
{
    public class Resources
    {
        static global::System.Resources.ResourceManager resourceMan;
        static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() { }

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("Talveria.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string AppCmdName_Formatting { get { return ResourceManager.GetString("AppCmdName_Formatting", resourceCulture); } }
        public static string AppCmdName_GetFromDrawing { get { return ResourceManager.GetString("AppCmdName_GetFromDrawing", resourceCulture); } }
        public static string AppCmdName_NormaCSSearch { get { return ResourceManager.GetString("AppCmdName_NormaCSSearch", resourceCulture); } }
        public static string AppCmdName_NormaCSSearchInNumbers { get { return ResourceManager.GetString("AppCmdName_NormaCSSearchInNumbers", resourceCulture); } }
        public static string AppCmdName_NormaCSSearchInText { get { return ResourceManager.GetString("AppCmdName_NormaCSSearchInText", resourceCulture); } }
        public static string AppCmdName_NormaCSSearchInTitles { get { return ResourceManager.GetString("AppCmdName_NormaCSSearchInTitles", resourceCulture); } }
        public static string AppCmdName_Subscript { get { return ResourceManager.GetString("AppCmdName_Subscript", resourceCulture); } }
        public static string AppCmdName_Superscript { get { return ResourceManager.GetString("AppCmdName_Superscript", resourceCulture); } }
        public static string AppCmdName_Symbols { get { return ResourceManager.GetString("AppCmdName_Symbols", resourceCulture); } }
        public static string AxleMoment { get { return ResourceManager.GetString("AxleMoment", resourceCulture); } }
        public static string Centimeters { get { return ResourceManager.GetString("Centimeters", resourceCulture); } }
        public static string CentrifugalMoment { get { return ResourceManager.GetString("CentrifugalMoment", resourceCulture); } }
        public static string Color_Blue { get { return ResourceManager.GetString("Color_Blue", resourceCulture); } }
        public static string Color_ByBlock { get { return ResourceManager.GetString("Color_ByBlock", resourceCulture); } }
        public static string Color_ByLayer { get { return ResourceManager.GetString("Color_ByLayer", resourceCulture); } }
        public static string Color_ByLineType { get { return ResourceManager.GetString("Color_ByLineType", resourceCulture); } }
        public static string Color_ByObject { get { return ResourceManager.GetString("Color_ByObject", resourceCulture); } }
        public static string Color_Custom { get { return ResourceManager.GetString("Color_Custom", resourceCulture); } }
        public static string Color_Cyan { get { return ResourceManager.GetString("Color_Cyan", resourceCulture); } }
        public static string Color_Green { get { return ResourceManager.GetString("Color_Green", resourceCulture); } }
        public static string Color_Magenta { get { return ResourceManager.GetString("Color_Magenta", resourceCulture); } }
        public static string Color_None { get { return ResourceManager.GetString("Color_None", resourceCulture); } }
        public static string Color_Red { get { return ResourceManager.GetString("Color_Red", resourceCulture); } }
        public static string Color_White { get { return ResourceManager.GetString("Color_White", resourceCulture); } }
        public static string Color_Yellow { get { return ResourceManager.GetString("Color_Yellow", resourceCulture); } }
        public static string Decimal { get { return ResourceManager.GetString("Decimal", resourceCulture); } }
        public static string Decimeters { get { return ResourceManager.GetString("Decimeters", resourceCulture); } }
        public static string Help { get { return ResourceManager.GetString("Help", resourceCulture); } }
        public static string Key_Down { get { return ResourceManager.GetString("Key_Down", resourceCulture); } }
        public static string Key_Up { get { return ResourceManager.GetString("Key_Up", resourceCulture); } }
        public static string Kilogram { get { return ResourceManager.GetString("Kilogram", resourceCulture); } }
        public static string LoadDefaultSettings { get { return ResourceManager.GetString("LoadDefaultSettings", resourceCulture); } }
        public static string Mass { get { return ResourceManager.GetString("Mass", resourceCulture); } }
        public static string MaterialSelection { get { return ResourceManager.GetString("MaterialSelection", resourceCulture); } }
        public static string Meters { get { return ResourceManager.GetString("Meters", resourceCulture); } }
        public static string Millimeters { get { return ResourceManager.GetString("Millimeters", resourceCulture); } }
        public static string MomentOfResistance { get { return ResourceManager.GetString("MomentOfResistance", resourceCulture); } }
        public static string Options { get { return ResourceManager.GetString("Options", resourceCulture); } }
        public static string PolarMoment { get { return ResourceManager.GetString("PolarMoment", resourceCulture); } }
        public static string RtbCmdName_AlignObject { get { return ResourceManager.GetString("RtbCmdName_AlignObject", resourceCulture); } }
        public static string RtbCmdName_ConvertEmbeddingToText { get { return ResourceManager.GetString("RtbCmdName_ConvertEmbeddingToText", resourceCulture); } }
        public static string RtbCmdName_CreateHyperlink { get { return ResourceManager.GetString("RtbCmdName_CreateHyperlink", resourceCulture); } }
        public static string RtbCmdName_DeleteEmbedding { get { return ResourceManager.GetString("RtbCmdName_DeleteEmbedding", resourceCulture); } }
        public static string RtbCmdName_EditField { get { return ResourceManager.GetString("RtbCmdName_EditField", resourceCulture); } }
        public static string RtbCmdName_EditFormula { get { return ResourceManager.GetString("RtbCmdName_EditFormula", resourceCulture); } }
        public static string RtbCmdName_EditHyperlink { get { return ResourceManager.GetString("RtbCmdName_EditHyperlink", resourceCulture); } }
        public static string RtbCmdName_EditObject { get { return ResourceManager.GetString("RtbCmdName_EditObject", resourceCulture); } }
        public static string RtbCmdName_EmbedObject { get { return ResourceManager.GetString("RtbCmdName_EmbedObject", resourceCulture); } }
        public static string RtbCmdName_ExtractObject { get { return ResourceManager.GetString("RtbCmdName_ExtractObject", resourceCulture); } }
        public static string RtbCmdName_GoTo { get { return ResourceManager.GetString("RtbCmdName_GoTo", resourceCulture); } }
        public static string RtbCmdName_InscribeObject { get { return ResourceManager.GetString("RtbCmdName_InscribeObject", resourceCulture); } }
        public static string RtbCmdName_InsertBigBrackets { get { return ResourceManager.GetString("RtbCmdName_InsertBigBrackets", resourceCulture); } }
        public static string RtbCmdName_InsertField { get { return ResourceManager.GetString("RtbCmdName_InsertField", resourceCulture); } }
        public static string RtbCmdName_InsertFraction { get { return ResourceManager.GetString("RtbCmdName_InsertFraction", resourceCulture); } }
        public static string RtbCmdName_InsertMaterial { get { return ResourceManager.GetString("RtbCmdName_InsertMaterial", resourceCulture); } }
        public static string RtbCmdName_SetFractionTextSize { get { return ResourceManager.GetString("RtbCmdName_SetFractionTextSize", resourceCulture); } }
        public static string RtbCmdName_ShowObject { get { return ResourceManager.GetString("RtbCmdName_ShowObject", resourceCulture); } }
        public static string RtbCmdName_ToggleOverline { get { return ResourceManager.GetString("RtbCmdName_ToggleOverline", resourceCulture); } }
        public static string RtbCmdName_ToggleStrikethrough { get { return ResourceManager.GetString("RtbCmdName_ToggleStrikethrough", resourceCulture); } }
        public static string RtbCmdName_UpdateRefValue { get { return ResourceManager.GetString("RtbCmdName_UpdateRefValue", resourceCulture); } }
        public static string RtbCmdName_UseOriginalGeometryProperties { get { return ResourceManager.GetString("RtbCmdName_UseOriginalGeometryProperties", resourceCulture); } }
        public static string RtbContextMenuItemText_FractionTextSize { get { return ResourceManager.GetString("RtbContextMenuItemText_FractionTextSize", resourceCulture); } }
        public static string RtbContextMenuItemText_ObjectAlignmentBottom { get { return ResourceManager.GetString("RtbContextMenuItemText_ObjectAlignmentBottom", resourceCulture); } }
        public static string RtbContextMenuItemText_ObjectAlignmentCenter { get { return ResourceManager.GetString("RtbContextMenuItemText_ObjectAlignmentCenter", resourceCulture); } }
        public static string RtbContextMenuItemText_ObjectAlignmentTop { get { return ResourceManager.GetString("RtbContextMenuItemText_ObjectAlignmentTop", resourceCulture); } }
        public static string RtbContextMenuItemText_TfsBasic { get { return ResourceManager.GetString("RtbContextMenuItemText_TfsBasic", resourceCulture); } }
        public static string RtbContextMenuItemText_TfsDefault { get { return ResourceManager.GetString("RtbContextMenuItemText_TfsDefault", resourceCulture); } }
        public static string RtbContextMenuItemText_TfsOneStepLess { get { return ResourceManager.GetString("RtbContextMenuItemText_TfsOneStepLess", resourceCulture); } }
        public static string Scientific { get { return ResourceManager.GetString("Scientific", resourceCulture); } }
        public static string SectionalArea { get { return ResourceManager.GetString("SectionalArea", resourceCulture); } }
        public static string Ton { get { return ResourceManager.GetString("Ton", resourceCulture); } }
        public static string TonSymbol { get { return ResourceManager.GetString("TonSymbol", resourceCulture); } }
        public static string Tools { get { return ResourceManager.GetString("Tools", resourceCulture); } }
        public static string UnacceptableSymbols { get { return ResourceManager.GetString("UnacceptableSymbols", resourceCulture); } }
        public static string ValueMustBeGreaterThanOrEqualToZero { get { return ResourceManager.GetString("ValueMustBeGreaterThanOrEqualToZero", resourceCulture); } }
        public static string kg { get { return ResourceManager.GetString("kg", resourceCulture); } }
    }
}
