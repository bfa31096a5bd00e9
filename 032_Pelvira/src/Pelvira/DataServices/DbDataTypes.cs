/*
 * Integer type codes for database data kinds, grouped in numeric bands: general kinds at 200–570,
 * vessel parts mostly at 301–334, drawing, table, template and project kinds at 600–650, building
 * objects at 670–680, and calculation, stamp, network and material kinds above that. Each constant
 * holds a distinct value, so a code maps back to at most one name. Because they are const, their
 * values are copied into every assembly that uses them, so changing one means rebuilding those
 * users.
 */
using Pelvira.DatabaseServices;
using Pelvira.Geometry;

namespace Pelvira.DataServices
{
    public static class DbDataTypes
    {
        public const int Default = 200;
        public const int Arrays = 550;
        public const int Sketch = 500;
        public const int CellStyles = 570;
        public const int Shaftcalc = 800;
        /// <summary>
        /// VesselShell is 316, above most vessel parts at 301–314, and VesselBoss (317) and
        /// PipeFlange (318) follow it.
        /// </summary>
        public const int VesselShell = 316;
        public const int VesselHead = 301;
        public const int VesselRing = 302;
        public const int VesselHatch = 303;
        public const int VesselWindow = 304;
        public const int VesselRestHorizontal = 305;
        public const int VesselFlange = 306;
        public const int VesselFlangePacking = 307;
        /// <summary>
        /// VesselVerticalProp (309) is declared before VesselVerticalLeg (308); only the values
        /// matter, not the order.
        /// </summary>
        public const int VesselVerticalProp = 309;
        public const int VesselVerticalLeg = 308;
        public const int VesselFitting = 310;
        public const int VesselFittingExtra = 311;
        public const int VesselAdapter = 312;
        /// <summary>
        /// VesselAssembly is 615, far from the other vessel codes, so a range test on 301–334 would
        /// miss it.
        /// </summary>
        public const int VesselAssembly = 615;
        public const int VesselOther = 330;
        public const int VesselCalculation = 334;
        public const int VesselPassage = 313;
        public const int VesselBoss = 317;
        public const int PipeFlange = 318;
        public const int VesselBeam = 314;
        public const int Dwg = 600;
        public const int Table = 601;
        public const int Bath = 645;
        public const int RivetTemplates = 646;
        public const int ObjTemplates = 647;
        public const int Markers = 648;
        public const int Templates = 649;
        public const int Groups2 = 650;
        public const int System = 630;
        public const int Collection = 631;
        public const int Pprproj = 632;
        public const int Pprsign = 633;
        public const int Wizard = 634;
        public const int ObjWindow = 670;
        public const int ObjWall = 671;
        public const int ObjWallModifier = 672;
        public const int ObjWallobject = 673;
        public const int ObjObject = 674;
        public const int ObjColumn = 675;
        public const int ObjOpening = 676;
        public const int ObjSlab = 677;
        public const int ObjRoof = 678;
        /// <summary>
        /// ObjDoor is 680 and 679 is unassigned, so the building-object codes 670–680 are not
        /// contiguous.
        /// </summary>
        public const int ObjDoor = 680;
        public const int BeamCalcProfiles = 725;
        public const int Profiles = 726;
        public const int Piles = 750;
        public const int Craneaddon = 751;
        public const int Cranegr = 752;
        public const int Stamps = 806;
        public const int Stamps2 = 807;
        public const int Title = 809;
        public const int NetConnector = 820;
        public const int NetTrace = 821;
        public const int NetEquipment = 822;
        public const int Material = 900;
        public const int Joint3DTemplate = 910;
    }
}
