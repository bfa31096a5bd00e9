// Stand-in for the ids of the engine's common image list that the Gantt chart control asks for.
// The ids are not known here and the stand-in application has no common image list, so each id
// is -1, which McImageService answers with no image. CommonImages below names the ids 044's
// 3D animation commands ask for.
namespace Pelvira.MacroInterface
{
    public static class CommonBitmaps
    {
        public const int HomeSaveQuery = -1;
        public const int PickSetEre = -1;
        public const int DelMlTemplateInfo = -1;
    }
}

namespace Pelvira.Wpf.Media
{
    /// <summary>Stand-in for the names of the common image ids the 3D animation commands ask for: the ids
    /// McImageService.HelpImage and OptionsImage use.</summary>
    public static class CommonImages
    {
        public const int Help = 0;
        public const int Options = 72;
    }
}
