/*
 * Keeps process-wide UI and diagnostic state in static fields and wraps a few calls with default
 * arguments, naming the class throughout by way of the Acme alias of the Pelvira namespace.
 * initMcContext fills the two shared ImageList fields, and CommonImageList and
 * CommonImageListDisabled hand out their Images collections, so those properties depend on
 * initMcContext having returned 1 first. uninitMcContext only asks the tab manager to uninitialize
 * and leaves the image lists and the testing-mode stack as they are. PushTestingMode and
 * PopTestingMode keep a native stack of saved testing-mode flags so nested changes unwind last in,
 * first out, while TestingMode reads the live flag from Module1. The nested enums supply numeric
 * codes for these and other calls, several with aliases that share one value.
 */
using System;
using Acme = Pelvira; // the class was declared under a placeholder name; callers name Pelvira.AplicationServices.McContext

namespace Pelvira.AplicationServices
{
    public static partial class McContext
    {
        /// <summary>
        /// Shared list filled by initMcContext from GetImageList(true) and exposed through
        /// CommonImageList; it stays null until that call, and each later call replaces it.
        /// </summary>
        internal static System.Windows.Forms.ImageList imgList;
        
        /// <summary>
        /// Counterpart filled from GetImageList(false) and exposed through CommonImageListDisabled.
        /// It is requested only after imgList came back non-null, so after a failed first load it
        /// keeps whatever value it had before.
        /// </summary>
        internal static System.Windows.Forms.ImageList imgListDisabled;
        
        /// <summary>
        /// Read here only by uninitMcContext, which calls Uninit on it when it is not null; the
        /// field is not cleared afterwards, so a second uninitMcContext reaches the same instance
        /// again.
        /// </summary>
        internal static Pelvira.ApplicationServices.McTabManager m_TabManager;
        
        internal static Pelvira.ApplicationServices.McTheme m_Theme;
        
        /// <summary>
        /// Native stack of saved testing-mode bytes, one for each PushTestingMode not yet matched
        /// by PopTestingMode. It is null until the first push creates it, and both methods test it
        /// for null before use. Reading or writing it needs an unsafe context.
        /// </summary>
        internal static unsafe NativeBlock1172* s_pTestingModes;
        
        /// <summary>
        /// Returns 1 when both image lists were obtained and 0 as soon as either comes back null.
        /// The enabled list is requested first; if it is null, the disabled list is not requested
        /// at all. If only the disabled list is null, imgList keeps the list just loaded even
        /// though the result is 0. Check the result before reading CommonImageList or
        /// CommonImageListDisabled.
        /// </summary>
        internal static int initMcContext()
        {
            // The list obtained with true becomes the shared enabled list; the call with false
            // below gives the list stored as imgListDisabled.
            Acme.AplicationServices.McContext.imgList = Acme.AplicationServices.McContext.GetImageList(true);
            
            if (Acme.AplicationServices.McContext.imgList == null)
            {
                return 0;
            }
            
            Acme.AplicationServices.McContext.imgListDisabled = Acme.AplicationServices.McContext.GetImageList(false);
            
            if (Acme.AplicationServices.McContext.imgListDisabled == null)
            {
                return 0;
            }
            
            // Both counts go into the discard and nothing uses them; the result of initMcContext
            // depends only on the two null tests above.
            _ = Acme.AplicationServices.McContext.imgList.Images.Count;
            
            _ = Acme.AplicationServices.McContext.imgListDisabled.Images.Count;
            
            return 1;
        }
        
        /// <summary>
        /// Tears down only the tab manager. It does nothing when m_TabManager is null, and it does
        /// not release the image lists, reset the testing-mode stack or clear the field after
        /// Uninit.
        /// </summary>
        internal static void uninitMcContext()
        {
            if (Acme.AplicationServices.McContext.m_TabManager != null)
            {
                Acme.AplicationServices.McContext.m_TabManager.Uninit();
            }
        }
        
        /// <summary>
        /// Returns the Images collection of the shared enabled list on every call, so all callers
        /// see and change the same collection. There is no null test: reading it before
        /// initMcContext has stored a list throws NullReferenceException.
        /// </summary>
        public static System.Windows.Forms.ImageList.ImageCollection CommonImageList
        {
            get
            {
                return Acme.AplicationServices.McContext.imgList.Images;
            }
        }
        
        /// <summary>
        /// Works like CommonImageList but over imgListDisabled, which initMcContext loads second.
        /// After an init that stopped at the first list, this field is still null or holds its
        /// earlier list.
        /// </summary>
        public static System.Windows.Forms.ImageList.ImageCollection CommonImageListDisabled
        {
            get
            {
                return Acme.AplicationServices.McContext.imgListDisabled.Images;
            }
        }
        
        /// <summary>
        /// These overloads fill in defaults and forward to the three-argument form. This one keeps
        /// the caller's message type and passes false for HideCallPoint.
        /// </summary>
        public static void DebugOutputMessage(string message, Acme.AplicationServices.McContext.DebugMessageTypeEnum typeMessage)
        {
            Acme.AplicationServices.McContext.DebugOutputMessage(message, typeMessage, false);
        }
        
        /// <summary>
        /// Keeps the caller's HideCallPoint and uses the Simple message type, value 0.
        /// </summary>
        public static void DebugOutputMessage(string message, bool HideCallPoint)
        {
            Acme.AplicationServices.McContext.DebugOutputMessage(message, Acme.AplicationServices.McContext.DebugMessageTypeEnum.Simple, HideCallPoint);
        }
        
        /// <summary>
        /// Applies both defaults at once, Simple type and HideCallPoint false. It makes the same
        /// call the two overloads above would make with those values.
        /// </summary>
        public static void DebugOutputMessage(string message)
        {
            Acme.AplicationServices.McContext.DebugOutputMessage(message, Acme.AplicationServices.McContext.DebugMessageTypeEnum.Simple, false);
        }
        
        /// <summary>
        /// Forwards with false as the second argument; cmd itself is passed on unchanged.
        /// </summary>
        public static void ExecuteCommand(string cmd)
        {
            Acme.AplicationServices.McContext.ExecuteCommand(cmd, false);
        }
        
        /// <summary>
        /// Registers with no checked-state callback. The null is cast to IsCmdCheckedDelegate so it
        /// binds to that parameter, while the caller's enabled callback and flags pass through
        /// unchanged.
        /// </summary>
        public static void RegisterCommand(string CommandName, Acme.CommandDelegate ExecuteCallback, Acme.IsCmdEnabledDelegate IsEnabledcallback, Acme.Runtime.CommandFlags Flags)
        {
            Acme.AplicationServices.McContext.RegisterCommand(CommandName, ExecuteCallback, IsEnabledcallback, (Acme.IsCmdCheckedDelegate)null, Flags);
        }
        
        /// <summary>
        /// Passes null for both the enabled and the checked callback. The casts fix the parameter
        /// type of each null argument, so only the execute callback and the flags come from the
        /// caller.
        /// </summary>
        public static void RegisterCommand(string CommandName, Acme.CommandDelegate ExecuteCallback, Acme.Runtime.CommandFlags Flags)
        {
            Acme.AplicationServices.McContext.RegisterCommand(CommandName, ExecuteCallback, (Acme.IsCmdEnabledDelegate)null, (Acme.IsCmdCheckedDelegate)null, Flags);
        }
        
        /// <summary>
        /// Reads the live flag from Module1 each time rather than the saved stack, so it reflects
        /// setTestingMode calls made by PushTestingMode, PopTestingMode or any other caller.
        /// </summary>
        public static bool TestingMode
        {
            get
            {
                return Module1.isInTestingMode();
            }
        }
        
        /// <summary>
        /// Saves the current testing-mode flag on the native stack, then sets the flag to On; pair
        /// each call with one PopTestingMode so nested scopes restore in reverse order. Example:
        /// with the flag off, PushTestingMode(true) saves 0 and turns it on, and
        /// PushTestingMode(false) then saves 1 and turns it off. The first PopTestingMode turns it
        /// back on and the second turns it off again.
        /// </summary>
        public static unsafe void PushTestingMode(bool On)
        {
            // Creates the stack lazily on the first push; later pushes reuse the stored pointer.
            if (Acme.AplicationServices.McContext.s_pTestingModes == null)
            {
                // Requests 24 bytes of raw memory from McAlloc for the stack object, which is then
                // initialized in place.
                NativeBlock1172* pMemory = (NativeBlock1172*)Module1.McAlloc(24ul);
                NativeBlock1172* pStack;
                // Set only once McInitArray returns, so the finally block can tell a completed
                // construction from one that threw.
                bool bConstructed = false;
                try
                {
                    // When McAlloc returns null, McInitArray is skipped and pStack is null, which
                    // still counts as constructed.
                    pStack = pMemory != null ? Module1.McInitArray(pMemory) : null;
                    bConstructed = true;
                }
                finally
                {
                    // If McInitArray threw, the raw block goes back to McDelete and the exception
                    // continues to the caller. s_pTestingModes is still null, so the next push
                    // tries the allocation again.
                    if (!bConstructed)
                    {
                        Module1.McDelete(pMemory);
                    }
                }
                
                // Stored only after construction finished, so the field never points at a block
                // whose initialization threw.
                Acme.AplicationServices.McContext.s_pTestingModes = pStack;
            }
            
            // Captures the flag before changing it, as byte 1 for on and 0 for off, because this
            // saved value is what PopTestingMode restores.
            var nPrevState = ((byte)(Module1.isInTestingMode() ? 1 : 0));
            Module1.McPushValue(Acme.AplicationServices.McContext.s_pTestingModes, nPrevState);
            // The flag changes only after the old value was pushed, so if McPushValue throws, the
            // testing mode stays as it was.
            Module1.setTestingMode(On);
        }
        
        /// <summary>
        /// Restores the flag saved by the most recent unmatched PushTestingMode and removes that
        /// entry. When no stack exists yet or it is empty, the call does nothing and the current
        /// flag is left as is, so an extra pop has no effect.
        /// </summary>
        public static unsafe void PopTestingMode()
        {
            if ((Acme.AplicationServices.McContext.s_pTestingModes != null
                        && !Module1.McArrayIsEMPTY(Acme.AplicationServices.McContext.s_pTestingModes)))
            {
                // Any nonzero byte at the top counts as on; only 0 turns the mode off.
                var nPrevState = ((byte)(*Module1.McGetTopPtr(Acme.AplicationServices.McContext.s_pTestingModes) == 0 ? 0 : 1));
                Module1.setTestingMode((nPrevState != 0));
                // The entry is popped only after the value behind McGetTopPtr has been read and
                // applied, so the read is made on the entry being removed.
                Module1.McPop(Acme.AplicationServices.McContext.s_pTestingModes);
            }
        }
        
        /// <summary>
        /// Explicit codes 0 through 5 with no gaps. The enum is int-based, so default(AppNameType)
        /// is Full.
        /// </summary>
        public enum AppNameType
        {
            Full = 0,
            
            Main = 1,
            
            Mod = 2,
            
            Short = 3,

            Verbose = 4,

            ProductName = 5,
        }
        
        /// <summary>
        /// Starts at 1 and has only Main and Mod. A zero value, such as default(CompDevNameType),
        /// matches no named member.
        /// </summary>
        public enum CompDevNameType
        {
            Main = 1,
            
            Mod = 2,
        }
        
        /// <summary>
        /// Codes 0 through 100 run without gaps, and the next explicit values jump to 122, 123, 126
        /// and 134, so the numbers in between have no name. Later members include aliases that
        /// share a value with an earlier one, and these compare equal to it.
        /// </summary>
        public enum DataPathType
        {
            HELP = 0,
            
            CORE_ROOT = 1,

            CORE_DIR = 2,

            APP_ROOT = 3,

            START_DIR = 4,

            EXAMPLES = 5,

            UPDATE = 6,

            FONTS = 7,

            DATA_ALL_RO = 8,

            DATA_ALL_RW = 9,

            DATA_RO = 10,

            DATA_USER = 11,

            DATA_USER_DOC = 12,

            DATA_TEMPLATE = 13,

            DATA_STDPARTS_CATALOG = 14,

            DATA_EMPTY_PATH = 15,

            DATA_LICENSES = 16,

            DATA_FILE_SpecSymb_txt = 17,

            DATA_FILE_DbTemplate3 = 18,

            DATA_FILE_StdDB = 19,

            DATA_FILE_DbFavorites = 20,

            DATA_FILE_Fits_dat = 21,

            DATA_FILE_Fits_txt = 22,

            DATA_FILE_Settings_xml = 23,

            DATA_FILE_tinfo_xml = 24,

            DATA_FILE_quicksel_dat = 25,

            DATA_FILE_boms_mdb = 26,

            DATA_FILE_ArrTempl_vrl = 27,

            DATA_FILE_spcrec_xls = 28,

            DATA_FILE_coildata_mdb = 29,

            DATA_FILE_ShaftCalcTemplate_ctp = 30,

            DATA_FILE_McsHatchBH_pat = 31,

            DATA_FILE_McsHatchBG_pat = 32,

            DATA_FILE_spctmpl_xls = 33,

            DATA_FILE_spcgroup3_xls = 34,

            DATA_FILE_spcgroupb_xls = 35,

            DATA_FILE_stuff_mcm = 36,

            DATA_FILE_Surf_txt = 37,

            DATA_FILE_Tolerance_txt = 38,

            DATA_FILE_SPDS_ntb = 39,

            DATA_FILE_Default_ntb = 40,

            DATA_FILE_SpcDocNames_txt = 41,

            DATA_FILE_sizechain_dat = 42,

            DATA_FILE_AppOptions_xml = 43,

            DATA_FILE_CorpOptions_xml = 44,

            DATA_FILE_Options_AI_icf = 45,

            DATA_FILE_ObjSettings_AI_cfg = 46,

            DATA_FILE_Options_SPOT_icf = 47,

            DATA_FILE_ObjSettings_SPOT_cfg = 48,

            DATA_FILE_DefaultNtbPage = 49,

            DATA_FILE_FindTemplates = 50,

            DATA_FILE_SetupSettings = 51,

            DATA_FILE_boms_xml = 52,

            DATA_PARAM_def_profile = 53,

            DATA_FILE_std_help = 54,

            DATA_AppPrefix = 55,

            DATA_AppPrefixLocal = 56,

            DATA_FILE_albums_xml = 57,

            DATA_FILE_projects_xml = 58,

            DATA_FILE_spr_xml = 59,

            DATA_FILE_coils_xml = 60,

            DATA_SPEC_menu_group = 61,

            DATA_FILE_rocktypes_xml = 62,

            DATA_FILE_defppr_xml = 63,

            DATA_SPEC_DefStd = 64,

            DATA_FILE_defprj = 65,

            DATA_FILE_prjRules = 66,

            DATA_FILE_spds_dat = 67,

            DATA_FILE_techfilter = 68,

            DATA_FILE_spdswalls_xml = 69,

            DATA_FILE_spdsrooms_xml = 70,

            DATA_FILE_spdsrooms_flooring_section_dwg = 71,

            DATA_FILE_gear_analyzer_base_xml = 72,

            DATA_REG_PATH = 73,

            DATA_FILE_menu_cfg = 74,

            DATA_FILE_menu_dll = 75,

            DATA_ALL_RO_LOC = 76,

            DATA_ALL_RW_LOC = 77,

            DATA_TEMPLATE_LOC = 78,

            DATA_USER_LOC = 79,

            DATA_RO_LOC = 80,

            DATA_FILE_MaterialsDB_xml = 81,

            DATA_FILE_BuildingsDB_xml = 82,

            DATA_FILE_ppr2gs_xslt = 83,

            DATA_FILE_ppr3arps_xslt = 84,

            DATA_FILE_ppr3csv_xslt = 85,

            DATA_FILE_ppr3gs_xslt = 86,

            DATA_FILE_ppr3mspj_xslt = 87,

            DATA_FILE_RFSpecification_xml = 88,

            DATA_Reports_templates = 89,

            DATA_Culture_SubDirectory = 90,

            DATA_FILE_ImageList = 91,

            DATA_FILE_SpecificationExportXml = 92,

            DATA_FILE_gear_analyzer_report_template_rtf = 93,

            DATA_FILE_gear_analyzer_geom_report_template_rtf = 94,

            DATA_TESTS_DATA = 95,

            SMPL_BIM = 96,

            DATA_FILE_ScheduleUnits_xml = 97,

            DATA_FILE_mspjppr6_xslt = 98,

            DATA_FILE_KmCSections_xml = 99,

            DATA_FILE_KmMaterials_xml = 100,

            /// <summary>
            /// Code 122, which IfcImportSettings below also uses.
            /// </summary>
            DATA_FILE_IfcImportDefaultSettings_xml = 122,

            /// <summary>
            /// Code 123, which IfcImportSettingsFile and IfcImportSettingsUserFile also use. All
            /// three names are the same value, so a comparison cannot tell them apart, and
            /// converting 123 to text yields only one of the names.
            /// </summary>
            DATA_FILE_IfcImportSettings_xml = 123,

            DATA_FILE_SpecRecsGroupingNameReplace_txt = 126,
            
            /// <summary>
            /// Code 134, which BcfExtensionsSchema also uses.
            /// </summary>
            DATA_FILE_BcfExtensions_xsd = 134,
/// <summary>
/// Alias of DATA_USER, so UserAppData and DATA_USER both equal 11 and compare equal.
/// </summary>
UserAppData = DATA_USER,
/// <summary>
/// An explicit value far above the file codes; NETPath3 follows at 1001.
/// </summary>
FSRootPath = 1000,
/// <summary>
/// Members after this that have no explicit value take the previous value plus one. User is 9002,
/// MGD_Sys_Profile through MGD_Dwg_RoomsFloorFinishConstructions are 9101 to 9103, and
/// SearchSymbols through CommonIcvdataFolder are 9201 to 9207 after Localize at 9200.
/// </summary>
NETPath3 = 1001
    , Addins = 9001, User // names 012 uses
    , IfcImportSettings = DATA_FILE_IfcImportDefaultSettings_xml, IfcImportSettingsFile = DATA_FILE_IfcImportSettings_xml, IfcImportSettingsUserFile = DATA_FILE_IfcImportSettings_xml, BcfExtensionsSchema = DATA_FILE_BcfExtensions_xsd // names 025 uses
    , ApplicationData = 9100, MGD_Sys_Profile, MGD_Xml_DefaultFloorings, MGD_Dwg_RoomsFloorFinishConstructions // names 022 uses
    , Localize = 9200, SearchSymbols, System, Resource, DialogsDefaults, kRuntime, kRuntimeEn, CommonIcvdataFolder // names 009, 019, 021 use
}
        
        /// <summary>
        /// Message kinds taken by DebugOutputMessage. Simple (0) is the type the shorter overloads
        /// pick and is also default(DebugMessageTypeEnum).
        /// </summary>
        public enum DebugMessageTypeEnum
        {
            Simple = 0,
            
            Error = 1,
            
            Warning = 2,
/// <summary>
/// Alias of Warning, so both are 2 and equal each other.
/// </summary>
message_Warning = Warning,
/// <summary>
/// ClearPanel is 3, and Information follows with an explicit 9001, which leaves 4 to 9000 unnamed.
/// </summary>
ClearPanel = 3
    , Information = 9001 // names 012 uses
}
        
        /// <summary>
        /// Image codes 0 through 728 run without gaps and are followed by aliases and two further
        /// codes. Look-alike names often carry unrelated numbers, as the notes below show, so pick
        /// members by name rather than by arithmetic on neighbours.
        /// </summary>
        public enum Images
        {
            IMG_HELP = 0,
            
            IMG_REFRESH = 1,
            
            IMG_CREATE = 2,
            
            IMG_DELETE = 3,
            
            IMG_CONSTRAINT_MATE = 4,
            
            IMG_CONSTRAINT_INSERT = 5,
            
            IMG_CONSTRAINT_ANGLE = 6,
            
            IMG_CONSTRAINT_PARAMETERS = 7,
            
            IMG_CONSTRAINT_AXIS = 8,
            
            IMG_CONSTRAINT_RELATION = 9,
            
            IMG_CONSTRAINT_DIRECTION = 10,
            
            IMG_CONSTRAINT_RESERVED = 11,
            
            IMG_CONSTRAINT_SINGLEDIRECT = 12,
            
            IMG_CONSTRAINT_BIDIRECT = 13,
            
            IMG_CONSTRAINT_CONTRDIRECT = 14,
            
            IMG_CONSTRAINT_CODIRECT = 15,
            
            IMG_EDIT = 16,
            
            IMG_LOCKED = 17,
            
            IMG_UNLOCKED = 18,
            
            IMG_LAMP_GREEN = 19,
            
            IMG_LAMP_RED = 20,
            
            IMG_HIDEN_OBJECT = 21,
            
            IMG_NEW_FOLDER = 22,
            
            IMG_INSERTOBJECT = 23,
            
            IMG_PREVIEW = 24,
            
            IMG_OBJECT = 25,
            
            IMG_DOCUMENT = 26,
            
            IMG_ROOT = 27,
            
            IMG_NOTE_ADD = 28,
            
            IMG_NOTE_REMOVE = 29,
            
            IMG_NOTE_SIMPLE = 30,
            
            IMG_NOTE_CORNER = 31,
            
            /// <summary>
            /// IMG_ARR_* members (32 to 36, then 75, 272 and 273) are separate codes from the
            /// IMG_ARROW_* members that start at 113. For example, IMG_ARR_OPEN90 is 273 while
            /// IMG_ARROW_OPEN90 is 121.
            /// </summary>
            IMG_ARR_NONE = 32,
            
            IMG_ARR_ARROW = 33,
            
            IMG_ARR_POINT = 34,
            
            IMG_ARR_OPEN = 35,
            
            IMG_ARR_HALF = 36,
            
            IMG_ALIGN_LEFT = 37,
            
            IMG_ALIGN_CENTER = 38,
            
            IMG_ALIGN_RIGHT = 39,
            
            IMG_SPECSYMB = 40,
            
            IMG_ADDLEADER = 41,
            
            IMG_MATCHPROP = 42,
            
            IMG_NOTE_SURFACE = 43,
            
            IMG_NOTE_DIM = 44,
            
            IMG_NOTE_OTHER = 45,
            
            IMG_SYM_DIAMETER = 46,
            
            IMG_SYM_GRADUS = 47,
            
            IMG_SYM_PLUSMINUS = 48,
            
            IMG_SYM_PARAGRAPH = 49,
            
            IMG_SYM_SNAKE = 50,
            
            IMG_SYM_QUOTE = 51,
            
            IMG_SYM_UNQUOTE = 52,
            
            IMG_SYM_NUMBER = 53,
            
            IMG_SYM_LGRADIENT = 54,
            
            IMG_SYM_RGRADIENT = 55,
            
            IMG_SYM_LCONICITY = 56,
            
            IMG_SYM_RCONICITY = 57,
            
            IMG_SYM_DOG = 58,
            
            IMG_SYM_PI = 59,
            
            IMG_SYM_RTCORNER = 60,
            
            IMG_SYM_CANCEL = 61,
            
            /// <summary>
            /// IMG_EMPTY (62) and IMG_EMPTY_IMG (170) are separate codes, not aliases.
            /// </summary>
            IMG_EMPTY = 62,
            
            /// <summary>
            /// IMG_SURF_DIR1 to DIR3 are 63 to 65, but the next three run DIR6 = 66, DIR5 = 67,
            /// DIR4 = 68, and DIR7 is 155. The digit after DIR therefore cannot be turned into a
            /// value by adding a fixed offset.
            /// </summary>
            IMG_SURF_DIR1 = 63,
            
            IMG_SURF_DIR2 = 64,
            
            IMG_SURF_DIR3 = 65,
            
            IMG_SURF_DIR6 = 66,
            
            IMG_SURF_DIR5 = 67,
            
            IMG_SURF_DIR4 = 68,
            
            IMG_MARK_MARK = 69,
            
            IMG_MARK_STAMP = 70,
            
            IMG_SELECT_LINE = 71,
            
            IMG_OPTIONS = 72,
            
            IMG_GOST = 73,
            
            IMG_SURF_DIM = 74,
            
            IMG_ARR_OBLIQUE = 75,
            
            IMG_MULTIPLE_INSERT = 76,
            
            IMG_AUTO_REPEAT = 77,
            
            /// <summary>
            /// IMG_METAL1 to IMG_METAL16 are 78 to 93, which is 77 plus the number. IMG_METAL17 to
            /// IMG_METAL21 are 665 to 669, which is 648 plus the number, so no single offset covers
            /// all of them.
            /// </summary>
            IMG_METAL1 = 78,
            
            IMG_METAL2 = 79,
            
            IMG_METAL3 = 80,
            
            IMG_METAL4 = 81,
            
            IMG_METAL5 = 82,
            
            IMG_METAL6 = 83,
            
            IMG_METAL7 = 84,
            
            IMG_METAL8 = 85,
            
            IMG_METAL9 = 86,
            
            IMG_METAL10 = 87,
            
            IMG_METAL11 = 88,
            
            IMG_METAL12 = 89,
            
            IMG_METAL13 = 90,
            
            IMG_METAL14 = 91,
            
            IMG_METAL15 = 92,
            
            IMG_METAL16 = 93,
            
            IMG_POW2 = 94,
            
            IMG_POW3 = 95,
            
            IMG_DELTA = 96,
            
            IMG_SINGLE_STROKE = 97,
            
            IMG_DOUBLE_STROKE = 98,
            
            IMG_RULER = 99,
            
            IMG_MATERIALS = 100,
            
            IMG_EDITTEXT = 101,
            
            IMG_FORMAT = 102,
            
            IMG_OPEN_OPTIONS = 103,
            
            IMG_SAVE_OPTIONS = 104,
            
            IMG_SURF = 105,
            
            IMG_CORNER_STAMP = 106,
            
            IMG_CHANGE_ARBOR_SEGMENT = 107,
            
            /// <summary>
            /// IMG_VS_TURNED is 108 and IMG_VS_UNFOLDED is 109 here, while IMG_VS_ROTATED is 312
            /// and IMG_VS_ROTATED2 is 635 further down.
            /// </summary>
            IMG_VS_TURNED = 108,
            
            IMG_VS_UNFOLDED = 109,
            
            IMG_DOWN = 110,
            
            IMG_DIALOG = 111,
            
            IMG_ASSOCIATION = 112,
            
            IMG_ARROW_NONE = 113,
            
            IMG_ARROW_ARROW = 114,
            
            IMG_ARROW_DOT = 115,
            
            IMG_ARROW_OBLIQUE = 116,
            
            IMG_ARROW_BASE = 117,
            
            IMG_ARROW_OPEN = 118,
            
            IMG_ARROW_HALF = 119,
            
            IMG_ARROW_LEG = 120,
            
            IMG_ARROW_OPEN90 = 121,
            
            IMG_ARROW_UNKNOWN = 122,
            
            /// <summary>
            /// IMG_FIX_SYMBOL1 to 7 are 123 to 129. IMG_FIX_OK (130) and IMG_FIX_CANCEL (131) come
            /// before IMG_FIX_SYMBOL8 at 132 and IMG_FIX_SYMBOL9 at 133.
            /// </summary>
            IMG_FIX_SYMBOL1 = 123,
            
            IMG_FIX_SYMBOL2 = 124,
            
            IMG_FIX_SYMBOL3 = 125,
            
            IMG_FIX_SYMBOL4 = 126,
            
            IMG_FIX_SYMBOL5 = 127,
            
            IMG_FIX_SYMBOL6 = 128,
            
            IMG_FIX_SYMBOL7 = 129,
            
            IMG_FIX_OK = 130,
            
            IMG_FIX_CANCEL = 131,
            
            IMG_FIX_SYMBOL8 = 132,
            
            IMG_FIX_SYMBOL9 = 133,
            
            IMG_FIX_BOUNDARY = 134,
            
            IMG_FIX_WELDPOINT = 135,
            
            IMG_FIX_SUMMARY = 136,
            
            /// <summary>
            /// Tolerance codes are scattered. IMG_TOL_M is 137 and IMG_TOL_P is 138 here, IMG_TOL_F
            /// is 597 and IMG_TOL_L is 598 later, and ID_IMG_TOL_U is 701; its ID_ prefix, like
            /// that of a few other members, does not change the shared numbering.
            /// </summary>
            IMG_TOL_M = 137,
            
            IMG_TOL_P = 138,
            
            IMG_TOL_ADDLEADER = 139,
            
            IMG_TOL_SELBASE = 140,
            
            IMG_TOL_ADDBASE = 141,
            
            IMG_TOL_DIV = 142,
            
            IMG_HATCH_SIDE = 143,
            
            IMG_FILL_SELECT = 144,
            
            IMG_FILL_SET = 145,
            
            IMG_SYM_SQUARE = 146,
            
            IMG_FITS = 147,
            
            IMG_VIEW_DIM = 148,
            
            IMG_VIEW_ACTIVATE = 149,
            
            IMG_VIEW_LOCK = 150,
            
            IMG_VIEW_UNLOCK = 151,
            
            IMG_VIEW_ZOOMALL = 152,
            
            IMG_VIEW_CUT = 153,
            
            IMG_ANKER = 154,
            
            IMG_SURF_DIR7 = 155,
            
            IMG_SETOBJ_SCALE = 156,
            
            IMG_GETOBJ_SCALE = 157,
            
            IMG_MARKER_WITH_LINE = 158,
            
            IMG_MARKER_WITHOUT_LINE = 159,
            
            IMG_PLOTED = 160,
            
            IMG_UNPLOTED = 161,
            
            IMG_DRAWING = 162,
            
            IMG_SELECT_ENTS = 163,
            
            IMG_MARKER_ALIGN = 164,
            
            IMG_SAVE = 165,
            
            IMG_UNIQUE_INC = 166,
            
            IMG_SELECTION_TYPE_ADD = 167,
            
            IMG_SELECTION_TYPE_NEW = 168,
            
            IMG_SELECTION_TYPE_SUB = 169,
            
            IMG_EMPTY_IMG = 170,
            
            IMG_EMPTY_TREE_PLUS = 171,
            
            IMG_EMPTY_TREE_MINUS = 172,
            
            IMG_ENT_NOTEP = 173,
            
            IMG_ENT_NOTEC = 174,
            
            IMG_ENT_NOTEH = 175,
            
            IMG_ENT_NOTEK = 176,
            
            IMG_ENT_NOTES = 177,
            
            IMG_ENT_NOTEM = 178,
            
            IMG_ENT_LINM = 179,
            
            IMG_ENT_PL = 180,
            
            IMG_ENT_VIEW = 181,
            
            IMG_ENT_SECT = 182,
            
            IMG_ENT_VSDESC = 183,
            
            IMG_ENT_EVIEW = 184,
            
            IMG_ENT_HOLEFILL = 185,
            
            IMG_ENT_MARK = 186,
            
            IMG_ENT_SURF = 187,
            
            IMG_ENT_TOL = 188,
            
            IMG_NOTEBOOK = 189,
            
            IMG_DIM_LINEAR = 190,
            
            IMG_DIM_RADIAL = 191,
            
            IMG_DIM_DIAMETER = 192,
            
            IMG_DIM_ANGULAR = 193,
            
            IMG_DIM_ARC = 194,
            
            IMG_DIM_HUGE = 195,
            
            IMG_DIM_ORDINATE = 196,
            
            /// <summary>
            /// Overlay codes are spread out: IMG_OVERLAY1 is 197, IMG_OVERLAY2 200, IMG_OVERLAY3
            /// 285, IMG_OVERLAY4 371, IMG_OVERLAY5 405 and IMG_OVERLAY6 406.
            /// </summary>
            IMG_OVERLAY1 = 197,
            
            IMG_UNI_MARKER = 198,
            
            IMG_GROUP_MARKER = 199,
            
            IMG_OVERLAY2 = 200,
            
            IMG_DIRECTION_LEFT = 201,
            
            IMG_DIRECTION_RIGHT = 202,
            
            IMG_OPENBOOK_ADD = 203,
            
            IMG_PAGE_ADD = 204,
            
            IMG_PAGE_REMOVE = 205,
            
            IMG_PAGE_EDIT = 206,
            
            IMG_OPEN = 207,
            
            IMG_SAVE_YELLOW = 208,
            
            IMG_BOOK_ADD = 209,
            
            IMG_BOOK_REMOVE = 210,
            
            IMG_CLEAR_ALL = 211,
            
            IMG_INSERT_ITEM = 212,
            
            IMG_REMOVE_ITEM = 213,
            
            IMG_MOVE_DOWN = 214,
            
            IMG_MOVE_UP = 215,
            
            IMG_SUPER_SCRIPT = 216,
            
            IMG_SUB_SCRIPT = 217,
            
            IMG_FRAC = 218,
            
            IMG_TOLERANCE = 219,
            
            IMG_MATERIAL = 220,
            
            IMG_INSERT_POSITION = 221,
            
            IMG_INSERT_VIEW = 222,
            
            IMG_BOOK = 223,
            
            IMG_OPENBOOK = 224,
            
            IMG_PAGE = 225,
            
            IMG_PAGE_TABLE = 226,
            
            IMG_NOTEBOOK_OPEN = 227,
            
            IMG_LINK_POSITION = 228,
            
            IMG_UNLINK_POSITION = 229,
            
            IMG_CUT = 230,
            
            IMG_COPY = 231,
            
            IMG_PASTE = 232,
            
            IMG_SPECIFICATION = 233,
            
            IMG_PROPERTIES = 234,
            
            IMG_REFRESH_SPC = 235,
            
            IMG_AUTO_NUMBER_SPC = 236,
            
            IMG_EXPORT_TO_DRAWING = 237,
            
            IMG_EXPORT_TO_EXCEL = 238,
            
            IMG_EXPORT_TO_TCS = 239,
            
            IMG_SET_LEADER = 240,
            
            IMG_ADD_TO_LEADER = 241,
            
            IMG_FIND = 242,
            
            IMG_TABLE_ADD = 243,
            
            IMG_GRID_INSERT_ROW = 244,
            
            IMG_GRID_DELETE_ROW = 245,
            
            IMG_GRID_INSERT_COLUMN = 246,
            
            IMG_GRID_DELETE_COLUMN = 247,
            
            IMG_GRID_RENAME_COLUMN = 248,
            
            IMG_SELECT_JOINT_PLACMENT_DYN = 249,
            
            IMG_SELECT_JOINT_PLACMENT_MANUAL = 250,
            
            IMG_BREAK_LINEAR = 251,
            
            IMG_BREAK_TWOLINEAR = 252,
            
            IMG_BREAK_CURVED = 253,
            
            IMG_BREAK_TWOCURVED = 254,
            
            IMG_BREAK_TUBULAR = 255,
            
            IMG_CALC_ARROW_LEFT = 256,
            
            IMG_CALC_ARROW_RIGHT = 257,
            
            IMG_CALC_ARROW_UP = 258,
            
            IMG_CALC_ARROW_DOWN = 259,
            
            IMG_DIGICALC = 260,
            
            IMG_SQRT = 261,
            
            IMG_OPEN_FORLDER = 262,
            
            IMG_TEXT_ALIGNMENT = 263,
            
            IMG_SELECT_DYNAMICALY = 264,
            
            IMG_MEASURE_TEXT = 265,
            
            IMG_MEASURE_PERIMETER = 266,
            
            IMG_MEASURE_AREA = 267,
            
            IMG_MEASURE_DISTANCE = 268,
            
            IMG_MEASURE_ANGLE = 269,
            
            IMG_SYM_SR = 270,
            
            IMG_SYM_SDIAM = 271,
            
            IMG_ARR_CLOSEDBLANK = 272,
            
            IMG_ARR_OPEN90 = 273,
            
            IMG_ARROW_INVERSE_HALF = 274,
            
            IMG_ARROW_CLOSED_BLANK = 275,
            
            IMG_ARROW_BASE_BLANK = 276,
            
            IMG_ARROW_DOT_BLANK = 277,
            
            IMG_TREE_ROOT = 278,
            
            IMG_TREE_ERROR = 279,
            
            IMG_TREE_FOLDER = 280,
            
            IMG_TREE_STANDARD = 281,
            
            IMG_TREE_DETAIL = 282,
            
            IMG_TREE_DRAWING_OPEN = 283,
            
            IMG_TREE_DRAWING = 284,
            
            IMG_OVERLAY3 = 285,
            
            IMG_BLOCK_REF = 286,
            
            IMG_DATUMTARGET = 287,
            
            IMG_FILTER = 288,
            
            IMG_TABLE = 289,
            
            IMG_GRID = 290,
            
            IMG_SQUARE = 291,
            
            IMG_AXIS = 292,
            
            IMG_AXISORIENT = 293,
            
            IMG_CLIP_OFF = 294,
            
            IMG_CLIP_ON = 295,
            
            IMG_SPRING = 296,
            
            IMG_CORR_MARKER = 297,
            
            IMG_FRAGMENT = 298,
            
            IMG_LEVEL_MARKER = 299,
            
            IMG_PLANE_LEVEL_MARKER = 300,
            
            IMG_NODE_MARKER = 301,
            
            IMG_POLYMORPH_MARKER = 302,
            
            IMG_SURFACE_MARKER = 303,
            
            IMG_GRADIENT_MARKER = 304,
            
            IMG_GREEKCAP = 305,
            
            IMG_GREEK = 306,
            
            IMG_ENT_FIX = 307,
            
            IMG_ENT_BOUNDFORM = 308,
            
            IMG_ENT_WELD = 309,
            
            IMG_ENT_ANCHOR = 310,
            
            IMG_ENT_RANGE = 311,
            
            IMG_VS_ROTATED = 312,
            
            IMG_PLANE = 313,
            
            IMG_PARAMETER_DIM = 314,
            
            IMG_PARAMETER_DIM_READONLY = 315,
            
            IMG_PARAMETERS_ROOT = 316,
            
            IMG_NORMACS = 317,
            
            IMG_FD_GROUPBOX = 318,
            
            IMG_FD_PUSHBUTTON = 319,
            
            IMG_FD_LISTBOX = 320,
            
            IMG_FD_CHECKBOX = 321,
            
            IMG_FD_EDIT = 322,
            
            IMG_FEATURE_IDENTIFIER = 323,
            
            IMG_IDF = 324,
            
            IMG_CALC = 325,
            
            IMG_FOREIGN = 326,
            
            /// <summary>
            /// Root and folder codes run from 327 to 330. After them, detail and binary codes come
            /// in pairs for each state: 331 and 332 plain, 333 and 334 disabled, 339 and 340
            /// partially enabled, and 341 and 342 enabled, with the IMG_OCS* codes 335 to 338 in
            /// between.
            /// </summary>
            IMG_DB_ROOT_NORMAL = 327,
            
            IMG_DB_ROOT_OPEN = 328,
            
            IMG_DB_FOLDER = 329,
            
            IMG_DB_FOLDER_OPEN = 330,
            
            IMG_DB_DETAIL = 331,
            
            IMG_DB_BINARY = 332,
            
            IMG_DB_DETAIL_DISABLED = 333,
            
            IMG_DB_BINARY_DISABLED = 334,
            
            IMG_OCSEMPTY = 335,
            
            IMG_OCSFREE = 336,
            
            IMG_OCSOWN = 337,
            
            IMG_OCSFOREIGN = 338,
            
            IMG_DB_DETAIL_PARTIAL_ENABLED = 339,
            
            IMG_DB_BINARY_PARTIAL_ENABLED = 340,
            
            IMG_DB_DETAIL_ENABLED = 341,
            
            IMG_DB_BINARY_ENABLED = 342,
            
            IMG_PROPERTIES_RO = 343,
            
            IMG_FORM_EDITOR = 344,
            
            IMG_SHOW_TREEE = 345,
            
            IMG_FD_COMBOBOX = 346,
            
            IMG_FD_STATIC = 347,
            
            IMG_FD_RADIOBUTTON = 348,
            
            IMG_FD_PANEL = 349,
            
            IMG_FD_IMAGE = 350,
            
            IMG_NOTE_DULING = 351,
            
            IMG_KEYBOARD = 352,
            
            IMG_UNDO = 353,
            
            IMG_REDO = 354,
            
            IMG_NOTEM_LINE = 355,
            
            IMG_TAB_ORDER = 356,
            
            IMG_COPY_PROPS_TO = 357,
            
            IMG_NO_CTRL = 358,
            
            /// <summary>
            /// IMG_CONSTRAINT_SINGLE_DISABLED (359) and IMG_CONSTRAINT_BLOCKED (360) sit far from
            /// the other constraint codes, which run from 4 to 15.
            /// </summary>
            IMG_CONSTRAINT_SINGLE_DISABLED = 359,
            
            IMG_CONSTRAINT_BLOCKED = 360,
            
            /// <summary>
            /// IMG_ALIGN_TOP, MIDDLE and BOTTOM are 361 to 363. They are separate from
            /// IMG_ALIGN_LEFT, CENTER and RIGHT at 37 to 39 and from the corner alignments at 422
            /// to 425. The IMG_*_ALIGNMENT members at 630 to 633 are yet other codes.
            /// </summary>
            IMG_ALIGN_TOP = 361,
            
            IMG_ALIGN_MIDDLE = 362,
            
            IMG_ALIGN_BOTTOM = 363,
            
            IMG_BIG_PLUS = 364,
            
            IMG_BIG_MINUS = 365,
            
            IMG_ROOM = 366,
            
            IMG_FLAT = 367,
            
            IMG_FLOOR = 368,
            
            IMG_TABS_CTRL = 369,
            
            IMG_CALC_BEAM = 370,
            
            IMG_OVERLAY4 = 371,
            
            IMG_FAVORITES = 372,
            
            IMG_SEARCH_PANEL = 373,
            
            IMG_DOT = 374,
            
            IMG_CHECK_ACTIVE = 375,
            
            IMG_CHECK_GRAY = 376,
            
            IMG_VIEW_FRONT = 377,
            
            IMG_VIEW_TOP = 378,
            
            IMG_VIEW_BOTTOM = 379,
            
            IMG_VIEW_LEFT = 380,
            
            IMG_VIEW_RIGHT = 381,
            
            IMG_VIEW_BACK = 382,
            
            IMG_FILTRED_TABLE_CTRL = 383,
            
            IMG_IMPL_VIEW_CTRL = 384,
            
            IMG_PREVIEW_CTRL = 385,
            
            IMG_MAGNET = 386,
            
            IMG_SYM_ENGNUMBER = 387,
            
            IMG_ENT_ISOWELD = 388,
            
            IMG_CLOSE_BUTTON = 389,
            
            IMG_NONE_ACAD_LAYER = 390,
            
            IMG_MEASURE_AREA_CPX = 391,
            
            IMG_PT_LAND = 392,
            
            IMG_PT_LAND_PART = 393,
            
            IMG_PT_BUILDING = 394,
            
            IMG_PT_BORDER = 395,
            
            IMG_PT_FLOOR = 396,
            
            IMG_SYM_POS = 397,
            
            IMG_XREF_OVERLAY = 398,
            
            IMG_XREF_ATTACH = 399,
            
            IMG_FD_DBLIST = 400,
            
            IMG_FD_DBCOMBO = 401,
            
            IMG_ARROW_THICK_LINE = 402,
            
            IMG_DATUM_IDENTIFIER = 403,
            
            IMG_ATTACH = 404,
            
            IMG_OVERLAY5 = 405,
            
            IMG_OVERLAY6 = 406,
            
            IMG_MATH = 407,
            
            /// <summary>
            /// IMG_PPR_* codes are not kept together. They start at 408 here and come back in later
            /// runs such as 437 to 442 and 466 to 489, and again past 700.
            /// </summary>
            IMG_PPR_DUMPTRUCK = 408,
            
            IMG_PPR_BORING = 409,
            
            IMG_PPR_HUMMER = 410,
            
            IMG_PPR_LIFTING = 411,
            
            /// <summary>
            /// Border codes 412 to 421 follow the listed order INNER, NONE, OUTER, ALL, LEFT,
            /// RIGHT, VERT, TOP, BOTTOM, HORZ.
            /// </summary>
            IMG_BORDER_INNER = 412,
            
            IMG_BORDER_NONE = 413,
            
            IMG_BORDER_OUTER = 414,
            
            IMG_BORDER_ALL = 415,
            
            IMG_BORDER_LEFT = 416,
            
            IMG_BORDER_RIGHT = 417,
            
            IMG_BORDER_VERT = 418,
            
            IMG_BORDER_TOP = 419,
            
            IMG_BORDER_BOTTOM = 420,
            
            IMG_BORDER_HORZ = 421,
            
            IMG_ALIGN_TOPLEFT = 422,
            
            IMG_ALIGN_TOPRIGHT = 423,
            
            IMG_ALIGN_BOTTOMLEFT = 424,
            
            IMG_ALIGN_BOTTOMRIGHT = 425,
            
            IMG_IMPORT_FROM_EXCEL = 426,
            
            IMG_TABLE_RANGE_MERGE = 427,
            
            IMG_TABLE_RANGE_UNMERGE = 428,
            
            IMG_TABLE_RANGE_SPLIT = 429,
            
            IMG_TABLE_RANGE_DRAW = 430,
            
            IMG_TABLE_EXPRESSION = 431,
            
            IMG_TABLE_SUMM = 432,
            
            IMG_OPEN_BASE = 433,
            
            IMG_SAVE_BASE = 434,
            
            IMG_TABLE_PAGES = 435,
            
            IMG_TABLE_GROUP = 436,
            
            IMG_PPR_MANAGER = 437,
            
            IMG_PPR_SCOOP = 438,
            
            IMG_PPR_BULDOZER = 439,
            
            IMG_PPR_PILEDRIVER = 440,
            
            IMG_PPR_CRANE = 441,
            
            IMG_PPR_EXCAVATOR = 442,
            
            IMG_HF_AXES = 443,
            
            IMG_HF_THREAD = 444,
            
            /// <summary>
            /// The quadrant codes IMG_HF_Q1 to IMG_HF_Q4 are 445 to 448, so quadrant n maps to 444
            /// plus n; Q3, for example, is 447.
            /// </summary>
            IMG_HF_Q1 = 445,
            
            IMG_HF_Q2 = 446,
            
            IMG_HF_Q3 = 447,
            
            IMG_HF_Q4 = 448,
            
            IMG_SAVE_AS = 449,
            
            IMG_FIX_FIELD_JOINT = 450,
            
            IMG_FIX_SOLDERING = 451,
            
            IMG_FIX_GLUING = 452,
            
            IMG_FIX_CLAMPTYPE1 = 453,
            
            IMG_FIX_CLAMPTYPE2 = 454,
            
            IMG_FIX_CROSSLINK = 455,
            
            IMG_BF_BOUNDHATCH = 456,
            
            IMG_BF_DASHBAND = 457,
            
            IMG_BF_GROUNDBORDER = 458,
            
            IMG_BF_HEATISOL = 459,
            
            IMG_BF_WATERISOL = 460,
            
            IMG_SPDS_ADDMARKERS = 461,
            
            IMG_PT_LINEAR_OBJECT = 462,
            
            IMG_PT_POINT_OBJECT = 463,
            
            IMG_STOP = 464,
            
            IMG_ATTRIBUTE = 465,
            
            IMG_PPR_ADDJOB = 466,
            
            IMG_PPR_DELJOB = 467,
            
            IMG_PPR_SELJOB = 468,
            
            IMG_PPR_JOBREP = 469,
            
            IMG_PPR_DEVREP = 470,
            
            IMG_PPR_JOBCALREP = 471,
            
            IMG_PPR_DEVCALREP = 472,
            
            IMG_PPR_WORKCALREP = 473,
            
            IMG_PPR_WATERCALC = 474,
            
            IMG_PPR_ENERGYCALC = 475,
            
            IMG_PPR_FROMPRJ = 476,
            
            IMG_PPR_PLUS = 477,
            
            IMG_PPR_MINUS = 478,
            
            IMG_PPR_PILE = 479,
            
            IMG_PPR_JOB = 480,
            
            IMG_PPR_ADDDEV = 481,
            
            IMG_PPR_DELDEV = 482,
            
            IMG_PPR_PLACEDEV = 483,
            
            IMG_PPR_PIPELAYER = 484,
            
            IMG_PPR_AUTOLIFT = 485,
            
            IMG_PPR_DRILL = 486,
            
            IMG_PPR_AUTOCRANE = 487,
            
            IMG_PPR_CATERPILLARCRANE = 488,
            
            IMG_PPR_WHEELMOUNTCRANE = 489,
            
            IMG_OVERLAY_GREEN_CHECK = 490,
            
            IMG_OVERLAY_READ_CHECK = 491,
            
            IMG_FLAG_NORMAL = 492,
            
            IMG_FLAG_WARNING = 493,
            
            IMG_FLAG_CRITICAL = 494,
            
            IMG_PPR_CMIXER = 495,
            
            IMG_PPR_CPUMP = 496,
            
            IMG_PPR_JOB_WCALC = 497,
            
            IMG_PPR_JOB_WTECH = 498,
            
            IMG_PPR_JOB_WCALCTECH = 499,
            
            IMG_PPR_TRAILER = 500,
            
            IMG_PPR_HAULER = 501,
            
            IMG_PPR_BOARDTRUCK = 502,
            
            IMG_SLOPE_SWAP_EDGE_FOOT = 503,
            
            IMG_PPR_BUILDINGAREA = 504,
            
            IMG_LAYOUT_PARAMETERS = 505,
            
            IMG_HATCH_PARAMETERS = 506,
            
            IMG_MAKE_LAYOUT = 507,
            
            IMG_ADD_PLATE_INTO_LAYOUT = 508,
            
            IMG_PPR_ROADSIGN = 509,
            
            IMG_BATCH_ICON = 510,
            
            IMG_ROADWAY_HATCH_PARAMETERS = 511,
            
            IMG_WAYSIDE_HATCH_PARAMETERS = 512,
            
            IMG_PPR_LAREA = 513,
            
            IMG_PPR_SAREA = 514,
            
            IMG_PPR_RAREA = 515,
            
            IMG_PPR_PAREA = 516,
            
            IMG_PPR_DZONE = 517,
            
            IMG_PPR_WZONE = 518,
            
            IMG_PPR_INVBUILD = 519,
            
            IMG_PPR_UCBUILD = 520,
            
            IMG_PPR_EBUILD = 521,
            
            IMG_PPR_BRBUILD = 522,
            
            IMG_PPR_SITEM = 523,
            
            IMG_PPR_WWASH = 524,
            
            IMG_PPR_ROAD = 525,
            
            IMG_EYE = 526,
            
            IMG_CS_CARTESIAN = 527,
            
            IMG_CS_POLAR = 528,
            
            IMG_CS_HOLE_TABLE = 529,
            
            IMG_CS_LIST_OF_COORD = 530,
            
            IMG_CS_ADD_HOLE = 531,
            
            IMG_CS_DEL_HOLE = 532,
            
            IMG_HL_SHOW_TEXT = 533,
            
            IMG_HL_SHOW_GRAPHICS = 534,
            
            IMG_CS_NUMBER = 535,
            
            IMG_GNB_GRID = 536,
            
            IMG_GNB_TRACE = 537,
            
            IMG_GNB_GROUND = 538,
            
            IMG_GNB_UL = 539,
            
            /// <summary>
            /// IMB_GNB_PIT and the IMB_PPR_* members at 542, 543, 545 and 546 carry an IMB prefix
            /// but share the IMG_ numbering, so a search by the IMG_ prefix misses them.
            /// </summary>
            IMB_GNB_PIT = 540,
            
            IMG_CS_DESIGNATION_TABLE = 541,
            
            IMB_PPR_SLOPE = 542,
            
            IMB_PPR_ROADCROSS = 543,
            
            IMG_PPR_ROADSECTION = 544,
            
            IMB_PPR_LINEAROBJECT = 545,
            
            IMB_PPR_POINTOBJECT = 546,
            
            IMG_FIT_NONE = 547,
            
            IMG_HFIT_WRAP = 548,
            
            IMG_HFIT_SHRINK = 549,
            
            IMG_VFIT_EXPAND = 550,
            
            IMG_VFIT_SHRINK = 551,
            
            IMG_VFIT_ADD = 552,
            
            IMG_FORMAT_TITLE = 553,
            
            IMG_HL_CREATE_DIM = 554,
            
            IMG_NO_ASSOCIATION = 555,
            
            IMG_PT_EMBEDDINGTYPE = 556,
            
            IMG_ENT_NOTE = 557,
            
            IMG_RF_BAR = 558,
            
            IMG_RF_ASSEMBLY = 559,
            
            IMG_RF_CLAMP = 560,
            
            IMG_RF_CLAW = 561,
            
            IMG_RF_DISTRIBUTION = 562,
            
            IMG_RF_DOT = 563,
            
            IMG_RF_FRAME = 564,
            
            IMG_RF_GRID = 565,
            
            IMG_RF_STUD = 566,
            
            IMG_RF_CONSTRUCTION = 567,
            
            IMG_RF_VARIANT = 568,
            
            IMG_RF_ELEMENT = 569,
            
            IMG_RF_BLOCK = 570,
            
            IMG_RF_PRODUCT_SPEC = 571,
            
            IMG_RF_STEEL_SHEET = 572,
            
            IMG_DWG = 573,
            
            IMG_PPR_NONINVBUILD = 574,
            
            IMG_PPR_PROJECTEDBUILD = 575,
            
            IMG_WALL_REVERT = 576,
            
            IMG_WALL_MATERIALS = 577,
            
            IMG_WIND_ROSE = 578,
            
            IMG_NORTH_DIR = 579,
            
            IMG_PPR_RATE = 580,
            
            IMG_PPR_TECHNICS = 581,
            
            IMG_PPR_PERSONAL = 582,
            
            IMG_PPR_MATERIAL = 583,
            
            IMG_PPR_ERASE = 584,
            
            IMG_CHAMFER_CUTMODE_1 = 585,
            
            IMG_CHAMFER_CUTMODE_2 = 586,
            
            IMG_CHAMFER_CUTMODE_3 = 587,
            
            IMG_FILLET_CUTMODE_1 = 588,
            
            IMG_FILLET_CUTMODE_2 = 589,
            
            IMG_FILLET_CUTMODE_3 = 590,
            
            IMG_FILLET_EXT_DIM = 591,
            
            IMG_CHAMFER_ONE_LENGTH = 592,
            
            IMG_CHAMFER_TWO_LENGTHS = 593,
            
            IMG_CHAMFER_LENGTH_CORNER = 594,
            
            IMG_FILLET_AS_CIRCLE = 595,
            
            IMG_ROAD_WIDENING = 596,
            
            IMG_TOL_F = 597,
            
            IMG_TOL_L = 598,
            
            IMG_RF_EMBEDDED = 599,
            
            IMG_RF_METAL_ROLLING = 600,
            
            IMG_PPR_EXPLANATORY_NOTE = 601,
            
            IMG_PPR_CONSTRUCTIONS_EXPLICATION = 602,
            
            IMG_PPR_TEMP_BUILDING_EXPLICATION = 603,
            
            IMG_PPR_EXPORT = 604,
            
            IMG_RF_SLAVEVIEW = 605,
            
            IMG_PPR_ADD_MAT = 606,
            
            IMG_PPR_DEL_MAT = 607,
            
            IMG_PPR_PLACE_MAT = 608,
            
            IMG_PPR_MAT = 609,
            
            IMG_PPR_MAT_IN_DOC = 610,
            
            IMG_PPR_STORAGE_CALC = 611,
            
            IMG_NOTE_MULTILINE = 612,
            
            IMG_USE_3D_MODELS_4STD = 613,
            
            IMG_ARROW_ARCHTICK = 614,
            
            IMG_ARROW_OPEN30 = 615,
            
            IMG_ARROW_SMALL = 616,
            
            IMG_ARROW_DOTSMALL = 617,
            
            IMG_ARROW_ORIGIN = 618,
            
            IMG_ARROW_ORIGIN2 = 619,
            
            IMG_ARROW_CLOSED = 620,
            
            IMG_ARROW_BOXFILLED = 621,
            
            IMG_ARROW_BOXBLANK = 622,
            
            IMG_ARROW_INTEGRAL = 623,
            
            IMG_NET_EQUIPMENT = 624,
            
            IMG_NET_PORT = 625,
            
            IMG_NET_TRACE = 626,
            
            IMG_DECREASE_INDENT = 627,
            
            IMG_INCREASE_INDENT = 628,
            
            IMG_LINE_SPACING = 629,
            
            IMG_LEFT_ALIGNMENT = 630,
            
            IMG_CENTER_ALIGNMENT = 631,
            
            IMG_RIGHT_ALIGNMENT = 632,
            
            IMG_JUSTIFY_ALIGNMENT = 633,
            
            IMG_NET_PORTTABLE = 634,
            
            IMG_VS_ROTATED2 = 635,
            
            IMG_SYM_RUBLE = 636,
            
            IMG_SYM_UP = 637,
            
            IMG_SYM_DOWN = 638,
            
            IMG_FILLET_AS_ARC = 639,
            
            IMG_PARAGRAPH_UP = 640,
            
            IMG_PARAGRAPH_DOWN = 641,
            
            IMG_FILL_FROM_MCWORD = 642,
            
            IMG_TEXT_FIT = 643,
            
            IMG_WALL = 644,
            
            IMG_WINDOW = 645,
            
            IMG_DOOR = 646,
            
            IMG_COLUMN = 647,
            
            IMG_STAIR = 648,
            
            IMG_WALLOBJECT = 649,
            
            IMG_SLAB = 650,
            
            IMG_SLAB_CROSS_SECTION = 651,
            
            IMG_ARCH_MATERIALS = 652,
            
            IMG_FILLET_AS_HOLLOW_CHAMFER = 653,
            
            IMG_ENT_WELD_HIDDEN_BASE_LINE = 654,
            
            IMG_PPR_MOTOR_GRADER = 655,
            
            IMG_PPR_ASPHALT_PAVER = 656,
            
            IMG_PPR_ROAD_ROLLER = 657,
            
            IMG_PPR_LOADER = 658,
            
            IMG_SCHEDULE = 659,
            
            IMG_TT_NOTEBOOK_LAST_USED = 660,
            
            IMG_PARAMTABLE = 661,
            
            IMG_PPR_CALENDAR = 662,
            
            IMG_PPR_DIPPER = 663,
            
            IMG_PPR_GNB = 664,
            
            IMG_METAL17 = 665,
            
            IMG_METAL18 = 666,
            
            IMG_METAL19 = 667,
            
            IMG_METAL20 = 668,
            
            IMG_METAL21 = 669,
            
            IMG_ARC_AXIS = 670,
            
            IMG_CIRC_AXIS = 671,
            
            IMG_ROOF = 672,
            
            IMG_CHAMFER_ADDLINES = 673,
            
            IMG_ARCHITECTURE_SETSTYLE = 674,
            
            IMG_NOTE_FRAME = 675,
            
            IMG_PPR_CALC_WORKFORCE = 676,
            
            IMG_PPR_CALC_TEMP_BUILDINGS = 677,
            
            IMG_PPR_CALC_COMPRESSED_AIR = 678,
            
            IMG_PPR_CRANE_HOOK = 679,
            
            IMG_EYE1 = 680,
            
            IMG_IFC_EXPORT = 681,
            
            IMG_IFC_IMPORT = 682,
            
            IMG_SPECIFY_POINT = 683,
            
            /// <summary>
            /// The eight numbering-method codes run from 684 to 691 in the listed order.
            /// </summary>
            IMG_NUM_METHOD_LTR_TTB = 684,
            
            IMG_NUM_METHOD_RTL_TTB = 685,
            
            IMG_NUM_METHOD_BTT_LTR = 686,
            
            IMG_NUM_METHOD_BTT_RTL = 687,
            
            IMG_NUM_METHOD_RADIAL_CW = 688,
            
            IMG_NUM_METHOD_RADIAL_ACW = 689,
            
            IMG_NUM_METHOD_SPIRAL_CW_TC = 690,
            
            IMG_NUM_METHOD_SPIRAL_ACW_FC = 691,
            
            IMG_REPLACE_ME = 692,
            
            IMG_TOL_ADDLEADER_V2 = 693,
            
            IMG_NOTE_LASTLINE_V2 = 694,
            
            /// <summary>
            /// Each table group lists deletion first, at 695 for rows and 698 for columns, then
            /// add-before and add-after. The grid codes 244 to 248 and IMG_TABLE_ADD at 243 are
            /// different values.
            /// </summary>
            IMG_TABLE_ROW_DELETE = 695,
            
            IMG_TABLE_ROW_ADD_BEFORE = 696,
            
            IMG_TABLE_ROW_ADD_AFTER = 697,
            
            IMG_TABLE_COLUMN_DELETE = 698,
            
            IMG_TABLE_COLUMN_ADD_BEFORE = 699,
            
            IMG_TABLE_COLUMN_ADD_AFTER = 700,
            
            ID_IMG_TOL_U = 701,
            
            ID_IMG_PARKING_PLACE = 702,
            
            ID_IMG_CS_CARTESIAN_LEFT = 703,
            
            IMG_PPR_MATERIAL_CALCREP = 704,
            
            IMG_PPR_OBJECTS_READY = 705,
            
            IMG_BIM_LINK_ONJECT = 706,
            
            IMG_BIM_REMOVE_LINK = 707,
            
            IMG_QS_FROZEN_LAYERS = 708,
            
            IMG_PPR_COIN_CALREP = 709,
            
            IMG_TABLE_COPY_FORMAT = 710,
            
            IMG_SS_VIEWPORT = 711,
            
            ID_IMG_PPR_CALC_COST = 712,
            
            ID_IMG_PPR_CALC_FUEL = 713,
            
            IMG_TECHREQ = 714,
            
            IMG_OPEN_TT = 715,
            
            IMG_SAVE_TT = 716,
            
            IMG_TRANSMIT_TT = 717,
            
            /// <summary>
            /// IMG_SORT is 718, followed by IMG_SORT_ACS at 719 and IMG_SORT_DESC at 720.
            /// </summary>
            IMG_SORT = 718,
            
            IMG_SORT_ACS = 719,
            
            IMG_SORT_DESC = 720,
            
            IMG_BOLD = 721,
            
            IMG_ITALIC = 722,
            
            IMG_UNDERLINE = 723,
            
            IMG_SIMPLE_NUMERATION = 724,
            
            IMG_MULTI_NUMERATION = 725,
            
            IMG_TP = 726,
            
            ID_IMG_STRIKEOUT = 727,
            
            /// <summary>
            /// IMG_OVERLINE (728) ends the gap-free run. CreateNew, Delete and Hatching below reuse
            /// 2, 3 and 506, the values of IMG_CREATE, IMG_DELETE and IMG_HATCH_PARAMETERS, so
            /// ToString on those values can yield either name. EraseRegion (729) and ObjectReselect
            /// (730) add new codes.
            /// </summary>
            IMG_OVERLINE = 728,
            // names 022 uses
            CreateNew = IMG_CREATE, Delete = IMG_DELETE, Hatching = IMG_HATCH_PARAMETERS, EraseRegion = 729, ObjectReselect = 730,
        }
        
        /// <summary>
        /// Each code is explicit, so the listed order does not matter: Product is 1, Core 2 and
        /// Platform 3. No member has the value 0, so default(VersionType) matches no name.
        /// </summary>
        public enum VersionType
        {
            Product = 1,
            
            Platform = 3,
            
            Core = 2,
        }
    }
}
