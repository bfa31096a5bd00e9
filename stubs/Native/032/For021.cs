// Stand-in for the engine's toolbar icon lists (McContext.CommonImageList), which the engine loads
// through initMcContext when it starts the managed layer. The stand-in application has no icons:
// blank 16x16 ones stand at every index the plug-ins' toolbars and lists use.
namespace Pelvira.AplicationServices
{
    public static partial class McContext
    {
        static McContext()
        {
            initMcContext();
            foreach (System.Windows.Forms.ImageList list in new[] { imgList, imgListDisabled })
                while (list.Images.Count < 800)
                    list.Images.Add(new System.Drawing.Bitmap(16, 16));
        }
    }
}
