/*
 * Supplies the keys under which the interface's styles, templates and one brush are stored, so
 * code and markup can refer to them by a shared key object rather than a bare string. Each public
 * property returns a ComponentResourceKey built by CreateResourceKey from this class's type and a
 * fixed id string. The key is created on first read and cached in the matching private static
 * field. No call order is needed: any property can be read at any time, and reading one neither
 * loads nor checks the resource. A key resolves only if some resource dictionary has an entry
 * under the same type and id.
 */
using System.Windows;

namespace Pelvira.Wpf.McOneUI {
  /// <summary>
  /// Сервис инициализации ресурсов визуального оформления интерфейса системы
  /// </summary>
  public static class McOneUIService {

    /// <summary>
    /// Cached keys for the Internal_ properties, each null until its property is first read. Every
    /// id in this group is McOneUI_ plus the property name, e.g. Internal_LabelStyleKey uses
    /// McOneUI_Internal_LabelStyleKey. So these never equal the keys of the second group, even
    /// where both name the same control.
    /// </summary>
    private static ResourceKey m_Internal_ButtonBaseStyleKey;
    private static ResourceKey m_Internal_StdButtonStyleKey;
    private static ResourceKey m_Internal_Toolbar_CommandImage_StyleKey;
    private static ResourceKey m_Internal_ToolbarButtonBaseStyleKey;
    private static ResourceKey m_Internal_CheckBoxStyleKey;
    private static ResourceKey m_Internal_ComboBoxItemStyleKey;
    private static ResourceKey m_Internal_ComboBoxToggleButtonStyleKey;
    private static ResourceKey m_Internal_ComboBoxStyleKey;
    private static ResourceKey m_Internal_LabelStyleKey;
    private static ResourceKey m_Internal_ScrollBarButtonBaseStyleKey;
    private static ResourceKey m_Internal_ScrollBarTransparentButtonBaseStyleKey;
    private static ResourceKey m_Internal_ScrollBarThumbBaseStyleKey;
    private static ResourceKey m_Internal_ScrollBarBaseStyleKey;
    private static ResourceKey m_Internal_ScrollViewerBaseStyleKey;
    private static ResourceKey m_Internal_TextBlockStyleKey;
    private static ResourceKey m_Internal_TextBoxStyleKey;
    private static ResourceKey m_Internal_ToggleButtonBaseStyleKey;
    private static ResourceKey m_Internal_ToolbarToggleButtonBaseStyleKey;
    private static ResourceKey m_Internal_ToolTipStyleKey;
    private static ResourceKey m_Internal_TreeViewItemStyleKey;
    private static ResourceKey m_Internal_TreeViewStyleKey;
    private static ResourceKey m_Internal_ExpanderStyleKey;
    private static ResourceKey m_Internal_ListBoxItemStyleKey;
    private static ResourceKey m_Internal_ListBoxStyleKey;
    private static ResourceKey m_Internal_MenuItemStyleKey;
    private static ResourceKey m_Internal_ContextMenuStyleKey;
    private static ResourceKey m_Internal_HorizontalSeparatorStyleKey;
    private static ResourceKey m_Internal_VerticalSeparatorStyleKey;
    private static ResourceKey m_Internal_ToolbarStyleKey;

    /// <summary>
    /// Cached keys for the remaining properties, also filled on first read. Their ids do not follow
    /// one pattern: some end in Style, others in StyleKey. Each id must therefore be matched
    /// against the resource dictionary as written, not derived from the property name.
    /// </summary>
    private static ResourceKey m_Separator_BrushKey;
    private static ResourceKey m_CornerArrowExpanderToggleButtonStyleKey;
    private static ResourceKey m_TriangleExpanderToggleButtonStyleKey;
    private static ResourceKey m_PlusMinusExpanderToggleButtonStyleKey;
    private static ResourceKey m_Expander_OutsideToggleButton_StyleKey;
    private static ResourceKey m_Expander_InsideToggleButton_StyleKey;
    private static ResourceKey m_ComboBoxToggleButtonTemplateKey;
    private static ResourceKey m_ComboBoxItemStyleKey;
    private static ResourceKey m_ComboBoxToggleButtonStyleKey;
    private static ResourceKey m_ComboBoxStyleKey;
    private static ResourceKey m_ToolTipStyleKey;
    private static ResourceKey m_LabelStyleKey;
    private static ResourceKey m_TextBlockStyleKey;
    private static ResourceKey m_TextBoxStyleKey;
    private static ResourceKey m_CheckBoxStyleKey;
    private static ResourceKey m_TreeViewItemStyleKey;
    private static ResourceKey m_TreeViewStyleKey;
    private static ResourceKey m_ToggleButtonStyleKey;
    private static ResourceKey m_ToolbarToggleButtonStyleKey;
    private static ResourceKey m_ExpanderDefaultCategoryHeaderTemplateKey;
    private static ResourceKey m_ExpanderStyleKey;
    private static ResourceKey m_ListBoxItemStyleKey;
    private static ResourceKey m_ListBoxStyleKey;
    private static ResourceKey m_MenuItemControlTemplateKey;
    private static ResourceKey m_MenuItemStyleKey;
    private static ResourceKey m_ContextMenuStyleKey;
    private static ResourceKey m_HorizontalSeparatorStyleKey;
    private static ResourceKey m_VerticalSeparatorStyleKey;
    private static ResourceKey m_Toolbar_CommandImage_StyleKey;
    private static ResourceKey m_Toolbar_Separator_DataTemplateKey;
    private static ResourceKey m_Toolbar_CommandButton_DataTemplateKey;
    private static ResourceKey m_Toolbar_CommandButtonWithChildren_DataTemplateKey;
    private static ResourceKey m_Toolbar_CommandToggleButton_DataTemplateKey;
    private static ResourceKey m_ToolbarStyleKey;
    private static ResourceKey m_Toolbar_ButtonBase_StyleKey;
    private static ResourceKey m_Toolbar_ToggleButtonBase_StyleKey;
    private static ResourceKey m_Toolbar_MenuItemBase_StyleKey;
    private static ResourceKey m_ScrollBarButtonStyleKey;
    private static ResourceKey m_ScrollBarTransparentButtonStyleKey;
    private static ResourceKey m_ScrollBarThumbStyleKey;
    private static ResourceKey m_ScrollBarStyleKey;
    private static ResourceKey m_ScrollViewerStyleKey;
    private static ResourceKey m_ButtonStyleKey;
    private static ResourceKey m_StdButtonStyleKey;
    private static ResourceKey m_ToolbarButtonStyleKey;


    /// <summary>
    /// Builds a key from this class's type and the given id. ComponentResourceKey compares equal
    /// when both type and id match, so any instance made here with the same id finds the same
    /// resource as the cached one. Changing the id string, even by dropping a Key suffix, gives a
    /// different key, and lookups will no longer reach the resource stored under the old id. The
    /// type also ties the key to the assembly holding this class.
    /// </summary>
    static ResourceKey CreateResourceKey(string resourceId) {
      return new ComponentResourceKey(typeof(McOneUIService), resourceId);
    }
    /// <summary>
    /// Every getter below uses this pattern. The ?? returns the cached field when it is set;
    /// otherwise the assignment in parentheses stores a new key, and the stored value is returned.
    /// First read: the field is null, so a key is created and kept. Later reads: the field is
    /// non-null, so the same instance comes back. There is no lock, so two first reads at once may
    /// each create a key, but the two are equal by type and id and resolve the same resource.
    /// </summary>
    public static ResourceKey Internal_ButtonBaseStyleKey {
      get { return m_Internal_ButtonBaseStyleKey ?? (m_Internal_ButtonBaseStyleKey = CreateResourceKey("McOneUI_Internal_ButtonBaseStyleKey")); }
    }
    public static ResourceKey Internal_StdButtonStyleKey {
      get { return m_Internal_StdButtonStyleKey ?? (m_Internal_StdButtonStyleKey = CreateResourceKey("McOneUI_Internal_StdButtonStyleKey")); }
    }
    public static ResourceKey Internal_Toolbar_CommandImage_StyleKey {
      get { return m_Internal_Toolbar_CommandImage_StyleKey ?? (m_Internal_Toolbar_CommandImage_StyleKey = CreateResourceKey("McOneUI_Internal_Toolbar_CommandImage_StyleKey")); }
    }
    public static ResourceKey Internal_ToolbarButtonBaseStyleKey {
      get { return m_Internal_ToolbarButtonBaseStyleKey ?? (m_Internal_ToolbarButtonBaseStyleKey = CreateResourceKey("McOneUI_Internal_ToolbarButtonBaseStyleKey")); }
    }
    public static ResourceKey Internal_CheckBoxStyleKey {
      get { return m_Internal_CheckBoxStyleKey ?? (m_Internal_CheckBoxStyleKey = CreateResourceKey("McOneUI_Internal_CheckBoxStyleKey")); }
    }
    public static ResourceKey Internal_ComboBoxItemStyleKey {
      get { return m_Internal_ComboBoxItemStyleKey ?? (m_Internal_ComboBoxItemStyleKey = CreateResourceKey("McOneUI_Internal_ComboBoxItemStyleKey")); }
    }
    public static ResourceKey Internal_ComboBoxToggleButtonStyleKey {
      get { return m_Internal_ComboBoxToggleButtonStyleKey ?? (m_Internal_ComboBoxToggleButtonStyleKey = CreateResourceKey("McOneUI_Internal_ComboBoxToggleButtonStyleKey")); }
    }
    public static ResourceKey Internal_ComboBoxStyleKey {
      get { return m_Internal_ComboBoxStyleKey ?? (m_Internal_ComboBoxStyleKey = CreateResourceKey("McOneUI_Internal_ComboBoxStyleKey")); }
    }
    public static ResourceKey Internal_LabelStyleKey {
      get { return m_Internal_LabelStyleKey ?? (m_Internal_LabelStyleKey = CreateResourceKey("McOneUI_Internal_LabelStyleKey")); }
    }
    public static ResourceKey Internal_ScrollBarButtonBaseStyleKey {
      get { return m_Internal_ScrollBarButtonBaseStyleKey ?? (m_Internal_ScrollBarButtonBaseStyleKey = CreateResourceKey("McOneUI_Internal_ScrollBarButtonBaseStyleKey")); }
    }
    public static ResourceKey Internal_ScrollBarTransparentButtonBaseStyleKey {
      get { return m_Internal_ScrollBarTransparentButtonBaseStyleKey ?? (m_Internal_ScrollBarTransparentButtonBaseStyleKey = CreateResourceKey("McOneUI_Internal_ScrollBarTransparentButtonBaseStyleKey")); }
    }
    public static ResourceKey Internal_ScrollBarThumbBaseStyleKey {
      get { return m_Internal_ScrollBarThumbBaseStyleKey ?? (m_Internal_ScrollBarThumbBaseStyleKey = CreateResourceKey("McOneUI_Internal_ScrollBarThumbBaseStyleKey")); }
    }
    public static ResourceKey Internal_ScrollBarBaseStyleKey {
      get { return m_Internal_ScrollBarBaseStyleKey ?? (m_Internal_ScrollBarBaseStyleKey = CreateResourceKey("McOneUI_Internal_ScrollBarBaseStyleKey")); }
    }
    public static ResourceKey Internal_ScrollViewerBaseStyleKey {
      get { return m_Internal_ScrollViewerBaseStyleKey ?? (m_Internal_ScrollViewerBaseStyleKey = CreateResourceKey("McOneUI_Internal_ScrollViewerBaseStyleKey")); }
    }
    public static ResourceKey Internal_TextBlockStyleKey {
      get { return m_Internal_TextBlockStyleKey ?? (m_Internal_TextBlockStyleKey = CreateResourceKey("McOneUI_Internal_TextBlockStyleKey")); }
    }
    public static ResourceKey Internal_TextBoxStyleKey {
      get { return m_Internal_TextBoxStyleKey ?? (m_Internal_TextBoxStyleKey = CreateResourceKey("McOneUI_Internal_TextBoxStyleKey")); }
    }
    public static ResourceKey Internal_ToggleButtonBaseStyleKey {
      get { return m_Internal_ToggleButtonBaseStyleKey ?? (m_Internal_ToggleButtonBaseStyleKey = CreateResourceKey("McOneUI_Internal_ToggleButtonBaseStyleKey")); }
    }
    public static ResourceKey Internal_ToolbarToggleButtonBaseStyleKey {
      get { return m_Internal_ToolbarToggleButtonBaseStyleKey ?? (m_Internal_ToolbarToggleButtonBaseStyleKey = CreateResourceKey("McOneUI_Internal_ToolbarToggleButtonBaseStyleKey")); }
    }
    public static ResourceKey Internal_ToolTipStyleKey {
      get { return m_Internal_ToolTipStyleKey ?? (m_Internal_ToolTipStyleKey = CreateResourceKey("McOneUI_Internal_ToolTipStyleKey")); }
    }
    public static ResourceKey Internal_TreeViewItemStyleKey {
      get { return m_Internal_TreeViewItemStyleKey ?? (m_Internal_TreeViewItemStyleKey = CreateResourceKey("McOneUI_Internal_TreeViewItemStyleKey")); }
    }
    public static ResourceKey Internal_TreeViewStyleKey {
      get { return m_Internal_TreeViewStyleKey ?? (m_Internal_TreeViewStyleKey = CreateResourceKey("McOneUI_Internal_TreeViewStyleKey")); }
    }
    public static ResourceKey Internal_ExpanderStyleKey {
      get { return m_Internal_ExpanderStyleKey ?? (m_Internal_ExpanderStyleKey = CreateResourceKey("McOneUI_Internal_ExpanderStyleKey")); }
    }
    public static ResourceKey Internal_ListBoxItemStyleKey {
      get { return m_Internal_ListBoxItemStyleKey ?? (m_Internal_ListBoxItemStyleKey = CreateResourceKey("McOneUI_Internal_ListBoxItemStyleKey")); }
    }
    public static ResourceKey Internal_ListBoxStyleKey {
      get { return m_Internal_ListBoxStyleKey ?? (m_Internal_ListBoxStyleKey = CreateResourceKey("McOneUI_Internal_ListBoxStyleKey")); }
    }
    public static ResourceKey Internal_MenuItemStyleKey {
      get { return m_Internal_MenuItemStyleKey ?? (m_Internal_MenuItemStyleKey = CreateResourceKey("McOneUI_Internal_MenuItemStyleKey")); }
    }
    public static ResourceKey Internal_ContextMenuStyleKey {
      get { return m_Internal_ContextMenuStyleKey ?? (m_Internal_ContextMenuStyleKey = CreateResourceKey("McOneUI_Internal_ContextMenuStyleKey")); }
    }
    public static ResourceKey Internal_HorizontalSeparatorStyleKey {
      get { return m_Internal_HorizontalSeparatorStyleKey ?? (m_Internal_HorizontalSeparatorStyleKey = CreateResourceKey("McOneUI_Internal_HorizontalSeparatorStyleKey")); }
    }
    public static ResourceKey Internal_VerticalSeparatorStyleKey {
      get { return m_Internal_VerticalSeparatorStyleKey ?? (m_Internal_VerticalSeparatorStyleKey = CreateResourceKey("McOneUI_Internal_VerticalSeparatorStyleKey")); }
    }
    public static ResourceKey Internal_ToolbarStyleKey {
      get { return m_Internal_ToolbarStyleKey ?? (m_Internal_ToolbarStyleKey = CreateResourceKey("McOneUI_Internal_ToolbarStyleKey")); }
    }
    /// <summary>
    /// The only key here named as a brush rather than a style or template. A key carries no
    /// resource kind, so whatever reads it must cast the result to whatever type is stored under
    /// McOneUI_Separator_BrushKey.
    /// </summary>
    public static ResourceKey Separator_BrushKey {
      get { return m_Separator_BrushKey ?? (m_Separator_BrushKey = CreateResourceKey("McOneUI_Separator_BrushKey")); }
    }
    /// <summary>
    /// The id ends in Style, not StyleKey, and so does the triangle key below, while
    /// PlusMinusExpanderToggleButtonStyleKey keeps the full StyleKey suffix. The dictionary entry
    /// must use exactly these strings.
    /// </summary>
    public static ResourceKey CornerArrowExpanderToggleButtonStyleKey {
      get { return m_CornerArrowExpanderToggleButtonStyleKey ?? (m_CornerArrowExpanderToggleButtonStyleKey = CreateResourceKey("McOneUI_CornerArrowExpanderToggleButtonStyle")); }
    }
    public static ResourceKey TriangleExpanderToggleButtonStyleKey {
      get { return m_TriangleExpanderToggleButtonStyleKey ?? (m_TriangleExpanderToggleButtonStyleKey = CreateResourceKey("McOneUI_TriangleExpanderToggleButtonStyle")); }
    }
    public static ResourceKey PlusMinusExpanderToggleButtonStyleKey {
      get { return m_PlusMinusExpanderToggleButtonStyleKey ?? (m_PlusMinusExpanderToggleButtonStyleKey = CreateResourceKey("McOneUI_PlusMinusExpanderToggleButtonStyleKey")); }
    }
    public static ResourceKey Expander_OutsideToggleButton_StyleKey {
      get { return m_Expander_OutsideToggleButton_StyleKey ?? (m_Expander_OutsideToggleButton_StyleKey = CreateResourceKey("McOneUI_Expander_OutsideToggleButton_StyleKey")); }
    }
    public static ResourceKey Expander_InsideToggleButton_StyleKey {
      get { return m_Expander_InsideToggleButton_StyleKey ?? (m_Expander_InsideToggleButton_StyleKey = CreateResourceKey("McOneUI_Expander_InsideToggleButton_StyleKey")); }
    }
    /// <summary>
    /// This key names a template rather than a style, and its id keeps the TemplateKey suffix. In
    /// the combo box keys that follow, ComboBoxItemStyleKey and ComboBoxStyleKey drop the Key
    /// suffix, while ComboBoxToggleButtonStyleKey keeps it.
    /// </summary>
    public static ResourceKey ComboBoxToggleButtonTemplateKey {
      get { return m_ComboBoxToggleButtonTemplateKey ?? (m_ComboBoxToggleButtonTemplateKey = CreateResourceKey("McOneUI_ComboBoxToggleButtonTemplateKey")); }
    }
    public static ResourceKey ComboBoxItemStyleKey {
      get { return m_ComboBoxItemStyleKey ?? (m_ComboBoxItemStyleKey = CreateResourceKey("McOneUI_ComboBoxItemStyle")); }
    }
    public static ResourceKey ComboBoxToggleButtonStyleKey {
      get { return m_ComboBoxToggleButtonStyleKey ?? (m_ComboBoxToggleButtonStyleKey = CreateResourceKey("McOneUI_ComboBoxToggleButtonStyleKey")); }
    }
    /// <summary>
    /// Returns the key with id McOneUI_ComboBoxStyle, distinct from Internal_ComboBoxStyleKey's
    /// McOneUI_Internal_ComboBoxStyleKey. The two keys are unequal, so a lookup through one never
    /// returns the resource stored under the other.
    /// </summary>
    public static ResourceKey ComboBoxStyleKey {
      get { return m_ComboBoxStyleKey ?? (m_ComboBoxStyleKey = CreateResourceKey("McOneUI_ComboBoxStyle")); }
    }
    /// <summary>
    /// From ToolTipStyleKey through TreeViewStyleKey every id ends in Style without Key, e.g.
    /// LabelStyleKey reads McOneUI_LabelStyle and CheckBoxStyleKey reads McOneUI_CheckBoxStyle.
    /// </summary>
    public static ResourceKey ToolTipStyleKey {
      get { return m_ToolTipStyleKey ?? (m_ToolTipStyleKey = CreateResourceKey("McOneUI_ToolTipStyle")); }
    }
    public static ResourceKey LabelStyleKey {
      get { return m_LabelStyleKey ?? (m_LabelStyleKey = CreateResourceKey("McOneUI_LabelStyle")); }
    }
    public static ResourceKey TextBlockStyleKey {
      get { return m_TextBlockStyleKey ?? (m_TextBlockStyleKey = CreateResourceKey("McOneUI_TextBlockStyle")); }
    }
    public static ResourceKey TextBoxStyleKey {
      get { return m_TextBoxStyleKey ?? (m_TextBoxStyleKey = CreateResourceKey("McOneUI_TextBoxStyle")); }
    }
    public static ResourceKey CheckBoxStyleKey {
      get { return m_CheckBoxStyleKey ?? (m_CheckBoxStyleKey = CreateResourceKey("McOneUI_CheckBoxStyle")); }
    }
    public static ResourceKey TreeViewItemStyleKey {
      get { return m_TreeViewItemStyleKey ?? (m_TreeViewItemStyleKey = CreateResourceKey("McOneUI_TreeViewItemStyle")); }
    }
    public static ResourceKey TreeViewStyleKey {
      get { return m_TreeViewStyleKey ?? (m_TreeViewStyleKey = CreateResourceKey("McOneUI_TreeViewStyle")); }
    }
    /// <summary>
    /// From ToggleButtonStyleKey onward the ids return to the StyleKey form. This covers the toggle
    /// button, toolbar toggle button, expander, list box, menu and separator keys.
    /// </summary>
    public static ResourceKey ToggleButtonStyleKey {
      get { return m_ToggleButtonStyleKey ?? (m_ToggleButtonStyleKey = CreateResourceKey("McOneUI_ToggleButtonStyleKey")); }
    }
    public static ResourceKey ToolbarToggleButtonStyleKey {
      get { return m_ToolbarToggleButtonStyleKey ?? (m_ToolbarToggleButtonStyleKey = CreateResourceKey("McOneUI_ToolbarToggleButtonStyleKey")); }
    }
    /// <summary>
    /// A template key for an expander header. Like every key here it is only an identifier; nothing
    /// in this class checks that a template exists under it or that it is a template at all.
    /// </summary>
    public static ResourceKey ExpanderDefaultCategoryHeaderTemplateKey {
      get { return m_ExpanderDefaultCategoryHeaderTemplateKey ?? (m_ExpanderDefaultCategoryHeaderTemplateKey = CreateResourceKey("McOneUI_ExpanderDefaultCategoryHeaderTemplateKey")); }
    }
    public static ResourceKey ExpanderStyleKey {
      get { return m_ExpanderStyleKey ?? (m_ExpanderStyleKey = CreateResourceKey("McOneUI_ExpanderStyleKey")); }
    }
    public static ResourceKey ListBoxItemStyleKey {
      get { return m_ListBoxItemStyleKey ?? (m_ListBoxItemStyleKey = CreateResourceKey("McOneUI_ListBoxItemStyleKey")); }
    }
    public static ResourceKey ListBoxStyleKey {
      get { return m_ListBoxStyleKey ?? (m_ListBoxStyleKey = CreateResourceKey("McOneUI_ListBoxStyleKey")); }
    }
    /// <summary>
    /// Two menu item keys, one for a control template and one for a style, with separate ids.
    /// Swapping which one a menu item uses changes the kind of resource returned, so the caller's
    /// cast must change with it.
    /// </summary>
    public static ResourceKey MenuItemControlTemplateKey {
      get { return m_MenuItemControlTemplateKey ?? (m_MenuItemControlTemplateKey = CreateResourceKey("McOneUI_MenuItemControlTemplateKey")); }
    }
    public static ResourceKey MenuItemStyleKey {
      get { return m_MenuItemStyleKey ?? (m_MenuItemStyleKey = CreateResourceKey("McOneUI_MenuItemStyleKey")); }
    }
    public static ResourceKey ContextMenuStyleKey {
      get { return m_ContextMenuStyleKey ?? (m_ContextMenuStyleKey = CreateResourceKey("McOneUI_ContextMenuStyleKey")); }
    }
    public static ResourceKey HorizontalSeparatorStyleKey {
      get { return m_HorizontalSeparatorStyleKey ?? (m_HorizontalSeparatorStyleKey = CreateResourceKey("McOneUI_HorizontalSeparatorStyleKey")); }
    }
    public static ResourceKey VerticalSeparatorStyleKey {
      get { return m_VerticalSeparatorStyleKey ?? (m_VerticalSeparatorStyleKey = CreateResourceKey("McOneUI_VerticalSeparatorStyleKey")); }
    }
    public static ResourceKey Toolbar_CommandImage_StyleKey {
      get { return m_Toolbar_CommandImage_StyleKey ?? (m_Toolbar_CommandImage_StyleKey = CreateResourceKey("McOneUI_Toolbar_CommandImage_StyleKey")); }
    }
    /// <summary>
    /// Four data template keys for toolbar entries: a separator, a command button, a command button
    /// with children and a toggle button. Which template a given toolbar item receives is decided
    /// by the code or markup that uses these keys, not by anything in this class.
    /// </summary>
    public static ResourceKey Toolbar_Separator_DataTemplateKey {
      get { return m_Toolbar_Separator_DataTemplateKey ?? (m_Toolbar_Separator_DataTemplateKey = CreateResourceKey("McOneUI_Toolbar_Separator_DataTemplateKey")); }
    }
    public static ResourceKey Toolbar_CommandButton_DataTemplateKey {
      get { return m_Toolbar_CommandButton_DataTemplateKey ?? (m_Toolbar_CommandButton_DataTemplateKey = CreateResourceKey("McOneUI_Toolbar_CommandButton_DataTemplateKey")); }
    }
    public static ResourceKey Toolbar_CommandButtonWithChildren_DataTemplateKey {
      get { return m_Toolbar_CommandButtonWithChildren_DataTemplateKey ?? (m_Toolbar_CommandButtonWithChildren_DataTemplateKey = CreateResourceKey("McOneUI_Toolbar_CommandButtonWithChildren_DataTemplateKey")); }
    }
    public static ResourceKey Toolbar_CommandToggleButton_DataTemplateKey {
      get { return m_Toolbar_CommandToggleButton_DataTemplateKey ?? (m_Toolbar_CommandToggleButton_DataTemplateKey = CreateResourceKey("McOneUI_Toolbar_CommandToggleButton_DataTemplateKey")); }
    }
    public static ResourceKey ToolbarStyleKey {
      get { return m_ToolbarStyleKey ?? (m_ToolbarStyleKey = CreateResourceKey("McOneUI_ToolbarStyleKey")); }
    }
    /// <summary>
    /// These three toolbar base keys use underscore-separated names, and their ids match the
    /// property names exactly, e.g. McOneUI_Toolbar_MenuItemBase_StyleKey. They are distinct from
    /// Internal_ToolbarButtonBaseStyleKey and Internal_ToolbarToggleButtonBaseStyleKey, whose ids
    /// have no underscores inside the name.
    /// </summary>
    public static ResourceKey Toolbar_ButtonBase_StyleKey {
      get { return m_Toolbar_ButtonBase_StyleKey ?? (m_Toolbar_ButtonBase_StyleKey = CreateResourceKey("McOneUI_Toolbar_ButtonBase_StyleKey")); }
    }
    public static ResourceKey Toolbar_ToggleButtonBase_StyleKey {
      get { return m_Toolbar_ToggleButtonBase_StyleKey ?? (m_Toolbar_ToggleButtonBase_StyleKey = CreateResourceKey("McOneUI_Toolbar_ToggleButtonBase_StyleKey")); }
    }
    public static ResourceKey Toolbar_MenuItemBase_StyleKey {
      get { return m_Toolbar_MenuItemBase_StyleKey ?? (m_Toolbar_MenuItemBase_StyleKey = CreateResourceKey("McOneUI_Toolbar_MenuItemBase_StyleKey")); }
    }
    /// <summary>
    /// The scroll bar ids are mixed. The button, transparent button and thumb keys end in Style,
    /// ScrollBarStyleKey ends in StyleKey, and ScrollViewerStyleKey ends in Style again.
    /// </summary>
    public static ResourceKey ScrollBarButtonStyleKey {
      get { return m_ScrollBarButtonStyleKey ?? (m_ScrollBarButtonStyleKey = CreateResourceKey("McOneUI_ScrollBarButtonStyle")); }
    }
    public static ResourceKey ScrollBarTransparentButtonStyleKey {
      get { return m_ScrollBarTransparentButtonStyleKey ?? (m_ScrollBarTransparentButtonStyleKey = CreateResourceKey("McOneUI_ScrollBarTransparentButtonStyle")); }
    }
    public static ResourceKey ScrollBarThumbStyleKey {
      get { return m_ScrollBarThumbStyleKey ?? (m_ScrollBarThumbStyleKey = CreateResourceKey("McOneUI_ScrollBarThumbStyle")); }
    }
    public static ResourceKey ScrollBarStyleKey {
      get { return m_ScrollBarStyleKey ?? (m_ScrollBarStyleKey = CreateResourceKey("McOneUI_ScrollBarStyleKey")); }
    }
    public static ResourceKey ScrollViewerStyleKey {
      get { return m_ScrollViewerStyleKey ?? (m_ScrollViewerStyleKey = CreateResourceKey("McOneUI_ScrollViewerStyle")); }
    }
    
    /// <summary>
    /// Three button keys with mixed ids: ButtonStyleKey and ToolbarButtonStyleKey end in StyleKey,
    /// and StdButtonStyleKey ends in Style. Each is separate from its Internal_ counterpart, e.g.
    /// McOneUI_StdButtonStyle versus McOneUI_Internal_StdButtonStyleKey.
    /// </summary>
    public static ResourceKey ButtonStyleKey {
      get { return m_ButtonStyleKey ?? (m_ButtonStyleKey = CreateResourceKey("McOneUI_ButtonStyleKey")); }
    }
    public static ResourceKey StdButtonStyleKey {
      get { return m_StdButtonStyleKey ?? (m_StdButtonStyleKey = CreateResourceKey("McOneUI_StdButtonStyle")); }
    }
    /// <summary>
    /// Adding a key to this class takes three things: a private static field, a getter in this same
    /// form, and a dictionary entry declared with this class's type and the identical id string.
    /// </summary>
    public static ResourceKey ToolbarButtonStyleKey {
      get { return m_ToolbarButtonStyleKey ?? (m_ToolbarButtonStyleKey = CreateResourceKey("McOneUI_ToolbarButtonStyleKey")); }
    }
  }
}
