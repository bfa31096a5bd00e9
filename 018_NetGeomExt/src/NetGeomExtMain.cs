/*
 * Registers two geometry extension objects, each created once as a static field, with the host's
 * GeomExtension registry on load: the trimming algorithm first, then its tests.
 */
using Pelvira;
using Pelvira.Geometry;
using Pelvira.AddInAplication;
using Pelvira.Runtime;

namespace NetGeomExt
{
    // The host's loader (CNetLoader) starts the extension through IExtensionApplication when it loads NetGeomExt.dll.
    public class NetGeomExtMain : IExtensionApplication
    {
        public static TrimOfsAlgoExt s_TrimOfsAlgoExtObj = new TrimOfsAlgoExt();

        public static TrimOfsTestExt s_TrimOstTests = new TrimOfsTestExt();

        public static void Initialize()
        {
            GeomExtension.AddExtension(s_TrimOfsAlgoExtObj);

            GeomExtension.AddExtension(s_TrimOstTests);
        }

        /// <summary>
        /// Forwards the host's interface call to the public static Initialize.
        /// </summary>
        void IExtensionApplication.Initialize() => Initialize();

        /// <summary>
        /// Does nothing, so the registered extensions are not removed here.
        /// </summary>
        void IExtensionApplication.Terminate() { }
    }
}
