namespace VelveNix.Properties {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан автоматически системным классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new HostMgd.Native.WldResourceManager("VelveNix.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Заменяет свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Accelerator {
            get {
                object obj = ResourceManager.GetObject("Accelerator", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ArrowDown {
            get {
                object obj = ResourceManager.GetObject("ArrowDown", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ArrowUp {
            get {
                object obj = ResourceManager.GetObject("ArrowUp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add.
        /// </summary>
        public static string Button_Add {
            get {
                return ResourceManager.GetString("Button_Add", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cancel.
        /// </summary>
        public static string Button_Cancel {
            get {
                return ResourceManager.GetString("Button_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Close.
        /// </summary>
        public static string Button_Close {
            get {
                return ResourceManager.GetString("Button_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create new accelerator.
        /// </summary>
        public static string Button_CreateAccelerator {
            get {
                return ResourceManager.GetString("Button_CreateAccelerator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create new alias.
        /// </summary>
        public static string Button_CreateAlias {
            get {
                return ResourceManager.GetString("Button_CreateAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete this accelerator.
        /// </summary>
        public static string Button_DeleteAccelerator {
            get {
                return ResourceManager.GetString("Button_DeleteAccelerator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete this alias.
        /// </summary>
        public static string Button_DeleteAlias {
            get {
                return ResourceManager.GetString("Button_DeleteAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Help.
        /// </summary>
        public static string Button_Help {
            get {
                return ResourceManager.GetString("Button_Help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на OK.
        /// </summary>
        public static string Button_Ok {
            get {
                return ResourceManager.GetString("Button_Ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Edit.
        /// </summary>
        public static string Button_Show {
            get {
                return ResourceManager.GetString("Button_Show", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ButtonGroup {
            get {
                object obj = ResourceManager.GetObject("ButtonGroup", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap CancelSearch {
            get {
                object obj = ResourceManager.GetObject("CancelSearch", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create new command and replace it.
        /// </summary>
        public static string CheckBox_AddOrReplace {
            get {
                return ResourceManager.GetString("CheckBox_AddOrReplace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No border.
        /// </summary>
        public static string CheckBox_Borderless {
            get {
                return ResourceManager.GetString("CheckBox_Borderless", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Resizeable button.
        /// </summary>
        public static string CheckBox_ResizeableButton {
            get {
                return ResourceManager.GetString("CheckBox_ResizeableButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Standard button.
        /// </summary>
        public static string CheckBox_StandardButton {
            get {
                return ResourceManager.GetString("CheckBox_StandardButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Text Field.
        /// </summary>
        public static string CheckBox_TextField {
            get {
                return ResourceManager.GetString("CheckBox_TextField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Clear {
            get {
                object obj = ResourceManager.GetObject("Clear", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на All tools.
        /// </summary>
        public static string ComboBox_AllTools {
            get {
                return ResourceManager.GetString("ComboBox_AllTools", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Application.
        /// </summary>
        public static string ComboBox_Application {
            get {
                return ResourceManager.GetString("ComboBox_Application", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DropDown/OnAction and DropDown/Follow.
        /// </summary>
        public static string ComboBox_Behavior_DropDownFollow {
            get {
                return ResourceManager.GetString("ComboBox_Behavior_DropDownFollow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DropDown/OnAction and DropDown/NoFollow.
        /// </summary>
        public static string ComboBox_Behavior_DropDownNoFollow {
            get {
                return ResourceManager.GetString("ComboBox_Behavior_DropDownNoFollow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SplitButton/OnAction and SplitButton/Follow.
        /// </summary>
        public static string ComboBox_Behavior_SplitFollow {
            get {
                return ResourceManager.GetString("ComboBox_Behavior_SplitFollow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SplitButton/OnAction and SplitButton/FollowStaticMenuText.
        /// </summary>
        public static string ComboBox_Behavior_SplitFollowStaticText {
            get {
                return ResourceManager.GetString("ComboBox_Behavior_SplitFollowStaticText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на SplitButton/OnAction and SplitButton/NoFollow.
        /// </summary>
        public static string ComboBox_Behavior_SplitNoFollow {
            get {
                return ResourceManager.GetString("ComboBox_Behavior_SplitNoFollow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Bottom.
        /// </summary>
        public static string ComboBox_Bottom {
            get {
                return ResourceManager.GetString("ComboBox_Bottom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Large with horizontal text.
        /// </summary>
        public static string ComboBox_ButtonStyle_LargeWithHorizontalText {
            get {
                return ResourceManager.GetString("ComboBox_ButtonStyle_LargeWithHorizontalText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Large without text.
        /// </summary>
        public static string ComboBox_ButtonStyle_LargeWithoutText {
            get {
                return ResourceManager.GetString("ComboBox_ButtonStyle_LargeWithoutText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Large with text.
        /// </summary>
        public static string ComboBox_ButtonStyle_LargeWithText {
            get {
                return ResourceManager.GetString("ComboBox_ButtonStyle_LargeWithText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Small without text.
        /// </summary>
        public static string ComboBox_ButtonStyle_SmallWithoutText {
            get {
                return ResourceManager.GetString("ComboBox_ButtonStyle_SmallWithoutText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Small with text.
        /// </summary>
        public static string ComboBox_ButtonStyle_SmallWithText {
            get {
                return ResourceManager.GetString("ComboBox_ButtonStyle_SmallWithText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Commands.
        /// </summary>
        public static string ComboBox_Commands {
            get {
                return ResourceManager.GetString("ComboBox_Commands", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Controls.
        /// </summary>
        public static string ComboBox_Controls {
            get {
                return ResourceManager.GetString("ComboBox_Controls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Document.
        /// </summary>
        public static string ComboBox_Document {
            get {
                return ResourceManager.GetString("ComboBox_Document", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Floating.
        /// </summary>
        public static string ComboBox_Float {
            get {
                return ResourceManager.GetString("ComboBox_Float", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Include.
        /// </summary>
        public static string ComboBox_Include {
            get {
                return ResourceManager.GetString("ComboBox_Include", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Left.
        /// </summary>
        public static string ComboBox_Left {
            get {
                return ResourceManager.GetString("ComboBox_Left", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Master.
        /// </summary>
        public static string ComboBox_Master {
            get {
                return ResourceManager.GetString("ComboBox_Master", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на No category.
        /// </summary>
        public static string ComboBox_NoCategory {
            get {
                return ResourceManager.GetString("ComboBox_NoCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Right.
        /// </summary>
        public static string ComboBox_Right {
            get {
                return ResourceManager.GetString("ComboBox_Right", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Line.
        /// </summary>
        public static string ComboBox_SeparatorStyle_Line {
            get {
                return ResourceManager.GetString("ComboBox_SeparatorStyle_Line", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Spacer.
        /// </summary>
        public static string ComboBox_SeparatorStyle_Spacer {
            get {
                return ResourceManager.GetString("ComboBox_SeparatorStyle_Spacer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Top.
        /// </summary>
        public static string ComboBox_Top {
            get {
                return ResourceManager.GetString("ComboBox_Top", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Command {
            get {
                object obj = ResourceManager.GetObject("Command", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Control {
            get {
                object obj = ResourceManager.GetObject("Control", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap CreatePartialFile {
            get {
                object obj = ResourceManager.GetObject("CreatePartialFile", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon CreatePartialFile1 {
            get {
                object obj = ResourceManager.GetObject("CreatePartialFile1", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Can&apos;t be empty.
        /// </summary>
        public static string DataErrorInfo_Empty {
            get {
                return ResourceManager.GetString("DataErrorInfo_Empty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Wrong input.
        /// </summary>
        public static string DataErrorInfo_Input {
            get {
                return ResourceManager.GetString("DataErrorInfo_Input", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Must be unique.
        /// </summary>
        public static string DataErrorInfo_NotUnique {
            get {
                return ResourceManager.GetString("DataErrorInfo_NotUnique", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Must be empty to refer another command.
        /// </summary>
        public static string DataErrorInfo_ReferToAnotherCommand {
            get {
                return ResourceManager.GetString("DataErrorInfo_ReferToAnotherCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на New Mixed Actions.
        /// </summary>
        public static string DefaultActionsName {
            get {
                return ResourceManager.GetString("DefaultActionsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap DoubleClick {
            get {
                object obj = ResourceManager.GetObject("DoubleClick", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This command execute in case of double click in cases of more than one selected entity.
        /// </summary>
        public static string DoubleClickMultipleObjects {
            get {
                return ResourceManager.GetString("DoubleClickMultipleObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Use default behavior.
        /// </summary>
        public static string DoubleClickMultipleObjectsDefault {
            get {
                return ResourceManager.GetString("DoubleClickMultipleObjectsDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This command execute in case of double click in cases of one selected entity.
        /// </summary>
        public static string DoubleClickSingleObject {
            get {
                return ResourceManager.GetString("DoubleClickSingleObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Use default behavior.
        /// </summary>
        public static string DoubleClickSingleObjectDefault {
            get {
                return ResourceManager.GetString("DoubleClickSingleObjectDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon ExcludePartialFile {
            get {
                object obj = ResourceManager.GetObject("ExcludePartialFile", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Exit {
            get {
                object obj = ResourceManager.GetObject("Exit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Details.
        /// </summary>
        public static string Expander_Details {
            get {
                return ResourceManager.GetString("Expander_Details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Alias.
        /// </summary>
        public static string GridViewColumn_Alias {
            get {
                return ResourceManager.GetString("GridViewColumn_Alias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Command.
        /// </summary>
        public static string GridViewColumn_Command {
            get {
                return ResourceManager.GetString("GridViewColumn_Command", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Current command.
        /// </summary>
        public static string GridViewColumn_CurrentCommand {
            get {
                return ResourceManager.GetString("GridViewColumn_CurrentCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на LISP-function.
        /// </summary>
        public static string GridViewColumn_Intername {
            get {
                return ResourceManager.GetString("GridViewColumn_Intername", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name.
        /// </summary>
        public static string GridViewColumn_Name {
            get {
                return ResourceManager.GetString("GridViewColumn_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Replace.
        /// </summary>
        public static string GridViewColumn_Replace {
            get {
                return ResourceManager.GetString("GridViewColumn_Replace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Shortcut.
        /// </summary>
        public static string GridViewColumn_Shortcut {
            get {
                return ResourceManager.GetString("GridViewColumn_Shortcut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Properties.
        /// </summary>
        public static string GroupBox_PropertyInspector {
            get {
                return ResourceManager.GetString("GroupBox_PropertyInspector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Accelerator is an object that tells whether an input (KeyDown event) is translated to a command, and also specifies either the keystroke that invokes the command (&lt;VirtKey AccelKey=&quot;t&quot;) or the standard Windows shortcut id (&lt;Win Pos=&quot;1&quot;)..
        /// </summary>
        public static string Hint_Accelerator {
            get {
                return ResourceManager.GetString("Hint_Accelerator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Alias is a mnemonic keystroked pertaining to a command. Entering this keystroke while the command line has focus, invokes the corresponding command..
        /// </summary>
        public static string Hint_Alias {
            get {
                return ResourceManager.GetString("Hint_Alias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ButtonItem element is a toolbar button menu item that can hold objects capable to invoke a command..
        /// </summary>
        public static string Hint_ButtonItem {
            get {
                return ResourceManager.GetString("Hint_ButtonItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Command element&quot; describes an extra command and have to be specified once (in the main root menu file). Command can be used by Virtual Menu Item..
        /// </summary>
        public static string Hint_Command {
            get {
                return ResourceManager.GetString("Hint_Command", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Control element determines a specific behaviour of a command (in particular to access folders in &quot;Find file&quot; dialog box).
        /// </summary>
        public static string Hint_Control {
            get {
                return ResourceManager.GetString("Hint_Control", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на
        ///               CustomMenu element describes and contains a menu item that can be used
        ///               as a default menu branch of context menu (ObjectAction. The elements are used in menu element&quot;.
        ///             .
        /// </summary>
        public static string Hint_CustomMenuItem {
            get {
                return ResourceManager.GetString("Hint_CustomMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на MainMenu element be combining menu widgets together, loading them from Compiled Menu Group file. The Language and Instance Identifier are assigned to the menu widgets created under this element..
        /// </summary>
        public static string Hint_MainMenu {
            get {
                return ResourceManager.GetString("Hint_MainMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на MenuItem element contains a single object that can invoke Unicode string to execute, or a macro-command..
        /// </summary>
        public static string Hint_MenuItem {
            get {
                return ResourceManager.GetString("Hint_MenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на MenuRef element serves as a commandless menu item that refers to a menu defined in some other place (possibly in another file). If the&quot;.
        ///              is true, the MenuRef is an equivalent of MenuItem.
        ///            .
        /// </summary>
        public static string Hint_MenuRef {
            get {
                return ResourceManager.GetString("Hint_MenuRef", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ObjectAction element is a context menu file root and contains a number of context menu branches, each applicable to a specific type of targets. Up to 8 (0x000 - 0x007) ObjectActions may be defined under this element. Language and Instance Identifier are not assigned to the menu widgets created under this element..
        /// </summary>
        public static string Hint_ObjectAction {
            get {
                return ResourceManager.GetString("Hint_ObjectAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на PopupMenu element is a popup window to Pull-Down menu and contains a number of MenuGroup elements. Up to 1020 (0x3FE) PopupMenu elements may be defined under this element..
        /// </summary>
        public static string Hint_PopupMenu {
            get {
                return ResourceManager.GetString("Hint_PopupMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RibbonCommandButton element describes a ribbon command push button containing position id and size id. This is a grid that is placed on a row within a ribbon panel..
        /// </summary>
        public static string Hint_RibbonCommandButton {
            get {
                return ResourceManager.GetString("Hint_RibbonCommandButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RibbonControl element contains the description of top-level grid for ribbon panels and tabs. You can add up to 380 (0x17C) ribbon controls in each file..
        /// </summary>
        public static string Hint_RibbonControl {
            get {
                return ResourceManager.GetString("Hint_RibbonControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RibbonDialogBoxLauncher element describes a RibbonDialogBoxLauncher command push button containing position id and size id. This is a grid that is placed on a row within a ribbon panel..
        /// </summary>
        public static string Hint_RibbonDialogBoxLauncher {
            get {
                return ResourceManager.GetString("Hint_RibbonDialogBoxLauncher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RibbonGalleryControl element contains the description of a ribbon gallery control which is an array of radio buttons with corresponding macro-commands..
        /// </summary>
        public static string Hint_RibbonGalleryControl {
            get {
                return ResourceManager.GetString("Hint_RibbonGalleryControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RibbonPanelBreak element defines a panel break on a ribbon panel that defines a break in the flow of panel rows and grids..
        /// </summary>
        public static string Hint_RibbonPanelBreak {
            get {
                return ResourceManager.GetString("Hint_RibbonPanelBreak", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RibbonPanelSource element determines a panel on the ribbon..
        /// </summary>
        public static string Hint_RibbonPanelSource {
            get {
                return ResourceManager.GetString("Hint_RibbonPanelSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RibbonPanelSourceCollection element contains the description of panels appearing on ribbon tab..
        /// </summary>
        public static string Hint_RibbonPanelSourceCollection {
            get {
                return ResourceManager.GetString("Hint_RibbonPanelSourceCollection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RibbonRow element contains the description of row on ribbon panel..
        /// </summary>
        public static string Hint_RibbonRow {
            get {
                return ResourceManager.GetString("Hint_RibbonRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RibbonRowPanel element contains the description of ribbon row panel: the group of vertically stacked ribbon rows..
        /// </summary>
        public static string Hint_RibbonRowPanel {
            get {
                return ResourceManager.GetString("Hint_RibbonRowPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RibbonSeparator element defines a separator that contains a line or spacer on a row within a ribbon panel..
        /// </summary>
        public static string Hint_RibbonSeparator {
            get {
                return ResourceManager.GetString("Hint_RibbonSeparator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RibbonSplitButton element describes a ribbon command split button container for ribbon command buttons that are ribbon commands. This is a grid that is placed on a row within a ribbon panel..
        /// </summary>
        public static string Hint_RibbonSplitButton {
            get {
                return ResourceManager.GetString("Hint_RibbonSplitButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RibbonTabSelectorCollection element contains the description of tab selectors of application tabs on ribbon..
        /// </summary>
        public static string Hint_RibbonTabSelectorCollection {
            get {
                return ResourceManager.GetString("Hint_RibbonTabSelectorCollection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RibbonTabSource element determines application tab of ribbon..
        /// </summary>
        public static string Hint_RibbonTabSource {
            get {
                return ResourceManager.GetString("Hint_RibbonTabSource", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RibbonTabSourceCollection element contains the description of application tabs on ribbon.
        /// </summary>
        public static string Hint_RibbonTabSourceCollection {
            get {
                return ResourceManager.GetString("Hint_RibbonTabSourceCollection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RolloverTooltip element contains the mouse hover help hints and additional help about menu items..
        /// </summary>
        public static string Hint_RolloverTooltips {
            get {
                return ResourceManager.GetString("Hint_RolloverTooltips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Separator element defines the macro that is executed in order to display a menu..
        /// </summary>
        public static string Hint_Separator {
            get {
                return ResourceManager.GetString("Hint_Separator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на StatusbarControl element contains the description the for statusbar pane area and statusbar pane with contents or Text Fields..
        /// </summary>
        public static string Hint_StatusbarControl {
            get {
                return ResourceManager.GetString("Hint_StatusbarControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на StatusbarItem element determines visible statusbar pane containing button..
        /// </summary>
        public static string Hint_StatusbarItem {
            get {
                return ResourceManager.GetString("Hint_StatusbarItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на StatusbarProperty element determines visible statusbar pane containing read-only text field..
        /// </summary>
        public static string Hint_StatusbarProperty {
            get {
                return ResourceManager.GetString("Hint_StatusbarProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Toolbar element describes a toolbar..
        /// </summary>
        public static string Hint_Toolbar {
            get {
                return ResourceManager.GetString("Hint_Toolbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ToolbarButton element serves as a commandless menu item that refers to a menu item defined in some other place (possibly in another file). If the&quot;.
        ///              		is true, the ToolbarButton is an equivalent of Button..
        /// </summary>
        public static string Hint_ToolbarButton {
            get {
                return ResourceManager.GetString("Hint_ToolbarButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ToolbarControl element serves for adding the extended functionality for the toolbar. When used within menu file, it points at the macro to execute, and the object type used as the toolbar flyout button; when used within a definition of a toolbar flyout button, it defines the command to execute when the flyout button is clicked..
        /// </summary>
        public static string Hint_ToolbarControl {
            get {
                return ResourceManager.GetString("Hint_ToolbarControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ToolbarFlyout element serves as a dynamic drop-down list that shows or hides another toolbar on the screen and should be used only inside a toolbar..
        /// </summary>
        public static string Hint_ToolbarFlyout {
            get {
                return ResourceManager.GetString("Hint_ToolbarFlyout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon IncludePartialFile {
            get {
                object obj = ResourceManager.GetObject("IncludePartialFile", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon INTERFACE {
            get {
                object obj = ResourceManager.GetObject("INTERFACE", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Additional command.
        /// </summary>
        public static string Label_AdditionalCommand {
            get {
                return ResourceManager.GetString("Label_AdditionalCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Alias.
        /// </summary>
        public static string Label_Alias {
            get {
                return ResourceManager.GetString("Label_Alias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Bitmap dll.
        /// </summary>
        public static string Label_BitmapDll {
            get {
                return ResourceManager.GetString("Label_BitmapDll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Category.
        /// </summary>
        public static string Label_Category {
            get {
                return ResourceManager.GetString("Label_Category", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Change Uid.
        /// </summary>
        public static string Label_ChangeUid {
            get {
                return ResourceManager.GetString("Label_ChangeUid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Class name.
        /// </summary>
        public static string Label_ClassName {
            get {
                return ResourceManager.GetString("Label_ClassName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Command.
        /// </summary>
        public static string Label_Command {
            get {
                return ResourceManager.GetString("Label_Command", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Command ID.
        /// </summary>
        public static string Label_CommandId {
            get {
                return ResourceManager.GetString("Label_CommandId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Command line parameters.
        /// </summary>
        public static string Label_CommandLineParameters {
            get {
                return ResourceManager.GetString("Label_CommandLineParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Command parameters.
        /// </summary>
        public static string Label_CommandParameters {
            get {
                return ResourceManager.GetString("Label_CommandParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Command type.
        /// </summary>
        public static string Label_CommandType {
            get {
                return ResourceManager.GetString("Label_CommandType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Control.
        /// </summary>
        public static string Label_Control {
            get {
                return ResourceManager.GetString("Label_Control", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Custom ID.
        /// </summary>
        public static string Label_CustomId {
            get {
                return ResourceManager.GetString("Label_CustomId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Description.
        /// </summary>
        public static string Label_Description {
            get {
                return ResourceManager.GetString("Label_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Display name.
        /// </summary>
        public static string Label_DisplayName {
            get {
                return ResourceManager.GetString("Label_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File name.
        /// </summary>
        public static string Label_FileName {
            get {
                return ResourceManager.GetString("Label_FileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Filter.
        /// </summary>
        public static string Label_Filter {
            get {
                return ResourceManager.GetString("Label_Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Fixed width.
        /// </summary>
        public static string Label_FixedWidth {
            get {
                return ResourceManager.GetString("Label_FixedWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Fully qualified name.
        /// </summary>
        public static string Label_FullName {
            get {
                return ResourceManager.GetString("Label_FullName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Grouping.
        /// </summary>
        public static string Label_Grouping {
            get {
                return ResourceManager.GetString("Label_Grouping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Icon.
        /// </summary>
        public static string Label_Icon {
            get {
                return ResourceManager.GetString("Label_Icon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Id.
        /// </summary>
        public static string Label_Id {
            get {
                return ResourceManager.GetString("Label_Id", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на LISP-function.
        /// </summary>
        public static string Label_Intername {
            get {
                return ResourceManager.GetString("Label_Intername", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Is visible.
        /// </summary>
        public static string Label_IsVisible {
            get {
                return ResourceManager.GetString("Label_IsVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Key tip.
        /// </summary>
        public static string Label_KeyTip {
            get {
                return ResourceManager.GetString("Label_KeyTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Keyword.
        /// </summary>
        public static string Label_Keyword {
            get {
                return ResourceManager.GetString("Label_Keyword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Local name.
        /// </summary>
        public static string Label_LocalName {
            get {
                return ResourceManager.GetString("Label_LocalName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Main command.
        /// </summary>
        public static string Label_MainCommand {
            get {
                return ResourceManager.GetString("Label_MainCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Menu macro ID.
        /// </summary>
        public static string Label_MenuMacroId {
            get {
                return ResourceManager.GetString("Label_MenuMacroId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name.
        /// </summary>
        public static string Label_Name {
            get {
                return ResourceManager.GetString("Label_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Objects.
        /// </summary>
        public static string Label_Objects {
            get {
                return ResourceManager.GetString("Label_Objects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open with includes.
        /// </summary>
        public static string Label_OpenWithIncludes {
            get {
                return ResourceManager.GetString("Label_OpenWithIncludes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Panels.
        /// </summary>
        public static string Label_Panels {
            get {
                return ResourceManager.GetString("Label_Panels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Pos.
        /// </summary>
        public static string Label_Pos {
            get {
                return ResourceManager.GetString("Label_Pos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Position.
        /// </summary>
        public static string Label_Position {
            get {
                return ResourceManager.GetString("Label_Position", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Properties.
        /// </summary>
        public static string Label_Properties {
            get {
                return ResourceManager.GetString("Label_Properties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Real command name.
        /// </summary>
        public static string Label_RealCommandName {
            get {
                return ResourceManager.GetString("Label_RealCommandName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Resize priority.
        /// </summary>
        public static string Label_ResizePriority {
            get {
                return ResourceManager.GetString("Label_ResizePriority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Resize style.
        /// </summary>
        public static string Label_ResizeStyle {
            get {
                return ResourceManager.GetString("Label_ResizeStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ribbon quick access toolbar.
        /// </summary>
        public static string Label_RibbonQuickAccessToolbar {
            get {
                return ResourceManager.GetString("Label_RibbonQuickAccessToolbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Row.
        /// </summary>
        public static string Label_Row {
            get {
                return ResourceManager.GetString("Label_Row", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Row side.
        /// </summary>
        public static string Label_RSide {
            get {
                return ResourceManager.GetString("Label_RSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Select all objects.
        /// </summary>
        public static string Label_SelectAll {
            get {
                return ResourceManager.GetString("Label_SelectAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Shortcut.
        /// </summary>
        public static string Label_Shortcut {
            get {
                return ResourceManager.GetString("Label_Shortcut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Show text labels.
        /// </summary>
        public static string Label_ShowTextLabels {
            get {
                return ResourceManager.GetString("Label_ShowTextLabels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Start weight.
        /// </summary>
        public static string Label_StartWeight {
            get {
                return ResourceManager.GetString("Label_StartWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Status text.
        /// </summary>
        public static string Label_StatusText {
            get {
                return ResourceManager.GetString("Label_StatusText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Style.
        /// </summary>
        public static string Label_Style {
            get {
                return ResourceManager.GetString("Label_Style", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tabs.
        /// </summary>
        public static string Label_Tabs {
            get {
                return ResourceManager.GetString("Label_Tabs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tab selectors.
        /// </summary>
        public static string Label_TabSelectors {
            get {
                return ResourceManager.GetString("Label_TabSelectors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Target file.
        /// </summary>
        public static string Label_TargetFile {
            get {
                return ResourceManager.GetString("Label_TargetFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Text.
        /// </summary>
        public static string Label_Text {
            get {
                return ResourceManager.GetString("Label_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tooltip text.
        /// </summary>
        public static string Label_TooltipText {
            get {
                return ResourceManager.GetString("Label_TooltipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tooltip title.
        /// </summary>
        public static string Label_TooltipTitle {
            get {
                return ResourceManager.GetString("Label_TooltipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Top justify.
        /// </summary>
        public static string Label_TopJustify {
            get {
                return ResourceManager.GetString("Label_TopJustify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на UID.
        /// </summary>
        public static string Label_Uid {
            get {
                return ResourceManager.GetString("Label_Uid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Version.
        /// </summary>
        public static string Label_Version {
            get {
                return ResourceManager.GetString("Label_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Weight.
        /// </summary>
        public static string Label_Weight {
            get {
                return ResourceManager.GetString("Label_Weight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Width.
        /// </summary>
        public static string Label_Width {
            get {
                return ResourceManager.GetString("Label_Width", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Window name.
        /// </summary>
        public static string Label_WindowName {
            get {
                return ResourceManager.GetString("Label_WindowName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Menu {
            get {
                object obj = ResourceManager.GetObject("Menu", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add button.
        /// </summary>
        public static string MenuItem_AddButton {
            get {
                return ResourceManager.GetString("MenuItem_AddButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add button menu item.
        /// </summary>
        public static string MenuItem_AddButtonItem {
            get {
                return ResourceManager.GetString("MenuItem_AddButtonItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add command.
        /// </summary>
        public static string MenuItem_AddCommand {
            get {
                return ResourceManager.GetString("MenuItem_AddCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add control.
        /// </summary>
        public static string MenuItem_AddControl {
            get {
                return ResourceManager.GetString("MenuItem_AddControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add custom menu item.
        /// </summary>
        public static string MenuItem_AddCustomMenuItem {
            get {
                return ResourceManager.GetString("MenuItem_AddCustomMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert dialog box launcher.
        /// </summary>
        public static string MenuItem_AddDialogBoxLauncher {
            get {
                return ResourceManager.GetString("MenuItem_AddDialogBoxLauncher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add existing menu.
        /// </summary>
        public static string MenuItem_AddExistingMenu {
            get {
                return ResourceManager.GetString("MenuItem_AddExistingMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add existing panel.
        /// </summary>
        public static string MenuItem_AddExistingPanel {
            get {
                return ResourceManager.GetString("MenuItem_AddExistingPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add flyout.
        /// </summary>
        public static string MenuItem_AddFlyout {
            get {
                return ResourceManager.GetString("MenuItem_AddFlyout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add item.
        /// </summary>
        public static string MenuItem_AddItem {
            get {
                return ResourceManager.GetString("MenuItem_AddItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add menu.
        /// </summary>
        public static string MenuItem_AddMenu {
            get {
                return ResourceManager.GetString("MenuItem_AddMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add menu item.
        /// </summary>
        public static string MenuItem_AddMenuItem {
            get {
                return ResourceManager.GetString("MenuItem_AddMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add new menu.
        /// </summary>
        public static string MenuItem_AddNewMenu {
            get {
                return ResourceManager.GetString("MenuItem_AddNewMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add new panel.
        /// </summary>
        public static string MenuItem_AddNewPanel {
            get {
                return ResourceManager.GetString("MenuItem_AddNewPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create new partial.
        /// </summary>
        public static string MenuItem_AddNewPartial {
            get {
                return ResourceManager.GetString("MenuItem_AddNewPartial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add panel break.
        /// </summary>
        public static string MenuItem_AddPanelBreak {
            get {
                return ResourceManager.GetString("MenuItem_AddPanelBreak", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add property.
        /// </summary>
        public static string MenuItem_AddProperty {
            get {
                return ResourceManager.GetString("MenuItem_AddProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert row.
        /// </summary>
        public static string MenuItem_AddRow {
            get {
                return ResourceManager.GetString("MenuItem_AddRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add row panel.
        /// </summary>
        public static string MenuItem_AddRowPanel {
            get {
                return ResourceManager.GetString("MenuItem_AddRowPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add separator.
        /// </summary>
        public static string MenuItem_AddSeparator {
            get {
                return ResourceManager.GetString("MenuItem_AddSeparator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add shortcut.
        /// </summary>
        public static string MenuItem_AddShortcut {
            get {
                return ResourceManager.GetString("MenuItem_AddShortcut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add split button.
        /// </summary>
        public static string MenuItem_AddSplitButton {
            get {
                return ResourceManager.GetString("MenuItem_AddSplitButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add submenu.
        /// </summary>
        public static string MenuItem_AddSubmenu {
            get {
                return ResourceManager.GetString("MenuItem_AddSubmenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add tab.
        /// </summary>
        public static string MenuItem_AddTab {
            get {
                return ResourceManager.GetString("MenuItem_AddTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Add toolbar.
        /// </summary>
        public static string MenuItem_AddToolbar {
            get {
                return ResourceManager.GetString("MenuItem_AddToolbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Clear.
        /// </summary>
        public static string MenuItem_Clear {
            get {
                return ResourceManager.GetString("MenuItem_Clear", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create accelerator.
        /// </summary>
        public static string MenuItem_CreateAccelerator {
            get {
                return ResourceManager.GetString("MenuItem_CreateAccelerator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create alias.
        /// </summary>
        public static string MenuItem_CreateAlias {
            get {
                return ResourceManager.GetString("MenuItem_CreateAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create new command.
        /// </summary>
        public static string MenuItem_CreateCommand {
            get {
                return ResourceManager.GetString("MenuItem_CreateCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create control.
        /// </summary>
        public static string MenuItem_CreateControl {
            get {
                return ResourceManager.GetString("MenuItem_CreateControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create Virtual Command.
        /// </summary>
        public static string MenuItem_CreateVirtualCommand {
            get {
                return ResourceManager.GetString("MenuItem_CreateVirtualCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete.
        /// </summary>
        public static string MenuItem_Delete {
            get {
                return ResourceManager.GetString("MenuItem_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete button menu item.
        /// </summary>
        public static string MenuItem_DeleteButtonItem {
            get {
                return ResourceManager.GetString("MenuItem_DeleteButtonItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete command.
        /// </summary>
        public static string MenuItem_DeleteCommand {
            get {
                return ResourceManager.GetString("MenuItem_DeleteCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete flyout.
        /// </summary>
        public static string MenuItem_DeleteFlyout {
            get {
                return ResourceManager.GetString("MenuItem_DeleteFlyout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete menu.
        /// </summary>
        public static string MenuItem_DeleteMenu {
            get {
                return ResourceManager.GetString("MenuItem_DeleteMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Remove panels.
        /// </summary>
        public static string MenuItem_DeletePanel {
            get {
                return ResourceManager.GetString("MenuItem_DeletePanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete row.
        /// </summary>
        public static string MenuItem_DeleteRow {
            get {
                return ResourceManager.GetString("MenuItem_DeleteRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete shortcut.
        /// </summary>
        public static string MenuItem_DeleteShortcut {
            get {
                return ResourceManager.GetString("MenuItem_DeleteShortcut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete submenu.
        /// </summary>
        public static string MenuItem_DeleteSubmenu {
            get {
                return ResourceManager.GetString("MenuItem_DeleteSubmenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete tab.
        /// </summary>
        public static string MenuItem_DeleteTab {
            get {
                return ResourceManager.GetString("MenuItem_DeleteTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Delete toolbar.
        /// </summary>
        public static string MenuItem_DeleteToolbar {
            get {
                return ResourceManager.GetString("MenuItem_DeleteToolbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Exit.
        /// </summary>
        public static string MenuItem_Exit {
            get {
                return ResourceManager.GetString("MenuItem_Exit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File.
        /// </summary>
        public static string MenuItem_File {
            get {
                return ResourceManager.GetString("MenuItem_File", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Find tool.
        /// </summary>
        public static string MenuItem_FindTool {
            get {
                return ResourceManager.GetString("MenuItem_FindTool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Help.
        /// </summary>
        public static string MenuItem_Help {
            get {
                return ResourceManager.GetString("MenuItem_Help", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Import.
        /// </summary>
        public static string MenuItem_Import {
            get {
                return ResourceManager.GetString("MenuItem_Import", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert button.
        /// </summary>
        public static string MenuItem_InsertButton {
            get {
                return ResourceManager.GetString("MenuItem_InsertButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert button menu item.
        /// </summary>
        public static string MenuItem_InsertButtonItem {
            get {
                return ResourceManager.GetString("MenuItem_InsertButtonItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create control.
        /// </summary>
        public static string MenuItem_InsertControl {
            get {
                return ResourceManager.GetString("MenuItem_InsertControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert custom menu item.
        /// </summary>
        public static string MenuItem_InsertCustomMenuItem {
            get {
                return ResourceManager.GetString("MenuItem_InsertCustomMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert flyout.
        /// </summary>
        public static string MenuItem_InsertFlyout {
            get {
                return ResourceManager.GetString("MenuItem_InsertFlyout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert item.
        /// </summary>
        public static string MenuItem_InsertItem {
            get {
                return ResourceManager.GetString("MenuItem_InsertItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert menu.
        /// </summary>
        public static string MenuItem_InsertMenu {
            get {
                return ResourceManager.GetString("MenuItem_InsertMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert menu item.
        /// </summary>
        public static string MenuItem_InsertMenuItem {
            get {
                return ResourceManager.GetString("MenuItem_InsertMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert panel.
        /// </summary>
        public static string MenuItem_InsertPanel {
            get {
                return ResourceManager.GetString("MenuItem_InsertPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert panel break.
        /// </summary>
        public static string MenuItem_InsertPanelBreak {
            get {
                return ResourceManager.GetString("MenuItem_InsertPanelBreak", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert property.
        /// </summary>
        public static string MenuItem_InsertProperty {
            get {
                return ResourceManager.GetString("MenuItem_InsertProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert row.
        /// </summary>
        public static string MenuItem_InsertRow {
            get {
                return ResourceManager.GetString("MenuItem_InsertRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert row panel.
        /// </summary>
        public static string MenuItem_InsertRowPanel {
            get {
                return ResourceManager.GetString("MenuItem_InsertRowPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert separator.
        /// </summary>
        public static string MenuItem_InsertSeparator {
            get {
                return ResourceManager.GetString("MenuItem_InsertSeparator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert split button.
        /// </summary>
        public static string MenuItem_InsertSplitButton {
            get {
                return ResourceManager.GetString("MenuItem_InsertSplitButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert submenu.
        /// </summary>
        public static string MenuItem_InsertSubmenu {
            get {
                return ResourceManager.GetString("MenuItem_InsertSubmenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert tab.
        /// </summary>
        public static string MenuItem_InsertTab {
            get {
                return ResourceManager.GetString("MenuItem_InsertTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Insert toolbar.
        /// </summary>
        public static string MenuItem_InsertToolbar {
            get {
                return ResourceManager.GetString("MenuItem_InsertToolbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open main file.
        /// </summary>
        public static string MenuItem_Open {
            get {
                return ResourceManager.GetString("MenuItem_Open", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Open partial file.
        /// </summary>
        public static string MenuItem_OpenPartial {
            get {
                return ResourceManager.GetString("MenuItem_OpenPartial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Save changes to main file.
        /// </summary>
        public static string MenuItem_Save {
            get {
                return ResourceManager.GetString("MenuItem_Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Save changes to file as ....
        /// </summary>
        public static string MenuItem_SaveAs {
            get {
                return ResourceManager.GetString("MenuItem_SaveAs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unload partial.
        /// </summary>
        public static string MenuItem_UnloadPartial {
            get {
                return ResourceManager.GetString("MenuItem_UnloadPartial", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на You can&apos;t add control or flyout into this flyout..
        /// </summary>
        public static string Message_AddControlOrFlyoutIntoFlyout {
            get {
                return ResourceManager.GetString("Message_AddControlOrFlyoutIntoFlyout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unexpected menu source type: {0}..
        /// </summary>
        public static string Message_CfgType {
            get {
                return ResourceManager.GetString("Message_CfgType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Incorrect menu source version: {0}..
        /// </summary>
        public static string Message_CfgVersion {
            get {
                return ResourceManager.GetString("Message_CfgVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Changes in menu were not be saved. Do you want to save them before closing?.
        /// </summary>
        public static string Message_CloseWithoutSaving {
            get {
                return ResourceManager.GetString("Message_CloseWithoutSaving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Do you want to delete the selected object?.
        /// </summary>
        public static string Message_Delete {
            get {
                return ResourceManager.GetString("Message_Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Do you want to delete selected alias?.
        /// </summary>
        public static string Message_DeleteAlias {
            get {
                return ResourceManager.GetString("Message_DeleteAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Do you want to delete selected command?.
        /// </summary>
        public static string Message_DeleteCommand {
            get {
                return ResourceManager.GetString("Message_DeleteCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Do you want to delete selected control?.
        /// </summary>
        public static string Message_DeleteControl {
            get {
                return ResourceManager.GetString("Message_DeleteControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Do you want to delete selected menu?.
        /// </summary>
        public static string Message_DeleteMenu {
            get {
                return ResourceManager.GetString("Message_DeleteMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Do you want to delete selected panel?.
        /// </summary>
        public static string Message_DeleteRibbonPanel {
            get {
                return ResourceManager.GetString("Message_DeleteRibbonPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Do you want to delete selected shortcut?.
        /// </summary>
        public static string Message_DeleteShortcut {
            get {
                return ResourceManager.GetString("Message_DeleteShortcut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Do you want to delete selected statusbar pane group?.
        /// </summary>
        public static string Message_DeleteStatusbarItem {
            get {
                return ResourceManager.GetString("Message_DeleteStatusbarItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Do you want to delete selected toolbar?.
        /// </summary>
        public static string Message_DeleteToolbar {
            get {
                return ResourceManager.GetString("Message_DeleteToolbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Source and partial file&apos;s names must be different..
        /// </summary>
        public static string Message_DllNameCollision {
            get {
                return ResourceManager.GetString("Message_DllNameCollision", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Element with id {0} and uid {1} was not found..
        /// </summary>
        public static string Message_ElementNotFound {
            get {
                return ResourceManager.GetString("Message_ElementNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Enter numeric value..
        /// </summary>
        public static string Message_EnterNumber {
            get {
                return ResourceManager.GetString("Message_EnterNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Enter a value in the &quot;Start weight&quot; field..
        /// </summary>
        public static string Message_EnterTabNumber {
            get {
                return ResourceManager.GetString("Message_EnterTabNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Value of UID field cannot be empty..
        /// </summary>
        public static string Message_EnterUid {
            get {
                return ResourceManager.GetString("Message_EnterUid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Cannot find file {0}.
        /// </summary>
        public static string Message_FileNotFound {
            get {
                return ResourceManager.GetString("Message_FileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Image file {0} does not exists..
        /// </summary>
        public static string Message_IconDllNotExists {
            get {
                return ResourceManager.GetString("Message_IconDllNotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Pull-down tab number must be in the range from 1028 (0x404) to 2047 (0x7FF)..
        /// </summary>
        public static string Message_InvalidTabNumber {
            get {
                return ResourceManager.GetString("Message_InvalidTabNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Value of UID field is incorrect..
        /// </summary>
        public static string Message_InvalidUid {
            get {
                return ResourceManager.GetString("Message_InvalidUid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ObjectAction can&apos;t have menu or objects..
        /// </summary>
        public static string Message_ObjectActionHaveMenu {
            get {
                return ResourceManager.GetString("Message_ObjectActionHaveMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ObjectAction can&apos;t have command..
        /// </summary>
        public static string Message_ObjectActionNoCommand {
            get {
                return ResourceManager.GetString("Message_ObjectActionNoCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ObjectAction must have menu and objects..
        /// </summary>
        public static string Message_ObjectActionNoMenu {
            get {
                return ResourceManager.GetString("Message_ObjectActionNoMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Opening main file with includes can take several minutes..
        /// </summary>
        public static string Message_OpenWithIncludes {
            get {
                return ResourceManager.GetString("Message_OpenWithIncludes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Save changes to {0}? All your changes will be lost if you don&apos;t save them..
        /// </summary>
        public static string Message_SaveChanges {
            get {
                return ResourceManager.GetString("Message_SaveChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Would you like to save All changes into a single file? Be sure that all involved partials are loaded. Older files will be removed from the disk..
        /// </summary>
        public static string Message_SaveWithIncludes {
            get {
                return ResourceManager.GetString("Message_SaveWithIncludes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Saving changes into main file wouldn&apos;t effect partial files. Do you wish to continue?.
        /// </summary>
        public static string Message_SaveWithoutIncludes {
            get {
                return ResourceManager.GetString("Message_SaveWithoutIncludes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The selected object is not currently selected. Saving changes into main file wouldn&apos;t affect partial files. Do you wish to continue?.
        /// </summary>
        public static string Message_SaveWithoutIncludesNotCurrent {
            get {
                return ResourceManager.GetString("Message_SaveWithoutIncludesNotCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Value of Key property is already in use by another keystroked accelerator in the application. The command accelerator will not be activated by the specified shortcut from the keyboard..
        /// </summary>
        public static string Message_ShortcutInUse {
            get {
                return ResourceManager.GetString("Message_ShortcutInUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Value of Alias field can&apos;t be equal to single &quot;.&quot; and can&apos;t contain three or more consequent &quot;.&quot;&apos; symbols..
        /// </summary>
        public static string Message_BadAlias {
            get {
                return ResourceManager.GetString("Message_BadAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Unable to open source file..
        /// </summary>
        public static string Message_SourceFileMissed {
            get {
                return ResourceManager.GetString("Message_SourceFileMissed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Confirm.
        /// </summary>
        public static string MessageBox_Confirm {
            get {
                return ResourceManager.GetString("MessageBox_Confirm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Warning.
        /// </summary>
        public static string MessageBox_Warning {
            get {
                return ResourceManager.GetString("MessageBox_Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap OpenFile {
            get {
                object obj = ResourceManager.GetObject("OpenFile", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap OpenPartialFile {
            get {
                object obj = ResourceManager.GetObject("OpenPartialFile", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Enter command or id.
        /// </summary>
        public static string Placeholder_Filter {
            get {
                return ResourceManager.GetString("Placeholder_Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Enter panel name.
        /// </summary>
        public static string Placeholder_FilterRibbonPanels {
            get {
                return ResourceManager.GetString("Placeholder_FilterRibbonPanels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Accelerators.
        /// </summary>
        public static string Property_Accelerators {
            get {
                return ResourceManager.GetString("Property_Accelerators", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Alias.
        /// </summary>
        public static string Property_Alias {
            get {
                return ResourceManager.GetString("Property_Alias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Aliases.
        /// </summary>
        public static string Property_Aliases {
            get {
                return ResourceManager.GetString("Property_Aliases", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Command behavior.
        /// </summary>
        public static string Property_Behavior {
            get {
                return ResourceManager.GetString("Property_Behavior", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Bitmap dll.
        /// </summary>
        public static string Property_BitmapDll {
            get {
                return ResourceManager.GetString("Property_BitmapDll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Button style.
        /// </summary>
        public static string Property_ButtonStyle {
            get {
                return ResourceManager.GetString("Property_ButtonStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на CAPS.
        /// </summary>
        public static string Property_Caps {
            get {
                return ResourceManager.GetString("Property_Caps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Class name.
        /// </summary>
        public static string Property_ClassName {
            get {
                return ResourceManager.GetString("Property_ClassName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Command.
        /// </summary>
        public static string Property_Command {
            get {
                return ResourceManager.GetString("Property_Command", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Command Id.
        /// </summary>
        public static string Property_CommandId {
            get {
                return ResourceManager.GetString("Property_CommandId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Command type.
        /// </summary>
        public static string Property_CommandType {
            get {
                return ResourceManager.GetString("Property_CommandType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Custom id.
        /// </summary>
        public static string Property_CustomId {
            get {
                return ResourceManager.GetString("Property_CustomId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на On double click on many objects.
        /// </summary>
        public static string Property_DblClickMulty {
            get {
                return ResourceManager.GetString("Property_DblClickMulty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на On double click on one object.
        /// </summary>
        public static string Property_DblClickSingle {
            get {
                return ResourceManager.GetString("Property_DblClickSingle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Description.
        /// </summary>
        public static string Property_Description {
            get {
                return ResourceManager.GetString("Property_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Display mode.
        /// </summary>
        public static string Property_DisplayMode {
            get {
                return ResourceManager.GetString("Property_DisplayMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Display name.
        /// </summary>
        public static string Property_DisplayName {
            get {
                return ResourceManager.GetString("Property_DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Fixed width.
        /// </summary>
        public static string Property_FixedWidth {
            get {
                return ResourceManager.GetString("Property_FixedWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Fully qualified name.
        /// </summary>
        public static string Property_FullName {
            get {
                return ResourceManager.GetString("Property_FullName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Grouping.
        /// </summary>
        public static string Property_Grouping {
            get {
                return ResourceManager.GetString("Property_Grouping", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Icon.
        /// </summary>
        public static string Property_Icon {
            get {
                return ResourceManager.GetString("Property_Icon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Id.
        /// </summary>
        public static string Property_Id {
            get {
                return ResourceManager.GetString("Property_Id", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на LISP-function.
        /// </summary>
        public static string Property_Intername {
            get {
                return ResourceManager.GetString("Property_Intername", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Is separator.
        /// </summary>
        public static string Property_IsSeparator {
            get {
                return ResourceManager.GetString("Property_IsSeparator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Is visible.
        /// </summary>
        public static string Property_IsVisible {
            get {
                return ResourceManager.GetString("Property_IsVisible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Key tip.
        /// </summary>
        public static string Property_KeyTip {
            get {
                return ResourceManager.GetString("Property_KeyTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Keyword.
        /// </summary>
        public static string Property_Keyword {
            get {
                return ResourceManager.GetString("Property_Keyword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Last edited.
        /// </summary>
        public static string Property_LastEdited {
            get {
                return ResourceManager.GetString("Property_LastEdited", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Lb menu.
        /// </summary>
        public static string Property_LbMenu {
            get {
                return ResourceManager.GetString("Property_LbMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Style.
        /// </summary>
        public static string Property_ListStyle {
            get {
                return ResourceManager.GetString("Property_ListStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Local name.
        /// </summary>
        public static string Property_LocalName {
            get {
                return ResourceManager.GetString("Property_LocalName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Location.
        /// </summary>
        public static string Property_Location {
            get {
                return ResourceManager.GetString("Property_Location", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Maximum width.
        /// </summary>
        public static string Property_MaxWidth {
            get {
                return ResourceManager.GetString("Property_MaxWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Menu.
        /// </summary>
        public static string Property_Menu {
            get {
                return ResourceManager.GetString("Property_Menu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Menu macro Id.
        /// </summary>
        public static string Property_MenuMacroId {
            get {
                return ResourceManager.GetString("Property_MenuMacroId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Menu reference.
        /// </summary>
        public static string Property_MenuReference {
            get {
                return ResourceManager.GetString("Property_MenuReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Minimum width.
        /// </summary>
        public static string Property_MinWidth {
            get {
                return ResourceManager.GetString("Property_MinWidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Name.
        /// </summary>
        public static string Property_Name {
            get {
                return ResourceManager.GetString("Property_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Panel id.
        /// </summary>
        public static string Property_PanelId {
            get {
                return ResourceManager.GetString("Property_PanelId", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Pos.
        /// </summary>
        public static string Property_Pos {
            get {
                return ResourceManager.GetString("Property_Pos", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Position.
        /// </summary>
        public static string Property_Position {
            get {
                return ResourceManager.GetString("Property_Position", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Rb multy.
        /// </summary>
        public static string Property_RbMulty {
            get {
                return ResourceManager.GetString("Property_RbMulty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Rb single.
        /// </summary>
        public static string Property_RbSingle {
            get {
                return ResourceManager.GetString("Property_RbSingle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Real command name.
        /// </summary>
        public static string Property_RealCommandName {
            get {
                return ResourceManager.GetString("Property_RealCommandName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Resize priority.
        /// </summary>
        public static string Property_ResizePriority {
            get {
                return ResourceManager.GetString("Property_ResizePriority", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Resize style.
        /// </summary>
        public static string Property_ResizeStyle {
            get {
                return ResourceManager.GetString("Property_ResizeStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Row.
        /// </summary>
        public static string Property_Row {
            get {
                return ResourceManager.GetString("Property_Row", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Row side.
        /// </summary>
        public static string Property_RSide {
            get {
                return ResourceManager.GetString("Property_RSide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Separator style.
        /// </summary>
        public static string Property_SeparatorStyle {
            get {
                return ResourceManager.GetString("Property_SeparatorStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Shortcut.
        /// </summary>
        public static string Property_Shortcut {
            get {
                return ResourceManager.GetString("Property_Shortcut", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Show text labels.
        /// </summary>
        public static string Property_ShowTextLabels {
            get {
                return ResourceManager.GetString("Property_ShowTextLabels", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Source.
        /// </summary>
        public static string Property_Source {
            get {
                return ResourceManager.GetString("Property_Source", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Start weight.
        /// </summary>
        public static string Property_StartWeight {
            get {
                return ResourceManager.GetString("Property_StartWeight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Status text.
        /// </summary>
        public static string Property_StatusText {
            get {
                return ResourceManager.GetString("Property_StatusText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Style.
        /// </summary>
        public static string Property_Style {
            get {
                return ResourceManager.GetString("Property_Style", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Text.
        /// </summary>
        public static string Property_Text {
            get {
                return ResourceManager.GetString("Property_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Toolbar reference.
        /// </summary>
        public static string Property_ToolbarReference {
            get {
                return ResourceManager.GetString("Property_ToolbarReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tooltip text.
        /// </summary>
        public static string Property_TooltipText {
            get {
                return ResourceManager.GetString("Property_TooltipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Tooltip title.
        /// </summary>
        public static string Property_TooltipTitle {
            get {
                return ResourceManager.GetString("Property_TooltipTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Top justify.
        /// </summary>
        public static string Property_TopJustify {
            get {
                return ResourceManager.GetString("Property_TopJustify", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Type.
        /// </summary>
        public static string Property_Type {
            get {
                return ResourceManager.GetString("Property_Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на UID.
        /// </summary>
        public static string Property_Uid {
            get {
                return ResourceManager.GetString("Property_Uid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Version.
        /// </summary>
        public static string Property_Version {
            get {
                return ResourceManager.GetString("Property_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Weight.
        /// </summary>
        public static string Property_Weight {
            get {
                return ResourceManager.GetString("Property_Weight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Width.
        /// </summary>
        public static string Property_Width {
            get {
                return ResourceManager.GetString("Property_Width", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Window name.
        /// </summary>
        public static string Property_WindowName {
            get {
                return ResourceManager.GetString("Property_WindowName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Remove {
            get {
                object obj = ResourceManager.GetObject("Remove", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap RibbonPanel {
            get {
                object obj = ResourceManager.GetObject("RibbonPanel", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap RibbonPanelCollection {
            get {
                object obj = ResourceManager.GetObject("RibbonPanelCollection", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap RibbonTab {
            get {
                object obj = ResourceManager.GetObject("RibbonTab", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap RibbonTabCollection {
            get {
                object obj = ResourceManager.GetObject("RibbonTabCollection", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This command execute in case of right button click in cases of more than one selected entity.
        /// </summary>
        public static string RightButtonMultipleObjects {
            get {
                return ResourceManager.GetString("RightButtonMultipleObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Use default behavior.
        /// </summary>
        public static string RightButtonMultipleObjectsDefault {
            get {
                return ResourceManager.GetString("RightButtonMultipleObjectsDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This command execute in case of right button click in cases of one selected entity.
        /// </summary>
        public static string RightButtonSingleObject {
            get {
                return ResourceManager.GetString("RightButtonSingleObject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Use default behavior.
        /// </summary>
        public static string RightButtonSingleObjectDefault {
            get {
                return ResourceManager.GetString("RightButtonSingleObjectDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap SaveAs {
            get {
                object obj = ResourceManager.GetObject("SaveAs", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap SaveFile {
            get {
                object obj = ResourceManager.GetObject("SaveFile", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Search {
            get {
                object obj = ResourceManager.GetObject("Search", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap ShortcutMenu {
            get {
                object obj = ResourceManager.GetObject("ShortcutMenu", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Accelerators.
        /// </summary>
        public static string TabItem_Accelerators {
            get {
                return ResourceManager.GetString("TabItem_Accelerators", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Aliases.
        /// </summary>
        public static string TabItem_Aliases {
            get {
                return ResourceManager.GetString("TabItem_Aliases", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Main menus.
        /// </summary>
        public static string TabItem_MainMenus {
            get {
                return ResourceManager.GetString("TabItem_MainMenus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Object actions.
        /// </summary>
        public static string TabItem_ObjectActions {
            get {
                return ResourceManager.GetString("TabItem_ObjectActions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Popup menus.
        /// </summary>
        public static string TabItem_PopupMenus {
            get {
                return ResourceManager.GetString("TabItem_PopupMenus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Quick properties.
        /// </summary>
        public static string TabItem_QuickProperties {
            get {
                return ResourceManager.GetString("TabItem_QuickProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Ribbon.
        /// </summary>
        public static string TabItem_Ribbon {
            get {
                return ResourceManager.GetString("TabItem_Ribbon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Rollover tooltips.
        /// </summary>
        public static string TabItem_RolloverTooltips {
            get {
                return ResourceManager.GetString("TabItem_RolloverTooltips", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Status bar.
        /// </summary>
        public static string TabItem_Statusbar {
            get {
                return ResourceManager.GetString("TabItem_Statusbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Toolbars.
        /// </summary>
        public static string TabItem_Toolbars {
            get {
                return ResourceManager.GetString("TabItem_Toolbars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static System.Drawing.Bitmap Toolbar {
            get {
                object obj = ResourceManager.GetObject("Toolbar", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на DialogBoxLauncher.
        /// </summary>
        public static string TreeItem_RibbonDialogBoxLauncher {
            get {
                return ResourceManager.GetString("TreeItem_RibbonDialogBoxLauncher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Panel break.
        /// </summary>
        public static string TreeItem_RibbonPanelBreak {
            get {
                return ResourceManager.GetString("TreeItem_RibbonPanelBreak", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Row.
        /// </summary>
        public static string TreeItem_RibbonRow {
            get {
                return ResourceManager.GetString("TreeItem_RibbonRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RowPanel.
        /// </summary>
        public static string TreeItem_RibbonRowPanel {
            get {
                return ResourceManager.GetString("TreeItem_RibbonRowPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Change Uid.
        /// </summary>
        public static string Window_ChangeUid {
            get {
                return ResourceManager.GetString("Window_ChangeUid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Command selector.
        /// </summary>
        public static string Window_CommandSelector {
            get {
                return ResourceManager.GetString("Window_CommandSelector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Controls.
        /// </summary>
        public static string Window_ControlSelector {
            get {
                return ResourceManager.GetString("Window_ControlSelector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create accelerator.
        /// </summary>
        public static string Window_CreateAccelerator {
            get {
                return ResourceManager.GetString("Window_CreateAccelerator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create accelerator for command.
        /// </summary>
        public static string Window_CreateAcceleratorForCommand {
            get {
                return ResourceManager.GetString("Window_CreateAcceleratorForCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create alias.
        /// </summary>
        public static string Window_CreateAlias {
            get {
                return ResourceManager.GetString("Window_CreateAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create alias for command.
        /// </summary>
        public static string Window_CreateAliasForCommand {
            get {
                return ResourceManager.GetString("Window_CreateAliasForCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create button menu item.
        /// </summary>
        public static string Window_CreateButtonItem {
            get {
                return ResourceManager.GetString("Window_CreateButtonItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create new command.
        /// </summary>
        public static string Window_CreateCommand {
            get {
                return ResourceManager.GetString("Window_CreateCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create control.
        /// </summary>
        public static string Window_CreateControl {
            get {
                return ResourceManager.GetString("Window_CreateControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create custom menu item.
        /// </summary>
        public static string Window_CreateCustomMenuItem {
            get {
                return ResourceManager.GetString("Window_CreateCustomMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create menu.
        /// </summary>
        public static string Window_CreateMenu {
            get {
                return ResourceManager.GetString("Window_CreateMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create menu item.
        /// </summary>
        public static string Window_CreateMenuItem {
            get {
                return ResourceManager.GetString("Window_CreateMenuItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create ribbon row.
        /// </summary>
        public static string Window_CreateRibbonButton {
            get {
                return ResourceManager.GetString("Window_CreateRibbonButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create ribbon dialog box launcher.
        /// </summary>
        public static string Window_CreateRibbonDialogBoxLauncher {
            get {
                return ResourceManager.GetString("Window_CreateRibbonDialogBoxLauncher", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create ribbon panel.
        /// </summary>
        public static string Window_CreateRibbonPanel {
            get {
                return ResourceManager.GetString("Window_CreateRibbonPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create ribbon row.
        /// </summary>
        public static string Window_CreateRibbonRow {
            get {
                return ResourceManager.GetString("Window_CreateRibbonRow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create ribbon row panel.
        /// </summary>
        public static string Window_CreateRibbonRowPanel {
            get {
                return ResourceManager.GetString("Window_CreateRibbonRowPanel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create ribbon split button.
        /// </summary>
        public static string Window_CreateRibbonSplitButton {
            get {
                return ResourceManager.GetString("Window_CreateRibbonSplitButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create ribbon tab.
        /// </summary>
        public static string Window_CreateRibbonTab {
            get {
                return ResourceManager.GetString("Window_CreateRibbonTab", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create status bar control.
        /// </summary>
        public static string Window_CreateStatusbarControl {
            get {
                return ResourceManager.GetString("Window_CreateStatusbarControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create status pane group.
        /// </summary>
        public static string Window_CreateStatusbarItem {
            get {
                return ResourceManager.GetString("Window_CreateStatusbarItem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create status pane group.
        /// </summary>
        public static string Window_CreateStatusbarProperty {
            get {
                return ResourceManager.GetString("Window_CreateStatusbarProperty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create toolbar.
        /// </summary>
        public static string Window_CreateToolbar {
            get {
                return ResourceManager.GetString("Window_CreateToolbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create toolbar button.
        /// </summary>
        public static string Window_CreateToolbarButton {
            get {
                return ResourceManager.GetString("Window_CreateToolbarButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create control.
        /// </summary>
        public static string Window_CreateToolbarControl {
            get {
                return ResourceManager.GetString("Window_CreateToolbarControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create flyout.
        /// </summary>
        public static string Window_CreateToolbarFlyout {
            get {
                return ResourceManager.GetString("Window_CreateToolbarFlyout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Create Virtual Command.
        /// </summary>
        public static string Window_CreateVirtualCommand {
            get {
                return ResourceManager.GetString("Window_CreateVirtualCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Import.
        /// </summary>
        public static string Window_Import {
            get {
                return ResourceManager.GetString("Window_Import", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Main.
        /// </summary>
        public static string Window_Main {
            get {
                return ResourceManager.GetString("Window_Main", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Select panel.
        /// </summary>
        public static string Window_RibbonPanelSelector {
            get {
                return ResourceManager.GetString("Window_RibbonPanelSelector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Select file name.
        /// </summary>
        public static string Window_SelectFileName {
            get {
                return ResourceManager.GetString("Window_SelectFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Select icon.
        /// </summary>
        public static string Window_SelectIcon {
            get {
                return ResourceManager.GetString("Window_SelectIcon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Select menu.
        /// </summary>
        public static string Window_SelectMenu {
            get {
                return ResourceManager.GetString("Window_SelectMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на ToolPaletteCustomizer.
        /// </summary>
        public static string Window_ToolPaletteCustomizer {
            get {
                return ResourceManager.GetString("Window_ToolPaletteCustomizer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Weight.
        /// </summary>
        public static string Window_Weight {
            get {
                return ResourceManager.GetString("Window_Weight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Window name.
        /// </summary>
        public static string Window_WindowName {
            get {
                return ResourceManager.GetString("Window_WindowName", resourceCulture);
            }
        }
    }
}
