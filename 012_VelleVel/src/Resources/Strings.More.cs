// Strings of the resources that the features show and Strings.Designer.cs does not list (looked up like its own).
namespace VelleVel.Resources {
    public partial class Strings {
        /// <summary>
        /// Each property asks the ResourceManager again on every read, with resourceCulture from
        /// the generated half of this partial class. A culture change therefore takes effect on the
        /// next read. ResourceManager.GetString returns null, not an exception, for a name the
        /// resources do not contain.
        /// </summary>
        public static string Delete => ResourceManager.GetString("Delete", resourceCulture);
        public static string DeleteAll => ResourceManager.GetString("DeleteAll", resourceCulture);
        public static string NoName => ResourceManager.GetString("NoName", resourceCulture);
        public static string NotSelected => ResourceManager.GetString("NotSelected", resourceCulture);
        /// <summary>
        /// Each property's name matches the literal string it passes to GetString. If one is
        /// renamed without the other, the property returns null.
        /// </summary>
        public static string SmBuildResult_ContourError => ResourceManager.GetString("SmBuildResult_ContourError", resourceCulture);
        public static string SmBuildResult_CurveError => ResourceManager.GetString("SmBuildResult_CurveError", resourceCulture);
        public static string SmBuildResult_Error => ResourceManager.GetString("SmBuildResult_Error", resourceCulture);
        public static string SmBuildResult_FaceError => ResourceManager.GetString("SmBuildResult_FaceError", resourceCulture);
        /// <summary>
        /// The lookup matches resource names exactly. GetString does not ignore case unless the
        /// ResourceManager is set to, so each literal must keep its capitals.
        /// </summary>
        public static string SmBuildResult_Jumper_DifferentSolids => ResourceManager.GetString("SmBuildResult_Jumper_DifferentSolids", resourceCulture);
        public static string SmBuildResult_Jumper_DifferentThickness => ResourceManager.GetString("SmBuildResult_Jumper_DifferentThickness", resourceCulture);
        public static string SmBuildResult_Jumper_EdgesProjectionNotIntersect => ResourceManager.GetString("SmBuildResult_Jumper_EdgesProjectionNotIntersect", resourceCulture);
        public static string SmBuildResult_Jumper_MustBeLinearEdges => ResourceManager.GetString("SmBuildResult_Jumper_MustBeLinearEdges", resourceCulture);
        public static string SmBuildResult_Jumper_MustBeParallelEdges => ResourceManager.GetString("SmBuildResult_Jumper_MustBeParallelEdges", resourceCulture);
        public static string SmBuildResult_Jumper_NeedTwoEdges => ResourceManager.GetString("SmBuildResult_Jumper_NeedTwoEdges", resourceCulture);
        public static string SmBuildResult_NoBends => ResourceManager.GetString("SmBuildResult_NoBends", resourceCulture);
        public static string SmBuildResult_NoContour => ResourceManager.GetString("SmBuildResult_NoContour", resourceCulture);
        public static string SmBuildResult_NoEdges => ResourceManager.GetString("SmBuildResult_NoEdges", resourceCulture);
        /// <summary>
        /// Like the other SmBuildResult_ entries, this one is fetched from the resources on each
        /// read and is never cached.
        /// </summary>
        public static string SmBuildResult_NoMoreOneContour => ResourceManager.GetString("SmBuildResult_NoMoreOneContour", resourceCulture);
        public static string SmBuildResult_NoProfile => ResourceManager.GetString("SmBuildResult_NoProfile", resourceCulture);
        public static string SmBuildResult_NoSheetFace => ResourceManager.GetString("SmBuildResult_NoSheetFace", resourceCulture);
        public static string SmBuildResult_SelfIntersect => ResourceManager.GetString("SmBuildResult_SelfIntersect", resourceCulture);
        /// <summary>
        /// These two names are in lower case, unlike the rest. They are looked up exactly as
        /// written, so the resource file must spell them the same way.
        /// </summary>
        public static string param_list_fixedFace => ResourceManager.GetString("param_list_fixedFace", resourceCulture);
        public static string param_list_unbends => ResourceManager.GetString("param_list_unbends", resourceCulture);
    }
}
