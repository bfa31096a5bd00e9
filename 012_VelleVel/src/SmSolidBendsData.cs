using System.Collections.Generic;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    // The class as SmSheetSolid.OtherVersion.cs holds it (that file is another version of SmSheetSolid and stays out of the build).
    public class SmSolidBendsData : SmC3dBendsData
    {
        /// <summary>
        /// Имена граней линий сгиба тонколистого тела. Временное решение, пока в C3D нет объекта, где это можно хранить.
        /// </summary>
        public List<MbSMBendNames> m_sheetSolidBendNames;
    }
}
