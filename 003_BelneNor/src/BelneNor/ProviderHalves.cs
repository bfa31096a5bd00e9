// The halves of two wrappers that their files call but do not hold: the release of the native
// provider surrogate and the reading of the vestiges data's parts from the kernel.
using System;

namespace BelneNor
{
    public abstract partial class ConvertorProperty3DProvider
    {
        private unsafe void ReleaseNativeProvider() { if (m_nativeProvider != null) Module1.DeleteConvertorProperty3DSurrogate(m_nativeProvider); m_nativeProvider = null; }
    }

    public sealed partial class GetVestigesTransData
    {
        // The parts stay owned by the native data: the wrappers only view them.
        private unsafe void InitProperty()
        {
            m_FormPlace = new MbPlacement3D(new IntPtr(Module1.GetVestigesTransDataFormPlace(NPtr)), false);
            m_PrObjects = new MbProjectionsObjects(Module1.GetVestigesTransDataPrObjects(NPtr), false);
            m_Vestiges = new MbVEFVestiges(new IntPtr(Module1.GetVestigesTransDataVestiges(NPtr)), false);
            m_VisMode = new MbMapVisibilityMode(Module1.GetVestigesTransDataVisMode(NPtr), false);
        }
    }
}
