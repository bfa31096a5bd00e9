namespace NCStartScreen.Properties {
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // посредством такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen,
    // либо перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("NCStartScreen.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string HTML_AttrSelectedText {
            get {
                return ResourceManager.GetString("HTML_AttrSelectedText", resourceCulture);
            }
        }
        
        internal static string HTML_Event_File_Pin_Prefix {
            get {
                return ResourceManager.GetString("HTML_Event_File_Pin_Prefix", resourceCulture);
            }
        }
        
        internal static string HTML_Event_File_Prefix {
            get {
                return ResourceManager.GetString("HTML_Event_File_Prefix", resourceCulture);
            }
        }
        
        internal static string HTML_Event_Item_Sort_ {
            get {
                return ResourceManager.GetString("HTML_Event_Item_Sort_", resourceCulture);
            }
        }
        
        internal static string HTML_Event_OnChange_Prefix {
            get {
                return ResourceManager.GetString("HTML_Event_OnChange_Prefix", resourceCulture);
            }
        }
        
        internal static string HTML_Event_OnClick_OpenPanel_Id_Suffix {
            get {
                return ResourceManager.GetString("HTML_Event_OnClick_OpenPanel_Id_Suffix", resourceCulture);
            }
        }
        
        internal static string HTML_Event_OnClick_Prefix {
            get {
                return ResourceManager.GetString("HTML_Event_OnClick_Prefix", resourceCulture);
            }
        }
        
        internal static string HTML_Event_Script_Begin {
            get {
                return ResourceManager.GetString("HTML_Event_Script_Begin", resourceCulture);
            }
        }
        
        internal static string HTML_Event_Script_End {
            get {
                return ResourceManager.GetString("HTML_Event_Script_End", resourceCulture);
            }
        }
        
        internal static string HTML_Event_Script_End_Plus_ID {
            get {
                return ResourceManager.GetString("HTML_Event_Script_End_Plus_ID", resourceCulture);
            }
        }
        
        internal static string HTML_Event_Script_End_Plus_Value {
            get {
                return ResourceManager.GetString("HTML_Event_Script_End_Plus_Value", resourceCulture);
            }
        }
        
        internal static string HTML_EventPart_Dir_Suffix {
            get {
                return ResourceManager.GetString("HTML_EventPart_Dir_Suffix", resourceCulture);
            }
        }
        
        internal static string HTML_EventPart_DirInApp_Suffix {
            get {
                return ResourceManager.GetString("HTML_EventPart_DirInApp_Suffix", resourceCulture);
            }
        }
        
        internal static string HTML_EventPart_File_Suffix {
            get {
                return ResourceManager.GetString("HTML_EventPart_File_Suffix", resourceCulture);
            }
        }
        
        internal static string HTML_EventPart_FileInApp_Suffix {
            get {
                return ResourceManager.GetString("HTML_EventPart_FileInApp_Suffix", resourceCulture);
            }
        }
        
        internal static string HTML_EventPart_LocalPage_Suffix {
            get {
                return ResourceManager.GetString("HTML_EventPart_LocalPage_Suffix", resourceCulture);
            }
        }
        
        internal static string HTML_EventPart_Pdf_Suffix {
            get {
                return ResourceManager.GetString("HTML_EventPart_Pdf_Suffix", resourceCulture);
            }
        }
        
        internal static string HTML_EventPart_Samples_Prefix {
            get {
                return ResourceManager.GetString("HTML_EventPart_Samples_Prefix", resourceCulture);
            }
        }
        
        internal static string HTML_EventPart_TestDrive_Prefix {
            get {
                return ResourceManager.GetString("HTML_EventPart_TestDrive_Prefix", resourceCulture);
            }
        }
        
        internal static string HTML_EventPart_WebPage_Suffix {
            get {
                return ResourceManager.GetString("HTML_EventPart_WebPage_Suffix", resourceCulture);
            }
        }
        
        internal static string HTML_ForReplace_FileDetailsId {
            get {
                return ResourceManager.GetString("HTML_ForReplace_FileDetailsId", resourceCulture);
            }
        }
        
        internal static string HTML_ForReplace_FileLink {
            get {
                return ResourceManager.GetString("HTML_ForReplace_FileLink", resourceCulture);
            }
        }
        
        internal static string HTML_ForReplace_FileLinkId {
            get {
                return ResourceManager.GetString("HTML_ForReplace_FileLinkId", resourceCulture);
            }
        }
        
        internal static string HTML_ForReplace_FileName {
            get {
                return ResourceManager.GetString("HTML_ForReplace_FileName", resourceCulture);
            }
        }
        
        internal static string HTML_ForReplace_FileTabIndex {
            get {
                return ResourceManager.GetString("HTML_ForReplace_FileTabIndex", resourceCulture);
            }
        }
        
        internal static string HTML_ForReplace_FileText {
            get {
                return ResourceManager.GetString("HTML_ForReplace_FileText", resourceCulture);
            }
        }
        
        internal static string HTML_ForReplace_FileTextID {
            get {
                return ResourceManager.GetString("HTML_ForReplace_FileTextID", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Class_License_Attr_Invisible {
            get {
                return ResourceManager.GetString("HTML_Item_Class_License_Attr_Invisible", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Class_License_Attr_Red {
            get {
                return ResourceManager.GetString("HTML_Item_Class_License_Attr_Red", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Class_List_Sort_Name {
            get {
                return ResourceManager.GetString("HTML_Item_Class_List_Sort_Name", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Class_List_Sort_OpenDateTime {
            get {
                return ResourceManager.GetString("HTML_Item_Class_List_Sort_OpenDateTime", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Class_List_Sort_Selected_Down {
            get {
                return ResourceManager.GetString("HTML_Item_Class_List_Sort_Selected_Down", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Class_List_Sort_Selected_Up {
            get {
                return ResourceManager.GetString("HTML_Item_Class_List_Sort_Selected_Up", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Class_List_Sort_Size {
            get {
                return ResourceManager.GetString("HTML_Item_Class_List_Sort_Size", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Class_Main_Attr_Invisible {
            get {
                return ResourceManager.GetString("HTML_Item_Class_Main_Attr_Invisible", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Class_Splash_Attr_Invisible {
            get {
                return ResourceManager.GetString("HTML_Item_Class_Splash_Attr_Invisible", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Browser_Frame {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Browser_Frame", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Button_Examples {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Button_Examples", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Button_Files {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Button_Files", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Button_NewFile {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Button_NewFile", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Button_OpenFile {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Button_OpenFile", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Button_Templates {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Button_Templates", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Button_Underlays {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Button_Underlays", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Button_View_Dirs {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Button_View_Dirs", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Button_View_Files {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Button_View_Files", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Button_View_LargeIcons {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Button_View_LargeIcons", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Button_View_List {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Button_View_List", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Button_View_SmallIcons {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Button_View_SmallIcons", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Check_AutoHide {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Check_AutoHide", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Check_Show_Separators {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Check_Show_Separators", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_General_CloseButton {
            get {
                return ResourceManager.GetString("HTML_Item_ID_General_CloseButton", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_General_MainAppLoadingStatus {
            get {
                return ResourceManager.GetString("HTML_Item_ID_General_MainAppLoadingStatus", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_General_MainAppLoadingStatus_Text {
            get {
                return ResourceManager.GetString("HTML_Item_ID_General_MainAppLoadingStatus_Text", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_General_MainAppLoadingStatus1_ProgressBar {
            get {
                return ResourceManager.GetString("HTML_Item_ID_General_MainAppLoadingStatus1_ProgressBar", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_AppName_Text {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_AppName_Text", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_BuyLicenseButton {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_BuyLicenseButton", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_DateImg {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_DateImg", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_DateWarnImg {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_DateWarnImg", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_DurationBlock {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_DurationBlock", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_EndDate {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_EndDate", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_EndDate_DateText {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_EndDate_DateText", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_EndDate_UpTo {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_EndDate_UpTo", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ExtendButton {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ExtendButton", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ExtendContainer {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ExtendContainer", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_LoadingBlock {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_LoadingBlock", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ModuleIncluded_3DSolidModeling {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ModuleIncluded_3DSolidModeling", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ModuleIncluded_Mechanica {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ModuleIncluded_Mechanica", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ModuleIncluded_Raster {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ModuleIncluded_Raster", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ModuleIncluded_SPDS {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ModuleIncluded_SPDS", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ModuleIncluded_Topoplan {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ModuleIncluded_Topoplan", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ModuleMissing_3DSolidModeling {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ModuleMissing_3DSolidModeling", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ModuleMissing_Mechanica {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ModuleMissing_Mechanica", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ModuleMissing_Raster {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ModuleMissing_Raster", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ModuleMissing_SPDS {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ModuleMissing_SPDS", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ModuleMissing_Topoplan {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ModuleMissing_Topoplan", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ModulesBuyButton {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ModulesBuyButton", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ModulesBuyContainer {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ModulesBuyContainer", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ModulesIncludedBlock {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ModulesIncludedBlock", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ModulesMissingBlock {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ModulesMissingBlock", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_NameBlock {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_NameBlock", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_NewVerContainer {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_NewVerContainer", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_NewVerDownloadButton {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_NewVerDownloadButton", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_NewVerImg {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_NewVerImg", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_NewVerVersion {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_NewVerVersion", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_ProductImg {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_ProductImg", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_TrialContainer {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_TrialContainer", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_TrialImg {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_TrialImg", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_TrialText {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_TrialText", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_License_Type {
            get {
                return ResourceManager.GetString("HTML_Item_ID_License_Type", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_List_Header {
            get {
                return ResourceManager.GetString("HTML_Item_ID_List_Header", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_List_Sort_ByName {
            get {
                return ResourceManager.GetString("HTML_Item_ID_List_Sort_ByName", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_List_Sort_ByOpenDateTime {
            get {
                return ResourceManager.GetString("HTML_Item_ID_List_Sort_ByOpenDateTime", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_List_Sort_BySize {
            get {
                return ResourceManager.GetString("HTML_Item_ID_List_Sort_BySize", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_logsAcceptPopupDetailedLink {
            get {
                return ResourceManager.GetString("HTML_Item_ID_logsAcceptPopupDetailedLink", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Main_License_NewVersionImg {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Main_License_NewVersionImg", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Main_License_WarningImg {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Main_License_WarningImg", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_PopupDetailedWindow {
            get {
                return ResourceManager.GetString("HTML_Item_ID_PopupDetailedWindow", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_PopupWindow {
            get {
                return ResourceManager.GetString("HTML_Item_ID_PopupWindow", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_PopupWindowButtonAccept {
            get {
                return ResourceManager.GetString("HTML_Item_ID_PopupWindowButtonAccept", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Search_Result {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Search_Result", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_ShowPeriod_Option_1Day {
            get {
                return ResourceManager.GetString("HTML_Item_ID_ShowPeriod_Option_1Day", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_ShowPeriod_Option_2Days {
            get {
                return ResourceManager.GetString("HTML_Item_ID_ShowPeriod_Option_2Days", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_ShowPeriod_Option_All {
            get {
                return ResourceManager.GetString("HTML_Item_ID_ShowPeriod_Option_All", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_ShowPeriod_Option_Calendar {
            get {
                return ResourceManager.GetString("HTML_Item_ID_ShowPeriod_Option_Calendar", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_ShowPeriod_Option_HalfYear {
            get {
                return ResourceManager.GetString("HTML_Item_ID_ShowPeriod_Option_HalfYear", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_ShowPeriod_Option_Month {
            get {
                return ResourceManager.GetString("HTML_Item_ID_ShowPeriod_Option_Month", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_ShowPeriod_Option_Week {
            get {
                return ResourceManager.GetString("HTML_Item_ID_ShowPeriod_Option_Week", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_ShowPeriod_Option_Year {
            get {
                return ResourceManager.GetString("HTML_Item_ID_ShowPeriod_Option_Year", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_ShowPeriod_Options {
            get {
                return ResourceManager.GetString("HTML_Item_ID_ShowPeriod_Options", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Sort_Option_ByName {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Sort_Option_ByName", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Sort_Option_ByOpenDateTime {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Sort_Option_ByOpenDateTime", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Sort_Option_BySize {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Sort_Option_BySize", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Sort_Options {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Sort_Options", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Splash_AppName_Text_Part1 {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Splash_AppName_Text_Part1", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Splash_AppName_Text_Part12 {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Splash_AppName_Text_Part12", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Splash_AppVersion_Text {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Splash_AppVersion_Text", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Splash_Copyright_Text {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Splash_Copyright_Text", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Splash_Image3D {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Splash_Image3D", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Splash_License_Container {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Splash_License_Container", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Splash_License_Date {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Splash_License_Date", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Splash_License_LinkBuy {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Splash_License_LinkBuy", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Splash_License_LinkExtend {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Splash_License_LinkExtend", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Splash_License_NFR {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Splash_License_NFR", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Splash_License_NFR_Text {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Splash_License_NFR_Text", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Splash_License_NFR_Wrapper {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Splash_License_NFR_Wrapper", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Splash_License_TrialText {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Splash_License_TrialText", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_Sub_Frame {
            get {
                return ResourceManager.GetString("HTML_Item_ID_Sub_Frame", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_TopMenuTab_Back {
            get {
                return ResourceManager.GetString("HTML_Item_ID_TopMenuTab_Back", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_TopMenuTab_Back_Icon {
            get {
                return ResourceManager.GetString("HTML_Item_ID_TopMenuTab_Back_Icon", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_TopMenuTab_Browser {
            get {
                return ResourceManager.GetString("HTML_Item_ID_TopMenuTab_Browser", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_TopMenuTab_Files {
            get {
                return ResourceManager.GetString("HTML_Item_ID_TopMenuTab_Files", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_TopMenuTab_Forward {
            get {
                return ResourceManager.GetString("HTML_Item_ID_TopMenuTab_Forward", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_TopMenuTab_Forward_Icon {
            get {
                return ResourceManager.GetString("HTML_Item_ID_TopMenuTab_Forward_Icon", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_TopMenuTab_Home {
            get {
                return ResourceManager.GetString("HTML_Item_ID_TopMenuTab_Home", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_TopMenuTab_Home_Icon {
            get {
                return ResourceManager.GetString("HTML_Item_ID_TopMenuTab_Home_Icon", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_TopMenuTab_License {
            get {
                return ResourceManager.GetString("HTML_Item_ID_TopMenuTab_License", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_TopMenuTab_Training {
            get {
                return ResourceManager.GetString("HTML_Item_ID_TopMenuTab_Training", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_TopMenuTab_Whatsnew {
            get {
                return ResourceManager.GetString("HTML_Item_ID_TopMenuTab_Whatsnew", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_UserInfo_UserCompany_Text {
            get {
                return ResourceManager.GetString("HTML_Item_ID_UserInfo_UserCompany_Text", resourceCulture);
            }
        }
        
        internal static string HTML_Item_ID_UserInfo_UserName_Text {
            get {
                return ResourceManager.GetString("HTML_Item_ID_UserInfo_UserName_Text", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_ShowPeriod_1Day {
            get {
                return ResourceManager.GetString("HTML_Item_Value_ShowPeriod_1Day", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_ShowPeriod_2Days {
            get {
                return ResourceManager.GetString("HTML_Item_Value_ShowPeriod_2Days", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_ShowPeriod_All {
            get {
                return ResourceManager.GetString("HTML_Item_Value_ShowPeriod_All", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_ShowPeriod_Calendar {
            get {
                return ResourceManager.GetString("HTML_Item_Value_ShowPeriod_Calendar", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_ShowPeriod_HalfYear {
            get {
                return ResourceManager.GetString("HTML_Item_Value_ShowPeriod_HalfYear", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_ShowPeriod_Month {
            get {
                return ResourceManager.GetString("HTML_Item_Value_ShowPeriod_Month", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_ShowPeriod_Week {
            get {
                return ResourceManager.GetString("HTML_Item_Value_ShowPeriod_Week", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_ShowPeriod_Year {
            get {
                return ResourceManager.GetString("HTML_Item_Value_ShowPeriod_Year", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_Sort_ByName {
            get {
                return ResourceManager.GetString("HTML_Item_Value_Sort_ByName", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_Sort_ByOpenDateTime {
            get {
                return ResourceManager.GetString("HTML_Item_Value_Sort_ByOpenDateTime", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_Sort_BySize {
            get {
                return ResourceManager.GetString("HTML_Item_Value_Sort_BySize", resourceCulture);
            }
        }
        
        internal static string HTML_Name_Main_SubFrame {
            get {
                return ResourceManager.GetString("HTML_Name_Main_SubFrame", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_Delim_Date {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_Delim_Date", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_Delim_Date_DateOld {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_Delim_Date_DateOld", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_Delim_Pinned {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_Delim_Pinned", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_Delim_Pinned_Id {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_Delim_Pinned_Id", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_Delim_Simple {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_Delim_Simple", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_LargeIcon {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_LargeIcon", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_Line {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_Line", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_Line_Last {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_Line_Last", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_Old_FileAnimation {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_Old_FileAnimation", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_Old_FileAnimationForScript {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_Old_FileAnimationForScript", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_Old_FileDate {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_Old_FileDate", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_Old_FileDescription {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_Old_FileDescription", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_Old_FileID {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_Old_FileID", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_Old_FileImage {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_Old_FileImage", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_Old_FileImageForScript {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_Old_FileImageForScript", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_Old_FileName {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_Old_FileName", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_Old_FilePath {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_Old_FilePath", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_Old_FilePinSelected {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_Old_FilePinSelected", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_Old_FileSize {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_Old_FileSize", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_Old_FileTime {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_Old_FileTime", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_File_SmallIcon {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_File_SmallIcon", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_FilesSection_End {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_FilesSection_End", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_FilesSection_Start {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_FilesSection_Start", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_HSection_End {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_HSection_End", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_HSection_Start {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_HSection_Start", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_VSection_End {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_VSection_End", resourceCulture);
            }
        }
        
        internal static string HTML_RecentFiles_VSection_Start {
            get {
                return ResourceManager.GetString("HTML_RecentFiles_VSection_Start", resourceCulture);
            }
        }
        
        internal static string HTML_Tmplt_LogsFileListItem {
            get {
                return ResourceManager.GetString("HTML_Tmplt_LogsFileListItem", resourceCulture);
            }
        }
        
        internal static string License_Date_Permanent {
            get {
                return ResourceManager.GetString("License_Date_Permanent", resourceCulture);
            }
        }
        
        internal static string Msg_AppCannotStart {
            get {
                return ResourceManager.GetString("Msg_AppCannotStart", resourceCulture);
            }
        }
        
        internal static string Msg_AppTitle {
            get {
                return ResourceManager.GetString("Msg_AppTitle", resourceCulture);
            }
        }
        
        internal static string Msg_AppWillBeClosed {
            get {
                return ResourceManager.GetString("Msg_AppWillBeClosed", resourceCulture);
            }
        }
        
        internal static string Msg_UnableOpenHTML {
            get {
                return ResourceManager.GetString("Msg_UnableOpenHTML", resourceCulture);
            }
        }
        
        internal static string Msg_UnableOpenXML {
            get {
                return ResourceManager.GetString("Msg_UnableOpenXML", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon nano_logo {
            get {
                object obj = ResourceManager.GetObject("nano_logo", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string Param_Sort_Mode_NameDown {
            get {
                return ResourceManager.GetString("Param_Sort_Mode_NameDown", resourceCulture);
            }
        }
        
        internal static string Param_Sort_Mode_NameUp {
            get {
                return ResourceManager.GetString("Param_Sort_Mode_NameUp", resourceCulture);
            }
        }
        
        internal static string Param_Sort_Mode_OpenDateTimeDown {
            get {
                return ResourceManager.GetString("Param_Sort_Mode_OpenDateTimeDown", resourceCulture);
            }
        }
        
        internal static string Param_Sort_Mode_OpenDateTimeUp {
            get {
                return ResourceManager.GetString("Param_Sort_Mode_OpenDateTimeUp", resourceCulture);
            }
        }
        
        internal static string Param_Sort_Mode_SizeDown {
            get {
                return ResourceManager.GetString("Param_Sort_Mode_SizeDown", resourceCulture);
            }
        }
        
        internal static string Param_Sort_Mode_SizeUp {
            get {
                return ResourceManager.GetString("Param_Sort_Mode_SizeUp", resourceCulture);
            }
        }
        
        internal static string ShowPeriod_1Day {
            get {
                return ResourceManager.GetString("ShowPeriod_1Day", resourceCulture);
            }
        }
        
        internal static string ShowPeriod_2Days {
            get {
                return ResourceManager.GetString("ShowPeriod_2Days", resourceCulture);
            }
        }
        
        internal static string ShowPeriod_All {
            get {
                return ResourceManager.GetString("ShowPeriod_All", resourceCulture);
            }
        }
        
        internal static string ShowPeriod_Calendar {
            get {
                return ResourceManager.GetString("ShowPeriod_Calendar", resourceCulture);
            }
        }
        
        internal static string ShowPeriod_HalfYear {
            get {
                return ResourceManager.GetString("ShowPeriod_HalfYear", resourceCulture);
            }
        }
        
        internal static string ShowPeriod_Month {
            get {
                return ResourceManager.GetString("ShowPeriod_Month", resourceCulture);
            }
        }
        
        internal static string ShowPeriod_Week {
            get {
                return ResourceManager.GetString("ShowPeriod_Week", resourceCulture);
            }
        }
        
        internal static string ShowPeriod_Year {
            get {
                return ResourceManager.GetString("ShowPeriod_Year", resourceCulture);
            }
        }
        
        internal static string SplashMainImageDefault {
            get {
                return ResourceManager.GetString("SplashMainImageDefault", resourceCulture);
            }
        }
        
        internal static string SplashMainImageReClouds {
            get {
                return ResourceManager.GetString("SplashMainImageReClouds", resourceCulture);
            }
        }
        
        internal static string String1 {
            get {
                return ResourceManager.GetString("String1", resourceCulture);
            }
        }
        
        internal static string URL_NewVersionCheck {
            get {
                return ResourceManager.GetString("URL_NewVersionCheck", resourceCulture);
            }
        }
        
        internal static string URL_Page_Browser_Home {
            get {
                return ResourceManager.GetString("URL_Page_Browser_Home", resourceCulture);
            }
        }
        
        internal static string View_FileDir_Dirs {
            get {
                return ResourceManager.GetString("View_FileDir_Dirs", resourceCulture);
            }
        }
        
        internal static string View_FileDir_Files {
            get {
                return ResourceManager.GetString("View_FileDir_Files", resourceCulture);
            }
        }
        
        internal static string View_FileDir_FilesDirs {
            get {
                return ResourceManager.GetString("View_FileDir_FilesDirs", resourceCulture);
            }
        }
        
        internal static string View_Mode_Large_Icons {
            get {
                return ResourceManager.GetString("View_Mode_Large_Icons", resourceCulture);
            }
        }
        
        internal static string View_Mode_List {
            get {
                return ResourceManager.GetString("View_Mode_List", resourceCulture);
            }
        }
        
        internal static string View_Mode_Small_Icons {
            get {
                return ResourceManager.GetString("View_Mode_Small_Icons", resourceCulture);
            }
        }
        
        internal static string XML_App_Location_Mode_Center {
            get {
                return ResourceManager.GetString("XML_App_Location_Mode_Center", resourceCulture);
            }
        }
        
        internal static string XML_App_Location_Mode_Manual {
            get {
                return ResourceManager.GetString("XML_App_Location_Mode_Manual", resourceCulture);
            }
        }
        
        internal static string XML_App_PagePath_Browser {
            get {
                return ResourceManager.GetString("XML_App_PagePath_Browser", resourceCulture);
            }
        }
        
        internal static string XML_App_PagePath_DirPath {
            get {
                return ResourceManager.GetString("XML_App_PagePath_DirPath", resourceCulture);
            }
        }
        
        internal static string XML_App_PagePath_Files {
            get {
                return ResourceManager.GetString("XML_App_PagePath_Files", resourceCulture);
            }
        }
        
        internal static string XML_App_PagePath_License {
            get {
                return ResourceManager.GetString("XML_App_PagePath_License", resourceCulture);
            }
        }
        
        internal static string XML_App_PagePath_Main {
            get {
                return ResourceManager.GetString("XML_App_PagePath_Main", resourceCulture);
            }
        }
        
        internal static string XML_App_PagePath_Splash {
            get {
                return ResourceManager.GetString("XML_App_PagePath_Splash", resourceCulture);
            }
        }
        
        internal static string XML_App_PagePath_Training {
            get {
                return ResourceManager.GetString("XML_App_PagePath_Training", resourceCulture);
            }
        }
        
        internal static string XML_App_PagePath_Whatsnew {
            get {
                return ResourceManager.GetString("XML_App_PagePath_Whatsnew", resourceCulture);
            }
        }
        
        internal static string XML_File_Name {
            get {
                return ResourceManager.GetString("XML_File_Name", resourceCulture);
            }
        }
        
        internal static string XML_MainApp_Commands_ShowHtmlElementById {
            get {
                return ResourceManager.GetString("XML_MainApp_Commands_ShowHtmlElementById", resourceCulture);
            }
        }
        
        internal static string XML_MainApp_Dir_Open {
            get {
                return ResourceManager.GetString("XML_MainApp_Dir_Open", resourceCulture);
            }
        }
        
        internal static string XML_MainApp_Dir_Samples {
            get {
                return ResourceManager.GetString("XML_MainApp_Dir_Samples", resourceCulture);
            }
        }
        
        internal static string XML_MainApp_Dir_Templates {
            get {
                return ResourceManager.GetString("XML_MainApp_Dir_Templates", resourceCulture);
            }
        }
        
        internal static string XML_MainApp_Dir_TestDrive {
            get {
                return ResourceManager.GetString("XML_MainApp_Dir_TestDrive", resourceCulture);
            }
        }
        
        internal static string XML_MainApp_Dir_Underlays {
            get {
                return ResourceManager.GetString("XML_MainApp_Dir_Underlays", resourceCulture);
            }
        }
        
        internal static string XML_MainApp_Dir_Update {
            get {
                return ResourceManager.GetString("XML_MainApp_Dir_Update", resourceCulture);
            }
        }
        
        internal static string XML_MainApp_License_Values_Commercial {
            get {
                return ResourceManager.GetString("XML_MainApp_License_Values_Commercial", resourceCulture);
            }
        }
        
        internal static string XML_MainApp_License_Values_Dealer {
            get {
                return ResourceManager.GetString("XML_MainApp_License_Values_Dealer", resourceCulture);
            }
        }
        
        internal static string XML_MainApp_License_Values_Permanent {
            get {
                return ResourceManager.GetString("XML_MainApp_License_Values_Permanent", resourceCulture);
            }
        }
        
        internal static string XML_MainApp_License_Values_Trial {
            get {
                return ResourceManager.GetString("XML_MainApp_License_Values_Trial", resourceCulture);
            }
        }
        
        internal static string XML_MainApp_Name {
            get {
                return ResourceManager.GetString("XML_MainApp_Name", resourceCulture);
            }
        }
        
        internal static string XML_MainApp_Platform {
            get {
                return ResourceManager.GetString("XML_MainApp_Platform", resourceCulture);
            }
        }
        
        internal static string XML_MainApp_Version {
            get {
                return ResourceManager.GetString("XML_MainApp_Version", resourceCulture);
            }
        }
            internal static string HTML_Item_Text_Empty {
            get {
                return ResourceManager.GetString("HTML_Item_Text_Empty", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_FileView_FileDir {
            get {
                return ResourceManager.GetString("HTML_Item_Value_FileView_FileDir", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_FileView_Mode {
            get {
                return ResourceManager.GetString("HTML_Item_Value_FileView_Mode", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_FileView_ShowSeparators {
            get {
                return ResourceManager.GetString("HTML_Item_Value_FileView_ShowSeparators", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_General_Override {
            get {
                return ResourceManager.GetString("HTML_Item_Value_General_Override", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_ShowPeriod_Option_FuncName {
            get {
                return ResourceManager.GetString("HTML_Item_Value_ShowPeriod_Option_FuncName", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_Sort_Option_FuncName {
            get {
                return ResourceManager.GetString("HTML_Item_Value_Sort_Option_FuncName", resourceCulture);
            }
        }
        
        internal static string HTML_Item_Value_Tab_Override {
            get {
                return ResourceManager.GetString("HTML_Item_Value_Tab_Override", resourceCulture);
            }
        }
    }
}
