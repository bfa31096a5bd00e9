/*
 * Exposes the monitor's localized strings as static read-only properties, each of which fetches
 * one named entry from a single shared resource manager. ResourceManager builds that manager on
 * the first read of any string, using the base name SystemVariable.Localization and this class's
 * assembly, and then reuses it. Every string getter passes the culture held in Culture, so setting
 * Culture once changes every later lookup for all callers. No text is cached here: each property
 * read is a fresh lookup, and the value is returned unchanged.
 */
namespace SysVarMonitor;

[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
public class SystemVariableLocalization {
    
    /// <summary>
    /// Holds the one manager shared by all string properties. It stays null until ResourceManager
    /// is first read and is never reset afterwards, so the base name and assembly chosen there fix
    /// the lookup source from then on.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;
    
    /// <summary>
    /// Culture passed to every GetString call; it starts as null and changes only through Culture.
    /// With the standard ResourceManager, a null culture means the calling thread's current UI
    /// culture, so by default the language follows the thread.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    /// <summary>
    /// The constructor is internal and empty because every member is static: callers reach the
    /// strings through the type, and code outside this assembly cannot create an instance. The
    /// attribute only silences the analysis rule about uncalled private code.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal SystemVariableLocalization() {
    }
    
    /// <summary>
    /// Marks the property as advanced so that editors honoring the attribute can hide it from
    /// default completion lists; it changes nothing at run time.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Resources.ResourceManager ResourceManager {
        get {
            // ReferenceEquals compares references directly and bypasses any equality overload, so
            // the test checks only whether the field has been set yet.
            if (object.ReferenceEquals(resourceMan, null)) {
                // The manager is built into a local and assigned only after construction returns.
                // If the constructor throws, the field stays null and the next read tries again.
                // Resources are looked up under the base name SystemVariable.Localization within
                // the assembly that contains this class.
                global::System.Resources.ResourceManager temp = new HostMgd.Native.WldResourceManager("SystemVariable.Localization", typeof(SystemVariableLocalization).Assembly);
                resourceMan = temp;
            }
            // After the first call this returns the same cached manager whatever Culture holds,
            // because the culture is applied per lookup, not per manager.
            return resourceMan;
        }
    }
    
    /// <summary>
    /// Shared culture for all lookups in this class. It is static, so a change made by one caller
    /// applies to every later property read in the process.
    /// </summary>
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    public static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            // No check is made: assigning null restores the default described on resourceCulture,
            // and any other culture is used as given on the next lookup.
            resourceCulture = value;
        }
    }
    
    /// <summary>
    /// Every property from here on follows one pattern: the key passed to GetString is spelled
    /// exactly like the property name, and the lookup uses resourceCulture. The key is only a
    /// string, so renaming a property without renaming its resource entry, or the reverse, still
    /// compiles but breaks the link. For example, reading _current_value_ looks up the entry named
    /// _current_value_ in the culture set through Culture.
    /// </summary>
    public static string _current_value_ {
        get {
            return ResourceManager.GetString("_current_value_", resourceCulture);
        }
    }
    
    /// <summary>
    /// AvailableValues and the three keys that extend its name (AreBitMask, AreZeroSuppression,
    /// AreZeroSuppressionCombined) are four independent entries. The longer names do not build
    /// their text from the shorter ones; each one is looked up on its own.
    /// </summary>
    public static string AvailableValues {
        get {
            return ResourceManager.GetString("AvailableValues", resourceCulture);
        }
    }
    
    public static string AvailableValuesAreBitMask {
        get {
            return ResourceManager.GetString("AvailableValuesAreBitMask", resourceCulture);
        }
    }
    
    public static string AvailableValuesAreZeroSuppression {
        get {
            return ResourceManager.GetString("AvailableValuesAreZeroSuppression", resourceCulture);
        }
    }
    
    public static string AvailableValuesAreZeroSuppressionCombined {
        get {
            return ResourceManager.GetString("AvailableValuesAreZeroSuppressionCombined", resourceCulture);
        }
    }
    
    /// <summary>
    /// ButtonCancel and ButtonOk are read whenever asked for, and nothing here binds them to
    /// controls. A caller that stores the returned text keeps it even after Culture changes.
    /// </summary>
    public static string ButtonCancel {
        get {
            return ResourceManager.GetString("ButtonCancel", resourceCulture);
        }
    }
    
    public static string ButtonOk {
        get {
            return ResourceManager.GetString("ButtonOk", resourceCulture);
        }
    }
    
    /// <summary>
    /// Five keys share the By_ prefix (Block, Color, Default, Entity, Layer). Members are ordered
    /// alphabetically by key, ignoring letter case and putting underscores ahead of letters. That
    /// is why By_Block precedes By_Color and why ErrorMsg later follows Error_Error.
    /// </summary>
    public static string By_Block {
        get {
            return ResourceManager.GetString("By_Block", resourceCulture);
        }
    }
    
    public static string By_Color {
        get {
            return ResourceManager.GetString("By_Color", resourceCulture);
        }
    }
    
    public static string By_Default {
        get {
            return ResourceManager.GetString("By_Default", resourceCulture);
        }
    }
    
    public static string By_Entity {
        get {
            return ResourceManager.GetString("By_Entity", resourceCulture);
        }
    }
    
    public static string By_Layer {
        get {
            return ResourceManager.GetString("By_Layer", resourceCulture);
        }
    }
    
    /// <summary>
    /// Collapse and Expand are separate entries. Alphabetical order places them apart, and Expand
    /// appears after the error keys.
    /// </summary>
    public static string Collapse {
        get {
            return ResourceManager.GetString("Collapse", resourceCulture);
        }
    }
    
    /// <summary>
    /// Seven Color_ keys follow (Blue, Cyan, Green, Magenta, Red, White, Yellow). Each is its own
    /// lookup with no shared table, so adding a color means adding both a resource entry and a
    /// property.
    /// </summary>
    public static string Color_Blue {
        get {
            return ResourceManager.GetString("Color_Blue", resourceCulture);
        }
    }
    
    public static string Color_Cyan {
        get {
            return ResourceManager.GetString("Color_Cyan", resourceCulture);
        }
    }
    
    public static string Color_Green {
        get {
            return ResourceManager.GetString("Color_Green", resourceCulture);
        }
    }
    
    public static string Color_Magenta {
        get {
            return ResourceManager.GetString("Color_Magenta", resourceCulture);
        }
    }
    
    public static string Color_Red {
        get {
            return ResourceManager.GetString("Color_Red", resourceCulture);
        }
    }
    
    public static string Color_White {
        get {
            return ResourceManager.GetString("Color_White", resourceCulture);
        }
    }
    
    public static string Color_Yellow {
        get {
            return ResourceManager.GetString("Color_Yellow", resourceCulture);
        }
    }
    
    /// <summary>
    /// The six ContextMenu_ keys (Cancel, Clear, Copy, Delete, Paste, SelectAll) are separate from
    /// the MenuCopy keys further down; the two groups share no entries.
    /// </summary>
    public static string ContextMenu_Cancel {
        get {
            return ResourceManager.GetString("ContextMenu_Cancel", resourceCulture);
        }
    }
    
    public static string ContextMenu_Clear {
        get {
            return ResourceManager.GetString("ContextMenu_Clear", resourceCulture);
        }
    }
    
    public static string ContextMenu_Copy {
        get {
            return ResourceManager.GetString("ContextMenu_Copy", resourceCulture);
        }
    }
    
    public static string ContextMenu_Delete {
        get {
            return ResourceManager.GetString("ContextMenu_Delete", resourceCulture);
        }
    }
    
    public static string ContextMenu_Paste {
        get {
            return ResourceManager.GetString("ContextMenu_Paste", resourceCulture);
        }
    }
    
    public static string ContextMenu_SelectAll {
        get {
            return ResourceManager.GetString("ContextMenu_SelectAll", resourceCulture);
        }
    }
    
    /// <summary>
    /// Continuous, Default and Default_value are three separate keys. Default and Default_value
    /// differ only by the suffix, and By_Default above is a fourth, unrelated entry.
    /// </summary>
    public static string Continuous {
        get {
            return ResourceManager.GetString("Continuous", resourceCulture);
        }
    }
    
    public static string Default {
        get {
            return ResourceManager.GetString("Default", resourceCulture);
        }
    }
    
    public static string Default_value {
        get {
            return ResourceManager.GetString("Default_value", resourceCulture);
        }
    }
    
    /// <summary>
    /// Degrees_short and Radians_short, further down, are independent of the EditorAngle_Degrees
    /// and EditorAngle_Radians keys, which makes four separate entries in all.
    /// </summary>
    public static string Degrees_short {
        get {
            return ResourceManager.GetString("Degrees_short", resourceCulture);
        }
    }
    
    /// <summary>
    /// Description is a standalone key. The five keys starting with Description_ (DefaultIs,
    /// IsReadOnly, NoteIs, StorageIs, TypeIs) are separate entries, so text assembled from several
    /// of them costs one lookup per part.
    /// </summary>
    public static string Description {
        get {
            return ResourceManager.GetString("Description", resourceCulture);
        }
    }
    
    public static string Description_DefaultIs {
        get {
            return ResourceManager.GetString("Description_DefaultIs", resourceCulture);
        }
    }
    
    public static string Description_IsReadOnly {
        get {
            return ResourceManager.GetString("Description_IsReadOnly", resourceCulture);
        }
    }
    
    public static string Description_NoteIs {
        get {
            return ResourceManager.GetString("Description_NoteIs", resourceCulture);
        }
    }
    
    public static string Description_StorageIs {
        get {
            return ResourceManager.GetString("Description_StorageIs", resourceCulture);
        }
    }
    
    public static string Description_TypeIs {
        get {
            return ResourceManager.GetString("Description_TypeIs", resourceCulture);
        }
    }
    
    /// <summary>
    /// Twelve DescrType_ keys follow. Under the alphabetical key order, the integer keys run Int16,
    /// Int32, Int64, Int8, because the character 8 sorts after 6, so Int8 comes last among them.
    /// </summary>
    public static string DescrType_2DPoint {
        get {
            return ResourceManager.GetString("DescrType_2DPoint", resourceCulture);
        }
    }
    
    public static string DescrType_3DPoint {
        get {
            return ResourceManager.GetString("DescrType_3DPoint", resourceCulture);
        }
    }
    
    public static string DescrType_Color {
        get {
            return ResourceManager.GetString("DescrType_Color", resourceCulture);
        }
    }
    
    public static string DescrType_IntegerInt16 {
        get {
            return ResourceManager.GetString("DescrType_IntegerInt16", resourceCulture);
        }
    }
    
    public static string DescrType_IntegerInt32 {
        get {
            return ResourceManager.GetString("DescrType_IntegerInt32", resourceCulture);
        }
    }
    
    public static string DescrType_IntegerInt64 {
        get {
            return ResourceManager.GetString("DescrType_IntegerInt64", resourceCulture);
        }
    }
    
    public static string DescrType_IntegerInt8 {
        get {
            return ResourceManager.GetString("DescrType_IntegerInt8", resourceCulture);
        }
    }
    
    /// <summary>
    /// DescrType_None and DescrType_Unknown are two different keys; nothing here maps one to the
    /// other or supplies a fallback between them.
    /// </summary>
    public static string DescrType_None {
        get {
            return ResourceManager.GetString("DescrType_None", resourceCulture);
        }
    }
    
    public static string DescrType_Real {
        get {
            return ResourceManager.GetString("DescrType_Real", resourceCulture);
        }
    }
    
    public static string DescrType_String {
        get {
            return ResourceManager.GetString("DescrType_String", resourceCulture);
        }
    }
    
    public static string DescrType_Switch {
        get {
            return ResourceManager.GetString("DescrType_Switch", resourceCulture);
        }
    }
    
    public static string DescrType_Unknown {
        get {
            return ResourceManager.GetString("DescrType_Unknown", resourceCulture);
        }
    }
    
    /// <summary>
    /// The two EditorAngle_ keys, EditorColor_MoreColors and EditorLineType_MoreLineTypes are plain
    /// lookups. Their text is returned as stored, with no formatting applied here.
    /// </summary>
    public static string EditorAngle_Degrees {
        get {
            return ResourceManager.GetString("EditorAngle_Degrees", resourceCulture);
        }
    }
    
    public static string EditorAngle_Radians {
        get {
            return ResourceManager.GetString("EditorAngle_Radians", resourceCulture);
        }
    }
    
    public static string EditorColor_MoreColors {
        get {
            return ResourceManager.GetString("EditorColor_MoreColors", resourceCulture);
        }
    }
    
    public static string EditorLineType_MoreLineTypes {
        get {
            return ResourceManager.GetString("EditorLineType_MoreLineTypes", resourceCulture);
        }
    }
    
    /// <summary>
    /// Five keys start with Error: Error_Error, ErrorMsg and three ErrorMsg_ variants
    /// (UnableToSetData, WrongTypeOfSetValue, WrongValue). ErrorMsg and its variants are separate
    /// entries, so a variant's text contains ErrorMsg's text only if the resources themselves
    /// repeat it.
    /// </summary>
    public static string Error_Error {
        get {
            return ResourceManager.GetString("Error_Error", resourceCulture);
        }
    }
    
    public static string ErrorMsg {
        get {
            return ResourceManager.GetString("ErrorMsg", resourceCulture);
        }
    }
    
    public static string ErrorMsg_UnableToSetData {
        get {
            return ResourceManager.GetString("ErrorMsg_UnableToSetData", resourceCulture);
        }
    }
    
    public static string ErrorMsg_WrongTypeOfSetValue {
        get {
            return ResourceManager.GetString("ErrorMsg_WrongTypeOfSetValue", resourceCulture);
        }
    }
    
    public static string ErrorMsg_WrongValue {
        get {
            return ResourceManager.GetString("ErrorMsg_WrongValue", resourceCulture);
        }
    }
    
    public static string Expand {
        get {
            return ResourceManager.GetString("Expand", resourceCulture);
        }
    }
    
    /// <summary>
    /// The five ListView_Header_…_Tip keys (CurrentValue, Pinned, Storage, SystemVariable, Tracked)
    /// come before the ListViewHeader_ keys, because the underscore after ListView sorts ahead of
    /// the letter H.
    /// </summary>
    public static string ListView_Header_CurrentValue_Tip {
        get {
            return ResourceManager.GetString("ListView_Header_CurrentValue_Tip", resourceCulture);
        }
    }
    
    public static string ListView_Header_Pinned_Tip {
        get {
            return ResourceManager.GetString("ListView_Header_Pinned_Tip", resourceCulture);
        }
    }
    
    public static string ListView_Header_Storage_Tip {
        get {
            return ResourceManager.GetString("ListView_Header_Storage_Tip", resourceCulture);
        }
    }
    
    public static string ListView_Header_SystemVariable_Tip {
        get {
            return ResourceManager.GetString("ListView_Header_SystemVariable_Tip", resourceCulture);
        }
    }
    
    public static string ListView_Header_Tracked_Tip {
        get {
            return ResourceManager.GetString("ListView_Header_Tracked_Tip", resourceCulture);
        }
    }
    
    /// <summary>
    /// The four ListViewHeader_ keys (CurrentValue, Status, Storage, SystemVariable) do not match
    /// the tip keys one for one. A Status key is here, while Pinned and Tracked appear only among
    /// the tips, so code pairing headers with tips cannot derive one key name from the other.
    /// </summary>
    public static string ListViewHeader_CurrentValue {
        get {
            return ResourceManager.GetString("ListViewHeader_CurrentValue", resourceCulture);
        }
    }
    
    public static string ListViewHeader_Status {
        get {
            return ResourceManager.GetString("ListViewHeader_Status", resourceCulture);
        }
    }
    
    public static string ListViewHeader_Storage {
        get {
            return ResourceManager.GetString("ListViewHeader_Storage", resourceCulture);
        }
    }
    
    public static string ListViewHeader_SystemVariable {
        get {
            return ResourceManager.GetString("ListViewHeader_SystemVariable", resourceCulture);
        }
    }
    
    /// <summary>
    /// Material_Global is the only key with its prefix; like every entry, it is fetched with the
    /// shared culture.
    /// </summary>
    public static string Material_Global {
        get {
            return ResourceManager.GetString("Material_Global", resourceCulture);
        }
    }
    
    /// <summary>
    /// Nine keys begin with MenuCopy: MenuCopy itself and eight longer ones (FullDescr, Name,
    /// NameAndValue, Selection, ShortDescr, Text, Value, ValueDescr). MLeaderStyle_Standard comes
    /// after them because the order ignores case and e sorts before L.
    /// </summary>
    public static string MenuCopy {
        get {
            return ResourceManager.GetString("MenuCopy", resourceCulture);
        }
    }
    
    public static string MenuCopyFullDescr {
        get {
            return ResourceManager.GetString("MenuCopyFullDescr", resourceCulture);
        }
    }
    
    public static string MenuCopyName {
        get {
            return ResourceManager.GetString("MenuCopyName", resourceCulture);
        }
    }
    
    public static string MenuCopyNameAndValue {
        get {
            return ResourceManager.GetString("MenuCopyNameAndValue", resourceCulture);
        }
    }
    
    public static string MenuCopySelection {
        get {
            return ResourceManager.GetString("MenuCopySelection", resourceCulture);
        }
    }
    
    public static string MenuCopyShortDescr {
        get {
            return ResourceManager.GetString("MenuCopyShortDescr", resourceCulture);
        }
    }
    
    public static string MenuCopyText {
        get {
            return ResourceManager.GetString("MenuCopyText", resourceCulture);
        }
    }
    
    public static string MenuCopyValue {
        get {
            return ResourceManager.GetString("MenuCopyValue", resourceCulture);
        }
    }
    
    public static string MenuCopyValueDescr {
        get {
            return ResourceManager.GetString("MenuCopyValueDescr", resourceCulture);
        }
    }
    
    /// <summary>
    /// MLeaderStyle_Standard and MLineStyle_Standard are separate entries despite the shared
    /// suffix; each property names its own key.
    /// </summary>
    public static string MLeaderStyle_Standard {
        get {
            return ResourceManager.GetString("MLeaderStyle_Standard", resourceCulture);
        }
    }
    
    public static string MLineStyle_Standard {
        get {
            return ResourceManager.GetString("MLineStyle_Standard", resourceCulture);
        }
    }
    
    /// <summary>
    /// No_Color, NoDescriptionFor and None_or_empty_string are three keys. No_Color comes first
    /// because the underscore sorts before D, and NoDescriptionFor precedes None_or_empty_string
    /// because d sorts before n.
    /// </summary>
    public static string No_Color {
        get {
            return ResourceManager.GetString("No_Color", resourceCulture);
        }
    }
    
    public static string NoDescriptionFor {
        get {
            return ResourceManager.GetString("NoDescriptionFor", resourceCulture);
        }
    }
    
    public static string None_or_empty_string {
        get {
            return ResourceManager.GetString("None_or_empty_string", resourceCulture);
        }
    }
    
    /// <summary>
    /// NotTrackAll, PinAll, TrackAll and UnPinAll have mirrored names but are spread through the
    /// list by alphabetical order. TrackAll and UnPinAll appear near the end.
    /// </summary>
    public static string NotTrackAll {
        get {
            return ResourceManager.GetString("NotTrackAll", resourceCulture);
        }
    }
    
    /// <summary>
    /// OpenFileOptions and its single item key, OpenFileOptionsItem_PinVariables, sit together as
    /// two separate lookups.
    /// </summary>
    public static string OpenFileOptions {
        get {
            return ResourceManager.GetString("OpenFileOptions", resourceCulture);
        }
    }
    
    public static string OpenFileOptionsItem_PinVariables {
        get {
            return ResourceManager.GetString("OpenFileOptionsItem_PinVariables", resourceCulture);
        }
    }
    
    public static string PinAll {
        get {
            return ResourceManager.GetString("PinAll", resourceCulture);
        }
    }
    
    /// <summary>
    /// PlotStyle_Normal is a single entry fetched like the rest.
    /// </summary>
    public static string PlotStyle_Normal {
        get {
            return ResourceManager.GetString("PlotStyle_Normal", resourceCulture);
        }
    }
    
    public static string Radians_short {
        get {
            return ResourceManager.GetString("Radians_short", resourceCulture);
        }
    }
    
    /// <summary>
    /// SaveFileOptions is followed by SaveFileOptionsGroup1Label and two item keys, AllVariables
    /// and PinnedOnly, making four entries in all, each fetched separately.
    /// </summary>
    public static string SaveFileOptions {
        get {
            return ResourceManager.GetString("SaveFileOptions", resourceCulture);
        }
    }
    
    public static string SaveFileOptionsGroup1Label {
        get {
            return ResourceManager.GetString("SaveFileOptionsGroup1Label", resourceCulture);
        }
    }
    
    public static string SaveFileOptionsItem_AllVariables {
        get {
            return ResourceManager.GetString("SaveFileOptionsItem_AllVariables", resourceCulture);
        }
    }
    
    public static string SaveFileOptionsItem_PinnedOnly {
        get {
            return ResourceManager.GetString("SaveFileOptionsItem_PinnedOnly", resourceCulture);
        }
    }
    
    /// <summary>
    /// There are five Storage_ keys (Drawing, Is, None, Registry, Session). Storage_Is and
    /// Description_StorageIs are different entries, as are Storage_None and the other None keys
    /// such as DescrType_None and VisualStyle_None.
    /// </summary>
    public static string Storage_Drawing {
        get {
            return ResourceManager.GetString("Storage_Drawing", resourceCulture);
        }
    }
    
    public static string Storage_Is {
        get {
            return ResourceManager.GetString("Storage_Is", resourceCulture);
        }
    }
    
    public static string Storage_None {
        get {
            return ResourceManager.GetString("Storage_None", resourceCulture);
        }
    }
    
    public static string Storage_Registry {
        get {
            return ResourceManager.GetString("Storage_Registry", resourceCulture);
        }
    }
    
    public static string Storage_Session {
        get {
            return ResourceManager.GetString("Storage_Session", resourceCulture);
        }
    }
    
    /// <summary>
    /// Nine SysVar_Status_ keys: four positive and negative pairs (Hidden, Pinned, ReadOnly,
    /// Tracked, each with a Not form) plus TrackedJustChanged, so 4 × 2 + 1 = 9. They come before
    /// SysVarMonitorPalette_Name because the underscore after SysVar sorts ahead of M.
    /// </summary>
    public static string SysVar_Status_Hidden {
        get {
            return ResourceManager.GetString("SysVar_Status_Hidden", resourceCulture);
        }
    }
    
    public static string SysVar_Status_NotHidden {
        get {
            return ResourceManager.GetString("SysVar_Status_NotHidden", resourceCulture);
        }
    }
    
    public static string SysVar_Status_NotPinned {
        get {
            return ResourceManager.GetString("SysVar_Status_NotPinned", resourceCulture);
        }
    }
    
    public static string SysVar_Status_NotReadOnly {
        get {
            return ResourceManager.GetString("SysVar_Status_NotReadOnly", resourceCulture);
        }
    }
    
    public static string SysVar_Status_NotTracked {
        get {
            return ResourceManager.GetString("SysVar_Status_NotTracked", resourceCulture);
        }
    }
    
    public static string SysVar_Status_Pinned {
        get {
            return ResourceManager.GetString("SysVar_Status_Pinned", resourceCulture);
        }
    }
    
    public static string SysVar_Status_ReadOnly {
        get {
            return ResourceManager.GetString("SysVar_Status_ReadOnly", resourceCulture);
        }
    }
    
    public static string SysVar_Status_Tracked {
        get {
            return ResourceManager.GetString("SysVar_Status_Tracked", resourceCulture);
        }
    }
    
    public static string SysVar_Status_TrackedJustChanged {
        get {
            return ResourceManager.GetString("SysVar_Status_TrackedJustChanged", resourceCulture);
        }
    }
    
    /// <summary>
    /// SysVarMonitorPalette_Name sorts before SysVarMonitorPaletteSet_Name because, after the
    /// shared start, its underscore sorts ahead of S.
    /// </summary>
    public static string SysVarMonitorPalette_Name {
        get {
            return ResourceManager.GetString("SysVarMonitorPalette_Name", resourceCulture);
        }
    }
    
    public static string SysVarMonitorPaletteSet_Name {
        get {
            return ResourceManager.GetString("SysVarMonitorPaletteSet_Name", resourceCulture);
        }
    }
    
    /// <summary>
    /// There are six ToolStrip_ keys. Five end in Tip (Help, Load, Save, Search, Settings);
    /// SearchLabel does not, and it precedes SearchTip alphabetically.
    /// </summary>
    public static string ToolStrip_HelpTip {
        get {
            return ResourceManager.GetString("ToolStrip_HelpTip", resourceCulture);
        }
    }
    
    public static string ToolStrip_LoadTip {
        get {
            return ResourceManager.GetString("ToolStrip_LoadTip", resourceCulture);
        }
    }
    
    public static string ToolStrip_SaveTip {
        get {
            return ResourceManager.GetString("ToolStrip_SaveTip", resourceCulture);
        }
    }
    
    public static string ToolStrip_SearchLabel {
        get {
            return ResourceManager.GetString("ToolStrip_SearchLabel", resourceCulture);
        }
    }
    
    public static string ToolStrip_SearchTip {
        get {
            return ResourceManager.GetString("ToolStrip_SearchTip", resourceCulture);
        }
    }
    
    public static string ToolStrip_SettingsTip {
        get {
            return ResourceManager.GetString("ToolStrip_SettingsTip", resourceCulture);
        }
    }
    
    /// <summary>
    /// TrackAll sits apart from NotTrackAll because the order is by the whole key, not by a shared
    /// stem.
    /// </summary>
    public static string TrackAll {
        get {
            return ResourceManager.GetString("TrackAll", resourceCulture);
        }
    }
    
    /// <summary>
    /// The property name and the key are spelled identically, UnknownSystyemVariable. Changing the
    /// spelling of either one alone would break the lookup while still compiling.
    /// </summary>
    public static string UnknownSystyemVariable {
        get {
            return ResourceManager.GetString("UnknownSystyemVariable", resourceCulture);
        }
    }
    
    /// <summary>
    /// UnknownValue comes before UnPinAll because the comparison ignores case and k sorts before p.
    /// </summary>
    public static string UnknownValue {
        get {
            return ResourceManager.GetString("UnknownValue", resourceCulture);
        }
    }
    
    public static string UnPinAll {
        get {
            return ResourceManager.GetString("UnPinAll", resourceCulture);
        }
    }
    
    /// <summary>
    /// Use_Current and User_Defined are unrelated keys. Use_Current sorts first because the
    /// underscore after Use sorts ahead of r.
    /// </summary>
    public static string Use_Current {
        get {
            return ResourceManager.GetString("Use_Current", resourceCulture);
        }
    }
    
    public static string User_Defined {
        get {
            return ResourceManager.GetString("User_Defined", resourceCulture);
        }
    }
    
    /// <summary>
    /// Twelve ViewMode_Filter_ keys cover four attributes (Followed, Hidden, Pinned, ReadOnly),
    /// each in three forms: both, only, and not only, so 4 × 3 = 12. For Followed they are
    /// FollowedAndNotFollowed, FollowedOnly and NotFollowedOnly.
    /// </summary>
    public static string ViewMode_Filter_FollowedAndNotFollowed {
        get {
            return ResourceManager.GetString("ViewMode_Filter_FollowedAndNotFollowed", resourceCulture);
        }
    }
    
    public static string ViewMode_Filter_FollowedOnly {
        get {
            return ResourceManager.GetString("ViewMode_Filter_FollowedOnly", resourceCulture);
        }
    }
    
    public static string ViewMode_Filter_HiddenAndNotHidden {
        get {
            return ResourceManager.GetString("ViewMode_Filter_HiddenAndNotHidden", resourceCulture);
        }
    }
    
    public static string ViewMode_Filter_HiddenOnly {
        get {
            return ResourceManager.GetString("ViewMode_Filter_HiddenOnly", resourceCulture);
        }
    }
    
    public static string ViewMode_Filter_NotFollowedOnly {
        get {
            return ResourceManager.GetString("ViewMode_Filter_NotFollowedOnly", resourceCulture);
        }
    }
    
    public static string ViewMode_Filter_NotHiddenOnly {
        get {
            return ResourceManager.GetString("ViewMode_Filter_NotHiddenOnly", resourceCulture);
        }
    }
    
    public static string ViewMode_Filter_NotPinnedOnly {
        get {
            return ResourceManager.GetString("ViewMode_Filter_NotPinnedOnly", resourceCulture);
        }
    }
    
    public static string ViewMode_Filter_NotReadOnlyOnly {
        get {
            return ResourceManager.GetString("ViewMode_Filter_NotReadOnlyOnly", resourceCulture);
        }
    }
    
    public static string ViewMode_Filter_PinnedAndNotPinned {
        get {
            return ResourceManager.GetString("ViewMode_Filter_PinnedAndNotPinned", resourceCulture);
        }
    }
    
    public static string ViewMode_Filter_PinnedOnly {
        get {
            return ResourceManager.GetString("ViewMode_Filter_PinnedOnly", resourceCulture);
        }
    }
    
    public static string ViewMode_Filter_ReadOnlyAndNotReadOnly {
        get {
            return ResourceManager.GetString("ViewMode_Filter_ReadOnlyAndNotReadOnly", resourceCulture);
        }
    }
    
    public static string ViewMode_Filter_ReadOnlyOnly {
        get {
            return ResourceManager.GetString("ViewMode_Filter_ReadOnlyOnly", resourceCulture);
        }
    }
    
    /// <summary>
    /// Fifteen ViewMode_Sort_ keys: Above and Below forms for Followed, Hidden, Pinned and ReadOnly
    /// (8), FromAtoZ and FromZtoA (2), Least and Most for Popular and Recent (4), and
    /// TrackedActiveAbove, which has no Below form here (1).
    /// </summary>
    public static string ViewMode_Sort_FollowedAbove {
        get {
            return ResourceManager.GetString("ViewMode_Sort_FollowedAbove", resourceCulture);
        }
    }
    
    public static string ViewMode_Sort_FollowedBelow {
        get {
            return ResourceManager.GetString("ViewMode_Sort_FollowedBelow", resourceCulture);
        }
    }
    
    public static string ViewMode_Sort_FromAtoZ {
        get {
            return ResourceManager.GetString("ViewMode_Sort_FromAtoZ", resourceCulture);
        }
    }
    
    public static string ViewMode_Sort_FromZtoA {
        get {
            return ResourceManager.GetString("ViewMode_Sort_FromZtoA", resourceCulture);
        }
    }
    
    public static string ViewMode_Sort_HiddenAbove {
        get {
            return ResourceManager.GetString("ViewMode_Sort_HiddenAbove", resourceCulture);
        }
    }
    
    public static string ViewMode_Sort_HiddenBelow {
        get {
            return ResourceManager.GetString("ViewMode_Sort_HiddenBelow", resourceCulture);
        }
    }
    
    public static string ViewMode_Sort_LeastPopular {
        get {
            return ResourceManager.GetString("ViewMode_Sort_LeastPopular", resourceCulture);
        }
    }
    
    public static string ViewMode_Sort_LeastRecent {
        get {
            return ResourceManager.GetString("ViewMode_Sort_LeastRecent", resourceCulture);
        }
    }
    
    public static string ViewMode_Sort_MostPopular {
        get {
            return ResourceManager.GetString("ViewMode_Sort_MostPopular", resourceCulture);
        }
    }
    
    public static string ViewMode_Sort_MostRecent {
        get {
            return ResourceManager.GetString("ViewMode_Sort_MostRecent", resourceCulture);
        }
    }
    
    public static string ViewMode_Sort_PinnedAbove {
        get {
            return ResourceManager.GetString("ViewMode_Sort_PinnedAbove", resourceCulture);
        }
    }
    
    public static string ViewMode_Sort_PinnedBelow {
        get {
            return ResourceManager.GetString("ViewMode_Sort_PinnedBelow", resourceCulture);
        }
    }
    
    public static string ViewMode_Sort_ReadOnlyAbove {
        get {
            return ResourceManager.GetString("ViewMode_Sort_ReadOnlyAbove", resourceCulture);
        }
    }
    
    public static string ViewMode_Sort_ReadOnlyBelow {
        get {
            return ResourceManager.GetString("ViewMode_Sort_ReadOnlyBelow", resourceCulture);
        }
    }
    
    public static string ViewMode_Sort_TrackedActiveAbove {
        get {
            return ResourceManager.GetString("ViewMode_Sort_TrackedActiveAbove", resourceCulture);
        }
    }
    
    /// <summary>
    /// Viewport_PaperSpaceViewport sorts after the ViewMode keys because p follows m, and before
    /// the VisualStyle group because e precedes s.
    /// </summary>
    public static string Viewport_PaperSpaceViewport {
        get {
            return ResourceManager.GetString("Viewport_PaperSpaceViewport", resourceCulture);
        }
    }
    
    /// <summary>
    /// Twenty-seven VisualStyle_ keys run to the end of the class. Names starting with digits
    /// (2DWireframe, 3DHidden, 3DWireframe) come first because digits sort ahead of letters.
    /// </summary>
    public static string VisualStyle_2DWireframe {
        get {
            return ResourceManager.GetString("VisualStyle_2DWireframe", resourceCulture);
        }
    }
    
    public static string VisualStyle_3DHidden {
        get {
            return ResourceManager.GetString("VisualStyle_3DHidden", resourceCulture);
        }
    }
    
    public static string VisualStyle_3DWireframe {
        get {
            return ResourceManager.GetString("VisualStyle_3DWireframe", resourceCulture);
        }
    }
    
    public static string VisualStyle_Basic {
        get {
            return ResourceManager.GetString("VisualStyle_Basic", resourceCulture);
        }
    }
    
    public static string VisualStyle_Brighten {
        get {
            return ResourceManager.GetString("VisualStyle_Brighten", resourceCulture);
        }
    }
    
    public static string VisualStyle_ColorChange {
        get {
            return ResourceManager.GetString("VisualStyle_ColorChange", resourceCulture);
        }
    }
    
    public static string VisualStyle_Conceptual {
        get {
            return ResourceManager.GetString("VisualStyle_Conceptual", resourceCulture);
        }
    }
    
    public static string VisualStyle_Dim {
        get {
            return ResourceManager.GetString("VisualStyle_Dim", resourceCulture);
        }
    }
    
    public static string VisualStyle_EdgeColorOff {
        get {
            return ResourceManager.GetString("VisualStyle_EdgeColorOff", resourceCulture);
        }
    }
    
    /// <summary>
    /// The key text for Facepattern, and for Linepattern below, uses a lowercase p, matching the
    /// property name exactly.
    /// </summary>
    public static string VisualStyle_Facepattern {
        get {
            return ResourceManager.GetString("VisualStyle_Facepattern", resourceCulture);
        }
    }
    
    public static string VisualStyle_Flat {
        get {
            return ResourceManager.GetString("VisualStyle_Flat", resourceCulture);
        }
    }
    
    /// <summary>
    /// FlatWithEdges, GouraudWithEdges and ShadedWithEdges each directly follow their shorter base
    /// key, because a longer name with the same start sorts after it.
    /// </summary>
    public static string VisualStyle_FlatWithEdges {
        get {
            return ResourceManager.GetString("VisualStyle_FlatWithEdges", resourceCulture);
        }
    }
    
    public static string VisualStyle_Gouraud {
        get {
            return ResourceManager.GetString("VisualStyle_Gouraud", resourceCulture);
        }
    }
    
    public static string VisualStyle_GouraudWithEdges {
        get {
            return ResourceManager.GetString("VisualStyle_GouraudWithEdges", resourceCulture);
        }
    }
    
    public static string VisualStyle_Hidden {
        get {
            return ResourceManager.GetString("VisualStyle_Hidden", resourceCulture);
        }
    }
    
    public static string VisualStyle_JitterOff {
        get {
            return ResourceManager.GetString("VisualStyle_JitterOff", resourceCulture);
        }
    }
    
    public static string VisualStyle_Linepattern {
        get {
            return ResourceManager.GetString("VisualStyle_Linepattern", resourceCulture);
        }
    }
    
    public static string VisualStyle_None {
        get {
            return ResourceManager.GetString("VisualStyle_None", resourceCulture);
        }
    }
    
    public static string VisualStyle_OverhangOff {
        get {
            return ResourceManager.GetString("VisualStyle_OverhangOff", resourceCulture);
        }
    }
    
    public static string VisualStyle_Realistic {
        get {
            return ResourceManager.GetString("VisualStyle_Realistic", resourceCulture);
        }
    }
    
    public static string VisualStyle_Shaded {
        get {
            return ResourceManager.GetString("VisualStyle_Shaded", resourceCulture);
        }
    }
    
    public static string VisualStyle_ShadedWithEdges {
        get {
            return ResourceManager.GetString("VisualStyle_ShadedWithEdges", resourceCulture);
        }
    }
    
    public static string VisualStyle_ShadesOfGray {
        get {
            return ResourceManager.GetString("VisualStyle_ShadesOfGray", resourceCulture);
        }
    }
    
    public static string VisualStyle_Sketchy {
        get {
            return ResourceManager.GetString("VisualStyle_Sketchy", resourceCulture);
        }
    }
    
    public static string VisualStyle_Thicken {
        get {
            return ResourceManager.GetString("VisualStyle_Thicken", resourceCulture);
        }
    }
    
    public static string VisualStyle_Wireframe {
        get {
            return ResourceManager.GetString("VisualStyle_Wireframe", resourceCulture);
        }
    }
    
    /// <summary>
    /// VisualStyle_X_Ray is the final key and follows the same pattern as every other property: one
    /// GetString call with the key text and the shared culture, with the result returned unchanged.
    /// </summary>
    public static string VisualStyle_X_Ray {
        get {
            return ResourceManager.GetString("VisualStyle_X_Ray", resourceCulture);
        }
    }
}
