// Stand-in for the ids of the engine's common image list that the Gantt chart control asks for.
// The ids are not known here and the stand-in application has no common image list, so each id
// is -1, which McImageService answers with no image.
namespace Pelvira.MacroInterface
{
    public static class CommonBitmaps
    {
        public const int HomeSaveQuery = -1;
        public const int PickSetEre = -1;
        public const int DelMlTemplateInfo = -1;
    }
}
