using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;



namespace lanrovo
{
    namespace My.XBind.Resources
    {
        /// <summary>
        ///   A strongly-typed resource class, for looking up localized strings, etc.
        /// </summary>
        // Этот класс был автоматически создан при помощи StronglyTypedResourceBuilder
        // класс с помощью такого средства, как ResGen или Visual Studio.
        // Чтобы добавить или удалить член, измените файл .ResX, а затем перезапустите ResGen
        // с параметром /str или перестройте свой проект VS.
        [StandardModule()]
        [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
        [DebuggerNonUserCode()]
        [HideModuleName()]
        internal sealed class XBind_Resources
        {
            private static ResourceManager resourceMan;

            private static CultureInfo resourceCulture;

            /// <summary>
            ///   Returns the cached ResourceManager instance used by this class.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Advanced)]
            internal static ResourceManager ResourceManager
            {
                get
                {
                    if (resourceMan is null)
                    {
                        resourceMan = new ResourceManager("lanrovo.XBind_Resources", typeof(XBind_Resources).Assembly);
                    }

                    return resourceMan;
                }
            }

            /// <summary>
            ///   Overrides the current thread's CurrentUICulture property for all
            ///   resource lookups using this strongly typed resource class.
            /// </summary>
            [EditorBrowsable(EditorBrowsableState.Advanced)]
            internal static CultureInfo Culture
            {
                get
                {
                    return resourceCulture;
                }

                set
                {
                    resourceCulture = value;
                }
            }



            internal static string AddButton_Click_strMessage_Move_Insertion_Definition
            {
                get
                {
                    return ResourceManager.GetString("AddButton_Click_strMessage_Move_Insertion_Definition", resourceCulture);
                }
            }

            internal static string AddButton_Click_strMessage_No_Object_Selected_Insertion_Definition
            {
                get
                {
                    return ResourceManager.GetString("AddButton_Click_strMessage_No_Object_Selected_Insertion_Definition", resourceCulture);
                }
            }

            internal static string AddButton_Text
            {
                get
                {
                    return ResourceManager.GetString("AddButton_Text", resourceCulture);
                }
            }

            internal static string AddButton_ToolTip
            {
                get
                {
                    return ResourceManager.GetString("AddButton_ToolTip", resourceCulture);
                }
            }

            internal static string Cancel_Button_Text
            {
                get
                {
                    return ResourceManager.GetString("Cancel_Button_Text", resourceCulture);
                }
            }

            internal static string Cancel_Button_ToolTip
            {
                get
                {
                    return ResourceManager.GetString("Cancel_Button_ToolTip", resourceCulture);
                }
            }

            internal static string Code_of_button_Esc
            {
                get
                {
                    return ResourceManager.GetString("Code_of_button_Esc", resourceCulture);
                }
            }

            internal static string Current_Block
            {
                get
                {
                    return ResourceManager.GetString("Current_Block", resourceCulture);
                }
            }

            internal static string Document_LockMode
            {
                get
                {
                    return ResourceManager.GetString("Document_LockMode", resourceCulture);
                }
            }

            internal static string EnumerateNameObj_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("EnumerateNameObj_Exceptions", resourceCulture);
                }
            }

            internal static string EnumerateNameObj_GetXrefBlocks_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("EnumerateNameObj_GetXrefBlocks_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string EnumerateNameObj_GetXrefDimStyles_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("EnumerateNameObj_GetXrefDimStyles_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string EnumerateNameObj_GetXrefLayers_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("EnumerateNameObj_GetXrefLayers_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string EnumerateNameObj_GetXrefLineTypes_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("EnumerateNameObj_GetXrefLineTypes_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string EnumerateNameObj_GetXrefTextStyles_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("EnumerateNameObj_GetXrefTextStyles_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string EnumerateNameObj_subNode_Text_Block
            {
                get
                {
                    return ResourceManager.GetString("EnumerateNameObj_subNode_Text_Block", resourceCulture);
                }
            }

            internal static string EnumerateNameObj_subNode_Text_DimStyle
            {
                get
                {
                    return ResourceManager.GetString("EnumerateNameObj_subNode_Text_DimStyle", resourceCulture);
                }
            }

            internal static string EnumerateNameObj_subNode_Text_Layer
            {
                get
                {
                    return ResourceManager.GetString("EnumerateNameObj_subNode_Text_Layer", resourceCulture);
                }
            }

            internal static string EnumerateNameObj_subNode_Text_LineType
            {
                get
                {
                    return ResourceManager.GetString("EnumerateNameObj_subNode_Text_LineType", resourceCulture);
                }
            }

            internal static string EnumerateNameObj_subNode_Text_TextStyle
            {
                get
                {
                    return ResourceManager.GetString("EnumerateNameObj_subNode_Text_TextStyle", resourceCulture);
                }
            }

            internal static string EnumerateTopNode_subNode_Text_Block
            {
                get
                {
                    return ResourceManager.GetString("EnumerateTopNode_subNode_Text_Block", resourceCulture);
                }
            }

            internal static string EnumerateTopNode_subNode_Text_DimStyle
            {
                get
                {
                    return ResourceManager.GetString("EnumerateTopNode_subNode_Text_DimStyle", resourceCulture);
                }
            }

            internal static string EnumerateTopNode_subNode_Text_Layer
            {
                get
                {
                    return ResourceManager.GetString("EnumerateTopNode_subNode_Text_Layer", resourceCulture);
                }
            }

            internal static string EnumerateTopNode_subNode_Text_LineType
            {
                get
                {
                    return ResourceManager.GetString("EnumerateTopNode_subNode_Text_LineType", resourceCulture);
                }
            }

            internal static string EnumerateTopNode_subNode_Text_TextStyle
            {
                get
                {
                    return ResourceManager.GetString("EnumerateTopNode_subNode_Text_TextStyle", resourceCulture);
                }
            }

            internal static string EventColDocAct_strMessage
            {
                get
                {
                    return ResourceManager.GetString("EventColDocAct_strMessage", resourceCulture);
                }
            }

            internal static string EventObjectAppended_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("EventObjectAppended_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string FillDataGridView_GetInfoDWG_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("FillDataGridView_GetInfoDWG_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string FillDataGridView_GetInfoDWG_Parametr
            {
                get
                {
                    return ResourceManager.GetString("FillDataGridView_GetInfoDWG_Parametr", resourceCulture);
                }
            }

            internal static string FillDataGridView_GetInfoDWG_Value
            {
                get
                {
                    return ResourceManager.GetString("FillDataGridView_GetInfoDWG_Value", resourceCulture);
                }
            }

            internal static string FillDataGridView_Table_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("FillDataGridView_Table_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string FillTreeViewDWG_GetXrefs_strMessage_Error
            {
                get
                {
                    return ResourceManager.GetString("FillTreeViewDWG_GetXrefs_strMessage_Error", resourceCulture);
                }
            }

            internal static string FillTreeViewDWG_strMessage_Error_Formation_Tree
            {
                get
                {
                    return ResourceManager.GetString("FillTreeViewDWG_strMessage_Error_Formation_Tree", resourceCulture);
                }
            }

            internal static string FillTreeViewDWG_strMessage_Time_Iteration
            {
                get
                {
                    return ResourceManager.GetString("FillTreeViewDWG_strMessage_Time_Iteration", resourceCulture);
                }
            }

            internal static string FillTreeViewDWG_subNode_Text
            {
                get
                {
                    return ResourceManager.GetString("FillTreeViewDWG_subNode_Text", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Current
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Current", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Date
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Date", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Drawing
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Drawing", resourceCulture);
                }
            }

            internal static string GetInfoDWG_File_Is_Missing
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_File_Is_Missing", resourceCulture);
                }
            }

            internal static string GetInfoDWG_File_Unreadable
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_File_Unreadable", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Full_Path
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Full_Path", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Inserted
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Inserted", resourceCulture);
                }
            }

            internal static string GetInfoDWG_KB
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_KB", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Name
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Name", resourceCulture);
                }
            }

            internal static string GetInfoDWG_No_Name
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_No_Name", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Not_Defined
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Not_Defined", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Not_Found
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Not_Found", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Not_Processed
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Not_Processed", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Open
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Open", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Parameters_dwg_Document
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Parameters_dwg_Document", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Saved_Path
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Saved_Path", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Size
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Size", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Status
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Status", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Superimposed
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Superimposed", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Type
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Type", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Unloaded
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Unloaded", resourceCulture);
                }
            }

            internal static string GetInfoDWG_Uploaded
            {
                get
                {
                    return ResourceManager.GetString("GetInfoDWG_Uploaded", resourceCulture);
                }
            }

            internal static string GetXrefTextStyles_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("GetXrefTextStyles_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string GroupBox1_Text
            {
                get
                {
                    return ResourceManager.GetString("GroupBox1_Text", resourceCulture);
                }
            }

            internal static string GroupBox1_Text_Doc
            {
                get
                {
                    return ResourceManager.GetString("GroupBox1_Text_Doc", resourceCulture);
                }
            }

            internal static string GroupBox1_Text_Xref
            {
                get
                {
                    return ResourceManager.GetString("GroupBox1_Text_Xref", resourceCulture);
                }
            }

            internal static string GroupBox1_ToolTip
            {
                get
                {
                    return ResourceManager.GetString("GroupBox1_ToolTip", resourceCulture);
                }
            }

            internal static string GroupBox2_Text
            {
                get
                {
                    return ResourceManager.GetString("GroupBox2_Text", resourceCulture);
                }
            }

            internal static string GroupBox2_Text_Block
            {
                get
                {
                    return ResourceManager.GetString("GroupBox2_Text_Block", resourceCulture);
                }
            }

            internal static string GroupBox2_Text_DimStyle
            {
                get
                {
                    return ResourceManager.GetString("GroupBox2_Text_DimStyle", resourceCulture);
                }
            }

            internal static string GroupBox2_Text_Insertion_Definition
            {
                get
                {
                    return ResourceManager.GetString("GroupBox2_Text_Insertion_Definition", resourceCulture);
                }
            }

            internal static string GroupBox2_Text_Layer
            {
                get
                {
                    return ResourceManager.GetString("GroupBox2_Text_Layer", resourceCulture);
                }
            }

            internal static string GroupBox2_Text_LineType
            {
                get
                {
                    return ResourceManager.GetString("GroupBox2_Text_LineType", resourceCulture);
                }
            }

            internal static string GroupBox2_Text_Reference_Doc
            {
                get
                {
                    return ResourceManager.GetString("GroupBox2_Text_Reference_Doc", resourceCulture);
                }
            }

            internal static string GroupBox2_Text_TextStyle
            {
                get
                {
                    return ResourceManager.GetString("GroupBox2_Text_TextStyle", resourceCulture);
                }
            }

            internal static string GroupBox2_ToolTip
            {
                get
                {
                    return ResourceManager.GetString("GroupBox2_ToolTip", resourceCulture);
                }
            }

            internal static string Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("Handling_Exceptions", resourceCulture);
                }
            }

            internal static string ImplantXrefBlock_strMessage
            {
                get
                {
                    return ResourceManager.GetString("ImplantXrefBlock_strMessage", resourceCulture);
                }
            }

            internal static string ImplantXrefDimStyle_No_Size_Style
            {
                get
                {
                    return ResourceManager.GetString("ImplantXrefDimStyle_No_Size_Style", resourceCulture);
                }
            }

            internal static string ImplantXrefLayer_No_Layer
            {
                get
                {
                    return ResourceManager.GetString("ImplantXrefLayer_No_Layer", resourceCulture);
                }
            }

            internal static string ImplantXrefLineType_No_LineType
            {
                get
                {
                    return ResourceManager.GetString("ImplantXrefLineType_No_LineType", resourceCulture);
                }
            }

            internal static string ImplantXrefTextStyle_No_TextStyle
            {
                get
                {
                    return ResourceManager.GetString("ImplantXrefTextStyle_No_TextStyle", resourceCulture);
                }
            }

            internal static string InfoXbindButton_Text
            {
                get
                {
                    return ResourceManager.GetString("InfoXbindButton_Text", resourceCulture);
                }
            }

            internal static string InfoXbindButton_ToolTip
            {
                get
                {
                    return ResourceManager.GetString("InfoXbindButton_ToolTip", resourceCulture);
                }
            }

            internal static string It_is_introduced_objects_of_type_Dimensional_style
            {
                get
                {
                    return ResourceManager.GetString("It_is_introduced_objects_of_type_Dimensional_style", resourceCulture);
                }
            }

            internal static string It_is_introduced_objects_of_type_Style_MLeader
            {
                get
                {
                    return ResourceManager.GetString("It_is_introduced_objects_of_type_Style_MLeader", resourceCulture);
                }
            }

            internal static string It_is_introduced_objects_of_type_Style_of_multilines
            {
                get
                {
                    return ResourceManager.GetString("It_is_introduced_objects_of_type_Style_of_multilines", resourceCulture);
                }
            }

            internal static string It_is_introduced_objects_of_type_Style_of_tables
            {
                get
                {
                    return ResourceManager.GetString("It_is_introduced_objects_of_type_Style_of_tables", resourceCulture);
                }
            }

            internal static string It_is_introduced_objects_of_type_Text_style
            {
                get
                {
                    return ResourceManager.GetString("It_is_introduced_objects_of_type_Text_style", resourceCulture);
                }
            }

            internal static string It_is_introduced_objects_of_type_the_Block
            {
                get
                {
                    return ResourceManager.GetString("It_is_introduced_objects_of_type_the_Block", resourceCulture);
                }
            }

            internal static string It_is_introduced_objects_of_type_the_Layer
            {
                get
                {
                    return ResourceManager.GetString("It_is_introduced_objects_of_type_the_Layer", resourceCulture);
                }
            }

            internal static string It_is_introduced_objects_of_type_Type_of_lines
            {
                get
                {
                    return ResourceManager.GetString("It_is_introduced_objects_of_type_Type_of_lines", resourceCulture);
                }
            }

            internal static string labSavePathXref_Text
            {
                get
                {
                    return ResourceManager.GetString("labSavePathXref_Text", resourceCulture);
                }
            }

            internal static string labTotalPathXref_Text
            {
                get
                {
                    return ResourceManager.GetString("labTotalPathXref_Text", resourceCulture);
                }
            }

            internal static string ListView1_Click_strMessage_Error_Viewing_HD_Icon
            {
                get
                {
                    return ResourceManager.GetString("ListView1_Click_strMessage_Error_Viewing_HD_Icon", resourceCulture);
                }
            }

            internal static string localizationByBlock
            {
                get
                {
                    return ResourceManager.GetString("localizationByBlock", resourceCulture);
                }
            }

            internal static string localizationByLayer
            {
                get
                {
                    return ResourceManager.GetString("localizationByLayer", resourceCulture);
                }
            }

            internal static string localizationContinuous
            {
                get
                {
                    return ResourceManager.GetString("localizationContinuous", resourceCulture);
                }
            }

            internal static string Mistake_at_formation_of_the_list_of_blocks_of_the_document
            {
                get
                {
                    return ResourceManager.GetString("Mistake_at_formation_of_the_list_of_blocks_of_the_document", resourceCulture);
                }
            }

            internal static string Mistake_at_formation_of_the_list_of_dimensional_styles_of_the_document
            {
                get
                {
                    return ResourceManager.GetString("Mistake_at_formation_of_the_list_of_dimensional_styles_of_the_document", resourceCulture);
                }
            }

            internal static string Mistake_at_formation_of_the_list_of_layers_of_the_document
            {
                get
                {
                    return ResourceManager.GetString("Mistake_at_formation_of_the_list_of_layers_of_the_document", resourceCulture);
                }
            }

            internal static string Mistake_at_formation_of_the_list_of_text_styles_of_the_document
            {
                get
                {
                    return ResourceManager.GetString("Mistake_at_formation_of_the_list_of_text_styles_of_the_document", resourceCulture);
                }
            }

            internal static string Mistake_at_formation_of_the_list_of_types_of_lines_of_the_document
            {
                get
                {
                    return ResourceManager.GetString("Mistake_at_formation_of_the_list_of_types_of_lines_of_the_document", resourceCulture);
                }
            }

            internal static string Mistake_at_reception_of_the_list_of_MLeaderStyle_for_the_document
            {
                get
                {
                    return ResourceManager.GetString("Mistake_at_reception_of_the_list_of_MLeaderStyle_for_the_document", resourceCulture);
                }
            }

            internal static string Mistake_at_reception_of_the_list_of_sheets_for_the_document
            {
                get
                {
                    return ResourceManager.GetString("Mistake_at_reception_of_the_list_of_sheets_for_the_document", resourceCulture);
                }
            }

            internal static string Mistake_at_reception_of_the_list_of_styles_of_multilines_for_the_document
            {
                get
                {
                    return ResourceManager.GetString("Mistake_at_reception_of_the_list_of_styles_of_multilines_for_the_document", resourceCulture);
                }
            }

            internal static string Mistake_at_reception_of_the_list_of_styles_of_tables_for_the_document
            {
                get
                {
                    return ResourceManager.GetString("Mistake_at_reception_of_the_list_of_styles_of_tables_for_the_document", resourceCulture);
                }
            }

            internal static string Notice
            {
                get
                {
                    return ResourceManager.GetString("Notice", resourceCulture);
                }
            }

            internal static string OKButton_Click_strMessage_Error
            {
                get
                {
                    return ResourceManager.GetString("OKButton_Click_strMessage_Error", resourceCulture);
                }
            }

            internal static string OKButton_Click_strMessage_Site_Not_Found_Xref
            {
                get
                {
                    return ResourceManager.GetString("OKButton_Click_strMessage_Site_Not_Found_Xref", resourceCulture);
                }
            }

            internal static string OKButton_Text
            {
                get
                {
                    return ResourceManager.GetString("OKButton_Text", resourceCulture);
                }
            }

            internal static string OKButton_ToolTip
            {
                get
                {
                    return ResourceManager.GetString("OKButton_ToolTip", resourceCulture);
                }
            }

            internal static string OutButton_Click_strMessage
            {
                get
                {
                    return ResourceManager.GetString("OutButton_Click_strMessage", resourceCulture);
                }
            }

            internal static string OutButton_Click_strMessage_Object_Not_Selected_Exclusion
            {
                get
                {
                    return ResourceManager.GetString("OutButton_Click_strMessage_Object_Not_Selected_Exclusion", resourceCulture);
                }
            }

            internal static string OutButton_Click_strMessage_Uzel_Not_Found
            {
                get
                {
                    return ResourceManager.GetString("OutButton_Click_strMessage_Uzel_Not_Found", resourceCulture);
                }
            }

            internal static string OutButton_Text
            {
                get
                {
                    return ResourceManager.GetString("OutButton_Text", resourceCulture);
                }
            }

            internal static string OutButton_ToolTip
            {
                get
                {
                    return ResourceManager.GetString("OutButton_ToolTip", resourceCulture);
                }
            }

            internal static string PathXrefButton_ToolTip
            {
                get
                {
                    return ResourceManager.GetString("PathXrefButton_ToolTip", resourceCulture);
                }
            }

            internal static string PathXrefGroupBox_Text
            {
                get
                {
                    return ResourceManager.GetString("PathXrefGroupBox_Text", resourceCulture);
                }
            }

            internal static string RecoverRelativePath_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("RecoverRelativePath_Exceptions", resourceCulture);
                }
            }

            internal static string RefreshButton_ToolTip
            {
                get
                {
                    return ResourceManager.GetString("RefreshButton_ToolTip", resourceCulture);
                }
            }

            internal static string RenamingBlocks_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("RenamingBlocks_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string RenamingDimStyles_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("RenamingDimStyles_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string RenamingLayers_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("RenamingLayers_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string RenamingLineTypes_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("RenamingLineTypes_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string RenamingMLeaderStyle_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("RenamingMLeaderStyle_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string RenamingMLineStyle_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("RenamingMLineStyle_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string RenamingTableStyle_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("RenamingTableStyle_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string RenamingTextStyles_Handling_Exceptions
            {
                get
                {
                    return ResourceManager.GetString("RenamingTextStyles_Handling_Exceptions", resourceCulture);
                }
            }

            internal static string Sites_Chosen_Type_Do_Not_Move
            {
                get
                {
                    return ResourceManager.GetString("Sites_Chosen_Type_Do_Not_Move", resourceCulture);
                }
            }

            internal static string STANDARD
            {
                get
                {
                    return ResourceManager.GetString("STANDARD", resourceCulture);
                }
            }

            internal static string TreeView1_AfterSelect_Block
            {
                get
                {
                    return ResourceManager.GetString("TreeView1_AfterSelect_Block", resourceCulture);
                }
            }

            internal static string TreeView1_AfterSelect_DimStyle
            {
                get
                {
                    return ResourceManager.GetString("TreeView1_AfterSelect_DimStyle", resourceCulture);
                }
            }

            internal static string TreeView1_AfterSelect_Layer
            {
                get
                {
                    return ResourceManager.GetString("TreeView1_AfterSelect_Layer", resourceCulture);
                }
            }

            internal static string TreeView1_AfterSelect_LineType
            {
                get
                {
                    return ResourceManager.GetString("TreeView1_AfterSelect_LineType", resourceCulture);
                }
            }

            internal static string TreeView1_AfterSelect_strMessage_CurNode
            {
                get
                {
                    return ResourceManager.GetString("TreeView1_AfterSelect_strMessage_CurNode", resourceCulture);
                }
            }

            internal static string TreeView1_AfterSelect_strMessage_DimStyle
            {
                get
                {
                    return ResourceManager.GetString("TreeView1_AfterSelect_strMessage_DimStyle", resourceCulture);
                }
            }

            internal static string TreeView1_AfterSelect_strMessage_GetBlocks
            {
                get
                {
                    return ResourceManager.GetString("TreeView1_AfterSelect_strMessage_GetBlocks", resourceCulture);
                }
            }

            internal static string TreeView1_AfterSelect_strMessage_Icon
            {
                get
                {
                    return ResourceManager.GetString("TreeView1_AfterSelect_strMessage_Icon", resourceCulture);
                }
            }

            internal static string TreeView1_AfterSelect_strMessage_Layer
            {
                get
                {
                    return ResourceManager.GetString("TreeView1_AfterSelect_strMessage_Layer", resourceCulture);
                }
            }

            internal static string TreeView1_AfterSelect_strMessage_LineType
            {
                get
                {
                    return ResourceManager.GetString("TreeView1_AfterSelect_strMessage_LineType", resourceCulture);
                }
            }

            internal static string TreeView1_AfterSelect_strMessage_TextStyle
            {
                get
                {
                    return ResourceManager.GetString("TreeView1_AfterSelect_strMessage_TextStyle", resourceCulture);
                }
            }

            internal static string TreeView1_AfterSelect_TextStyle
            {
                get
                {
                    return ResourceManager.GetString("TreeView1_AfterSelect_TextStyle", resourceCulture);
                }
            }

            internal static string XbindUI_Text
            {
                get
                {
                    return ResourceManager.GetString("XbindUI_Text", resourceCulture);
                }
            }

            internal static string Xref_Not_found
            {
                get
                {
                    return ResourceManager.GetString("Xref_Not_found", resourceCulture);
                }
            }
        }
    }
}
