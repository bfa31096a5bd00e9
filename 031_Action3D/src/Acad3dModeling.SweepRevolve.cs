/*
 * Runs drawing-based regression tests for four 3D modeling commands: tapered extrusion, the same
 * extrusion with an optional shift before comparison, sweep, and revolve. Each test method fills a
 * table of rows that point to source contours, paths, axes and reference solids by their handles
 * in the open drawing. For each row it runs the command through a scripted input string, finds the
 * solid the command added, and compares it with the reference solid within SimplifiedTol. Each new
 * solid is colored by its outcome, and the combined result goes to Common.SetTestResult and the
 * method's return value. PLINETYPE is set to 0 for the run and set back afterwards.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;
using Pelvira.Constants;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.DynamicBlocks;
using Pelvira.Geometry;
using Pelvira.Runtime;
using System.Collections.Generic;
using Pelvira.Mc3D;


namespace Action3D
    {
    partial class Acad3dModeling
        {
//--- Тестирование
        //-----------------------------------------------------------------------------
        // Создание наклонно выдавленной AP-модели.
        [CommandMethod("test_ExtrudeAP", CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.NoTileMode | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        public bool test_a3dm_EAP()
            {
            // The current PLINETYPE value is kept as an object so the same value can be written
            // back after the loop, whatever type the native gate returns.
            object sysVarPlineType = McNativeGate.GetSystemVariable(SystemVariable.PLINETYPE);
            // PLINETYPE is forced to 0 for every command this test runs, so results do not depend
            // on the value the user had set.
            McNativeGate.SetSystemVariable(SystemVariable.PLINETYPE, 0);
            // The reference table depends on the modeling core, because the same source objects
            // have different reference solid handles for each core.
            TestItem_EAP[] ti = null;
            // Rows are grouped by their third constructor argument (0, 2 and -2), and each group
            // repeats the same set of reference solids for a different value.
            if (Service.ModelingCoreType == Modeler3dType.Parasolid)
                {
// Эталоны сделанные в Parasolid
                ti = new TestItem_EAP[] 
                    {
                    new TestItem_EAP(1801, 1802, 0,  2033),
                    new TestItem_EAP(1795, 1796, 0,  2025),
                    new TestItem_EAP(1803, 1806, 0,  2029),
                    new TestItem_EAP(1804, 1805, 0,  2037),
                    new TestItem_EAP(1789, 1790, 0,  2041),
                    new TestItem_EAP(1791, 1792, 0,  5021),
                    new TestItem_EAP(1793, 1794, 0,  2049),
                    new TestItem_EAP(1807, 1808, 0,  2053),
                    new TestItem_EAP(1797, 1798, 0,  5025),
                    new TestItem_EAP(1799, 1800, 0,  2061),
                    new TestItem_EAP(1813, 1814, 0,  5029),
                    new TestItem_EAP(1809, 1810, 0,  5033),
                    new TestItem_EAP(1811, 1812, 0,  5037),

                    new TestItem_EAP(2223, 2224, 2,  6236),
                    new TestItem_EAP(2231, 2234, 2, 11228),
                    new TestItem_EAP(2229, 2230, 2,  5930),
                    new TestItem_EAP(2232, 2233, 2,  5938),
                    new TestItem_EAP(2217, 2218, 2,  5946),
                    new TestItem_EAP(2219, 2220, 2,  5954),
                    new TestItem_EAP(2221, 2222, 2,  5962),
                    new TestItem_EAP(2235, 2236, 2,  5970),
                    new TestItem_EAP(2225, 2226, 2,  5978),
                    new TestItem_EAP(2227, 2228, 2,  5986),
                    new TestItem_EAP(2241, 2242, 2,  5994),
                    new TestItem_EAP(2237, 2238, 2,  6260),
                    new TestItem_EAP(2239, 2240, 2,  6010),

                    new TestItem_EAP(2383, 2384, -2,  6131),
                    new TestItem_EAP(2391, 2394, -2,  6139),
                    new TestItem_EAP(2389, 2390, -2,  6147),
                    new TestItem_EAP(2392, 2393, -2,  6155),
                    new TestItem_EAP(2377, 2378, -2,  6163),
                    new TestItem_EAP(2379, 2380, -2,  6171),
                    new TestItem_EAP(2381, 2382, -2,  6179),
                    new TestItem_EAP(2395, 2396, -2,  6187),
                    new TestItem_EAP(2385, 2386, -2,  6195),
                    new TestItem_EAP(2387, 2388, -2,  6203),
                    new TestItem_EAP(2401, 2402, -2,  6211),
                    new TestItem_EAP(2397, 2398, -2,  6219),
                    new TestItem_EAP(2399, 2400, -2,  6227)
                    };
                }
            else if (Service.ModelingCoreType == Modeler3dType.ACIS)
                {
// Эталоны сделанные в ACIS
                ti = new TestItem_EAP[] 
                    {
                    new TestItem_EAP(1858, 1859, 0,  2025),
                    new TestItem_EAP(1866, 1869, 0,  2029),
                    new TestItem_EAP(1864, 1865, 0,  2033),
                    new TestItem_EAP(1867, 1868, 0,  2037),
                    new TestItem_EAP(1852, 1853, 0,  2041),
                    new TestItem_EAP(1854, 1855, 0,  5021),
                    new TestItem_EAP(1856, 1857, 0,  2049),
                    new TestItem_EAP(1870, 1871, 0,  2053),
                    new TestItem_EAP(1860, 1861, 0,  5025),
                    new TestItem_EAP(1862, 1863, 0,  2061),
                    new TestItem_EAP(1876, 1877, 0,  5029),
                    new TestItem_EAP(1872, 1873, 0,  5033),
                    new TestItem_EAP(1874, 1875, 0,  5037),

                    new TestItem_EAP(2249, 2250, 2, 6236),
                    new TestItem_EAP(2257, 2259, 2, 11479),
                    new TestItem_EAP(2255, 2256, 2, 5930),
                    new TestItem_EAP(2258, 2789, 2, 11582),
                    new TestItem_EAP(2243, 2244, 2, 5946),
                    new TestItem_EAP(2245, 2246, 2, 5954),
                    new TestItem_EAP(2247, 2248, 2, 5962),
                    new TestItem_EAP(2260, 2261, 2, 5970),
                    new TestItem_EAP(2251, 2252, 2, 5978),
                    new TestItem_EAP(2253, 2254, 2, 5986),
                    new TestItem_EAP(2266, 2267, 2, 5994),
                    new TestItem_EAP(2262, 2263, 2, 6260),
                    new TestItem_EAP(2264, 2265, 2, 6010),

                    new TestItem_EAP(2409, 2410, -2, 6131),
                    new TestItem_EAP(2417, 2419, -2, 9284),
                    new TestItem_EAP(2415, 2416, -2, 6147),
                    new TestItem_EAP(2418, 2788, -2, 9288),
                    new TestItem_EAP(2403, 2404, -2, 6163),
                    new TestItem_EAP(2405, 2406, -2, 6171),
                    new TestItem_EAP(2407, 2408, -2, 6179),
                    new TestItem_EAP(2420, 2421, -2, 6187),
                    new TestItem_EAP(2411, 2412, -2, 6195),
                    new TestItem_EAP(2413, 2414, -2, 6203),
                    new TestItem_EAP(2426, 2427, -2, 6211),
                    new TestItem_EAP(2422, 2423, -2, 6219),
                    new TestItem_EAP(2424, 2425, -2, 6227)
                    };
                }    
            else
                {
// "Тест не запущен. Версия используемого ядра 3D-моделирования отличается от версии на которой получены эталоны."
                Common.SetTestResult(false);
                return false;
                }
            // The overall result starts true and is only ever cleared, so one failing row fails
            // the whole test. Every row still runs and is colored.
            bool bret = true;
            foreach (TestItem_EAP item in ti)
                {
                // Each row starts as failed, so an exception thrown before the comparison leaves
                // it counted as a failure.
                bool bres = false;
                try
                    {
                    // The script answers the extrude prompts in a fixed order: the contour as a
                    // selection set, an option id, the taper angle, a second option id, then the
                    // path object. For contour handle 10, angle 5 and path handle 20 it reads
                    // "objset=10 cmdid=4 num=5 cmdid=3 obj=20".
                    string scr = "objset=" + item.mhContour.ToString() +
                                             " cmdid=4 num=" + item.mTaperAngle.ToString() + " cmdid=3" +
                                             " obj=" + item.mhPath.ToString();
                    // The set of existing solids must be captured before the command runs.
                    // Otherwise the later difference could not tell which solid the command
                    // created.
                    List<McObjectId> old3d = Get3dSolidsIds();
                    McContext.TestExecuteCommand("extrude", scr);
                    // The difference against the earlier snapshot gives only the solids the
                    // command added. Index 0 is taken as the result, and an empty list makes the
                    // indexing throw, which the catch turns into a failed row.
                    List<McObjectId> new3d = GetAdded3dSolidsIds(old3d);
                    // The handle in the row is turned back into an object id, so the reference
                    // must still exist in the drawing. A missing reference throws and is caught
                    // like any other failure.
                    bres = Service.Compare3dEntities(McObjectId.FromHandle(item.mhSolid0), new3d[0], SimplifiedTol);
                    // The created solid stays in the drawing and is colored by its result, so a
                    // person can see which rows failed.
                    SetColor(bres, new3d[0]);
                    }
                catch
                    {
                    // Any exception from the script, the lookup or the comparison counts only as a
                    // failed row, and the loop goes on to the next one.
                    bres = false;
                    }
                if (!bres)
                    bret = false;
                }
            // The saved PLINETYPE is written back only after all rows have finished.
            McNativeGate.SetSystemVariable(SystemVariable.PLINETYPE, sysVarPlineType);
            // The combined result is reported through Common, and the same value is returned to
            // the caller.
            Common.SetTestResult(bret);
            return bret;
            }
        //-----------------------------------------------------------------------------
        // Создание наклонно выдавленной AP-модели.
        [CommandMethod("test_ExtrudeAP1", CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.NoTileMode | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        public bool test_a3dm_EAP1()
            {
            // As in the plain tapered extrusion test, PLINETYPE is saved, then pinned to 0 until
            // the loop finishes.
            object sysVarPlineType = McNativeGate.GetSystemVariable(SystemVariable.PLINETYPE);
            McNativeGate.SetSystemVariable(SystemVariable.PLINETYPE, 0);
            // These rows use a five-argument constructor. Source handles are shared by both cores,
            // but the reference solid and point handles differ between them.
            TestItem_EAP[] ti = null;
            if (Service.ModelingCoreType == Modeler3dType.Parasolid)
                {
// Эталоны сделанные в Parasolid
                ti = new TestItem_EAP[] 
                    {
                    new TestItem_EAP(1666, 1659, 2178, 1791, 1771),
                    new TestItem_EAP(1665, 1660, 2199, 1792, 1772),
                    new TestItem_EAP(1664, 1661, 2220, 1793, 1773),
                    new TestItem_EAP(1663, 1662, 2237, 1794, 1774),
                    new TestItem_EAP(1670, 1679, 2254, 1795, 1775),
                    new TestItem_EAP(1669, 1680, 2273, 1796, 1776),
                    new TestItem_EAP(1668, 1681, 2294, 1797, 1777),
                    new TestItem_EAP(1667, 1682, 2311, 1798, 1778),
                    new TestItem_EAP(1674, 1683, 2330, 1799, 1779),
                    new TestItem_EAP(1673, 1684, 2351, 1800, 1780),
                    new TestItem_EAP(1672, 1685, 2368, 1801, 1781),
                    new TestItem_EAP(1671, 1686, 2383, 1802, 1782),
                    new TestItem_EAP(1678, 1687, 2400, 1803, 1783),
                    new TestItem_EAP(1677, 1688, 2421, 1804, 1784),
                    new TestItem_EAP(1676, 1689, 2438, 1805, 1785),
                    new TestItem_EAP(1675, 1690, 2455, 1806, 1786),
                    new TestItem_EAP(1694, 1695, 2472, 1807, 1787),
                    new TestItem_EAP(1693, 1696, 2491, 1808, 1788),
                    new TestItem_EAP(1692, 1697, 2512, 1809, 1789),
                    new TestItem_EAP(1691, 1698, 2527, 1810, 1790),
                    };
                }
            else if (Service.ModelingCoreType == Modeler3dType.ACIS)
                {
// Эталоны сделанные в ACIS
                ti = new TestItem_EAP[] 
                    {
                    new TestItem_EAP(1666, 1659, 1823, 1751, 1771),
                    new TestItem_EAP(1665, 1660, 1840, 1752, 1772),
                    new TestItem_EAP(1664, 1661, 1857, 1753, 1773),
                    new TestItem_EAP(1663, 1662, 1872, 1754, 1774),
                    new TestItem_EAP(1670, 1679, 1901, 1755, 1775),
                    new TestItem_EAP(1669, 1680, 1914, 1756, 1776),
                    new TestItem_EAP(1668, 1681, 1933, 1757, 1777),
                    new TestItem_EAP(1667, 1682, 1950, 1758, 1778),
                    new TestItem_EAP(1674, 1683, 1967, 1759, 1779),
                    new TestItem_EAP(1673, 1684, 1988, 1760, 1780),
                    new TestItem_EAP(1672, 1685, 2005, 1761, 1781),
                    new TestItem_EAP(1671, 1686, 2022, 1762, 1782),
                    new TestItem_EAP(1678, 1687, 2039, 1763, 1783),
                    new TestItem_EAP(1677, 1688, 2056, 1764, 1784),
                    new TestItem_EAP(1676, 1689, 2073, 1765, 1785),
                    new TestItem_EAP(1675, 1690, 2086, 1766, 1786),
                    new TestItem_EAP(1694, 1695, 2103, 1767, 1787),
                    new TestItem_EAP(1693, 1696, 2118, 1768, 1788),
                    new TestItem_EAP(1692, 1697, 2135, 1769, 1789),
                    new TestItem_EAP(1691, 1698, 2152, 1770, 1790),
                    };
                }
            else
                {
// "Тест не запущен. Версия используемого ядра 3D-моделирования отличается от версии на которой получены эталоны."
                Common.SetTestResult(false);
                return false;
                }
            bool bret = true;
            foreach (TestItem_EAP item in ti)
                {
                bool bres = false;
                try
                    {
                    // The script has the same layout as in the plain extrusion test: contour,
                    // option id, taper angle, option id, path.
                    string scr = "objset=" + item.mhContour.ToString() +
                                             " cmdid=4 num=" + item.mTaperAngle.ToString() + " cmdid=3" +
                                             " obj=" + item.mhPath.ToString();
                    List<McObjectId> old3d = Get3dSolidsIds();
                    McContext.TestExecuteCommand("extrude", scr);
                    List<McObjectId> new3d = GetAdded3dSolidsIds(old3d);
                    // The reference object id is resolved once, because the comparison below can
                    // take either of two forms.
                    McObjectId moRef = McObjectId.FromHandle(item.mhSolid0);
                    // A shift is applied only when both point handles are non-zero. If either is
                    // 0, the solids are compared in place.
                    if (item.mhPoint != 0 && item.mhPoint0 != 0)
                        {
                        // The two points are read crosswise: p comes from mhPoint0 and p0 from
                        // mhPoint. The displacement therefore runs from the mhPoint position to
                        // the mhPoint0 position.
                        Point3d p  = McObjectId.FromHandle(item.mhPoint0).GetObjectOfType<DbPoint>().Position;
                        Point3d p0 = McObjectId.FromHandle(item.mhPoint).GetObjectOfType<DbPoint>().Position;
                        // Matrix3d.Displacement(p - p0) is a pure translation. For example, p0 =
                        // (0,0,0) and p = (10,0,5) gives a shift of (10,0,5) with no rotation or
                        // scaling.
                        Matrix3d m = Matrix3d.Displacement(p-p0);
                        // This Compare3dEntities overload takes the matrix between the two solids,
                        // so a reference placed away from the source geometry can still match
                        // within SimplifiedTol.
                        bres = Service.Compare3dEntities(moRef, new3d[0], m, SimplifiedTol);
                        }
                    else
                        bres = Service.Compare3dEntities(moRef, new3d[0], SimplifiedTol);
                    // The result is colored only when the comparison returned without throwing. A
                    // failure in the catch leaves the solid, if one exists, uncolored.
                    SetColor(bres, new3d[0]);
                    }
                catch
                    {
                    bres = false;
                    }
                if (!bres)
                    bret = false;
                }
            McNativeGate.SetSystemVariable(SystemVariable.PLINETYPE, sysVarPlineType);
            Common.SetTestResult(bret);
            return bret;
            }
        //-----------------------------------------------------------------------------
        // Создание поверхности вытягиванием по пути.
        [CommandMethod("test_Sweep", CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.NoTileMode | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        public bool test_a3dm_Sweep()
            {
            // The sweep test uses the same save-and-restore of PLINETYPE around its loop.
            object sysVarPlineType = McNativeGate.GetSystemVariable(SystemVariable.PLINETYPE);
            McNativeGate.SetSystemVariable(SystemVariable.PLINETYPE, 0);
            // Sweep rows hold a contour handle, a path handle, an alignment flag and a reference
            // solid handle. The source handles are the same for both cores, and only the reference
            // handles differ.
            TestItem_Sweep[] ti = null;
            if (Service.ModelingCoreType == Modeler3dType.Parasolid)
                {
// Эталоны сделанные в Parasolid
                ti = new TestItem_Sweep[] 
				    {
				    new TestItem_Sweep(8843, 8844, true, 13006),
				    new TestItem_Sweep(8851, 8854, true, 13011),
				    new TestItem_Sweep(8849, 8850, true, 13016),
				    new TestItem_Sweep(8852, 8853, true, 13021),
				    new TestItem_Sweep(8837, 8838, true, 13026),
				    new TestItem_Sweep(8839, 8840, true, 13031),
				    new TestItem_Sweep(8841, 8842, true, 13036),
				    new TestItem_Sweep(8855, 8856, true, 13041),
				    new TestItem_Sweep(8845, 8846, true, 13046),
				    new TestItem_Sweep(8847, 8848, true, 13051),
				    new TestItem_Sweep(8861, 8862, true, 13056),
				    new TestItem_Sweep(8857, 8858, true, 13061),
				    new TestItem_Sweep(8859, 8860, true, 13066),

				    new TestItem_Sweep(8742, 8751, true, 13071),
				    new TestItem_Sweep(8745, 8752, true, 13076),
				    new TestItem_Sweep(8746, 9506, true, 13081),
				    new TestItem_Sweep(8739, 8754, true, 13086),
				    new TestItem_Sweep(8740, 8755, true, 13091),
				    new TestItem_Sweep(8741, 8756, true, 13096),
				    new TestItem_Sweep(8747, 8757, true, 13101),
				    new TestItem_Sweep(8743, 8758, true, 13106),
				    new TestItem_Sweep(8744, 8759, true, 13111),
				    new TestItem_Sweep(8750, 8760, true, 13116),
				    new TestItem_Sweep(8748, 8761, true, 13121),
				    new TestItem_Sweep(8749, 8762, true, 13126),

				    new TestItem_Sweep(9049, 9050, false, 13136),
				    new TestItem_Sweep(9057, 9060, false, 13141),
				    new TestItem_Sweep(9055, 9056, false, 13146),
				    new TestItem_Sweep(9058, 9059, false, 13151),
				    new TestItem_Sweep(9043, 9044, false, 13156),
				    new TestItem_Sweep(9045, 9046, false, 13161),
				    new TestItem_Sweep(9047, 9048, false, 13166),
				    new TestItem_Sweep(9061, 9062, false, 13171),
				    new TestItem_Sweep(9051, 9052, false, 13176),
				    new TestItem_Sweep(9053, 9054, false, 13181),
				    new TestItem_Sweep(9067, 9068, false, 13186),
				    new TestItem_Sweep(9063, 9064, false, 13191),
				    new TestItem_Sweep(9065, 9066, false, 13196),

				    new TestItem_Sweep(8949, 8958, false, 13201),
				    new TestItem_Sweep(8952, 8959, false, 13206),
				    new TestItem_Sweep(8953, 10063, false, 13211),
				    new TestItem_Sweep(8946, 8960, false, 13216),
				    new TestItem_Sweep(8947, 8961, false, 13221),
				    new TestItem_Sweep(8948, 8962, false, 13226),
				    new TestItem_Sweep(8954, 8963, false, 13231),
				    new TestItem_Sweep(8950, 8964, false, 13236),
				    new TestItem_Sweep(8951, 8965, false, 13241),
				    new TestItem_Sweep(8957, 8966, false, 13246),
				    new TestItem_Sweep(8955, 8967, false, 13251),
				    new TestItem_Sweep(8956, 8968, false, 13256)
				    };			
                }
            else if (Service.ModelingCoreType == Modeler3dType.ACIS)
                {
// Эталоны сделанные в ACIS
                ti = new TestItem_Sweep[] 
				    {
				    new TestItem_Sweep(8843, 8844, true, 12722),
				    new TestItem_Sweep(8851, 8854, true, 12747),
				    new TestItem_Sweep(8849, 8850, true, 12727),
				    new TestItem_Sweep(8852, 8853, true, 12717),
				    new TestItem_Sweep(8837, 8838, true, 12732),
				    new TestItem_Sweep(8839, 8840, true, 12752),
				    new TestItem_Sweep(8841, 8842, true, 12767),
				    new TestItem_Sweep(8855, 8856, true, 12737),
				    new TestItem_Sweep(8845, 8846, true, 12757),
				    new TestItem_Sweep(8847, 8848, true, 13462),
				    new TestItem_Sweep(8861, 8862, true, 12742),
				    new TestItem_Sweep(8857, 8858, true, 12762),
				    new TestItem_Sweep(8859, 8860, true, 12777),

				    new TestItem_Sweep(8742, 8751, true, 12787),
				    new TestItem_Sweep(8745, 8752, true, 12792),
				    new TestItem_Sweep(8746, 9506, true, 12782),
				    new TestItem_Sweep(8739, 8754, true, 12797),
				    new TestItem_Sweep(8740, 8755, true, 12812),
				    new TestItem_Sweep(8741, 8756, true, 12827),
				    new TestItem_Sweep(8747, 8757, true, 12802),
				    new TestItem_Sweep(8743, 8758, true, 12817),
				    new TestItem_Sweep(8744, 8759, true, 12832),
				    new TestItem_Sweep(8750, 8760, true, 12807),
				    new TestItem_Sweep(8748, 8761, true, 12822),
				    new TestItem_Sweep(8749, 8762, true, 12837),

				    new TestItem_Sweep(9049, 9050, false, 12847),
				    new TestItem_Sweep(9057, 9060, false, 12872),
				    new TestItem_Sweep(9055, 9056, false, 12852),
				    new TestItem_Sweep(9058, 9059, false, 12842),
				    new TestItem_Sweep(9043, 9044, false, 12857),
				    new TestItem_Sweep(9045, 9046, false, 12877),
				    new TestItem_Sweep(9047, 9048, false, 12892),
				    new TestItem_Sweep(9061, 9062, false, 12862),
				    new TestItem_Sweep(9051, 9052, false, 12882),
				    new TestItem_Sweep(9053, 9054, false, 12897),
				    new TestItem_Sweep(9067, 9068, false, 12867),
				    new TestItem_Sweep(9063, 9064, false, 12887),
				    new TestItem_Sweep(9065, 9066, false, 12902),

				    new TestItem_Sweep(8949, 8958, false, 12912),
				    new TestItem_Sweep(8952, 8959, false, 12917),
				    new TestItem_Sweep(8953, 10063, false, 12907),
				    new TestItem_Sweep(8946, 8960, false, 12922),
				    new TestItem_Sweep(8947, 8961, false, 12937),
				    new TestItem_Sweep(8948, 8962, false, 12952),
				    new TestItem_Sweep(8954, 8963, false, 12927),
				    new TestItem_Sweep(8950, 8964, false, 12942),
				    new TestItem_Sweep(8951, 8965, false, 12957),
				    new TestItem_Sweep(8957, 8966, false, 12932),
				    new TestItem_Sweep(8955, 8967, false, 12947),
				    new TestItem_Sweep(8956, 8968, false, 12962)
				    };				
                }
            else
                {
// "Тест не запущен. Версия используемого ядра 3D-моделирования отличается от версии на которой получены эталоны."
                Common.SetTestResult(false);
                return false;
                }
            bool bret = true;
            foreach (TestItem_Sweep item in ti)
                {
                bool bres = false;
                try
                    {
                    // The second option id depends on mbAlign: true gives "cmdid=1", false gives
                    // "cmdid=2". So contour 10, path 20 and mbAlign true give "objset=10 cmdid=1
                    // cmdid=1 obj=20".
                    string scr = "objset=" + item.mhContour.ToString() +
                                             " cmdid=1" + (item.mbAlign ? " cmdid=1" : " cmdid=2") +
                                             " obj=" + item.mhPath.ToString();
                    List<McObjectId> old3d = Get3dSolidsIds();
                    // The command name passed to TestExecuteCommand is "sweep", and it consumes
                    // the script in the order built above.
                    McContext.TestExecuteCommand("sweep", scr);
                    // As in the extrusion tests, only the first added solid is compared, even if
                    // the command added more than one.
                    List<McObjectId> new3d = GetAdded3dSolidsIds(old3d);
                    bres = Service.Compare3dEntities(McObjectId.FromHandle(item.mhSolid0), new3d[0], SimplifiedTol);
                    SetColor(bres, new3d[0]);
                    }
                catch
                    {
                    bres = false;
                    }
                // A single false row clears the overall flag, and nothing later sets it back to
                // true.
                if (!bres)
                    bret = false;
                }
            // PLINETYPE is restored after the last sweep row, before the result is reported.
            McNativeGate.SetSystemVariable(SystemVariable.PLINETYPE, sysVarPlineType);
            Common.SetTestResult(bret);
            return bret;
            }
        //-----------------------------------------------------------------------------
        // Создание поверхности вращением.
        [CommandMethod("test_Revolve", CommandFlags.Redraw | CommandFlags.Modal | CommandFlags.NoTileMode | CommandFlags.NoPaperSpace | CommandFlags.NoMultiple)]
        public bool test_a3dm_Revolve()
            {
            // The revolve test also pins PLINETYPE to 0 and restores it after the loop.
            object sysVarPlineType = McNativeGate.GetSystemVariable(SystemVariable.PLINETYPE);
            McNativeGate.SetSystemVariable(SystemVariable.PLINETYPE, 0);
// Эталоны сделанные в Parasolid
            TestItem_Revolve[] ti = new TestItem_Revolve[] 
				    {
				    new TestItem_Revolve(1451, 1455, 90, 120,  1738),
				    new TestItem_Revolve(1452, 1456, 90, 120,  2492),
				    new TestItem_Revolve(1453, 1457, 90, 120,  2496),
				    new TestItem_Revolve(1454, 1458, 90, 120,  2500),
				    new TestItem_Revolve(1459, 1463, 90, 120,  1595),
				    new TestItem_Revolve(1460, 1464, 90, 120,  1599),
				    new TestItem_Revolve(1461, 1465, 90, 120,  4631, 4628, 4629),
				    new TestItem_Revolve(3421, 3422, 90, 120,  4084, 4523, 4627),

				    new TestItem_Revolve(1467, 1471, 0, 360,  1669),
				    new TestItem_Revolve(1468, 1472, 0, 360,  1673),
				    new TestItem_Revolve(1469, 1473, 0, 360,  3572, 4969, 4970),
				    new TestItem_Revolve(1470, 1474, 0, 360,  3653, 4972, 4971),
				    new TestItem_Revolve(1475, 1479, 0, 360,  4183),
				    new TestItem_Revolve(1476, 1480, 0, 360,  1689),
				    new TestItem_Revolve(1477, 1481, 0, 360,  4268, 4521, 4522),
				    new TestItem_Revolve(3395, 3396, 0, 360,  4351, 4440, 4520)		
				    };
            // This table is used whatever the modeling core is, because this method has no
            // core-type branch before the loop.
            bool bret = true;
            foreach (TestItem_Revolve item in ti)
                {
                bool bres = false;
                try
                    {
                    // The revolve script selects the contour, passes an option id, gives the axis
                    // object, passes another option id, then two numbers: the start angle and the
                    // increment. Contour 10, axis 20 and angles 90 and 120 give "objset=10 cmdid=1
                    // obj=20 cmdid=1 num=90 num=120".
                    string scr = "objset=" + item.mhContour.ToString() +
                                             " cmdid=1" + " obj=" + item.mhAxis.ToString() +
                                             " cmdid=1" + " num=" + item.mStartAngle.ToString() +
                                             " num=" + item.mIncAngle.ToString();
                    List<McObjectId> old3d = Get3dSolidsIds();
                    // The added solid is found through the same snapshot-and-difference steps used
                    // by the other tests.
                    McContext.TestExecuteCommand("revolve", scr);
                    List<McObjectId> new3d = GetAdded3dSolidsIds(old3d);
                    McObjectId moRef = McObjectId.FromHandle(item.mhSolid0);
                    // Only rows whose two point handles are both non-zero get a translated
                    // comparison. All other rows compare the solids in place.
                    if (item.mhPt0 != 0 && item.mhPt != 0)
                        {
                        // As in the second extrusion test, p is read from mhPt0 and p0 from mhPt,
                        // so the shift runs from the mhPt point to the mhPt0 point.
                        Point3d p  = McObjectId.FromHandle(item.mhPt0).GetObjectOfType<DbPoint>().Position;
                        Point3d p0 = McObjectId.FromHandle(item.mhPt).GetObjectOfType<DbPoint>().Position;
                        Matrix3d m = Matrix3d.Displacement(p-p0);
                        // The translation is passed to the comparison so that a reference solid
                        // drawn at another location can match the new solid within SimplifiedTol.
                        bres = Service.Compare3dEntities(moRef, new3d[0], m, SimplifiedTol);
                        }
                    else
                        bres = Service.Compare3dEntities(moRef, new3d[0], SimplifiedTol);
                    // Coloring happens only on the path that did not throw, just like in the other
                    // three tests.
                    SetColor(bres, new3d[0]);
                    }
                catch
                    {
                    bres = false;
                    }
                if (!bres)
                    bret = false;
                }
            // PLINETYPE is restored to the value read at the start of this method.
            McNativeGate.SetSystemVariable(SystemVariable.PLINETYPE, sysVarPlineType);
            Common.SetTestResult(bret);
            // Returns the same combined flag already reported through Common.SetTestResult.
            return bret;
            }
        }
    }
