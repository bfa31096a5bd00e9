/*
 * Turns the WPF RichTextBox into an editor for RTF text that can hold sub- and superscript indices
 * and embeddings: hyperlinks, embedded drawing objects and references. Three two-way string
 * properties, Text, RtfText and UnicodeText, each load content through SetText.
 * UpdateTextProperties writes them back from the document; OnTextChanged queues that call on the
 * dispatcher, and lock flags stop a property change from feeding back into itself. The static
 * constructor registers class command bindings for the insert, formatting and embedding commands
 * and disables a set of the base formatting commands. The keyboard, mouse, context menu,
 * drag-and-drop and clipboard overrides keep the caret and selection from splitting an embedding,
 * treating an embedding's chain of runs as one unit.
 */
namespace Pelvira.Wpf.Controls
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Data;
  using System.Diagnostics;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  using System.Security;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Controls.Primitives;
  using System.Windows.Data;
  using System.Windows.Documents;
  using System.Windows.Input;
  using System.Windows.Media;
  using System.Windows.Media.Effects;
  using System.Windows.Media.Animation;
  using System.Windows.Media.TextFormatting;
  using System.Windows.Interop;

  using Talveria.Properties;

  using Pelvira;
  using Pelvira.AplicationServices;
  using Pelvira.DatabaseServices;
  using Pelvira.Geometry;
  using Pelvira.Wpf.Documents;
  using Pelvira.Wpf.Extensions;
  using Pelvira.Wpf.Menus;
  using Pelvira.Text.Rtf;

  /// <summary>
  /// Represents a control that extends the standard WPF RichTextBox to be more reliable for
  /// use with Pelvira applications.
  /// </summary>
  public partial class McRichTextBox: RichTextBox
  {
    /// <summary>
    /// Font scale for sub- and superscript runs, used by the Run style built in the constructor.
    /// With FontSize 16 an index run is drawn at 16 * 0.75 = 12. The product is computed once, from
    /// the FontSize the control has at construction, so a later font size change does not resize
    /// index runs.
    /// </summary>
    private const double IndexFontSizeMultiplier= 0.75;

    /// <summary>
    /// Set by VerifyDrag while a drag moves over the control: true when the drop point has no text
    /// position, or when a drag started here is over its own selection. OnDrop reads it to decide
    /// the effect, and DataObject_Pasting resets it to false when it cancels a paste.
    /// </summary>
    private bool _needCancelPasting= false;
    /// <summary>
    /// True from the moment this control opens a context menu until the menu closes.
    /// OnLostKeyboardFocus uses it to mark the focus loss caused by the menu as handled, and then
    /// clears it.
    /// </summary>
    private bool _contextMenuOpening= false;
    /// <summary>
    /// The items source of the default context menu that CoerceContextMenu creates.
    /// UpdateContextMenu clears and refills it, so every default menu built over it shows the
    /// current items.
    /// </summary>
    private readonly MenuItemCollection _contextMenuItems;
    /// <summary>
    /// Run that the toggle, key and insert paths check first. When it exists and is empty, they
    /// change its decorations or baseline directly, or move the caret past it, instead of creating
    /// a new run at the caret.
    /// </summary>
    private Run _currentRun= null;

    /// <summary>
    /// True only inside SetValueInternal. The Text, RtfText and UnicodeText change callbacks return
    /// at once while it is set, so writing a value produced from the document does not reload the
    /// document.
    /// </summary>
    private bool _dependencyPropertyChangingLocked= false;
    /// <summary>
    /// Set while SetText runs for a change of Text, so the UpdateTextProperties call made inside
    /// SetText does not write Text back over the value being applied. RtfText and UnicodeText use
    /// the next two flags the same way.
    /// </summary>
    private bool _textPropertyLocked= false;
    private bool _rtfTextPropertyLocked= false;
    private bool _unicodeTextPropertyLocked= false;

    /// <summary>
    /// True while an UpdateTextProperties call is queued on the dispatcher. Further text changes
    /// before it runs do not queue another call; the queued method clears the flag first thing.
    /// </summary>
    private bool _updatingTextProperties= false;
    /// <summary>
    /// True while SetText rebuilds the document. OnTextChanged then skips the deferred update,
    /// because SetText calls UpdateTextProperties itself once the new content is in place.
    /// </summary>
    private bool _textPropertiesUpdateSuppressed= false;

    /// <summary>
    /// Embedding type found under the last left mouse press, or None when no click is pending.
    /// OnMouseUp runs the click command for this type only if the pointer is released at the
    /// recorded press location. OnLostKeyboardFocus resets it.
    /// </summary>
    private RtfEmbeddingType _embeddingToClickType= RtfEmbeddingType.None;
    private Point _embeddingMouseDownLocation;

    /// <summary>
    /// True only for the duration of the DoDragDrop call started in OnMouseDown, which blocks until
    /// the drag ends. OnDrop and VerifyDrag use it to tell a drag from this control apart from one
    /// coming from elsewhere. _dragRange holds the dragged source text, so a move can delete it.
    /// </summary>
    private bool _isDragDropSource= false;
    private TextRange _dragRange;

    /// <summary>
    /// Set once the SetFractionTextSize command has run. After that, pasting RTF no longer replaces
    /// FractionTextSize with the size read from the pasted content.
    /// </summary>
    private bool _bFractionTextSizeManuallySet= false;

    /// <summary>
    /// <b>DependencyProperty</b> that specifies whether allows the dragging and dropping of selected content.
    /// </summary>
    public static readonly DependencyProperty AllowDragProperty=
      DependencyProperty.Register("AllowDrag", typeof(bool), typeof(McRichTextBox),
      new FrameworkPropertyMetadata(true));

    /// <summary>
    /// <b>DependencyProperty</b> that represents the index text size used when displaying fractions.
    /// </summary>
    public static readonly DependencyProperty FractionTextSizeProperty=
      DependencyProperty.Register("FractionTextSize", typeof(RtfFractionTextSize), typeof(McRichTextBox),
      new FrameworkPropertyMetadata(RtfFractionTextSize.Default, FractionTextSizePropertyChanged));

    /// <summary>
    /// <b>DependencyProperty</b> that represents the value of <b>IsMaterialAllowed</b> property.
    /// </summary>
    public static readonly DependencyProperty IsMaterialAllowedProperty=
      DependencyProperty.Register("IsMaterialAllowed", typeof(bool), typeof(McRichTextBox),
      new FrameworkPropertyMetadata(false, IsMaterialAllowedPropertyChanged));

    /// <summary>
    /// <b>DependencyProperty</b> that represents the value of <b>RtfFormat</b> property.
    /// </summary>
    public static readonly DependencyProperty RtfFormatProperty=
      DependencyProperty.Register("RtfFormat", typeof(RtfFormat), typeof(McRichTextBox),
      new FrameworkPropertyMetadata(RtfFormat.Default));

    /// <summary>
    /// <b>DependencyProperty</b> that represents the value of <b>RtfFeatures</b> property.
    /// </summary>
    public static readonly DependencyProperty RtfFeaturesProperty=
      DependencyProperty.Register("RtfFeatures", typeof(RtfFeatures), typeof(McRichTextBox),
      new FrameworkPropertyMetadata(RtfFeatures.None, RtfFeaturesPropertyChanged, CoerceRtfFeatures));

    /// <summary>
    /// <b>DependencyProperty</b> that represents the value of <b>RtfFlags</b> property.
    /// </summary>
    public static readonly DependencyProperty RtfFlagsProperty=
      DependencyProperty.Register("RtfFlags", typeof(RtfReaderFlags), typeof(McRichTextBox),
      new FrameworkPropertyMetadata(RtfReaderFlags.Default, RtfFlagsPropertyChanged));

    /// <summary>
    /// <b>DependencyProperty</b> that represents the value of <b>TargetObjectId</b> property.
    /// </summary>
    public static readonly DependencyProperty TargetObjectIdProperty=
      DependencyProperty.Register("TargetObjectId", typeof(McObjectId), typeof(McRichTextBox),
      new FrameworkPropertyMetadata(McObjectId.Null, null, CoerceTargetObjectIdProperty));

    /// <summary>
    /// <b>DependencyProperty</b> that represents the value of <b>TargetPropertyName</b> property.
    /// </summary>
    public static readonly DependencyProperty TargetPropertyNameProperty=
      DependencyProperty.Register("TargetPropertyName", typeof(string), typeof(McRichTextBox),
      new FrameworkPropertyMetadata(string.Empty, null, CoerceTargetPropertyNameProperty));

    /// <summary>
    /// <b>DependencyProperty</b> that represents the value of <b>Text</b> property.
    /// </summary>
    public static readonly DependencyProperty TextProperty=
      DependencyProperty.Register("Text", typeof(string), typeof(McRichTextBox),
      new FrameworkPropertyMetadata(string.Empty,
        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
        TextPropertyChanged, CoerceTextProperty, true, UpdateSourceTrigger.LostFocus));

    /// <summary>
    /// <b>DependencyProperty</b> that represents the value of <b>RtfText</b> property.
    /// </summary>
    public static readonly DependencyProperty RtfTextProperty=
      DependencyProperty.Register("RtfText", typeof(string), typeof(McRichTextBox),
      new FrameworkPropertyMetadata(string.Empty,
        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
        RtfTextPropertyChanged, CoerceRtfTextProperty, true, UpdateSourceTrigger.LostFocus));

    /// <summary>
    /// <b>DependencyProperty</b> that represents the value of <b>UnicodeText</b> property.
    /// </summary>
    public static readonly DependencyProperty UnicodeTextProperty=
      DependencyProperty.Register("UnicodeText", typeof(string), typeof(McRichTextBox),
      new FrameworkPropertyMetadata(string.Empty,
        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
        UnicodeTextPropertyChanged, CoerceUnicodeTextProperty, true, UpdateSourceTrigger.LostFocus));

    /// <summary>
    /// <b>RoutedEvent</b> that is raised when content are changed.
    /// </summary>
    public static readonly RoutedEvent ContentChangedEvent=
      EventManager.RegisterRoutedEvent("ContentChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(McRichTextBox));

    /// <summary>
    /// Used before the editor window is hidden for picking in the drawing. It records whether the
    /// main window was enabled, and ShowWindow receives that state afterwards.
    /// </summary>
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.Bool)]
    [SecurityCritical]
    private static extern bool IsWindowEnabled(IntPtr hWnd);

    /// <summary>
    /// Used by OnDrop to bring the control's top-level window to the foreground when content is
    /// dropped from another source.
    /// </summary>
    [DllImport("user32.dll")]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.Bool)]
    [SecurityCritical]
    private static extern bool SetForegroundWindow(IntPtr hWnd);

    /// <summary>
    /// Weak references to the formatting submenu items that CreateFormattingSubmenu creates on each
    /// rebuild. UpdateFormattingSubmenu sets their check marks only while IsAlive is true, so items
    /// no longer held by any menu are skipped.
    /// </summary>
    private readonly WeakReference _toggleStrikethroughMenuItemRef= new(null);
    private readonly WeakReference _toggleOverlineMenuItemRef= new(null);
    private readonly WeakReference _toggleSubscriptMenuItemRef= new(null);
    private readonly WeakReference _toggleSuperscriptMenuItemRef= new(null);
    /// <summary>
    /// Weak references to the three fraction text size items. UpdateFractionTextSizeSubmenu checks
    /// the one whose parameter equals FractionTextSize.
    /// </summary>
    private readonly WeakReference _setFractionTextSizeToDefaultMenuItemRef= new(null);
    private readonly WeakReference _setFractionTextSizeToBasicMenuItemRef= new(null);
    private readonly WeakReference _setFractionTextSizeToOneStepLessMenuItemRef= new(null);

    /// <summary>
    /// Runs once for the type and affects every instance. It adds coercion to AcceptsReturn and
    /// ContextMenu, sets a default font family, and registers class command bindings. Overloads
    /// given a key and modifiers also register a class key binding, so Ctrl+5, Ctrl+0, Ctrl+Down
    /// and Ctrl+Up reach the strikethrough, overline, subscript and superscript handlers.
    /// </summary>
    static McRichTextBox()
    {
      // Coercion forces AcceptsReturn to false while RtfFlags contains AllowNoSingleLineText.
      // RtfFlagsPropertyChanged re-runs it whenever the flags change.
      AcceptsReturnProperty.OverrideMetadata(typeof(McRichTextBox),
        new FrameworkPropertyMetadata(null, CoerceAcceptsReturn));
      // Coercion replaces a null menu with a default one built over _contextMenuItems.
      ContextMenuProperty.OverrideMetadata(typeof(McRichTextBox),
        new FrameworkPropertyMetadata(null, CoerceContextMenu));
      FontFamilyProperty.OverrideMetadata(typeof(McRichTextBox),
        new FrameworkPropertyMetadata(new FontFamily("CS Standard")));

      // Symbols is bound with only a can-execute handler. This class enables or disables it, but
      // does not execute it.
      RegisterCommand(McApplicationCommands.Symbols, null, CanExecuteInsertSymbol);
      RegisterCommand(McApplicationCommands.InsertSymbol, InsertSymbolExecuted, CanExecuteInsertSymbol);

      // Every command below uses its own can-execute handler, and most of them require the control
      // to be enabled and not read-only.
      RegisterCommand(InsertBigBracketsCommand, InsertBigBracketsExecuted, CanExecuteInsertBigBrackets);
      RegisterCommand(InsertFractionCommand, InsertFractionExecuted, CanExecuteInsertFraction);
      RegisterCommand(McApplicationCommands.GetFromDrawing, GetFromDrawingExecuted, CanExecuteGetFromDrawing);
      RegisterCommand(EmbedObjectCommand, EmbedObjectExecuted, CanExecuteEmbedObject);
      RegisterCommand(InsertMaterialCommand, InsertMaterialExecuted, CanExecuteInsertMaterial);
      RegisterCommand(CreateHyperlinkCommand, CreateHyperlinkExecuted, CanExecuteCreateHyperlink);
      RegisterCommand(InsertFieldCommand, InsertFieldExecuted, CanExecuteInsertField);
      RegisterCommand(ToggleStrikethroughCommand, ToggleStrikethroughExecuted, CanExecuteToggleStrikethrough, Key.D5, ModifierKeys.Control);
      RegisterCommand(ToggleOverlineCommand, ToggleOverlineExecuted, CanExecuteToggleOverline, Key.D0, ModifierKeys.Control);
      RegisterCommand(EditingCommands.ToggleSubscript, ToggleSubSuperscriptExecuted, CanExecuteToggleSubSuperscript, Key.Down, ModifierKeys.Control);
      RegisterCommand(EditingCommands.ToggleSuperscript, ToggleSubSuperscriptExecuted, CanExecuteToggleSubSuperscript, Key.Up, ModifierKeys.Control);
      RegisterCommand(SetFractionTextSizeCommand, SetFractionTextSizeExecuted, CanExecuteSetFractionTextSize);
      RegisterCommand(DeleteEmbeddingCommand, DeleteEmbeddingExecuted, CanExecuteDeleteEmbedding);
      RegisterCommand(ConvertEmbeddingToTextCommand, ConvertEmbeddingToTextExecuted, CanExecuteConvertEmbeddingToText);
      RegisterCommand(GoToCommand, GoToExecuted, CanExecuteGoTo);
      RegisterCommand(EditHyperlinkCommand, EditHyperlinkExecuted, CanExecuteEditHyperlink);
      RegisterCommand(EditObjectCommand, EditObjectExecuted, CanExecuteEditObject);
      RegisterCommand(InscribeObjectCommand, InscribeObjectExecuted, CanExecuteInscribeObject);
      RegisterCommand(UseOriginalGeometryPropertiesCommand, UseOriginalGeometryPropertiesExecuted, CanExecuteUseOriginalGeometryProperties);
      RegisterCommand(ExtractObjectCommand, ExtractObjectExecuted, CanExecuteExtractObject);
      RegisterCommand(AlignObjectCommand, AlignObjectExecuted, CanExecuteAlignObject);
      RegisterCommand(UpdateReferenceValueCommand, UpdateReferenceValueExecuted, CanExecuteUpdateReferenceValue);
      RegisterCommand(EditFieldCommand, EditFieldExecuted, CanExecuteEditField);
      RegisterCommand(EditFormulaCommand, EditFormulaExecuted, CanExecuteEditFormula);
      RegisterCommand(ShowObjectCommand, ShowObjectExecuted, CanExecuteShowObject);

      // Registered after the control's own bindings. It covers only base commands that are not
      // rebound above, so ToggleSubscript and ToggleSuperscript keep the handlers registered
      // earlier.
      LockUnusedBaseCommands();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="McRichTextBox"/> class.
    /// </summary>
    public McRichTextBox()
    {
      // The collection must exist before ContextMenu is coerced on the next line, because the
      // coercion builds the default menu over it.
      _contextMenuItems= new MenuItemCollection();
      this.CoerceValue(ContextMenuProperty);

      // Loaded and Unloaded attach and detach the copy, paste and setting-data handlers, so these
      // handlers are active only while the control is in a loaded tree. A control loaded again
      // gets them attached again.
      Loaded+= OnLoaded;
      Unloaded+= OnUnloaded;

      // reset default paragraph margin for no spacings
      var paragraphStyle= new Style(typeof(Paragraph));
      // A paragraph style in the control's resources gives every paragraph a zero margin, so no
      // space appears between paragraphs.
      paragraphStyle.Setters.Add(new Setter(Block.MarginProperty, new Thickness(0.0)));
      Resources[typeof(Paragraph)]= paragraphStyle;

      // helper styles for changing font size of indices on user action
      var runStyle= new Style(typeof(Run));
      // Style triggers shrink the font of a Run whose BaselineAlignment is Subscript or
      // Superscript. The toggle commands only change the alignment and rely on these triggers for
      // the size.
      var trigger= new Trigger { Property= Run.BaselineAlignmentProperty, Value= BaselineAlignment.Subscript };
      trigger.Setters.Add(new Setter(Run.FontSizeProperty, FontSize*IndexFontSizeMultiplier));
      runStyle.Triggers.Add(trigger);
      trigger= new Trigger { Property= Run.BaselineAlignmentProperty, Value= BaselineAlignment.Superscript };
      trigger.Setters.Add(new Setter(Run.FontSizeProperty, FontSize*IndexFontSizeMultiplier));
      runStyle.Triggers.Add(trigger);
      Resources[typeof(Run)]= runStyle;

      // style applied to embedding runs
      runStyle= new Style(typeof(McEmbeddingRun), runStyle);
      // Embedding runs use a style based on the Run style above, so they keep the index triggers
      // and add blue underlined text. The brush is frozen once and shared by all embedding runs.
      var brush= new SolidColorBrush(Colors.Blue);
      brush.Freeze();
      runStyle.Setters.Add(new Setter(Run.ForegroundProperty, brush));
      runStyle.Setters.Add(new Setter(Run.TextDecorationsProperty, TextDecorations.Underline));
      Resources[typeof(McEmbeddingRun)]= runStyle;
    }

    /// <summary>
    /// Returns false while RtfFlags contains AllowNoSingleLineText; otherwise it keeps the
    /// requested value. A value set on AcceptsReturn is kept and comes back once the flag is
    /// cleared and the property re-coerced.
    /// </summary>
    private static object CoerceAcceptsReturn(DependencyObject d, object baseValue)
    {
      var rtb= d as McRichTextBox;
      if (rtb != null && (rtb.RtfFlags & RtfReaderFlags.AllowNoSingleLineText) != 0)
      {
        return false;
      }

      return baseValue;
    }

    /// <summary>
    /// Gets or sets a value that indicates whether the RichTextXox allows drag and drop operation on it.
    /// </summary>
    /// <value>
    /// <b>true</b> indicates that the RichTextBox allows drag and drop operation
    /// on it (the default); otherwise, <b>false</b>.
    /// </value>
    public bool AllowDrag
    {
      get { return (bool)GetValue(AllowDragProperty); }
      set { SetValue(AllowDragProperty, value); }
    }

    /// <summary>
    /// A null value gets a new McContextMenu each time it is coerced. The items are refreshed
    /// first, and the menu shares the single _contextMenuItems collection. A non-null menu passes
    /// through unchanged, and UpdateContextMenu then leaves its items alone if it has a different
    /// items source.
    /// </summary>
    private static object CoerceContextMenu(DependencyObject d, object baseValue)
    {
      // default context menu only if value is null
      if (baseValue == null)
      {
        var rtb= (McRichTextBox)d;
        rtb.UpdateContextMenu();
        return new McContextMenu() { ItemsSource= rtb._contextMenuItems, ItemContainerStyleSelector= CommonMenuItemStyleSelector.Instance };
      }

      return baseValue;
    }

    /// <summary>
    /// Gets or sets the fraction index text size.
    /// </summary>
    /// <value>The text size. The default is <see cref="RtfFractionTextSize.Default"/>.</value>
    public RtfFractionTextSize FractionTextSize
    {
      get { return (RtfFractionTextSize)GetValue(FractionTextSizeProperty); }
      set { SetValue(FractionTextSizeProperty, value); }
    }

    /// <summary>
    /// Refreshes the check marks of the fraction size items, then rewrites the text properties,
    /// because GetWriterArgs passes FractionTextSize to the writer and the stored text depends on
    /// it. Finally it calls the virtual hook.
    /// </summary>
    private static void FractionTextSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var rtb= (McRichTextBox)d;
      rtb.UpdateFractionTextSizeSubmenu();
      rtb.UpdateTextProperties();
      rtb.OnFractionTextSizeChanged((RtfFractionTextSize)e.OldValue, (RtfFractionTextSize)e.NewValue);
    }

    /// <summary>
    /// Called when FractionTextSize property changed.
    /// </summary>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    protected virtual void OnFractionTextSizeChanged(RtfFractionTextSize oldValue, RtfFractionTextSize newValue)
    {
    }

    /// <summary>
    /// Gets or sets the value that indicates whether the materials are allowed
    /// for embedding.
    /// </summary>
    /// <value>The value. The default is <c>false</c>.</value>
    public bool IsMaterialAllowed
    {
      get { return (bool)GetValue(IsMaterialAllowedProperty); }
      set { SetValue(IsMaterialAllowedProperty, value); }
    }

    /// <summary>
    /// Rebuilds the context menu items. The Insert material item appears only when both
    /// IsMaterialAllowed and the Embedding feature are set.
    /// </summary>
    private static void IsMaterialAllowedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var rtb= (McRichTextBox)d;
      rtb.UpdateContextMenu();
      rtb.OnIsMaterialAllowedChanged((bool)e.OldValue, (bool)e.NewValue);
    }

    /// <summary>
    /// Called when IsMaterialAllowed property changed.
    /// </summary>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    protected virtual void OnIsMaterialAllowedChanged(bool oldValue, bool newValue)
    {
    }

    /// <summary>
    /// Gets or sets the format of RTF text used by the control.
    /// </summary>
    /// <value>
    /// The format of RTF text. The default is <see cref="RtfFormat.Default"/>.
    /// </value>
    public RtfFormat RtfFormat
    {
      get { return (RtfFormat)GetValue(RtfFormatProperty); }
      set { SetValue(RtfFormatProperty, value); }
    }

    /// <summary>
    /// Gets or sets the special features that the editor allows.
    /// </summary>
    /// <value>
    /// The <see cref="RtfFeatures"/>. The default is <see cref="RtfFeatures.None"/>.
    /// </value>
    public RtfFeatures RtfFeatures
    {
      get { return (RtfFeatures)GetValue(RtfFeaturesProperty); }
      set { SetValue(RtfFeaturesProperty, value); }
    }

    /// <summary>
    /// Masks the value to Default, Hyperlink, Field and Reference. Any other bit in the requested
    /// value is dropped before it is stored, so RtfFeatures reads back only these bits.
    /// </summary>
    private static object CoerceRtfFeatures(DependencyObject d, object baseValue)
    {
      var allFeatures= RtfFeatures.Default | RtfFeatures.Hyperlink
        | RtfFeatures.Field | RtfFeatures.Reference;
      return (RtfFeatures)baseValue & allFeatures;
    }

    /// <summary>
    /// Every feature flag controls which items and submenus exist, so the whole item list is
    /// rebuilt.
    /// </summary>
    private static void RtfFeaturesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      // Update context menu
      var rtb= (McRichTextBox)d;
      rtb.UpdateContextMenu();
      // Notify virtual method
      rtb.OnRtfFeaturesChanged((RtfFeatures)e.OldValue, (RtfFeatures)e.NewValue);
    }

    /// <summary>
    /// Called when RtfFeatures property changed.
    /// </summary>
    /// <param name="oldValue">The old value.</param>
    /// <param name="newValue">The new value.</param>
    protected virtual void OnRtfFeaturesChanged(RtfFeatures oldValue, RtfFeatures newValue)
    {
    }

    /// <summary>
    /// Gets or sets the behavior mode of the RTF document reader.
    /// </summary>
    /// <value>
    /// The flags. The default is <see cref="RtfReaderFlags.Default"/>.
    /// </value>
    public RtfReaderFlags RtfFlags
    {
      get { return (RtfReaderFlags)GetValue(RtfFlagsProperty); }
      set { SetValue(RtfFlagsProperty, value); }
    }

    /// <summary>
    /// Re-coerces AcceptsReturn, which depends on the AllowNoSingleLineText flag.
    /// </summary>
    private static void RtfFlagsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var rtb= d as McRichTextBox;
      if (rtb == null)
      {
        return;
      }

      rtb.CoerceValue(AcceptsReturnProperty);
    }

    /// <summary>
    /// Gets the id of the reference target entity.
    /// </summary>
    /// <value>The  object id. The default is <see cref="McObjectId.Null"/>.</value>
    public McObjectId TargetObjectId
    {
      get { return (McObjectId)GetValue(TargetObjectIdProperty); }
      set { SetValue(TargetObjectIdProperty, value); }
    }

    /// <summary>
    /// A null value becomes McObjectId.Null, so readers can call members on the id without a null
    /// check.
    /// </summary>
    private static object CoerceTargetObjectIdProperty(DependencyObject d, object baseValue)
    {
      if (baseValue == null)
      {
        return McObjectId.Null;
      }

      return baseValue;
    }

    /// <summary>
    /// Gets the name of the reference target property.
    /// </summary>
    /// <value>The target property name or McString.Empty if not set.</value>
    public string TargetPropertyName
    {
      get { return (string)GetValue(TargetPropertyNameProperty); }
      set { SetValue(TargetPropertyNameProperty, value); }
    }

    /// <summary>
    /// A null value becomes an empty string. TargetPropertyName is passed on to reference picking
    /// and pasting.
    /// </summary>
    private static object CoerceTargetPropertyNameProperty(DependencyObject d, object baseValue)
    {
      if (baseValue == null)
      {
        return string.Empty;
      }

      return baseValue;
    }

    /// <summary>
    /// Represents the text displayed by control as plain text.
    /// </summary>
    /// <value>The text displayed by control. The default is McString.Empty.</value>
    public string Text
    {
      get { return (string)GetValue(TextProperty); }
      set { SetValue(TextProperty, value); }
    }

    /// <summary>
    /// A null value becomes an empty string, so the two-way binding never pushes null into SetText.
    /// </summary>
    private static object CoerceTextProperty(DependencyObject d, object baseValue)
    {
      if (baseValue == null)
      {
        return string.Empty;
      }

      return baseValue;
    }

    /// <summary>
    /// Ignores changes written by UpdateTextProperties through SetValueInternal. For any other
    /// change it reloads the document from the new value. _textPropertyLocked stays set during the
    /// reload, so the synchronous write-back inside SetText updates RtfText and UnicodeText but not
    /// Text itself.
    /// </summary>
    private static void TextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var rtb= d as McRichTextBox;
      if (rtb == null)
      {
        return;
      }
      if (rtb._dependencyPropertyChangingLocked)
      {
        return;
      }

      rtb._textPropertyLocked= true;
      rtb.SetText(e.NewValue as string);
      rtb._textPropertyLocked= false;
    }

    /// <summary>
    /// Loads a string into a new FlowDocument through the Paste extension. Paste gets the current
    /// RtfFeatures and RtfFlags, true for its fourth argument, no embedding callback, and a
    /// ReaderResult to fill. The caret is placed at the position Paste returns, and
    /// FractionTextSize is taken from the reader result.
    /// </summary>
    private void SetText(string text)
    {
      try
      {
        _textPropertiesUpdateSuppressed= true;

        // Assigning a fresh document discards the previous content and its formatting, instead of
        // editing them in place.
        var doc= new FlowDocument();
        Document= doc;

        TextPointer position= doc.ContentStart;
        TextPointerExtensions.ReaderResult readerResult= new();
        if (!string.IsNullOrEmpty(text))
        {
          // For null or empty text the reader never runs. The caret then goes to ContentStart, and
          // FractionTextSize takes the value a new ReaderResult starts with. A null return from
          // Paste leaves both the caret and FractionTextSize unchanged.
          position= doc.ContentStart.Paste(text, RtfFeatures, RtfFlags, true, null, readerResult);
        }

        if (position != null)
        {
          CaretPosition= position;
          FractionTextSize= readerResult.FractionTextSize;
        }

        // Called directly, while suppression keeps OnTextChanged from queueing it again. The
        // properties not locked by the caller get their values synchronously, and ContentChanged
        // is raised if any of them is written.
        UpdateTextProperties();
        // This reset is skipped if an exception occurs above. The catch below then clears the
        // flag, so later edits still update the bound properties.
        _textPropertiesUpdateSuppressed= false;

        // Undo seem to be inconsistent, force the control to clear it
        if (IsUndoEnabled)
        {
          IsUndoEnabled= false;
          IsUndoEnabled= true;
        }
      }
      catch
      {
        // ignored
        _textPropertiesUpdateSuppressed= false;
      }
    }

    /// <summary>
    /// Gets or sets the RTF text displayed by this control.
    /// </summary>
    /// <value>The RTF text. The default is McString.Empty.</value>
    public string RtfText
    {
      get { return (string)GetValue(RtfTextProperty); }
      set { SetValue(RtfTextProperty, value); }
    }

    private static object CoerceRtfTextProperty(DependencyObject d, object baseValue)
    {
      if (baseValue == null)
      {
        return string.Empty;
      }

      return baseValue;
    }

    /// <summary>
    /// Same reload as for Text, but with _rtfTextPropertyLocked set, so the write-back leaves
    /// RtfText as the caller set it.
    /// </summary>
    private static void RtfTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var rtb= d as McRichTextBox;
      if (rtb == null)
      {
        return;
      }
      if (rtb._dependencyPropertyChangingLocked)
      {
        return;
      }

      rtb._rtfTextPropertyLocked= true;
      rtb.SetText(e.NewValue as string);
      rtb._rtfTextPropertyLocked= false;
    }

    /// <summary>
    /// Gets or sets the Unicode text displayed by this control.
    /// </summary>
    /// <value>The Unicode text. The default is McString.Empty.</value>
    public string UnicodeText
    {
      get { return (string)GetValue(UnicodeTextProperty); }
      set { SetValue(UnicodeTextProperty, value); }
    }

    private static object CoerceUnicodeTextProperty(DependencyObject d, object baseValue)
    {
      if (baseValue == null)
      {
        return string.Empty;
      }

      return baseValue;
    }

    /// <summary>
    /// Same reload as for Text, but with _unicodeTextPropertyLocked set, so the write-back leaves
    /// UnicodeText as the caller set it.
    /// </summary>
    private static void UnicodeTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      var rtb= d as McRichTextBox;
      if (rtb == null)
      {
        return;
      }
      if (rtb._dependencyPropertyChangingLocked)
      {
        return;
      }

      rtb._unicodeTextPropertyLocked= true;
      rtb.SetText(e.NewValue as string);
      rtb._unicodeTextPropertyLocked= false;
    }

    /// <summary>
    /// Gets a value indicating whether the Controll key is pressed.
    /// </summary>
    protected bool CtrlIsPressed
    {
      get { return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl); }
    }

    /// <summary>
    /// Gets a value indicating whether the Shift key is pressed.
    /// </summary>
    protected bool ShiftIsPressed
    {
      get { return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift); }
    }

    /// <summary>
    /// Bubbling routed event, raised after each UpdateTextProperties run that can write at least
    /// one of the three text properties.
    /// </summary>
    public event RoutedEventHandler ContentChanged
    {
      add { AddHandler(ContentChangedEvent, value); }
      remove { RemoveHandler(ContentChangedEvent, value); }
    }

    /// <summary>
    /// Called when [content changed].
    /// </summary>
    /// <param name="e">The e.</param>
    protected virtual void OnContentChanged(RoutedEventArgs e)
    {
      // Raised with this control as the source. An override that does not call the base method
      // stops the event.
      base.RaiseEvent(e);
    }

    private void OnContentChangedInternal()
    {
      OnContentChanged(new RoutedEventArgs(ContentChangedEvent));
    }

    #region ========= COMMANDS =========

    /// <summary>
    /// Each command is created on the first read of its static property and reused for all
    /// instances. The first argument is the localized display text and the second the command name.
    /// </summary>
    private static RoutedUICommand _alignObjectCommand= null;

    private static RoutedUICommand _convertEmbeddingToTextCommand= null;

    private static RoutedUICommand _createHyperlinkCommand= null;

    private static RoutedUICommand _deleteEmbeddingCommand= null;

    private static RoutedUICommand _editFieldCommand= null;

    private static RoutedUICommand _editFormulaCommand= null;

    private static RoutedUICommand _editHyperlinkCommand= null;

    private static RoutedUICommand _editObjectCommand= null;

    private static RoutedUICommand _embedObjectCommand= null;

    private static RoutedUICommand _extractObjectCommand= null;

    private static RoutedUICommand _goToCommand= null;

    private static RoutedUICommand _inscribeObjectCommand= null;

    private static RoutedUICommand _insertBigBracketsCommand= null;

    private static RoutedUICommand _insertFieldCommand= null;

    private static RoutedUICommand _insertFractionCommand= null;

    private static RoutedUICommand _insertMaterialCommand= null;

    private static RoutedUICommand _setFractionTextSizeCommand= null;
    
    private static RoutedUICommand _showObjectCommand= null;

    private static RoutedUICommand _toggleOverlineCommand= null;

    private static RoutedUICommand _toggleStrikethroughCommand= null;

    private static RoutedUICommand _updateReferenceValueCommand= null;

    private static RoutedUICommand _useOriginalGeometryPropertiesCommand= null;

    /// <summary>
    /// Disables a base RichTextBox command and marks the query handled, so the RichTextBox's own
    /// handler is not asked.
    /// </summary>
    private static void CanExecuteBaseCommand(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute= false;
      e.Handled= true;
    }

    /// <summary>
    /// Swallows execution of a locked base command, so an input gesture for it has no effect on the
    /// document.
    /// </summary>
    private static void BaseCommandExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      e.Handled= true;
    }

    /// <summary>
    /// Bold, italic, underline, alignment, indentation, list, font size, spelling, insert-mode and
    /// line-break commands are all bound to the disabling handlers above. These formats then cannot
    /// enter the document through their key gestures.
    /// </summary>
    private static void LockUnusedBaseCommands()
    {
      // Don't allow to pierce the cover of RichTextBox
      var commands= new ICommand[] {
        EditingCommands.AlignCenter, EditingCommands.AlignJustify, EditingCommands.AlignLeft,
        EditingCommands.AlignRight, EditingCommands.CorrectSpellingError, EditingCommands.DecreaseFontSize,
        EditingCommands.DecreaseIndentation, EditingCommands.EnterLineBreak, EditingCommands.IgnoreSpellingError,
        EditingCommands.IncreaseFontSize, EditingCommands.IncreaseIndentation, EditingCommands.ToggleBold,
        EditingCommands.ToggleBullets, EditingCommands.ToggleInsert, EditingCommands.ToggleItalic,
        EditingCommands.ToggleNumbering, EditingCommands.ToggleUnderline
      };
      foreach (var command in commands)
      {
        RegisterCommand(command, BaseCommandExecuted, CanExecuteBaseCommand);
      }
    }

    /// <summary>
    /// CanExecute is true only for an enabled McRichTextBox that is either not read-only or running
    /// a command allowed when read-only. The query is always marked handled, so an outer binding is
    /// never consulted.
    /// </summary>
    private static void CanExecuteCommand(object sender, CanExecuteRoutedEventArgs e, bool allowWhenReadOnly)
    {
      var rtb= sender as McRichTextBox;
      e.CanExecute= rtb != null && rtb.IsEnabled && (allowWhenReadOnly || !rtb.IsReadOnly);
      e.Handled= true;
    }

    /// <summary>
    /// Adds an embedding check to CanExecuteCommand. The selection must be empty and the caret
    /// inside an embedding's text; context Text, not an element edge. The embedding is returned
    /// whenever the caret touches an embedding run, even at an edge where CanExecute ends false.
    /// For that reason callers test e.CanExecute before using the result.
    /// </summary>
    private static RtfEmbedding CanExecuteEmbeddingCommand(object sender, CanExecuteRoutedEventArgs e, bool allowWhenReadOnly)
    {
      CanExecuteCommand(sender, e, allowWhenReadOnly);
      if (!e.CanExecute)
      {
        return null;
      }
      e.CanExecute= false;

      RtfEmbedding embedding= null;
      var rtb= sender as McRichTextBox;
      if (rtb != null && rtb.Selection.IsEmpty)
      {
        TextPointerContext context;
        McEmbeddingRun embeddingRun= rtb.CaretPosition.WithinEmbedding(out context);
        if (embeddingRun != null)
        {
          e.CanExecute= (context == TextPointerContext.Text);
          embedding= embeddingRun.Embedding;
        }
      }

      return embedding;
    }

    /// <summary>
    /// Marks the command handled and returns the control, or null when the sender is not an
    /// McRichTextBox, is disabled, or is read-only for a command that needs editing.
    /// </summary>
    private static McRichTextBox PrepareCommand(object sender, ExecutedRoutedEventArgs e, bool allowWhenReadOnly)
    {
      e.Handled= true;

      var rtb= sender as McRichTextBox;
      if (rtb != null && rtb.IsEnabled && (allowWhenReadOnly || !rtb.IsReadOnly))
      {
        return rtb;
      }

      return null;
    }

    /// <summary>
    /// Gets the align embedding object command.
    /// </summary>
    /// <value>
    /// The align embedding object command.
    /// </value>
    public static RoutedUICommand AlignObjectCommand
    {
      get
      {
        if (_alignObjectCommand == null)
        {
          _alignObjectCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_AlignObject,
            "AlignObject", typeof(McRichTextBox));
        }
        return _alignObjectCommand;
      }
    }

    /// <summary>
    /// Only an embedded object that is not inscribed can be aligned, and the command parameter must
    /// be a Pelvira.Text.VerticalAlignment. The menu builds one item per alignment, each with its
    /// value as parameter.
    /// </summary>
    private static void CanExecuteAlignObject(object sender, CanExecuteRoutedEventArgs e)
    {
      RtfEmbedding embedding= CanExecuteEmbeddingCommand(sender, e, false);
      if (e.CanExecute)
      {
        e.CanExecute= false;
        if (embedding != null && embedding.Type == RtfEmbeddingType.Embedded
          && e.Parameter is Pelvira.Text.VerticalAlignment)
        {
          e.CanExecute= !((RtfEmbeddedObject)embedding).Inscribed;
        }
      }
    }

    /// <summary>
    /// Assigns the new alignment only when it differs from the current one. UpdateTextProperties is
    /// then called directly, so the bound text properties pick up the change made on the embedding
    /// object.
    /// </summary>
    private static void AlignObjectExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      McRichTextBox rtb;
      McEmbeddingRun embeddingRun;
      RtfEmbeddedObject embedding;
      if (!PrepareEmbeddingCommand(sender, e, false, out rtb, out embeddingRun, out embedding) || embedding.Inscribed)
        return;
      if (e.Parameter is Pelvira.Text.VerticalAlignment)
      {
        var newAlignment= (Pelvira.Text.VerticalAlignment)e.Parameter;
        if (embedding.VerticalAlignment != newAlignment)
        {
          embedding.VerticalAlignment= newAlignment;
          rtb.UpdateTextProperties();
        }
      }
    }

    /// <summary>
    /// Gets the convert embedding to text command.
    /// </summary>
    /// <value>
    /// The convert embedding to text command.
    /// </value>
    public static RoutedUICommand ConvertEmbeddingToTextCommand
    {
      get
      {
        if (_convertEmbeddingToTextCommand == null)
        {
          _convertEmbeddingToTextCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_ConvertEmbeddingToText,
            "ConvertEmbeddingToText", typeof(McRichTextBox));
        }
        return _convertEmbeddingToTextCommand;
      }
    }

    /// <summary>
    /// Conversion applies only to hyperlinks and references. An embedded object cannot be turned
    /// into text by this command.
    /// </summary>
    private static void CanExecuteConvertEmbeddingToText(object sender, CanExecuteRoutedEventArgs e)
    {
      RtfEmbedding embedding= CanExecuteEmbeddingCommand(sender, e, false);
      if (e.CanExecute)
      {
        e.CanExecute= (embedding != null && (embedding.Type == RtfEmbeddingType.Hyperlink || embedding.Type == RtfEmbeddingType.Reference));
      }
    }

    /// <summary>
    /// Walks the embedding's chain from its first run. Each run that is not decorative is first
    /// copied as a plain Run in front of itself, and then the embedding run is removed. NextRun is
    /// read before the range is cleared, because clearing removes the current run from the chain.
    /// BeginChange and EndChange group everything into one undo unit.
    /// </summary>
    private static void ConvertEmbeddingToTextExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      McRichTextBox rtb;
      McEmbeddingRun embeddingRun;
      RtfEmbedding embedding;
      if (!PrepareEmbeddingCommand(sender, e, false, out rtb, out embeddingRun, out embedding))
        return;

      rtb.BeginChange();
      embeddingRun= embeddingRun.GetFirstRun();
      while (embeddingRun != null)
      {
        if (!embeddingRun.IsDecorative)
        {
          embeddingRun.ConvertToRun(embeddingRun.ElementStart);
        }
        TextRange range= new TextRange(embeddingRun.ElementStart, embeddingRun.ElementEnd);
        embeddingRun= embeddingRun.NextRun;
        range.Text= string.Empty;
      }
      rtb.EndChange();
    }

    /// <summary>
    /// Gets the create hyperlink command.
    /// </summary>
    /// <value>
    /// The create hyperlink command.
    /// </value>
    public static RoutedUICommand CreateHyperlinkCommand
    {
      get
      {
        if (_createHyperlinkCommand == null)
        {
          _createHyperlinkCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_CreateHyperlink,
            "CreateHyperlink", typeof(McRichTextBox));
        }
        return _createHyperlinkCommand;
      }
    }

    private static void CanExecuteCreateHyperlink(object sender, CanExecuteRoutedEventArgs e)
    {
      CanExecuteCommand(sender, e, false);
    }

    /// <summary>
    /// Nothing happens when EmbraceEmbeddings reports true for the selection, or when the hyperlink
    /// dialog returns null. Otherwise the selected text is replaced by the hyperlink embedding, and
    /// the caret moves to the position InsertEmbedding returns.
    /// </summary>
    private static void CreateHyperlinkExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      e.Handled= true;

      var rtb= sender as McRichTextBox;
      if (rtb == null || !rtb.IsEnabled || rtb.IsReadOnly)
      {
        return;
      }

      var selection= rtb.Selection;
      if (selection.EmbraceEmbeddings())
      {
        return;
      }

      var hyperlink= RtfEmbeddedHyperlinkExtensions.CreateHyperlink(rtb.GetParentWindowHandle());
      if (hyperlink == null)
      {
        return;
      }

      // Removing the selection and inserting the embedding share one change block, so a single
      // undo restores the original text.
      rtb.BeginChange();
      if (!selection.IsEmpty)
      {
        selection.Text= string.Empty;
      }
      rtb.CaretPosition= selection.Start.InsertEmbedding(hyperlink, rtb.RtfFeatures, rtb.RtfFlags, true);
      rtb.EndChange();
    }

    /// <summary>
    /// Gets the delete embedding command.
    /// </summary>
    /// <value>
    /// The delete embedding command.
    /// </value>
    public static RoutedUICommand DeleteEmbeddingCommand
    {
      get
      {
        if (_deleteEmbeddingCommand == null)
        {
          _deleteEmbeddingCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_DeleteEmbedding,
            "DeleteEmbedding", typeof(McRichTextBox));
        }
        return _deleteEmbeddingCommand;
      }
    }

    /// <summary>
    /// Any embedding type can be deleted, as long as the caret is inside the embedding text and the
    /// control is editable.
    /// </summary>
    private static void CanExecuteDeleteEmbedding(object sender, CanExecuteRoutedEventArgs e)
    {
      CanExecuteEmbeddingCommand(sender, e, false);
    }

    /// <summary>
    /// Removes the whole chain of runs, from the first run's start to the last run's end, so no
    /// part of the embedding is left behind. When either bound is unavailable, only a debug error
    /// is written and the document is unchanged.
    /// </summary>
    private static void DeleteEmbeddingExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      McRichTextBox rtb;
      McEmbeddingRun embeddingRun;
      RtfEmbedding embedding;
      if (!PrepareEmbeddingCommand(sender, e, false, out rtb, out embeddingRun, out embedding))
        return;

      var startPosition= embeddingRun.GetFirstRunStartPosition();
      var endPosition= embeddingRun.GetLastRunEndPosition();
      if (startPosition != null && endPosition != null)
      {
        var range= new TextRange(startPosition, endPosition);
        range.Text= string.Empty;
      }
      else
      {
        McContext.DebugOutputMessage("Unable to get embedding run bounds(start: "
          + startPosition
          + ")(end: " + endPosition
          + ").", McContext.DebugMessageTypeEnum.Error);
      }
    }

    /// <summary>
    /// Gets the edit field command.
    /// </summary>
    /// <value>
    /// The edit field command.
    /// </value>
    public static RoutedUICommand EditFieldCommand
    {
      get
      {
        if (_editFieldCommand == null)
        {
          _editFieldCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_EditField,
            "EditField", typeof(McRichTextBox));
        }
        return _editFieldCommand;
      }
    }

    /// <summary>
    /// Enabled only for a reference whose info, read through TargetObjectId, has a Field source
    /// property type. A reference whose info cannot be read stays disabled.
    /// </summary>
    private static void CanExecuteEditField(object sender, CanExecuteRoutedEventArgs e)
    {
      RtfEmbedding embedding= CanExecuteEmbeddingCommand(sender, e, false);
      if (e.CanExecute)
      {
        e.CanExecute= false;
        if (embedding == null || embedding.Type != RtfEmbeddingType.Reference)
          return;

        var rtb= sender as McRichTextBox;
        if (rtb == null)
          return;

        ReferenceInfo referenceInfo;
        if ((embedding as RtfEmbeddedReference).GetReferenceInfo(rtb.TargetObjectId, out referenceInfo))
        {
          e.CanExecute= (referenceInfo.SourcePropertyType == ReferenceInfo.PropertyType.Field);
        }
      }
    }

    /// <summary>
    /// The embedding runs are rebuilt only when EditField reports a change.
    /// </summary>
    private static void EditFieldExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      McRichTextBox rtb;
      McEmbeddingRun embeddingRun;
      RtfEmbeddedReference embedding;
      if (!PrepareEmbeddingCommand(sender, e, false, out rtb, out embeddingRun, out embedding))
        return;

      if (embedding.EditField(rtb.TargetObjectId, rtb.GetParentWindowHandle()))
      {
        rtb.UpdateEmbedding(embeddingRun);
      }
    }

    /// <summary>
    /// Gets the edit formula command.
    /// </summary>
    /// <value>
    /// The edit formula command.
    /// </value>
    public static RoutedUICommand EditFormulaCommand
    {
      get
      {
        if (_editFormulaCommand == null)
        {
          _editFormulaCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_EditFormula,
            "EditFormula", typeof(McRichTextBox));
        }
        return _editFormulaCommand;
      }
    }

    /// <summary>
    /// Any reference can have its formula edited. Unlike Edit field, no check of the source
    /// property type is made.
    /// </summary>
    private static void CanExecuteEditFormula(object sender, CanExecuteRoutedEventArgs e)
    {
      RtfEmbedding embedding= CanExecuteEmbeddingCommand(sender, e, false);
      if (e.CanExecute)
      {
        e.CanExecute= (embedding != null && embedding.Type == RtfEmbeddingType.Reference);
      }
    }

    /// <summary>
    /// The formula lives in the reference info stored on the target entity. The entity is loaded,
    /// the info is read by the embedding id, edited in a dialog and written back. Any failing step
    /// returns without touching the document. Only after the entity is disposed does the embedding
    /// recompute its value, and the runs are rebuilt if Update returns true.
    /// </summary>
    private static void EditFormulaExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      McRichTextBox rtb;
      McEmbeddingRun embeddingRun;
      RtfEmbeddedReference embedding;
      if (!PrepareEmbeddingCommand(sender, e, false, out rtb, out embeddingRun, out embedding))
        return;

      using (var entity= rtb.TargetObjectId.GetObjectOfType<McDbEntity>())
      {
        if (entity == null)
          return;

        ReferenceInfo referenceInfo;
        if (!entity.GetReferenceInfo(embedding.Id, out referenceInfo))
          return;

        if (!referenceInfo.EditFormula(rtb.GetParentWindowHandle()))
          return;

        if (!entity.SetReferenceInfo(embedding.Id, referenceInfo))
          return;
      }

      if (embedding.Update(rtb.TargetObjectId))
      {
        rtb.UpdateEmbedding(embeddingRun);
      }
    }

    /// <summary>
    /// Gets the edit hyperlink command.
    /// </summary>
    /// <value>
    /// The edit hyperlink command.
    /// </value>
    public static RoutedUICommand EditHyperlinkCommand
    {
      get
      {
        if (_editHyperlinkCommand == null)
        {
          _editHyperlinkCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_EditHyperlink,
            "EditHyperlink", typeof(McRichTextBox));
        }
        return _editHyperlinkCommand;
      }
    }

    /// <summary>
    /// Only hyperlinks can be edited with this command.
    /// </summary>
    private static void CanExecuteEditHyperlink(object sender, CanExecuteRoutedEventArgs e)
    {
      RtfEmbedding embedding= CanExecuteEmbeddingCommand(sender, e, false);
      if (e.CanExecute)
      {
        e.CanExecute= (embedding != null && embedding.Type == RtfEmbeddingType.Hyperlink);
      }
    }

    private static void EditHyperlinkExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      McRichTextBox rtb;
      McEmbeddingRun embeddingRun;
      RtfEmbeddedHyperlink embedding;
      if (!PrepareEmbeddingCommand(sender, e, false, out rtb, out embeddingRun, out embedding))
        return;

      // The runs are rebuilt from the edited hyperlink only when Edit returns true, so a cancelled
      // dialog leaves the text as it was.
      if (embedding.Edit(rtb.GetParentWindowHandle()))
      {
        rtb.UpdateEmbedding(embeddingRun);
      }
    }

    /// <summary>
    /// Gets the edit object command.
    /// </summary>
    /// <value>
    /// The edit object command.
    /// </value>
    public static RoutedUICommand EditObjectCommand
    {
      get
      {
        if (_editObjectCommand == null)
        {
          _editObjectCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_EditObject,
            "EditObject", typeof(McRichTextBox));
        }
        return _editObjectCommand;
      }
    }

    /// <summary>
    /// An embedded object is editable only when it has a non-empty ClassId and CanEdit returns
    /// true. ExtractObject uses the same test.
    /// </summary>
    private static void CanExecuteEditObject(object sender, CanExecuteRoutedEventArgs e)
    {
      RtfEmbedding embedding= CanExecuteEmbeddingCommand(sender, e, false);
      if (e.CanExecute)
      {
        e.CanExecute= false;
        if (embedding != null && embedding.Type == RtfEmbeddingType.Embedded)
        {
          e.CanExecute= (((RtfEmbeddedObject)embedding).ClassId != Guid.Empty && ((RtfEmbeddedObject)embedding).CanEdit());
        }
      }
    }

    /// <summary>
    /// Materials are edited through a dialog owned by the parent window. Other objects are edited
    /// through Edit, which receives callbacks that hide and show the editor window. In both
    /// branches the runs are rebuilt only when the edit reports a change.
    /// </summary>
    private static void EditObjectExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      McRichTextBox rtb;
      McEmbeddingRun run;
      RtfEmbeddedObject embedding;
      if (!PrepareEmbeddingCommand(sender, e, false, out rtb, out run, out embedding) || !embedding.CanEdit())
        return;

      if (embedding.IsMaterial())
      {
        if (embedding.EditMaterial(rtb.GetParentWindowHandle()))
        {
          rtb.UpdateEmbedding(run);
        }
      }
      else
      {
        if (embedding.Edit(
          () => rtb.HideWindow(), () => rtb.ShowWindow()))
        {
          rtb.UpdateEmbedding(run);
        }
      }
    }

    /// <summary>
    /// Gets the embed object command.
    /// </summary>
    /// <value>
    /// The embed object command.
    /// </value>
    public static RoutedUICommand EmbedObjectCommand
    {
      get
      {
        if (_embedObjectCommand == null)
        {
          _embedObjectCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_EmbedObject,
            "EmbedObject", typeof(McRichTextBox));
        }
        return _embedObjectCommand;
      }
    }

    private static void CanExecuteEmbedObject(object sender, CanExecuteRoutedEventArgs e)
    {
      CanExecuteCommand(sender, e, false);
    }

    /// <summary>
    /// Picking takes place in the drawing, so the editor window is hidden first. The main window's
    /// enabled state is captured before hiding and passed to ShowWindow. The selection is replaced
    /// only when an object was actually picked; otherwise the text is left as it was.
    /// </summary>
    private static void EmbedObjectExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      e.Handled= true;

      var rtb= sender as McRichTextBox;
      if (rtb == null || !rtb.IsEnabled || rtb.IsReadOnly)
      {
        return;
      }

      var selection= rtb.Selection;
      if (selection.EmbraceEmbeddings())
      {
        return;
      }

      var wasDrawingPlatformEnabled= IsWindowEnabled(McContext.MainWindowHandle);

      rtb.HideWindow();
      var embedding= RtfEmbeddedObjectExtensions.PickObjectFromDrawing();
      if (embedding != null)
      {
        rtb.BeginChange();
        if (!selection.IsEmpty)
        {
          selection.Text= string.Empty;
        }
        rtb.CaretPosition= selection.Start.InsertEmbedding(embedding, rtb.RtfFeatures, rtb.RtfFlags, true);
        rtb.EndChange();
      }
      rtb.ShowWindow(wasDrawingPlatformEnabled);
    }

    /// <summary>
    /// Gets the extract object command.
    /// </summary>
    /// <value>
    /// The extract object command.
    /// </value>
    public static RoutedUICommand ExtractObjectCommand
    {
      get
      {
        if (_extractObjectCommand == null)
        {
          _extractObjectCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_ExtractObject,
            "ExtractObject", typeof(McRichTextBox));
        }
        return _extractObjectCommand;
      }
    }

    /// <summary>
    /// Extraction is allowed on a read-only control, because it copies the object into the drawing
    /// and does not change the text.
    /// </summary>
    private static void CanExecuteExtractObject(object sender, CanExecuteRoutedEventArgs e)
    {
      RtfEmbedding embedding= CanExecuteEmbeddingCommand(sender, e, true);
      if (e.CanExecute)
      {
        e.CanExecute= false;
        if (embedding != null && embedding.Type == RtfEmbeddingType.Embedded)
        {
          e.CanExecute= (((RtfEmbeddedObject)embedding).ClassId != Guid.Empty && ((RtfEmbeddedObject)embedding).CanEdit());
        }
      }
    }

    /// <summary>
    /// Rebuilds the entity from the embedding's ClassId and encoded stream, then hands it to
    /// PlaceObject. The editor window stays hidden during placement and is shown again on every
    /// path after it was hidden.
    /// </summary>
    private static void ExtractObjectExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      McRichTextBox rtb;
      McEmbeddingRun embeddingRun;
      RtfEmbeddedObject embedding;
      if (!PrepareEmbeddingCommand(sender, e, true, out rtb, out embeddingRun, out embedding) || !embedding.CanEdit())
        return;

      using (var entity= GeometrySerializator.DeserializeObject(embedding.ClassId, embedding.EncodedStream))
      {
        if (entity == null)
          return;

        rtb.HideWindow();
        // Placement continues only when PlaceObject, called with flag value 2, returns the one
        // result code compared here. Any other result just shows the window again.
        if ((int)entity.PlaceObject((McEntity.PlaceFlags)2) == -2147467263)
        {
          using (var dbEntity= entity.DbEntity)
          {
            // The entity is made visible and an undo point is started for it alone. If interactive
            // placement fails or is cancelled, the undo point can then remove it.
            dbEntity.Visibility= 1.0;
            var undo= new McUndoPoint();
            undo.StartForObjectOnly(entity);

            // The window is shown again before returning if the entity cannot be added to the
            // document.
            if (dbEntity.DocumentID.IsNull && !McObjectManager.Add2Document(dbEntity))
            {
              rtb.ShowWindow();
              return;
            }
            dbEntity.Update();

            // ObjectPlacer moves the entity with the mouse until a point is picked. A result other
            // than Normal rolls back everything since the undo point.
            var placer= new ObjectPlacer();
            if (!placer.PlaceObject(dbEntity))
            {
              undo.Undo(true);
            }
          }
        }
        rtb.ShowWindow();
      }
    }

    /// <summary>
    /// Get from drawing needs only an enabled, editable control. The caret may be anywhere outside
    /// a selection that EmbraceEmbeddings rejects.
    /// </summary>
    private static void CanExecuteGetFromDrawing(object sender, CanExecuteRoutedEventArgs e)
    {
      CanExecuteCommand(sender, e, false);
    }

    /// <summary>
    /// The picked value can be an RTF string, another string, an RtfEmbedding or any other object.
    /// Each form is inserted its own way. The main window's enabled state is captured before hiding
    /// and restored when the window is shown.
    /// </summary>
    private static void GetFromDrawingExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      e.Handled= true;

      var rtb= sender as McRichTextBox;
      if (rtb == null || !rtb.IsEnabled || rtb.IsReadOnly)
      {
        return;
      }

      var selection= rtb.Selection;
      if (selection.EmbraceEmbeddings())
      {
        return;
      }

      var wasDrawingPlatformEnabled= IsWindowEnabled(McContext.MainWindowHandle);

      rtb.HideWindow();
      // The target object id and property name are passed to the picker only when the Reference
      // feature is enabled; otherwise it gets McObjectId.Null and null.
      object sourceObject= ((rtb.RtfFeatures & RtfFeatures.Reference) != 0)
        ? RtfEmbeddedReferenceExtensions.PickReferenceFromDrawing(rtb.TargetObjectId, rtb.TargetPropertyName)
        : RtfEmbeddedReferenceExtensions.PickReferenceFromDrawing(McObjectId.Null, null);
      if (sourceObject is string)
      {
        string sourceString= (string)sourceObject;
        // A string starting with the RTF header is pasted as formatted content, with the Hyperlink
        // feature removed from the allowed features. Any other string is inserted as plain text at
        // the caret.
        if (sourceString.StartsWith(@"{\rtf"))
        {
          rtb.BeginChange();
          if (!selection.IsEmpty)
          {
            selection.Text= string.Empty;
          }
          rtb.CaretPosition= selection.Start.Paste(
            sourceString, rtb.RtfFeatures & ~RtfFeatures.Hyperlink, rtb.RtfFlags, true, null, null);
          rtb.EndChange();
        }
        else
        {
          rtb.InsertTextToCurrentPosition(sourceString);
        }
      }
      else if (sourceObject is RtfEmbedding)
      {
        rtb.BeginChange();
        if (!selection.IsEmpty)
        {
          selection.Text= string.Empty;
        }
        rtb.CaretPosition= selection.Start.InsertEmbedding((RtfEmbedding)sourceObject, rtb.RtfFeatures, rtb.RtfFlags, true);
        rtb.EndChange();
      }
      else
      {
        // Any other result is converted with Util.ObjectToString. A null or empty string inserts
        // nothing, because InsertTextToCurrentPosition returns at once.
        string str= Util.ObjectToString(sourceObject);
        rtb.InsertTextToCurrentPosition(str);
      }
      rtb.ShowWindow(wasDrawingPlatformEnabled);
    }

    /// <summary>
    /// Gets the go to command.
    /// </summary>
    /// <value>
    /// The go to command.
    /// </value>
    public static RoutedUICommand GoToCommand
    {
      get
      {
        if (_goToCommand == null)
        {
          _goToCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_GoTo,
            "GoTo", typeof(McRichTextBox));
        }
        return _goToCommand;
      }
    }

    /// <summary>
    /// Following a hyperlink does not change the text, so it is allowed on a read-only control.
    /// </summary>
    private static void CanExecuteGoTo(object sender, CanExecuteRoutedEventArgs e)
    {
      RtfEmbedding embedding= CanExecuteEmbeddingCommand(sender, e, true);
      if (e.CanExecute)
      {
        e.CanExecute= (embedding != null && embedding.Type == RtfEmbeddingType.Hyperlink);
      }
    }

    private static void GoToExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      McRichTextBox rtb;
      McEmbeddingRun embeddingRun;
      RtfEmbeddedHyperlink embedding;
      if (!PrepareEmbeddingCommand(sender, e, true, out rtb, out embeddingRun, out embedding))
        return;

      embedding.GoTo();
    }

    /// <summary>
    /// Gets the inscribe object command.
    /// </summary>
    /// <value>
    /// The inscribe object command.
    /// </value>
    public static RoutedUICommand InscribeObjectCommand
    {
      get
      {
        if (_inscribeObjectCommand == null)
        {
          _inscribeObjectCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_InscribeObject,
            "InscribeObject", typeof(McRichTextBox));
        }
        return _inscribeObjectCommand;
      }
    }

    /// <summary>
    /// The parameter must be a bool. The object menu passes the opposite of the current Inscribed
    /// value, so choosing the item flips the setting.
    /// </summary>
    private static void CanExecuteInscribeObject(object sender, CanExecuteRoutedEventArgs e)
    {
      RtfEmbedding embedding= CanExecuteEmbeddingCommand(sender, e, false);
      if (e.CanExecute)
      {
        e.CanExecute= (embedding != null && embedding.Type == RtfEmbeddingType.Embedded
          && e.Parameter is bool);
      }
    }

    /// <summary>
    /// UpdateTextProperties runs only when Inscribed actually changes. Inscribing an object also
    /// disables AlignObject for it.
    /// </summary>
    private static void InscribeObjectExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      McRichTextBox rtb;
      McEmbeddingRun embeddingRun;
      RtfEmbeddedObject embedding;
      if (!PrepareEmbeddingCommand(sender, e, false, out rtb, out embeddingRun, out embedding))
        return;
      if (e.Parameter is bool)
      {
        var newInscribed= (bool)e.Parameter;
        if (embedding.Inscribed != newInscribed)
        {
          embedding.Inscribed= newInscribed;
          rtb.UpdateTextProperties();
        }
      }
    }

    public static RoutedUICommand InsertBigBracketsCommand
    {
      get
      {
        if (_insertBigBracketsCommand == null)
        {
          _insertBigBracketsCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_InsertBigBrackets,
            "InsertBigBrackets", typeof(McApplicationCommands));
        }
        return _insertBigBracketsCommand;
      }
    }

    private static void CanExecuteInsertBigBrackets(object sender, CanExecuteRoutedEventArgs e)
    {
      CanExecuteCommand(sender, e, false);
    }

    /// <summary>
    /// Inserts one character at the start of the selection and one at its end, in the runs there,
    /// as one change, so the selected content ends up between them. With an empty selection both go
    /// to the caret. The command is always marked handled, even if insertion throws.
    /// </summary>
    private static void InsertBigBracketsExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        var rtb= sender as McRichTextBox;
        if (rtb.IsEnabled && !rtb.IsReadOnly)
        {
          var selection= rtb.Selection;
          if (selection.EmbraceEmbeddings())
          {
            return;
          }

          rtb.BeginChange();
          selection.Start.InsertTextInRun("\uE75D");
          selection.End.InsertTextInRun("\uE75E");
          rtb.EndChange();
        }
      }
      finally
      {
        e.Handled= true;
      }
    }

    /// <summary>
    /// Gets the insert field command.
    /// </summary>
    /// <value>
    /// The insert field command.
    /// </value>
    public static RoutedUICommand InsertFieldCommand
    {
      get
      {
        if (_insertFieldCommand == null)
        {
          _insertFieldCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_InsertField,
            "InsertField", typeof(McRichTextBox));
        }
        return _insertFieldCommand;
      }
    }

    private static void CanExecuteInsertField(object sender, CanExecuteRoutedEventArgs e)
    {
      CanExecuteCommand(sender, e, false);
    }

    /// <summary>
    /// AddField receives the target object id and property name and shows its dialog over the
    /// parent window. A null result leaves the document unchanged; otherwise the field replaces the
    /// selection.
    /// </summary>
    private static void InsertFieldExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      e.Handled= true;

      var rtb= sender as McRichTextBox;
      if (rtb == null || !rtb.IsEnabled || rtb.IsReadOnly)
      {
        return;
      }

      var selection= rtb.Selection;
      if (selection.EmbraceEmbeddings())
      {
        return;
      }

      var field= RtfEmbeddedReferenceExtensions.AddField(rtb.TargetObjectId, rtb.TargetPropertyName, rtb.GetParentWindowHandle());
      if (field == null)
      {
        return;
      }

      rtb.BeginChange();
      if (!selection.IsEmpty)
      {
        selection.Text= string.Empty;
      }
      rtb.CaretPosition= selection.Start.InsertEmbedding(field, rtb.RtfFeatures, rtb.RtfFlags, true);
      rtb.EndChange();
    }

    /// <summary>
    /// Gets the insert fraction command.
    /// </summary>
    /// <value>
    /// The insert fraction command.
    /// </value>
    public static RoutedUICommand InsertFractionCommand
    {
      get
      {
        if (_insertFractionCommand == null)
        {
          _insertFractionCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_InsertFraction,
            "InsertFraction", typeof(McRichTextBox));
        }
        return _insertFractionCommand;
      }
    }

    private static void CanExecuteInsertFraction(object sender, CanExecuteRoutedEventArgs e)
    {
      CanExecuteCommand(sender, e, false);
    }

    /// <summary>
    /// Builds a fraction from three runs at the selection start: "1" as superscript, "|" on the
    /// baseline and "2" as subscript. The caret ends inside the end of the "2" run, so typing
    /// continues the subscript. Selected text is deleted first, so applying it to a selection "ab"
    /// leaves only these three runs in its place.
    /// </summary>
    private static void InsertFractionExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      e.Handled= true;

      var rtb= sender as McRichTextBox;
      if (rtb == null || !rtb.IsEnabled || rtb.IsReadOnly)
      {
        return;
      }

      var selection= rtb.Selection;
      if (selection.EmbraceEmbeddings())
      {
        return;
      }

      rtb.BeginChange();
      if (!selection.IsEmpty)
      {
        selection.Text= string.Empty;
      }
      var textPointer= selection.Start;
      var run= new Run("1", textPointer);
      run.BaselineAlignment= BaselineAlignment.Superscript;
      textPointer= run.ElementEnd;
      run= new Run("|", textPointer);
      textPointer= run.ElementEnd;
      run= new Run("2", textPointer);
      run.BaselineAlignment= BaselineAlignment.Subscript;
      rtb.CaretPosition= run.ContentEnd.GetPositionAtOffset(0, LogicalDirection.Backward);
      rtb.EndChange();
    }

    /// <summary>
    /// Gets the insert material command.
    /// </summary>
    /// <value>
    /// The insert material command.
    /// </value>
    public static RoutedUICommand InsertMaterialCommand
    {
      get
      {
        if (_insertMaterialCommand == null)
        {
          _insertMaterialCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_InsertMaterial,
            "InsertMaterial", typeof(McRichTextBox));
        }

        return _insertMaterialCommand;
      }
    }

    private static void CanExecuteInsertMaterial(object sender, CanExecuteRoutedEventArgs e)
    {
      CanExecuteCommand(sender, e, false);
    }

    /// <summary>
    /// Same insertion pattern as CreateHyperlink, using a material embedding from a dialog. The
    /// menu item for it exists only when IsMaterialAllowed is true.
    /// </summary>
    private static void InsertMaterialExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      e.Handled= true;

      var rtb= sender as McRichTextBox;
      if (rtb == null || !rtb.IsEnabled || rtb.IsReadOnly)
      {
        return;
      }

     var selection= rtb.Selection;
     if (selection.EmbraceEmbeddings())
     {
       return;
     }

      var embedding= RtfEmbeddedObjectExtensions.CreateMaterial(rtb.GetParentWindowHandle());
      if (embedding == null)
      {
        return;
      }

      rtb.BeginChange();
      if (!selection.IsEmpty)
      {
        selection.Text= string.Empty;
      }
      rtb.CaretPosition= selection.Start.InsertEmbedding(embedding, rtb.RtfFeatures, rtb.RtfFlags, true);
      rtb.EndChange();
    }

    private static void CanExecuteInsertSymbol(object sender, CanExecuteRoutedEventArgs e)
    {
      CanExecuteCommand(sender, e, false);
    }

    /// <summary>
    /// The parameter must be a string, and it is inserted at the caret under the same embedding
    /// rules as typed text. A non-string parameter does nothing, but the command is still marked
    /// handled.
    /// </summary>
    private static void InsertSymbolExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var rtb= sender as McRichTextBox;
      var str= e.Parameter as string;
      if (rtb != null && rtb.IsEnabled && !rtb.IsReadOnly && str != null)
      {
        rtb.InsertTextToCurrentPosition(str);
      }
      e.Handled= true;
    }

    /// <summary>
    /// Gets the set fraction size command.
    /// </summary>
    /// <value>
    /// The set fraction size command.
    /// </value>
    public static RoutedUICommand SetFractionTextSizeCommand
    {
      get
      {
        if (_setFractionTextSizeCommand == null)
        {
          _setFractionTextSizeCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_SetFractionTextSize,
            "SetFractionTextSize", typeof(McRichTextBox));
        }

        return _setFractionTextSizeCommand;
      }
    }

    /// <summary>
    /// The fraction size menu is enabled only when the Index feature is set.
    /// </summary>
    private static void CanExecuteSetFractionTextSize(object sender, CanExecuteRoutedEventArgs e)
    {
      CanExecuteCommand(sender, e, false);
      if (e.CanExecute)
      {
        var rtb= sender as McRichTextBox;
        e.CanExecute= (rtb != null) && ((rtb.RtfFeatures & RtfFeatures.Index) != 0);
      }
    }

    /// <summary>
    /// Sets FractionTextSize from the command parameter and sets the manual flag. From then on,
    /// pasting RTF keeps this size.
    /// </summary>
    private static void SetFractionTextSizeExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var rtb= PrepareCommand(sender, e, false);
      if (rtb == null || (rtb.RtfFeatures & RtfFeatures.Index) == 0 || !(e.Parameter is RtfFractionTextSize))
      {
        return;
      }

      rtb.FractionTextSize= (RtfFractionTextSize)e.Parameter;
      rtb._bFractionTextSizeManuallySet= true;
    }

    /// <summary>
    /// Gets the show object command.
    /// </summary>
    /// <value>
    /// The show object command.
    /// </value>
    public static RoutedUICommand ShowObjectCommand
    {
      get
      {
        if (_showObjectCommand == null)
        {
          _showObjectCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_ShowObject,
            "ShowObject", typeof(McRichTextBox));
        }
        return _showObjectCommand;
      }
    }

    /// <summary>
    /// Showing a reference's source object does not change the text, so it is allowed on a
    /// read-only control.
    /// </summary>
    private static void CanExecuteShowObject(object sender, CanExecuteRoutedEventArgs e)
    {
      RtfEmbedding embedding= CanExecuteEmbeddingCommand(sender, e, true);
      if (e.CanExecute)
      {
        e.CanExecute= (embedding != null && embedding.Type == RtfEmbeddingType.Reference);
      }
    }

    private static void ShowObjectExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      McRichTextBox rtb;
      McEmbeddingRun embeddingRun;
      RtfEmbeddedReference embedding;
      if (!PrepareEmbeddingCommand(sender, e, true, out rtb, out embeddingRun, out embedding))
        return;

      embedding.MakeSourceObjectVisible(rtb.TargetObjectId);
    }

    /// <summary>
    /// Gets the toggle overline command.
    /// </summary>
    /// <value>
    /// The overline command.
    /// </value>
    public static RoutedUICommand ToggleOverlineCommand
    {
      get
      {
        if (_toggleOverlineCommand == null)
        {
          _toggleOverlineCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_ToggleOverline,
            "ToggleOverline", typeof(McRichTextBox));
        }
        return _toggleOverlineCommand;
      }
    }

    /// <summary>
    /// Overline and strikethrough need the Paint feature, both here and again when they execute.
    /// </summary>
    private static void CanExecuteToggleOverline(object sender, CanExecuteRoutedEventArgs e)
    {
      CanExecuteCommand(sender, e, false);
      if (e.CanExecute)
      {
        var rtb= sender as McRichTextBox;
        e.CanExecute= (rtb != null) && ((rtb.RtfFeatures & RtfFeatures.Paint) != 0);
      }
    }

    private static void ToggleOverlineExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var rtb= PrepareCommand(sender, e, false);
      if (rtb == null || (rtb.RtfFeatures & RtfFeatures.Paint) == 0)
      {
        return;
      }

      // The first decoration of the predefined OverLine collection is toggled.
      // ToggleTextDecoration adds it when absent and removes it when present.
      rtb.ToggleTextDecoration(TextDecorations.OverLine[0]);
    }

    /// <summary>
    /// Gets the toggle strikethrough command.
    /// </summary>
    /// <value>
    /// The strikethrough command.
    /// </value>
    public static RoutedUICommand ToggleStrikethroughCommand
    {
      get
      {
        if (_toggleStrikethroughCommand == null)
        {
          _toggleStrikethroughCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_ToggleStrikethrough,
            "ToggleStrikethrough", typeof(McRichTextBox));
        }
        return _toggleStrikethroughCommand;
      }
    }

    private static void CanExecuteToggleStrikethrough(object sender, CanExecuteRoutedEventArgs e)
    {
      CanExecuteCommand(sender, e, false);
      if (e.CanExecute)
      {
        var rtb= sender as McRichTextBox;
        e.CanExecute= (rtb != null) && ((rtb.RtfFeatures & RtfFeatures.Paint) != 0);
      }
    }

    private static void ToggleStrikethroughExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var rtb= PrepareCommand(sender, e, false);
      if (rtb == null || (rtb.RtfFeatures & RtfFeatures.Paint) == 0)
      {
        return;
      }

      rtb.ToggleTextDecoration(TextDecorations.Strikethrough[0]);
    }

    private static void CanExecuteToggleSubSuperscript(object sender, CanExecuteRoutedEventArgs e)
    {
      CanExecuteCommand(sender, e, false);
      if (e.CanExecute)
      {
        var rtb= sender as McRichTextBox;
        e.CanExecute= (rtb != null) && ((rtb.RtfFeatures & RtfFeatures.Index) != 0);
      }
    }

    /// <summary>
    /// Ctrl+Down and Ctrl+Up share this handler, and the command decides the target alignment. If
    /// the current alignment already equals the target, it reverts to Baseline. A mixed selection
    /// reads as a non-alignment value and so receives the target, for example superscript.
    /// </summary>
    private static void ToggleSubSuperscriptExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      var rtb= PrepareCommand(sender, e, false);
      if (rtb == null || (rtb.RtfFeatures & RtfFeatures.Index) == 0)
      {
        return;
      }

      var position= BaselineAlignment.Baseline;
      if (e.Command == EditingCommands.ToggleSubscript)
      {
        position= BaselineAlignment.Subscript;
      }
      else if (e.Command == EditingCommands.ToggleSuperscript)
      {
        position= BaselineAlignment.Superscript;
      }

      var selection= rtb.Selection;
      if (selection.EmbraceEmbeddings())
      {
        rtb.UpdateFormattingSubmenu();
        return;
      }

      // For a selection with mixed alignments, GetPropertyValue returns
      // DependencyProperty.UnsetValue rather than a BaselineAlignment, so the equality test below
      // fails.
      object oldValue= selection.GetPropertyValue(Run.BaselineAlignmentProperty);
      // With an empty selection nothing exists to reformat. Either the empty current run takes the
      // new alignment, or a new empty run with it is inserted and selected, so the next typed
      // characters land inside it.
      if (selection.IsEmpty)
      {
        if (oldValue is BaselineAlignment && (BaselineAlignment)oldValue == position)
        {
          position= BaselineAlignment.Baseline;
        }
        if (rtb._currentRun != null && string.IsNullOrEmpty(rtb._currentRun.Text))
        {
          // this is needed to prevent a caret position move bug
          // affected selection needs to be prepared externally before applying new baseline alignment
          rtb._currentRun.BaselineAlignment= position;
        }
        else
        {
          rtb.BeginChange();
          Run run= new(string.Empty, selection.Start);
          run.BaselineAlignment= position;
          selection.Select(run.ContentStart, run.ContentEnd);
          rtb.EndChange();
        }
      }
      else
      {
        if (oldValue is BaselineAlignment && (BaselineAlignment)oldValue == position)
        {
          position= BaselineAlignment.Baseline;
        }
        // The static CustomizingBaselineAlignment flag is raised only around the apply call and
        // then cleared. McEmbeddingRun can then tell this user-driven change apart from others.
        McEmbeddingRun.CustomizingBaselineAlignment= true;
        selection.ApplyPropertyValue(Run.BaselineAlignmentProperty, position);
        McEmbeddingRun.CustomizingBaselineAlignment= false;
      }

      rtb.UpdateFormattingSubmenu();
    }

    /// <summary>
    /// Gets the update reference value command.
    /// </summary>
    /// <value>
    /// The update reference value command.
    /// </value>
    public static RoutedUICommand UpdateReferenceValueCommand
    {
      get
      {
        if (_updateReferenceValueCommand == null)
        {
          _updateReferenceValueCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_UpdateRefValue,
            "UpdateReferenceValue", typeof(McRichTextBox));
        }
        return _updateReferenceValueCommand;
      }
    }

    private static void CanExecuteUpdateReferenceValue(object sender, CanExecuteRoutedEventArgs e)
    {
      RtfEmbedding embedding= CanExecuteEmbeddingCommand(sender, e, false);
      if (e.CanExecute)
      {
        e.CanExecute= (embedding != null && embedding.Type == RtfEmbeddingType.Reference);
      }
    }

    /// <summary>
    /// Recomputes the reference from the target object and always rebuilds its runs, whether or not
    /// Update reported a change.
    /// </summary>
    private static void UpdateReferenceValueExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      McRichTextBox rtb;
      McEmbeddingRun embeddingRun;
      RtfEmbeddedReference embedding;
      if (!PrepareEmbeddingCommand(sender, e, true, out rtb, out embeddingRun, out embedding))
        return;

      embedding.Update(rtb.TargetObjectId);

      rtb.UpdateEmbedding(embeddingRun);
    }

    public static RoutedUICommand UseOriginalGeometryPropertiesCommand
    {
      get
      {
        if (_useOriginalGeometryPropertiesCommand == null)
        {
          _useOriginalGeometryPropertiesCommand= new RoutedUICommand(Talveria.Properties.Resources.RtbCmdName_UseOriginalGeometryProperties,
            "UseOriginalGeometryProperties", typeof(McRichTextBox));
        }
        return _useOriginalGeometryPropertiesCommand;
      }
    }

    private static void CanExecuteUseOriginalGeometryProperties(object sender, CanExecuteRoutedEventArgs e)
    {
      RtfEmbedding embedding= CanExecuteEmbeddingCommand(sender, e, true);
      if (e.CanExecute)
      {
        e.CanExecute= (embedding != null && embedding.Type == RtfEmbeddingType.Embedded);
      }
    }

    /// <summary>
    /// The bool parameter becomes StyleOverridden. The object menu passes the opposite of the
    /// current value, so the item flips it.
    /// </summary>
    private static void UseOriginalGeometryPropertiesExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      McRichTextBox rtb;
      McEmbeddingRun embeddingRun;
      RtfEmbeddedObject embedding;
      if (!PrepareEmbeddingCommand(sender, e, false, out rtb, out embeddingRun, out embedding))
        return;
      if (e.Parameter is bool)
      {
        var newStyleOverridden= (bool)e.Parameter;
        if (embedding.StyleOverridden != newStyleOverridden)
        {
          embedding.StyleOverridden= newStyleOverridden;
          rtb.UpdateTextProperties();
        }
      }
    }

    #endregion

    /// <summary>
    /// A class binding applies to every McRichTextBox instance. Instance bindings added later still
    /// take priority over it.
    /// </summary>
    private static void RegisterCommand(ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute)
    {
      CommandBinding commandBinding= new CommandBinding(command, executed, canExecute);
      CommandManager.RegisterClassCommandBinding(typeof(McRichTextBox), commandBinding);
    }

    /// <summary>
    /// The key binding is registered together with the command binding, so each gesture works
    /// without any menu.
    /// </summary>
    private static void RegisterCommand(ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute, Key key, ModifierKeys modifiers)
    {
      RegisterCommand(command, executed, canExecute);

      InputBinding inputBinding= new KeyBinding(command, key, modifiers);
      CommandManager.RegisterClassInputBinding(typeof(McRichTextBox), inputBinding);
    }

    /// <summary>
    /// Each handler intercepts the clipboard and drag operations of this control only; other
    /// controls are not affected.
    /// </summary>
    private void OnLoaded(object sender, RoutedEventArgs e)
    {
      DataObject.AddCopyingHandler(this, DataObject_Copying);
      DataObject.AddPastingHandler(this, DataObject_Pasting);
      DataObject.AddSettingDataHandler(this, DataObject_SettingData);
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
      DataObject.RemoveCopyingHandler(this, DataObject_Copying);
      DataObject.RemovePastingHandler(this, DataObject_Pasting);
      DataObject.RemoveSettingDataHandler(this, DataObject_SettingData);
    }

    /// <summary>
    /// Decides whether UpdateTextProperties may write a property. No binding means true. Mode
    /// Default defers to the metadata, and the three text properties bind two-way by default, so
    /// they pass. TwoWay and OneWayToSource pass, while OneWay and OneTime fail. An expression with
    /// no ParentBinding also fails. A OneWay binding on RtfText, for example, keeps the source
    /// value and is never overwritten by edits.
    /// </summary>
    private bool CanSetValue(DependencyProperty dp)
    {
      bool canSetValue= true;
      BindingExpression bindingExpression= GetBindingExpression(dp);
      if (bindingExpression != null)
      {
        Binding binding= bindingExpression.ParentBinding;
        if (binding != null)
        {
          if (binding.Mode == BindingMode.Default)
          {
            FrameworkPropertyMetadata metadata= dp.GetMetadata(this) as FrameworkPropertyMetadata;
            if (metadata != null && !metadata.BindsTwoWayByDefault)
            {
              canSetValue= false;
            }
          }
          else if (binding.Mode != BindingMode.TwoWay && binding.Mode != BindingMode.OneWayToSource)
          {
            canSetValue= false;
          }
        }
        else
        {
          canSetValue= false;
        }
      }
      return canSetValue;
    }

    /// <summary>
    /// Routes a write through the lock so the property's change callback returns early and does not
    /// rebuild the document. The flag is reset right after SetValue returns.
    /// </summary>
    private void SetValueInternal(DependencyProperty dp, object value)
    {
      _dependencyPropertyChangingLocked= true;
      SetValue(dp, value);
      _dependencyPropertyChangingLocked= false;
    }

    protected override Size MeasureOverride(Size constraint)
    {
      // if not auto-wrapping of the text - calculate the preferred width, so that text fits
      if (constraint.Width == double.PositiveInfinity && !AcceptsReturn)
      {
        // Only for single-line use with unbounded width: the preferred width is summed from the
        // control and first block insets plus the measured width of each Run in the first block.
        // For borders of 1, page padding of 5 and runs measuring 40.3, the width is ceil(6 + 40.3
        // + 5 + 2 + 1) = 55.
        var doc= Document;
        if (doc != null)
        {
          var firstBlock= doc.Blocks.FirstBlock;
          if (firstBlock != null)
          {
            double width= BorderThickness.Left + Padding.Left
              + doc.PagePadding.Left
              + firstBlock.BorderThickness.Left + firstBlock.Margin.Left + firstBlock.Padding.Left;

            double rightMargin= firstBlock.Padding.Right + firstBlock.Margin.Right + firstBlock.BorderThickness.Right
              + Padding.Right + BorderThickness.Right + 1.0;

            double runWidth= 0.0;
            Inline inline= firstBlock.ContentStart.GetNextInline(LogicalDirection.Forward);
            while (inline != null)
            {
              // Only Run inlines add width, each measured with its own font, size and the current
              // DPI. Other inline types are walked over but contribute nothing.
              if (inline is Run)
              {
                var run= (Run)inline;
                var text= new FormattedText(run.Text, CultureInfo.CurrentCulture, FlowDirection,
                  new Typeface(run.FontFamily, run.FontStyle, run.FontWeight, run.FontStretch),
                  run.FontSize, run.Foreground, new NumberSubstitution(), TextFormattingMode.Ideal, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                runWidth+= text.WidthIncludingTrailingWhitespace;
              }
              TextPointer inlineEnd= inline.ElementEnd;
              inline= (inlineEnd != null) ? inlineEnd.GetNextInline(LogicalDirection.Forward) : null;
            }

            constraint.Width= Math.Ceiling(width + runWidth
              + doc.PagePadding.Right + rightMargin + 1.0);
          }
        }
      }
      return base.MeasureOverride(constraint);
    }

    /// <summary>
    /// In single-line mode every change can alter the preferred width, so layout is invalidated.
    /// The bound properties are refreshed through the dispatcher, except while SetText suppresses
    /// it.
    /// </summary>
    protected override void OnTextChanged(TextChangedEventArgs e)
    {
      base.OnTextChanged(e);

      if (!AcceptsReturn)
      {
        InvalidateMeasure();
      }

      if (!_textPropertiesUpdateSuppressed)
      {
        UpdateTextPropertiesDeferred();
      }
    }

    /// <summary>
    /// The pending flag is cleared first, so changes made while this runs can queue a new update.
    /// Nothing is written, and ContentChanged is not raised, when there is no document or when each
    /// of the three properties is either locked by the caller or bound one-way.
    /// </summary>
    private void UpdateTextProperties()
    {
      _updatingTextProperties= false;

      var doc= Document;
      if (doc == null)
        return;

      bool updateText= !_textPropertyLocked && CanSetValue(TextProperty);
      bool updateRtfText= !_rtfTextPropertyLocked && CanSetValue(RtfTextProperty);
      bool updateUnicodeText= !_unicodeTextPropertyLocked && CanSetValue(UnicodeTextProperty);
      if (!updateText && !updateRtfText && !updateUnicodeText)
      {
        return;
      }

      string unicodeText= string.Empty;
      string rtfText= string.Empty;
      bool indexAvailable= false;
      // The writer applies the settings from GetWriterArgs to the whole document. FractionTextSize
      // is one of those settings, so a change to it requires this method to run again.
      new TextRange(doc.ContentStart, doc.ContentEnd).GetText(GetWriterArgs(), out unicodeText, out rtfText, out indexAvailable);

      // Text takes the first output when the document has indices and the second otherwise.
      // RtfText takes the first output and UnicodeText the second.
      if (updateText)
      {
        SetValueInternal(TextProperty, indexAvailable ? unicodeText : rtfText);
      }
      if (updateRtfText)
      {
        SetValueInternal(RtfTextProperty, unicodeText);
      }
      if (updateUnicodeText)
      {
        SetValueInternal(UnicodeTextProperty, rtfText);
      }

      OnContentChangedInternal();
    }

    private void UpdateTextPropertiesDeferred()
    {
      if (!_updatingTextProperties)
      {
        // Queued at the dispatcher's normal priority. Several text changes in one burst then
        // produce a single update after they are all applied.
        Dispatcher.BeginInvoke(new Action(UpdateTextProperties), null);
        _updatingTextProperties= true;
      }
    }

    /// <summary>
    /// Returns the embedding run only when the selection is empty and the caret lies inside the
    /// embedding text. At an edge of the run it returns null.
    /// </summary>
    private McEmbeddingRun GetCurrentEmbeddingRun()
    {
      var selection= Selection;
      if (selection.IsEmpty)
      {
        TextPointerContext context;
        McEmbeddingRun run= selection.Start.WithinEmbedding(out context);
        if (context == TextPointerContext.Text)
        {
          return run;
        }
      }
      return null;
    }

    /// <summary>
    /// Rebuilds an embedding's runs after its data has changed. The first run must be decorative,
    /// and its format is captured and reapplied. The whole chain is deleted and the embedding
    /// inserted again at the same place in one change, leaving the caret after it.
    /// </summary>
    private void UpdateEmbedding(McEmbeddingRun embeddingRun)
    {
      var firstRun= embeddingRun.GetFirstRun();
      if (firstRun == null || !firstRun.IsDecorative)
      {
        McContext.DebugOutputMessage("First embedding run must be a decorative run.", McContext.DebugMessageTypeEnum.Error);
        return;
      }
      InlineFormat format= firstRun.GetFormat();
      TextPointer leftBorder= firstRun.ElementStart;
      TextPointer rightBorder= embeddingRun.GetLastRunEndPosition();
      if (leftBorder != null && rightBorder != null)
      {
        var range= new TextRange(leftBorder, rightBorder);
        BeginChange();
        range.Text= string.Empty;
        CaretPosition= range.Start.InsertEmbedding(embeddingRun.Embedding, RtfFeatures, RtfFlags, true, format);
        EndChange();
      }
      else
      {
        McContext.DebugOutputMessage("Unable to get embedding run bounds(start: "
          + leftBorder
          + ")(end: " + rightBorder
          + ").", McContext.DebugMessageTypeEnum.Error);
      }
    }

    /// <summary>
    /// Adds the decoration when absent and removes it when present. It needs the Paint feature and
    /// does nothing when EmbraceEmbeddings rejects the selection. Every path that reaches the end
    /// refreshes the formatting check marks.
    /// </summary>
    private void ToggleTextDecoration(TextDecoration decoration)
    {
      if (decoration == null || (RtfFeatures & RtfFeatures.Paint) == 0)
      {
        return;
      }

      var selection= Selection;
      if (selection.EmbraceEmbeddings())
      {
        UpdateFormattingSubmenu();
        return;
      }

      // With an empty selection, an empty current run is changed in place. Otherwise a new empty
      // run carrying the toggled set is inserted and selected, so typing continues with that
      // formatting.
      if (selection.IsEmpty)
      {
        BeginChange();
        if (_currentRun != null && string.IsNullOrEmpty(_currentRun.Text))
        {
          // this is needed to prevent a caret position move bug
          // affected selection needs to be prepared externally before applying new text decoration
          TextDecorationCollection decorationCollection= _currentRun.TextDecorations;
          if (decorationCollection.Contains(decoration))
          {
            decorationCollection.Remove(decoration);
          }
          else
          {
            decorationCollection.Add(decoration);
          }
        }
        else
        {
          Run run= new(string.Empty, selection.Start);
          var runDecorations= selection.GetPropertyValue(Run.TextDecorationsProperty) as TextDecorationCollection;
          // The new run first gets the decorations already present at the caret, then the toggled
          // one unless it was already there. A decoration that was present is removed instead.
          run.TextDecorations.Add(runDecorations);
          if (runDecorations == null || !runDecorations.Contains(decoration))
          {
            run.TextDecorations.Add(decoration);
          }
          else
          {
            run.TextDecorations.Remove(decoration);
          }
          selection.Select(run.ContentStart, run.ContentEnd);
        }
        EndChange();
      }
      else
      {
        // A non-empty selection is handed to the ToggleTextDecorations extension with a collection
        // holding just this decoration.
        var toggledDecorations= new TextDecorationCollection();
        toggledDecorations.Add(decoration);
        selection.ToggleTextDecorations(toggledDecorations);
      }
      UpdateFormattingSubmenu();
    }

    /// <summary>
    /// Collects the writer settings used for every text export: the output format, the target
    /// object id, whether overline and strikethrough swap (from the StrikethroughEqualsOverline
    /// flag), and the fraction size.
    /// </summary>
    private TextRangeExtensions.WriterArgs GetWriterArgs()
    {
      return new TextRangeExtensions.WriterArgs()
      {
        OutputFormat= RtfFormat,
        TargetObjectId= TargetObjectId,
        SwapOverlineAndStrikethrough= (RtfFlags & RtfReaderFlags.StrikethroughEqualsOverline) != 0,
        FractionTextSize= FractionTextSize
      };
    }

    #region ======== CONTEXT MENU INTERNAL LOGIC ========

    /// <summary>
    /// Chooses and opens the menu itself and then marks the event handled, so the base RichTextBox
    /// never opens its own. A disabled control gets no menu at all. Any exception is swallowed and
    /// leaves the menu closed.
    /// </summary>
    protected override void OnContextMenuOpening(ContextMenuEventArgs e)
    {
      if (e.Handled)
      {
        base.OnContextMenuOpening(e);
        return;
      }
      if (!IsEnabled)
      {
        e.Handled= true;
        return;
      }

      try
      {
        var selection= Selection;

        // WPF reports -1 for both cursor coordinates when the menu is invoked from the keyboard.
        // The menu is then centred on the control and the caret is not moved.
        bool isCustomContextMenu= (e.CursorLeft == -1) && (e.CursorTop == -1);
        if (!isCustomContextMenu)
        {
          // A right click outside the selection moves the caret to the clicked point. A click
          // inside the selection keeps it, so menu commands act on the selected text.
          var mousePositionStart= GetPositionFromPoint(new Point(e.CursorLeft, e.CursorTop), false);
          if (mousePositionStart == null || !selection.Contains(mousePositionStart))
          {
            CaretPosition= GetPositionFromPoint(new Point(e.CursorLeft, e.CursorTop), true);
          }
        }
          
        var contextMenu= ContextMenu;
        if (selection.IsEmpty)
        {
          // With an empty selection and the point inside an embedding's text, the run's own
          // ContextMenu is used. Without one, a menu built for the embedding type is used. An
          // embedding run with no embedding logs an error and opens nothing.
          TextPointer position= isCustomContextMenu ? selection.Start : GetPositionFromPoint(new Point(e.CursorLeft, e.CursorTop), false);
          if (position != null)
          {
            TextPointerContext context;
            McEmbeddingRun run= position.WithinEmbedding(out context);
            if (run != null && context == TextPointerContext.Text)
            {
              var embedding= run.Embedding;
              if (embedding != null)
              {
                contextMenu= run.ContextMenu;
                if (contextMenu == null)
                {
                  contextMenu= GetEmbeddingContextMenu(embedding);
                }
              }
              else
              {
                McContext.DebugOutputMessage("Embedding run has no embedding", McContext.DebugMessageTypeEnum.Error);
                e.Handled= true;
                return;
              }
            }
          }
        }

        // A null menu, for example from an embedding type with no item list, opens nothing, yet
        // the event is still marked handled.
        if (contextMenu != null)
        {
          contextMenu.PlacementTarget= this;
          if (isCustomContextMenu)
          {
            contextMenu.Placement= PlacementMode.Center;
          }
          else
          {
            contextMenu.Placement= PlacementMode.MousePoint;
          }
          // The Closed handler clears _contextMenuOpening and unsubscribes itself, so subscribing
          // again on each opening does not stack handlers.
          contextMenu.Closed+= OnContextMenuClosed;
          _contextMenuOpening= true;
          contextMenu.IsOpen= true;
        }
        e.Handled= true;
      }
      catch
      {
      }
    }

    /// <summary>
    /// Detaches itself from the menu that closed and clears the opening flag.
    /// </summary>
    protected void OnContextMenuClosed(object sender, EventArgs e)
    {
      ((ContextMenu)sender).Closed-= OnContextMenuClosed;
      _contextMenuOpening= false;
    }

    /// <summary>
    /// Called when the context menu is about to shown.
    /// </summary>
    /// <param name="menuItems">The menu items which are will be shown.</param>
    /// <remarks>
    /// The derived control can override this method to change the context menu content.
    /// </remarks>
    protected virtual void OnUpdateContextMenu(MenuItemCollection menuItems)
    {
    }

    /// <summary>
    /// Does nothing when a caller-supplied menu uses a different items source. Otherwise it
    /// rebuilds the items in a fixed order. With only the Index feature, for example, the result is
    /// the formatting submenu, Insert fraction, Insert big brackets, Get from drawing, Symbols, a
    /// separator, then the standard editor items, before the virtual hook may change them.
    /// </summary>
    private void UpdateContextMenu()
    {
      var contextMenu= ContextMenu;
      if (contextMenu != null && contextMenu.ItemsSource != null 
        && contextMenu.ItemsSource != _contextMenuItems)
      {
        return;
      }

      // A search item and separator go first when the context reports the search catalog
      // installed.
      _contextMenuItems.Clear();

      // NormaCS Catalog item(if available)
      if (McContext.NormaCSInstalled)
      {
        _contextMenuItems.Add(McMenuService.NormaCSSearchItem);
        _contextMenuItems.AddSeparator();
      }

      // formatting item(if available)
      var menuItem= CreateFormattingSubmenu();
      if (menuItem != null)
      {
        _contextMenuItems.Add(menuItem);
        _contextMenuItems.AddSeparator();
      }

      // big brackets item(if available)
      if ((RtfFeatures & RtfFeatures.Index) != 0)
      {
        // Fraction and big bracket insertion need the Index feature.
        _contextMenuItems.Add(new MenuItemViewModel(InsertFractionCommand));
        _contextMenuItems.Add(new MenuItemViewModel(InsertBigBracketsCommand));
      }

      // get from drawing item(allways available)
      _contextMenuItems.Add(new MenuItemViewModel(McApplicationCommands.GetFromDrawing));

      // R.O.T. objects item(if available)
      if ((RtfFeatures & RtfFeatures.Embedding) != 0)
      {
        // Embedding commands need the Embedding feature. Insert material also needs
        // IsMaterialAllowed.
        _contextMenuItems.Add(new MenuItemViewModel(EmbedObjectCommand));
        if (IsMaterialAllowed)
        {
          _contextMenuItems.Add(new MenuItemViewModel(InsertMaterialCommand));
        }
        _contextMenuItems.Add(new MenuItemViewModel(CreateHyperlinkCommand));
        _contextMenuItems.Add(new MenuItemViewModel(InsertFieldCommand));
      }

      // symbols item(allways available)
      _contextMenuItems.Add(McMenuService.SymbolsMenuItem);

      _contextMenuItems.AddSeparator();
      _contextMenuItems.AddRange(McContextMenuService.TextEditorStandardMenuItems);

      // Runs last, so a derived control sees the complete list and can add, remove or reorder
      // items.
      OnUpdateContextMenu(_contextMenuItems);
    }

    /// <summary>
    /// Creates new submenu items on each rebuild and stores them in the weak references, replacing
    /// the previous ones. The submenu holds Paint items and Index items, which are separated only
    /// when both exist. Null is returned when neither feature is set.
    /// </summary>
    private MenuItemViewModel CreateFormattingSubmenu()
    {
      MenuItemCollection menuItems= new MenuItemCollection();

      var rtfFeatures= RtfFeatures;

      if ((rtfFeatures & RtfFeatures.Paint) != 0)
      {
        _toggleStrikethroughMenuItemRef.Target= new MenuItemViewModel(ToggleStrikethroughCommand) { InputGestureText= "Ctrl+5" };
        menuItems.Add(_toggleStrikethroughMenuItemRef.Target as MenuItemViewModel);
        _toggleOverlineMenuItemRef.Target= new MenuItemViewModel(ToggleOverlineCommand) { InputGestureText= "Ctrl+0" };
        menuItems.Add(_toggleOverlineMenuItemRef.Target as MenuItemViewModel);
      }

      if ((rtfFeatures & RtfFeatures.Index) != 0)
      {
        if (menuItems.Count > 0)
        {
          menuItems.AddSeparator();
        }

        _toggleSuperscriptMenuItemRef.Target= new MenuItemViewModel(EditingCommands.ToggleSuperscript)
        {
          Header= Talveria.Properties.Resources.AppCmdName_Superscript,
          InputGestureText= "Ctrl+" + Talveria.Properties.Resources.Key_Up
        };
        menuItems.Add(_toggleSuperscriptMenuItemRef.Target as MenuItemViewModel);

        _toggleSubscriptMenuItemRef.Target= new MenuItemViewModel(EditingCommands.ToggleSubscript)
        {
          Header= Talveria.Properties.Resources.AppCmdName_Subscript,
          InputGestureText= "Ctrl+" + Talveria.Properties.Resources.Key_Down
        };
        menuItems.Add(_toggleSubscriptMenuItemRef.Target as MenuItemViewModel);

        menuItems.AddSeparator();
        menuItems.Add(CreateFractionTextSizeSubmenu());
      }

      // Check marks are set before the submenu is returned, so it shows the current state when
      // first opened.
      if (menuItems.Count > 0)
      {
        UpdateFormattingSubmenu();
        return new MenuItemViewModel(Talveria.Properties.Resources.AppCmdName_Formatting, menuItems);
      }

      return null;
    }

    /// <summary>
    /// Sets check marks from the current selection. Strikethrough and overline reflect whether that
    /// decoration is set on it. For indices both items are cleared first and at most one is then
    /// checked.
    /// </summary>
    private void UpdateFormattingSubmenu()
    {
      var rtfFeatures= RtfFeatures;

      if ((rtfFeatures & RtfFeatures.Paint) != 0)
      {
        var selection= Selection;
        if (_toggleStrikethroughMenuItemRef.IsAlive)
        {
          ((MenuItemViewModel)_toggleStrikethroughMenuItemRef.Target).IsChecked= selection.IsTextDecorationsSet(TextDecorations.Strikethrough);
        }
        if (_toggleOverlineMenuItemRef.IsAlive)
        {
          ((MenuItemViewModel)_toggleOverlineMenuItemRef.Target).IsChecked= selection.IsTextDecorationsSet(TextDecorations.OverLine);
        }
      }

      if ((rtfFeatures & RtfFeatures.Index) != 0)
      {
        if (_toggleSubscriptMenuItemRef.IsAlive && _toggleSuperscriptMenuItemRef.IsAlive)
        {
          var subscriptMenuItem= ((MenuItemViewModel)_toggleSubscriptMenuItemRef.Target);
          var superscriptMenuItem= ((MenuItemViewModel)_toggleSuperscriptMenuItemRef.Target);
          subscriptMenuItem.IsChecked= false;
          superscriptMenuItem.IsChecked= false;
          // A mixed selection does not yield a BaselineAlignment, so neither subscript nor
          // superscript is checked.
          object obj= Selection.GetPropertyValue(Run.BaselineAlignmentProperty);
          if (obj is BaselineAlignment)
          {
            switch ((BaselineAlignment)obj)
            {
              case BaselineAlignment.Subscript:
                subscriptMenuItem.IsChecked= true;
                break;
              case BaselineAlignment.Superscript:
                superscriptMenuItem.IsChecked= true;
                break;
            }
          }
        }
        UpdateFractionTextSizeSubmenu();
      }
    }

    /// <summary>
    /// Three items share SetFractionTextSizeCommand, and each carries its RtfFractionTextSize value
    /// as the command parameter. The submenu is returned only when the Index feature is set.
    /// </summary>
    private MenuItemViewModel CreateFractionTextSizeSubmenu()
    {
      MenuItemCollection menuItems= new MenuItemCollection();

      var rtfFeatures= RtfFeatures;
      if ((rtfFeatures & RtfFeatures.Index) != 0)
      {
        _setFractionTextSizeToDefaultMenuItemRef.Target= new MenuItemViewModel(SetFractionTextSizeCommand, RtfFractionTextSize.Default)
        {
          Header= Talveria.Properties.Resources.RtbContextMenuItemText_TfsDefault
        };
        menuItems.Add(_setFractionTextSizeToDefaultMenuItemRef.Target as MenuItemViewModel);

        _setFractionTextSizeToBasicMenuItemRef.Target= new MenuItemViewModel(SetFractionTextSizeCommand, RtfFractionTextSize.Basic)
        {
          Header= Talveria.Properties.Resources.RtbContextMenuItemText_TfsBasic
        };
        menuItems.Add(_setFractionTextSizeToBasicMenuItemRef.Target as MenuItemViewModel);

        _setFractionTextSizeToOneStepLessMenuItemRef.Target= new MenuItemViewModel(SetFractionTextSizeCommand, RtfFractionTextSize.OneStepLess)
        {
          Header= Talveria.Properties.Resources.RtbContextMenuItemText_TfsOneStepLess
        };
        menuItems.Add(_setFractionTextSizeToOneStepLessMenuItemRef.Target as MenuItemViewModel);
      }

      if (menuItems.Count > 0)
      {
        UpdateFractionTextSizeSubmenu();
        return new MenuItemViewModel(Talveria.Properties.Resources.RtbContextMenuItemText_FractionTextSize, menuItems);
      }

      return null;
    }

    /// <summary>
    /// Checks exactly one size item, the one matching FractionTextSize, skipping items no longer
    /// alive.
    /// </summary>
    private void UpdateFractionTextSizeSubmenu()
    {
      var rtfFeatures= RtfFeatures;

      if ((rtfFeatures & RtfFeatures.Index) != 0)
      {
        if (_setFractionTextSizeToDefaultMenuItemRef.IsAlive)
        {
          ((MenuItemViewModel)_setFractionTextSizeToDefaultMenuItemRef.Target).IsChecked= FractionTextSize == RtfFractionTextSize.Default;
        }
        if (_setFractionTextSizeToBasicMenuItemRef.IsAlive)
        {
          ((MenuItemViewModel)_setFractionTextSizeToBasicMenuItemRef.Target).IsChecked= FractionTextSize == RtfFractionTextSize.Basic;
        }
        if (_setFractionTextSizeToOneStepLessMenuItemRef.IsAlive)
        {
          ((MenuItemViewModel)_setFractionTextSizeToOneStepLessMenuItemRef.Target).IsChecked= FractionTextSize == RtfFractionTextSize.OneStepLess;
        }
      }
    }

    /// <summary>
    /// Builds a new menu for each opening, with items chosen by embedding type. Any type other than
    /// hyperlink, embedded object or reference gives null, and then no menu opens.
    /// </summary>
    private ContextMenu GetEmbeddingContextMenu(RtfEmbedding embedding)
    {
      var contextMenu = new McContextMenu();
      contextMenu.ItemContainerStyleSelector = CommonMenuItemStyleSelector.Instance;
      switch (embedding.Type)
      {
        case RtfEmbeddingType.Hyperlink:
          contextMenu.ItemsSource = GetHyperlinkContextMenuItems((RtfEmbeddedHyperlink)embedding);
          break;
        case RtfEmbeddingType.Embedded:
          contextMenu.ItemsSource = GetObjectContextMenuItems((RtfEmbeddedObject)embedding);
          break;
        case RtfEmbeddingType.Reference:
          contextMenu.ItemsSource = GetReferenceContextMenuItems((RtfEmbeddedReference)embedding);
          break;
        default:
          return null;
      }

      return contextMenu;
    }

    private MenuItemCollection GetHyperlinkContextMenuItems(RtfEmbeddedHyperlink embeddeHyperlink)
    {
      if (embeddeHyperlink == null)
      {
        return null;
      }

      var menu = new MenuItemCollection
      {
        new MenuItemViewModel(GoToCommand),
        new MenuItemViewModel(EditHyperlinkCommand),
        new MenuItemViewModel(ConvertEmbeddingToTextCommand)
      };
      menu.AddSeparator();
      menu.Add(new MenuItemViewModel(DeleteEmbeddingCommand));

      return menu;
    }

    private MenuItemCollection GetObjectContextMenuItems(RtfEmbeddedObject embeddedObject)
    {
      if (embeddedObject == null)
      {
        return null;
      }

      var menu= new MenuItemCollection{new MenuItemViewModel(EditObjectCommand)};
      // Inscribe and original geometry items pass the opposite of the current value as their
      // parameter, while IsChecked shows the current value.
      menu.Add(new MenuItemViewModel(InscribeObjectCommand, !embeddedObject.Inscribed) { IsChecked= embeddedObject.Inscribed });
      menu.Add(new MenuItemViewModel(UseOriginalGeometryPropertiesCommand, !embeddedObject.StyleOverridden) { IsChecked= embeddedObject.StyleOverridden });
      menu.Add(new MenuItemViewModel(ExtractObjectCommand));
      menu.AddSeparator();
      // Each alignment item carries its own value as the parameter and is checked when it matches
      // the object's current alignment.
      menu.Add(new MenuItemViewModel(AlignObjectCommand, Pelvira.Text.VerticalAlignment.Top) { Header= Talveria.Properties.Resources.RtbContextMenuItemText_ObjectAlignmentTop, IsChecked= embeddedObject.VerticalAlignment == Pelvira.Text.VerticalAlignment.Top });
      menu.Add(new MenuItemViewModel(AlignObjectCommand, Pelvira.Text.VerticalAlignment.Center) { Header= Talveria.Properties.Resources.RtbContextMenuItemText_ObjectAlignmentCenter, IsChecked= embeddedObject.VerticalAlignment == Pelvira.Text.VerticalAlignment.Center });
      menu.Add(new MenuItemViewModel(AlignObjectCommand, Pelvira.Text.VerticalAlignment.Bottom) { Header= Talveria.Properties.Resources.RtbContextMenuItemText_ObjectAlignmentBottom, IsChecked= embeddedObject.VerticalAlignment == Pelvira.Text.VerticalAlignment.Bottom });
      menu.AddSeparator();
      menu.Add(new MenuItemViewModel(DeleteEmbeddingCommand));

      return menu;
    }

    private MenuItemCollection GetReferenceContextMenuItems(RtfEmbeddedReference embeddedReference)
    {
      if (embeddedReference == null)
      {
        return null;
      }

      var menu = new MenuItemCollection();
      menu.Add(new MenuItemViewModel(UpdateReferenceValueCommand));

      ReferenceInfo referenceInfo;
      // Edit field is listed only when the reference info read through TargetObjectId names a
      // Field source property. The remaining items are always present.
      if (embeddedReference.GetReferenceInfo(TargetObjectId, out referenceInfo) && referenceInfo.SourcePropertyType == ReferenceInfo.PropertyType.Field)
      {
        menu.Add(new MenuItemViewModel(EditFieldCommand));
      }
      menu.Add(new MenuItemViewModel(EditFormulaCommand));
      menu.Add(new MenuItemViewModel(ShowObjectCommand));
      menu.Add(new MenuItemViewModel(ConvertEmbeddingToTextCommand));
      menu.AddSeparator();
      menu.Add(new MenuItemViewModel(DeleteEmbeddingCommand));

      return menu;
    }

    /// <summary>
    /// Central insertion path for typing, symbols and plain-text pastes. Empty text and a read-only
    /// control insert nothing. Text is never placed inside an embedding's text; at an embedding
    /// edge it joins the neighbouring plain run or a new run.
    /// </summary>
    private void InsertTextToCurrentPosition(string text)
    {
      if (String.IsNullOrEmpty(text) || IsReadOnly)
      {
        return;
      }

      var selection= Selection;
      TextPointerContext positionContext;
      TextPointer position= selection.Start;
      // When the selection start lies inside an embedding's text, the insertion is dropped and the
      // selection is left as it was.
      McEmbeddingRun embeddingRun= position.WithinEmbedding(out positionContext);
      if (embeddingRun != null && positionContext == TextPointerContext.Text)
      {
        // if within a ROT object do not insert text
        return;
      }

      BeginChange();
      // A selection ending inside an embedding's text is kept. Any other selection is deleted
      // first, and the embedding test is repeated at the new start position.
      if (!selection.IsEmpty)
      {
        TextPointerContext selectionEndContext;
        if (selection.End.WithinEmbedding(out selectionEndContext) != null && selectionEndContext == TextPointerContext.Text)
        {
          // if within a ROT object do not insert text
          EndChange();
          return;
        }

        selection.Text= String.Empty;
        position= selection.Start;
        embeddingRun= position.WithinEmbedding(out positionContext);
      }

      if (embeddingRun != null)
      {
        // if voulging with the edge of ROT object
        // find neighbour run and add text to existing or new
        // insert new before or after ROT object(run already contains text) 

        Inline existingInline= null;
        // At ElementEnd the neighbour is the inline after the embedding; at ElementStart, the
        // inline before it. Any other context ends the change without inserting.
        if (positionContext == TextPointerContext.ElementEnd)
        {
          existingInline= embeddingRun.NextInline;
        }
        else if (positionContext == TextPointerContext.ElementStart)
        {
          existingInline= embeddingRun.PreviousInline;
        }
        else
        {
          // something wrong - this embedding is odd
          EndChange();
          return;
        }

        // Without a plain neighbouring Run, including when the neighbour is another embedding, the
        // text gets a new Run at the position with the caret at its end.
        if (!(existingInline is Run) || (existingInline is McEmbeddingRun))
        {
          var newRun= new Run(text, position);
          CaretPosition= newRun.ContentEnd.GetPositionAtOffset(0, LogicalDirection.Backward);
          EndChange();
          return;
        }

        var run= (Run)existingInline;

        // At ElementEnd the text goes to the start of the following run, and at ElementStart to
        // the end of the preceding one. For example, "ab" typed after an embedding followed by the
        // run "xy" gives "abxy".
        if (positionContext == TextPointerContext.ElementEnd)
        {
          position= run.ContentStart;
        }
        else if (positionContext == TextPointerContext.ElementStart)
        {
          position= run.ContentEnd;
        }

        position.InsertTextInRun(text);
      }
      else if (_currentRun != null)
      {
        // Decided before inserting: when the current run is empty, or the position is at or after
        // its content end, the caret is placed after the run once the text is in.
        bool setSelectionEnd= string.IsNullOrEmpty(_currentRun.Text)
          || (position.CompareTo(_currentRun.ContentEnd) >= 0);

        position.InsertTextInRun(text);

        if (setSelectionEnd)
        {
          selection.Select(_currentRun.ElementEnd, _currentRun.ElementEnd);
          EndChange();
          return;
        }
      }
      else
      {
        // A position that is not an insertion position moves forward to the next one. If none
        // exists, nothing is inserted.
        if (!position.IsAtInsertionPosition)
        {
          position= position.GetNextInsertionPosition(LogicalDirection.Forward);
        }
        if (position != null)
        {
          position.InsertTextInRun(text);
        }
      }

      // A backward-gravity position stays in front of the new text. It is moved forward to the
      // next text context, and the caret is placed text.Length characters further, after the
      // inserted text.
      if (position != null && position.LogicalDirection == LogicalDirection.Backward)
      {
        // Adjust position
        while (position != null && position.GetPointerContext(LogicalDirection.Forward) != TextPointerContext.Text)
        {
          position= position.GetNextContextPosition(LogicalDirection.Forward);
        }
        if (position != null)
        {
          CaretPosition= position.GetPositionAtOffset(text.Length, LogicalDirection.Backward);
        }
      }

      EndChange();
    }

    #endregion

    #region ======== INTERNAL IDECORATIVE UI LOGIC ========

    /// <summary>
    /// A left press inside a non-empty selection starts a drag when AllowDrag is true. Otherwise a
    /// press on embedding text records a pending click. Exceptions are swallowed, and base handling
    /// always runs afterwards unless the event was already handled on entry.
    /// </summary>
    protected override void OnMouseDown(MouseButtonEventArgs e)
    {
      if (e.Handled)
      {
        base.OnMouseDown(e);
        return;
      }

      try
      {
        if (e.LeftButton == MouseButtonState.Pressed)
        {
          Point mousePosition= e.GetPosition(this);
          TextPointer pos= GetPositionFromPoint(mousePosition, false);
          if (pos != null)
          {
            var selection= Selection;
            if (!selection.IsEmpty && AllowDrag && pos.CompareTo(selection.Start) >= 0 && pos.CompareTo(selection.End) <= 0)
            {
              if (!IsFocused)
              {
                Focus();
              }

              string rtfText;
              string unicodeText;
              bool indexAvailable;
              // The data object carries the selection as plain text, Unicode text and RTF from the
              // writer, so a drop target can choose a form.
              selection.GetText(GetWriterArgs(), out rtfText, out unicodeText, out indexAvailable);

              DataObject dataObject= new DataObject();
              dataObject.SetData(DataFormats.Text, unicodeText);
              dataObject.SetData(DataFormats.UnicodeText, unicodeText);
              dataObject.SetData(DataFormats.Rtf, rtfText);

              // Copy is always allowed. Move is allowed only when neither end of the selection
              // lies inside an embedding's text, so a drag cannot cut an embedding apart.
              DragDropEffects allowedEffects= DragDropEffects.Copy;

              TextPointerContext context;
              if (selection.Start.WithinEmbedding(out context) == null || context != TextPointerContext.Text)
              {
                if (selection.End.WithinEmbedding(out context) == null || context != TextPointerContext.Text)
                {
                  allowedEffects|= DragDropEffects.Move;
                }
              }

              _isDragDropSource= true;
              _dragRange= new TextRange(selection.Start, selection.End);
              // DoDragDrop blocks until the drop ends. Any drop on this control therefore runs
              // while _isDragDropSource and _dragRange are still set.
              DragDrop.DoDragDrop(this, dataObject, allowedEffects);
              _dragRange= null;
              _isDragDropSource= false;

              e.Handled= true;
            }
            else
            {
              TextPointerContext context;
              McEmbeddingRun embeddingRun= pos.WithinEmbedding(out context);
              if ((embeddingRun != null) && (context == TextPointerContext.Text))
              {
                RtfEmbedding embedding= embeddingRun.Embedding;
                if (embedding != null)
                {
                  // Process embedding mouse click
                  _embeddingToClickType= embedding.Type;
                  _embeddingMouseDownLocation= mousePosition;
                }
              }
            }
          }
        }
      }
      catch // Since WPF bittlebase is inconsistent - don't allow exceptions
      {
      }
      base.OnMouseDown(e);
    }

    /// <summary>
    /// The click command runs only when the left button is released exactly where it was pressed.
    /// Any movement cancels the pending click, and it is cleared either way.
    /// </summary>
    protected override void OnMouseUp(MouseButtonEventArgs e)
    {
      // Process embedding mouse click
      if (e.ChangedButton == MouseButton.Left && _embeddingToClickType != RtfEmbeddingType.None)
      {
        if (_embeddingMouseDownLocation == e.GetPosition(this))
        {
          OnEmbedding_LeftClick(_embeddingToClickType);
        }
        _embeddingToClickType= RtfEmbeddingType.None;
      }

      base.OnMouseUp(e);
    }

    /// <summary>
    /// Clears a pending embedding click. Focus lost because this control opened its menu is marked
    /// handled once before the base method runs.
    /// </summary>
    protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
    {
      _embeddingToClickType= RtfEmbeddingType.None;
      if (_contextMenuOpening)
      {
        _contextMenuOpening= false;
        e.Handled= true;
      }

      base.OnLostKeyboardFocus(e);
    }

    /// <summary>
    /// Read-only and disabled controls get plain base handling. Otherwise Back, Delete, Tab, Enter
    /// and Space are checked against embeddings first. Then Ctrl+Shift+Space inserts a non-breaking
    /// space, and any other key combination with Ctrl or Shift goes straight to the base.
    /// </summary>
    protected override void OnPreviewKeyDown(KeyEventArgs e)
    {
      if (IsReadOnly || !IsEnabled)
      {
        base.OnPreviewKeyDown(e);
        return;
      }

      var selection= Selection;

      switch (e.Key)
      {
        case Key.Back:
        case Key.Delete:
        case Key.Tab:
        case Key.Enter:
        case Key.Space:
          if (OnPreviewKeyDown_ProcessControlKeys(e))
          {
            return;
          }
          break;
      }

      // process ctrl+shift+space or shift+space or ctrl+space
      bool ctrlIsPressed= CtrlIsPressed;
      bool shiftIsPressed= ShiftIsPressed;
      if (ctrlIsPressed && shiftIsPressed && e.Key == Key.Space)
      {
        InsertTextToCurrentPosition("\u00A0");
        e.Handled= true;
        return;
      }
      if (ctrlIsPressed || shiftIsPressed)
      {
        base.OnPreviewKeyDown(e);
        return;
      }

      // Without modifiers, an empty current run turns Space, and Tab when AcceptsTab is true, into
      // inserted text, so the run keeps its formatting. For a non-empty run, Left and Right move
      // the caret across its boundaries explicitly.
      if (_currentRun != null)
      {
        // Possibly we should shift selection caret position
        if (string.IsNullOrEmpty(_currentRun.Text))
        {
          string stringToInsert= null;
          if (e.Key == Key.Space)
          {
            stringToInsert= " ";
          }
          else if (e.Key == Key.Tab && AcceptsTab)
          {
            stringToInsert= "\t";
          }

          if (stringToInsert != null)
          {
            InsertTextToCurrentPosition(stringToInsert);
            e.Handled= true;
            return;
          }
        }
        else if (selection.IsEmpty)
        {
          TextPointer pos= CaretPosition;
          TextPointer newPos= null;
          if (e.Key == Key.Right)
          {
            newPos= pos.GetNextTextPosition(LogicalDirection.Forward);
          }
          else if (e.Key == Key.Left)
          {
            newPos= pos.GetNextTextPosition(LogicalDirection.Backward);
          }
          if (newPos != null)
          {
            Run run= newPos.Parent as Run;
            if (run != null)
            {
              // When the next text position is at or before the run's content start, the run's
              // element start to content start is selected. At or past its content end, the caret
              // moves to its element end. Either way the default arrow handling is skipped.
              if (newPos.CompareTo(run.ContentStart) <= 0)
              {
                selection.Select(run.ElementStart, run.ContentStart);
                e.Handled= true;
                return;
              }
              else if (newPos.CompareTo(run.ContentEnd) >= 0)
              {
                selection.Select(run.ElementEnd, run.ElementEnd);
                e.Handled= true;
                return;
              }
            }
          }
        }
      }

      base.OnPreviewKeyDown(e);
    }

    protected override void OnTextInput(TextCompositionEventArgs e)
    {
      string str= e.Text;
      // Characters above code 31 go through InsertTextToCurrentPosition, so embedding rules apply.
      // The mouse cursor is hidden while it is over the control. A control character such as
      // backspace, code 8, is left to the base.
      if (str.Length > 0 && str[0] > (char)31)
      {
        InsertTextToCurrentPosition(e.Text);
        if (IsMouseOver)
        {
          Mouse.SetCursor(Cursors.None);
        }
        e.Handled= true;
      }
      base.OnTextInput(e);
    }

    /// <summary>
    /// Shows a hand cursor over embeddings to mark them as clickable. With a selection, only
    /// embedding text outside the selection gets the hand, since inside it the drag cursor applies.
    /// With no selection, any position within an embedding does.
    /// </summary>
    protected override void OnQueryCursor(QueryCursorEventArgs e)
    {
      if (e.Handled)
      {
        base.OnQueryCursor(e);
        return;
      }
      try
      {
        var selection= Selection;

        if (!selection.IsEmpty)
        {
          Point mousePosition= e.GetPosition(this);
          TextPointer position= GetPositionFromPoint(mousePosition, true);
          TextPointerContext context;
          if (position != null && (position.CompareTo(selection.Start) < 0 || position.CompareTo(selection.End) > 0)
            && position.WithinEmbedding(out context) != null && context == TextPointerContext.Text)
          {
            e.Cursor= Cursors.Hand;
            e.Handled= true;
          }
        }
        else
        {
          Point mousePosition= e.GetPosition(this);
          TextPointer position= GetPositionFromPoint(mousePosition, false);
          if (position != null && position.WithinEmbedding() != null)
          {
            e.Cursor= Cursors.Hand;
            e.Handled= true;
          }
        }
      }
      catch // Since WPF bittlebase is inconsistent - don't allow exceptions
      {
      }
      finally
      {
        base.OnQueryCursor(e);
      }
    }

    /// <summary>
    /// Returns true when it handled the key. The embedding run and context are read at both
    /// selection ends, and for an empty selection the end values copy the start values. A selection
    /// with no embedding at either end keeps default handling for Enter, Tab and Space.
    /// </summary>
    private bool OnPreviewKeyDown_ProcessControlKeys(KeyEventArgs e)
    {
      var selection= Selection;
      var selectionIsEmpty= selection.IsEmpty;
      TextPointerContext startPositionContext;
      McEmbeddingRun embeddingRunAtSelectionStart= selection.Start.WithinEmbedding(out startPositionContext);
      TextPointerContext endPositionContext= TextPointerContext.None;
      McEmbeddingRun embeddingRunAtSelectionEnd= null;
      if (!selectionIsEmpty)
      {
        embeddingRunAtSelectionEnd= selection.End.WithinEmbedding(out endPositionContext);
      }
      else
      {
        embeddingRunAtSelectionEnd= embeddingRunAtSelectionStart;
        endPositionContext= startPositionContext;
      }

      switch (e.Key)
      {
        case Key.Enter:
          if (embeddingRunAtSelectionStart == null && embeddingRunAtSelectionEnd == null)
          {
            // typical behavior
            return false;
          }
          // Without AcceptsReturn the base handles Enter, so single-line controls keep their
          // default behaviour even next to an embedding.
          if (!AcceptsReturn)
          {
            // do not accept Enter
            return false;
          }
          // At an embedding edge the paragraph break is inserted directly. Inside embedding text,
          // Enter is swallowed with no change.
          if (selectionIsEmpty)
          {
            if (startPositionContext == TextPointerContext.None)
            {
              return false;
            }
            // something wrong with caret
            // process edges appropriately
            if (startPositionContext == TextPointerContext.ElementStart
              || startPositionContext == TextPointerContext.ElementEnd)
            {
              CaretPosition= this.CaretPosition.ParagraphBreak();
            }

            e.Handled= true;
            return true;
          }
          else
          {
            // if edge of the selection whithin ROT object
            // do not process default behavior
            if (startPositionContext == TextPointerContext.Text
              || endPositionContext == TextPointerContext.Text)
            {
              // A selection whose start or end lies inside embedding text is left untouched.
              // Otherwise it is deleted and replaced by a paragraph break in one change.
              e.Handled= true;
              return true;
            }
            // else process Enter	
            BeginChange();
            selection.Text= string.Empty;
            CaretPosition= this.CaretPosition.ParagraphBreak();
            EndChange();
            e.Handled= true;
            return true;
          }

        case Key.Tab:
        case Key.Space:
          if (embeddingRunAtSelectionStart == null && embeddingRunAtSelectionEnd == null)
          {
            // typical behavior
            return false;
          }
          // if edge of selection is not within ROT object
          // insert space or tab behind the selection
          // preserving its formatting
          if (startPositionContext != TextPointerContext.Text
            && endPositionContext != TextPointerContext.Text)
          {
            // Tab inserts a tab, Ctrl+Shift+Space a non-breaking space, and Space a plain space,
            // after deleting any selection. When either end lies inside embedding text, nothing is
            // inserted, yet the key is still reported handled.
            BeginChange();
            if (!selectionIsEmpty)
            {
              selection.Text= string.Empty;
              embeddingRunAtSelectionStart= CaretPosition.WithinEmbedding(out startPositionContext);
            }
            string text= string.Empty;
            if (e.Key == Key.Tab)
            {
              text= "\t";
            }
            else if (CtrlIsPressed && ShiftIsPressed)
            {
              text= "\u00A0";
            }
            else
            {
              text= " ";
            }
            InsertTextToCurrentPosition(text);
            EndChange();
          }
          e.Handled= true;
          return true;

        case Key.Delete:
          {
            if (selectionIsEmpty)
            {
              // Ctrl+Delete deletes forward to the end of the next word. For "abc  def" the
              // letters a, b and c, then the spaces, are passed, and "d" after whitespace ends the
              // range, deleting "abc  ". For "ab+c", "+" ends a letter run, deleting "ab". A
              // change of baseline alignment or the paragraph end also ends the range.
              if (CtrlIsPressed)
              {
                bool byLetterOrDigit= false;
                bool whitespaceFound= false;
                bool baselineFound= false;
                BaselineAlignment runBaseline= BaselineAlignment.Baseline;
                TextRange deleteRange= null;
                for (TextPointer pos= selection.Start; pos != null; pos= pos.GetNextContextPosition(LogicalDirection.Forward))
                {
                  TextPointerContext nextPositionContext= pos.GetPointerContext(LogicalDirection.Forward);
                  DependencyObject parentElement= pos.Parent;

                  // paragraph edge - remove till edge
                  if (parentElement is Paragraph)
                  {
                    if (nextPositionContext != TextPointerContext.ElementEnd)
                      continue;

                    deleteRange= new TextRange(selection.Start, ((Paragraph)parentElement).ContentEnd);
                    break;
                  }
                  // ROT object edge - remove till edge
                  if (parentElement is McEmbeddingRun)
                  {
                    // On reaching embedding text after some plain text, deletion stops at the
                    // embedding start. If the embedding comes first, it is only selected as a
                    // whole, so a second Delete removes it through the selection path.
                    if (nextPositionContext == TextPointerContext.Text)
                    {
                      McEmbeddingRun run= (McEmbeddingRun)parentElement;
                      if (baselineFound)
                      {
                        deleteRange= new TextRange(selection.Start, run.ElementStart);
                        break;
                      }
                      var newEmbeddingRunStart= run.GetFirstRun().ElementStart;
                      var newEmbeddingRunEnd= run.GetLastRun().ElementEnd;
                      selection.Select(newEmbeddingRunStart, newEmbeddingRunEnd);
                      e.Handled= true;
                      return true;
                    }
                    continue;
                  }
                  if (!(parentElement is Run))
                    continue;

                  if (nextPositionContext != TextPointerContext.Text)
                    continue;
                  Run nextRun= (Run)parentElement;
                  bool isFirstChar= false;
                  // The first text run sets the reference alignment. A later run with a different
                  // alignment ends the range at its start, so deleting a word does not spill
                  // between baseline text and an index.
                  if (!baselineFound)
                  {
                    baselineFound= true;
                    isFirstChar= true;
                    runBaseline= nextRun.BaselineAlignment;
                  }
                  else
                  {
                    if (runBaseline != nextRun.BaselineAlignment)
                    {
                      deleteRange= new TextRange(selection.Start, nextRun.ElementStart);
                      break;
                    }
                  }
                  bool rangeFound= false;
                  string text= pos.GetTextInRun(LogicalDirection.Forward);
                  for (int i= 0, l= text.Length; i < l; i++)
                  {
                    char nextChar= text[i];
                    bool isWhiteSpace= char.IsWhiteSpace(nextChar);
                    bool isLetterOrDigit= char.IsLetterOrDigit(nextChar);
                    if (isFirstChar)
                    {
                      if (isWhiteSpace)
                      {
                        whitespaceFound= true;
                      }
                      else if (isLetterOrDigit)
                      {
                        byLetterOrDigit= true;
                      }

                      isFirstChar= false;
                    }
                    else if (isWhiteSpace)
                    {
                      whitespaceFound= true;
                    }
                    else
                    {
                      // finding end of chars scope
                      if (whitespaceFound || (byLetterOrDigit && !isLetterOrDigit) || (!byLetterOrDigit && isLetterOrDigit))
                      {
                        // The offset i is counted from the pointer pos, inside the current run's
                        // forward text, so the range ends right before the character that closed
                        // the word.
                        TextPointer newPos= pos.GetPositionAtOffset(i);
                        deleteRange= new TextRange(selection.Start, newPos);
                        rangeFound= true;
                        break;
                      }
                    }
                  }
                  if (rangeFound)
                  {
                    break;
                  }
                }

                if (deleteRange != null && !deleteRange.IsEmpty)
                {
                  deleteRange.Text= string.Empty;
                  CaretPosition= deleteRange.Start;

                  e.Handled= true;
                  return true;
                }
              }
              else
              {
                // Plain Delete keeps default handling except in two cases. It selects a whole
                // embedding met before the paragraph end. In an index run with exactly one
                // character left ahead of the caret, it deletes that character itself and keeps
                // the caret inside the run.
                for (TextPointer pos= selection.Start; pos != null; pos= pos.GetNextContextPosition(LogicalDirection.Forward))
                {
                  TextPointerContext nextPositionContext= pos.GetPointerContext(LogicalDirection.Forward);
                  DependencyObject parentElement= pos.Parent;

                  // paragraph edge - stop deleting
                  if (parentElement is Paragraph)
                  {
                    if (nextPositionContext != TextPointerContext.ElementEnd)
                      continue;
                    break;
                  }
                  // ROT object edge - remove till edge
                  if (parentElement is McEmbeddingRun)
                  {
                    if (nextPositionContext != TextPointerContext.ElementEnd)
                    {
                      McEmbeddingRun run= (McEmbeddingRun)parentElement;
                      TextPointer newEmbeddingRunStart= run.GetFirstRun().ElementStart;
                      TextPointer newEmbeddingRunEnd= run.GetLastRun().ElementEnd;
                      selection.Select(newEmbeddingRunStart, newEmbeddingRunEnd);
                      e.Handled= true;
                      return true;
                    }
                    continue;
                  }
                  if (!(parentElement is Run))
                    continue;

                  if (nextPositionContext != TextPointerContext.Text)
                    continue;
                  Run nextRun= (Run)parentElement;
                  // Baseline text and index runs with more than one character ahead fall back to
                  // the RichTextBox's own Delete.
                  if (nextRun.BaselineAlignment == BaselineAlignment.Baseline || pos.GetTextRunLength(LogicalDirection.Forward) != 1)
                  {
                    return false;
                  }

                  // index - remove every symbol by one
                  pos.DeleteTextInRun(1);
                  // If the run still has text, the caret goes to its content end with backward
                  // gravity. If it is now empty, the caret stays in the empty run, so typing
                  // continues with the index alignment.
                  if (nextRun.Text.Length > 0)
                  {
                    CaretPosition= nextRun.ContentEnd.GetPositionAtOffset(0, LogicalDirection.Backward);
                  }
                  else
                  {
                    selection.Select(nextRun.ContentEnd, nextRun.ContentEnd);
                  }

                  e.Handled= true;
                  return true;
                }
              }
              return false;
            }
            // With a selection, an end that falls inside or at the wrong edge of an embedding is
            // widened to cover the whole chain of runs. Only that widening is done on this press,
            // so the next Delete removes the widened selection.
            bool needHandle= false;
            if (embeddingRunAtSelectionStart != null)
            {
              if (startPositionContext != TextPointerContext.ElementStart)
              {
                selection.Select(embeddingRunAtSelectionStart.GetFirstRun().ElementStart, selection.End);
                needHandle= true;
              }
            }
            if (embeddingRunAtSelectionEnd != null)
            {
              if (endPositionContext != TextPointerContext.ElementEnd)
              {
                selection.Select(selection.Start, embeddingRunAtSelectionEnd.GetLastRun().ElementEnd);
                needHandle= true;
              }
            }
            if (needHandle)
            {
              e.Handled= true;
              return true;
            }
          }
          return false;

        case Key.Back:
          {
            if (selectionIsEmpty)
            {
              // Ctrl+Backspace first skips whitespace, then deletes one run of letters and digits
              // or one run of other characters. For "foo bar" with the caret at the end, "bar" is
              // deleted. For "foo  " every character back to the paragraph start is removed,
              // because no boundary follows the spaces in that direction.
              if (CtrlIsPressed)
              {
                bool byLetterOrDigit= false;
                bool skippingWhitespace= true;
                bool baselineFound= false;
                BaselineAlignment runBaseline= BaselineAlignment.Baseline;
                TextRange deleteRange= null;
                for (TextPointer pos= selection.Start; pos != null; pos= pos.GetNextContextPosition(LogicalDirection.Backward))
                {
                  TextPointerContext nextPositionContext= pos.GetPointerContext(LogicalDirection.Backward);
                  DependencyObject parentElement= pos.Parent;

                  // paragraph edge - stop at paragraph edge
                  if (parentElement is Paragraph)
                  {
                    if (nextPositionContext != TextPointerContext.ElementStart)
                      continue;

                    // Reaching the paragraph start without finding a boundary deletes everything
                    // from there to the caret.
                    deleteRange= new TextRange(((Paragraph)parentElement).ContentStart, selection.Start);
                    break;
                  }
                  // ROT object edge - remove till edge
                  if (parentElement is McEmbeddingRun)
                  {
                    if (nextPositionContext == TextPointerContext.Text)
                    {
                      McEmbeddingRun run= (McEmbeddingRun)parentElement;
                      if (baselineFound)
                      {
                        // Embedding text after some plain text stops the range at the embedding's
                        // end. If the embedding comes first, it is selected as a whole instead.
                        deleteRange= new TextRange(run.ElementEnd, selection.Start);
                        break;
                      }
                      var newEmbeddingRunStart= run.GetFirstRun().ElementStart;
                      var newEmbeddingRunEnd= run.GetLastRun().ElementEnd;
                      selection.Select(newEmbeddingRunStart, newEmbeddingRunEnd);
                      e.Handled= true;
                      return true;
                    }
                    continue;
                  }
                  if (!(parentElement is Run))
                    continue;

                  if (nextPositionContext != TextPointerContext.Text)
                    continue;
                  Run prevRun= (Run)parentElement;
                  if (!baselineFound)
                  {
                    baselineFound= true;
                    runBaseline= prevRun.BaselineAlignment;
                  }
                  else
                  {
                    if (runBaseline != prevRun.BaselineAlignment)
                    {
                      deleteRange= new TextRange(prevRun.ElementEnd, selection.Start);
                      break;
                    }
                  }
                  bool rangeFound= false;
                  var text= pos.GetTextInRun(LogicalDirection.Backward);
                  // The run's text before the caret is scanned right to left. Because that text
                  // starts at ContentStart, index i is also the offset from ContentStart, and i +
                  // 1 is the first character to delete.
                  for (int i= text.Length - 1; i >= 0; i--)
                  {
                    char prevChar= text[i];
                    if (skippingWhitespace)
                    {
                      if (!char.IsWhiteSpace(prevChar))
                      {
                        skippingWhitespace= false;
                        byLetterOrDigit= char.IsLetterOrDigit(prevChar);
                      }
                    }
                    else
                    {
                      // finding end of chars scope
                      if (char.IsWhiteSpace(prevChar)
                        || (byLetterOrDigit && !char.IsLetterOrDigit(prevChar))
                        || (!byLetterOrDigit && char.IsLetterOrDigit(prevChar)))
                      {
                        deleteRange= new TextRange(prevRun.ContentStart.GetPositionAtOffset(i + 1), selection.Start);
                        rangeFound= true;
                        break;
                      }
                    }
                  }
                  if (rangeFound)
                  {
                    break;
                  }
                }

                if (deleteRange != null && !deleteRange.IsEmpty)
                {
                  deleteRange.Text= string.Empty;
                  CaretPosition= deleteRange.Start;

                  e.Handled= true;
                  return true;
                }
              }
              else
              {
                // Plain Backspace mirrors plain Delete. It selects a whole embedding met first,
                // and in an index run with exactly one character behind the caret it deletes that
                // character and leaves the caret at the run's start.
                for (TextPointer pos= selection.Start; pos != null; pos= pos.GetNextContextPosition(LogicalDirection.Backward))
                {
                  TextPointerContext nextPositionContext= pos.GetPointerContext(LogicalDirection.Backward);
                  DependencyObject parentElement= pos.Parent;

                  // paragraph edge - stop deleting
                  if (parentElement is Paragraph)
                  {
                    if (nextPositionContext != TextPointerContext.ElementStart)
                      continue;
                    break;
                  }
                  // ROT object edge - remove till edge
                  if (parentElement is McEmbeddingRun)
                  {
                    if (nextPositionContext != TextPointerContext.ElementStart)
                    {
                      McEmbeddingRun run= (McEmbeddingRun)parentElement;
                      var newEmbeddingRunStart= run.GetFirstRun().ElementStart;
                      var newEmbeddingRunEnd= run.GetLastRun().ElementEnd;
                      selection.Select(newEmbeddingRunStart, newEmbeddingRunEnd);
                      e.Handled= true;
                      return true;
                    }
                    continue;
                  }
                  if (!(parentElement is Run))
                    continue;

                  if (nextPositionContext != TextPointerContext.Text)
                    continue;
                  Run prevRun= (Run)parentElement;
                  if (prevRun.BaselineAlignment == BaselineAlignment.Baseline || pos.GetTextRunLength(LogicalDirection.Backward) != 1)
                  {
                    return false;
                  }

                  // index - remove every symbol by one
                  prevRun.ContentStart.DeleteTextInRun(1);
                  // The caret stays at the start of the index run, so the run keeps receiving
                  // input even when it becomes empty.
                  selection.Select(prevRun.ContentStart, prevRun.ContentStart);

                  e.Handled= true;
                  return true;
                }
              }
              return false;
            }
            // A selection touching an embedding is widened to the embedding's first and last runs,
            // exactly as for Delete.
            bool needHandle= false;
            if (embeddingRunAtSelectionStart != null)
            {
              if (startPositionContext != TextPointerContext.ElementStart)
              {
                selection.Select(embeddingRunAtSelectionStart.GetFirstRun().ElementStart, selection.End);
                needHandle= true;
              }
            }
            if (embeddingRunAtSelectionEnd != null)
            {
              if (endPositionContext != TextPointerContext.ElementEnd)
              {
                selection.Select(selection.Start, embeddingRunAtSelectionEnd.GetLastRun().ElementEnd);
                needHandle= true;
              }
            }
            if (needHandle)
            {
              e.Handled= true;
              return true;
            }
          }
          return false;
      }

      return false;
    }

    /// <summary>
    /// Maps a click to a command: hyperlink to GoTo, embedded object to EditObject, reference to
    /// ShowObject. Each runs only if its CanExecute passes for this control, so a click on an
    /// object in a read-only control does nothing.
    /// </summary>
    private void OnEmbedding_LeftClick(RtfEmbeddingType embeddingType)
    {
      RoutedCommand command= null;
      switch (embeddingType)
      {
        case RtfEmbeddingType.Hyperlink:
          command= GoToCommand;
          break;
        case RtfEmbeddingType.Embedded:
          command= EditObjectCommand;
          break;
        case RtfEmbeddingType.Reference:
          command= ShowObjectCommand;
          break;
      }

      if (command != null && command.CanExecute(null, this))
      {
        command.Execute(null, this);
      }
    }

    #endregion

    #region ======== DRAG'N'DROP ========

    private void VerifyDrag(DragEventArgs e)
    {
      try
      {
        // A drag with no text position under it, or a drag from this control over its own
        // selection, marks the next paste to be cancelled. Hovering over embedding text shows no
        // drop effect.
        TextPointer position= GetPositionFromPoint(e.GetPosition(this), true);
        var selection= Selection;
        _needCancelPasting= (position == null)
          || (_isDragDropSource && !selection.IsEmpty && selection.Contains(position));
        if (position != null)
        {
          TextPointerContext context;
          if (position.WithinEmbedding(out context) != null && context == TextPointerContext.Text)
          {
            e.Effects= DragDropEffects.None;
            e.Handled= true;
          }
        }
      }
      catch
      {
      }
    }

    protected override void OnDragEnter(DragEventArgs e)
    {
      VerifyDrag(e);

      base.OnDragEnter(e);
    }

    protected override void OnDragOver(DragEventArgs e)
    {
      VerifyDrag(e);

      base.OnDragOver(e);
    }

    protected override void OnDrop(DragEventArgs e)
    {
      // Everything the drop changes, inserting the dropped content and removing the source on a
      // move, falls into one change block and so one undo unit.
      BeginChange();

      // For a drop from another source the window is brought forward and the control focused, so
      // it is active after the drop.
      if (!_needCancelPasting && !_isDragDropSource)
      {
        HwndSource source= PresentationSource.FromVisual(this) as HwndSource;
        if (source != null)
        {
          SetForegroundWindow(source.Handle);
          Focus();
        }
      }

      // The pasting handler, reached from the base drop, resets _needCancelPasting, so its value
      // is copied first and used after the base call.
      var cancelPasting= _needCancelPasting;

      // try to perform drag operation
      base.OnDrop(e);

      // With the paste cancelled the effect is None. Otherwise Move is chosen when it is allowed
      // and Ctrl is not held, then Copy when allowed, else None. For a drag started here with Move
      // allowed and Ctrl released, the original range is deleted.
      if (cancelPasting)
      {
        e.Effects= DragDropEffects.None;
      }
      else if (((e.AllowedEffects & DragDropEffects.Move) != 0) && ((e.KeyStates & DragDropKeyStates.ControlKey) == 0))
      {
        // if D&D was succeeded and moving allowed and ctrl is not pressed
        // we must delete the source
        e.Effects= DragDropEffects.Move;
        // Only a drag started by this control sets _dragRange. A move from another source leaves
        // deleting the source to that source.
        if (_dragRange != null)
        {
          _dragRange.Text= string.Empty;
        }
      }
      else if ((e.AllowedEffects & DragDropEffects.Copy) != 0)
      {
        // if copying allowed we are done
        e.Effects= DragDropEffects.Copy;
      }
      else
      {
        // else fail D&D
        e.Effects= DragDropEffects.None;
      }

      EndChange();
    }

    #endregion

    #region ======== OVERRIDDEN DATA OBJECT HANDLERS ========

    private void DataObject_Copying(object sender, DataObjectCopyingEventArgs e)
    {
      // A drag copy is cancelled when AllowDrag is false.
      if (e.IsDragDrop && !AllowDrag)
      {
        e.CancelCommand();
        e.Handled= true;
      }

      // The target entity's references are attached to the copied data under the custom format. A
      // paste into another editor can then register the references again. The entity is disposed
      // once the references are read.
      var dynamicViewedElement= TargetObjectId.GetObjectOfType<McDbEntity>();
      if (dynamicViewedElement == null)
        return;

      var refs= dynamicViewedElement.GetReferences();
      dynamicViewedElement.Dispose();
      if (refs.Count > 0)
      {
        // Only references for TargetPropertyName go into the stream, and an empty stream is not
        // attached.
        var stream= refs.ToStream(TargetPropertyName);
        if (stream.Length > 0)
        {
          e.DataObject.SetData("McEditReferencesData", stream);
        }
      }
    }

    private void DataObject_Pasting(object sender, DataObjectPastingEventArgs e)
    {
      // The flag is reset here, so it cancels one paste only.
      if (_needCancelPasting)
      {
        _needCancelPasting= false;
        e.CancelCommand();
        e.Handled= true;
        return;
      }

      var selection= Selection;
      // A paste is rejected entirely when EmbraceEmbeddings reports true for the selection.
      if (selection.EmbraceEmbeddings())
      {
        e.CancelCommand();
        e.Handled= true;
        return;
      }

      IDataObject dataObject= e.DataObject;
      // RTF is pasted by this handler, and the WPF paste is then cancelled. Plain text is also
      // inserted here, so embedding rules apply to it too.
      if (dataObject.GetDataPresent(DataFormats.Rtf))
      {
        var rtfString= dataObject.GetData(DataFormats.Rtf) as string;

        BeginChange();
        // Checked before the selection is replaced: whether the document held indices. This is
        // skipped, and counted as indexed, once the fraction size was set by hand.
        bool wasIndexed= true;
        if (!_bFractionTextSizeManuallySet)
        {
          var doc= Document;
          var textRange= new TextRange(doc.ContentStart, doc.ContentEnd);
          if (!textRange.ContainsIndices())
          {
            wasIndexed= false;
          }
        }

        if (!selection.IsEmpty)
        {
          selection.Text= string.Empty;
        }

        var result= new TextPointerExtensions.ReaderResult();

        // With a target entity, pasted references can be registered on it and hyperlinks are
        // allowed. Without one, references cannot be registered and the Hyperlink feature is
        // removed for this paste.
        using (var itemControlPointer= TargetObjectId.GetObjectOfType<McDbEntity>())
        {
          if (itemControlPointer != null)
          {
            PasteEmbeddingCallback callback= null;
            ReferenceInfoCollection refs= null;
            if (dataObject.GetDataPresent("McEditReferencesData"))
            {
              var stream= dataObject.GetData("McEditReferencesData") as Stream;
              if (stream != null)
              {
                refs= ReferenceInfoCollection.FromStream(stream);
              }
            }

            // The callback is built only when the data carries at least one reference. Each pasted
            // reference embedding is then looked up by id, re-registered on the target entity for
            // TargetPropertyName, and given the new id.
            if (refs != null && refs.Count > 0)
            {
              callback=
                embedding =>
                {
                  if (itemControlPointer == null) return false;
                  var reference= embedding as RtfEmbeddedReference;
                  if (reference == null)
                  {
                    return false;
                  }
                  // A reference whose stored source object is McObjectId.Null, or that
                  // AddReference rejects, makes the callback return false, and so does an
                  // embedding that is not a reference.
                  var referenceInfo= refs[reference.Id];
                  if (referenceInfo.SourceObjectId == McObjectId.Null)
                  {
                    return false;
                  }
                  referenceInfo.TargetPropertyName= TargetPropertyName;
                  uint newId;
                  if (itemControlPointer.AddReference(referenceInfo, out newId))
                  {
                    reference.Id= newId;
                  }
                  else
                  {
                    return false;
                  }
                  return true;
                };
            }

            // Paste runs inside the using block, so the callback can still use the entity.
            CaretPosition= selection.Start.Paste(
              rtfString, RtfFeatures, RtfFlags, false, callback, result);
          }
          else
          {
            CaretPosition= selection.Start.Paste(
              rtfString, RtfFeatures & ~RtfFeatures.Hyperlink, RtfFlags, false, null, result);
          }
        }
        // If the document held no indices before the paste and the pasted content brings some,
        // FractionTextSize is taken from the pasted content.
        if (!wasIndexed && result.ContainsIndices)
        {
          FractionTextSize= result.FractionTextSize;
        }
        EndChange();
        e.CancelCommand();
        e.Handled= true;
        return;
      }

      // From here the command is cancelled before any text is read, so WPF never inserts plain
      // text itself.
      e.CancelCommand();
      e.Handled= true;

      // A requested format other than text is replaced by Unicode text, or by ANSI text when
      // Unicode is not present. With neither, nothing is inserted.
      if (e.FormatToApply != DataFormats.UnicodeText && e.FormatToApply != DataFormats.Text)
      {
        if (dataObject.GetDataPresent(DataFormats.UnicodeText))
        {
          e.FormatToApply= DataFormats.UnicodeText;
        }
        else if (dataObject.GetDataPresent(DataFormats.Text))
        {
          e.FormatToApply= DataFormats.Text;
        }
        else
        {
          // no suitable data
          return;
        }
      }
      // The string then goes through InsertTextToCurrentPosition, which drops it when it is null
      // or empty.
      var str= e.FormatToApply == DataFormats.UnicodeText
        ? dataObject.GetData(DataFormats.UnicodeText) as string
        : dataObject.GetData(DataFormats.Text) as string;

      InsertTextToCurrentPosition(str);
    }

    private void DataObject_SettingData(object sender, DataObjectSettingDataEventArgs e)
    {
      // A drag with AllowDrag false is cancelled before any data is set.
      if (e.IsDragDrop && !AllowDrag)
      {
        e.CancelCommand();
        e.Handled= true;
        return;
      }
      // Every format other than Text and UnicodeText is cancelled, so WPF does not place its own
      // formats in the data object.
      if (e.Format != DataFormats.Text && e.Format != DataFormats.UnicodeText)
      {
        e.CancelCommand();
        e.Handled= true;
      }

      // For a copy, the Rtf entry is filled from this control's writer using GetWriterArgs, so the
      // clipboard RTF matches the editor's own format.
      if (e.Format == DataFormats.Rtf && !e.IsDragDrop)
      {
        string unicodeText;
        string rtfText;
        bool indexAvailable;
        Selection.GetText(GetWriterArgs(), out rtfText, out unicodeText, out indexAvailable);
        e.DataObject.SetData(DataFormats.Rtf, rtfText);
      }
    }

    #endregion

    #region ======== HELPER CLASSES ========

    /// <summary>
    /// Places specified entity on a platform viewport.
    /// </summary>
    private sealed class ObjectPlacer
    {
      /// <summary>
      /// Starts at the origin and is then set to the first of the bounding box's min and max
      /// points. Each mouse move shifts the entity by the distance from this point to the pointer,
      /// then stores the pointer here.
      /// </summary>
      private Point3d _lastDragLocation= Point3d.Origin;
      private McDbEntity _dbEntity;

      /// <summary>
      /// Returns true only when the jig ends with a Normal result. A null entity, a null result,
      /// any other result code, or an exception gives false. The entity reference is cleared on
      /// every exit.
      /// </summary>
      public bool PlaceObject(McDbEntity dbEntity)
      {
        if (dbEntity == null)
        {
          return false;
        }
        _dbEntity= dbEntity;

        try
        {
          var points= dbEntity.BoundingBox.GetMinMaxPoints();
          if (points != null)
          {
            _lastDragLocation= points[0];
          }
          InputResult result= null;
          using (var jig= new InputJig())
          {
            jig.MouseMove+= OnMouseMove;
            // The entity itself is excluded from the jig, and each mouse move drags it with the
            // pointer.
            jig.ExcludeObject(dbEntity.ID);

            result= jig.GetPoint();
          }
          if (result == null)
          {
            return false;
          }
          return result.Result == InputResult.ResultCode.Normal;
        }
        catch
        {
          return false;
        }
        finally
        {
          _dbEntity= null;
        }
      }

      private void OnMouseMove(object sender, Pelvira.DatabaseServices.InputEventArgs e)
      {
        Point3d newLocation= e.Point;
        // The displacement is the pointer minus the last location. Moving from (0,0,0) to (10,5,0)
        // shifts the entity by (10,5,0), and then the entity is updated.
        Matrix3d transform= Matrix3d.Displacement(e.Point - _lastDragLocation);
        _dbEntity.Transform(transform);
        _lastDragLocation= newLocation;
        _dbEntity.Update();
      }
    }

    #endregion
  }
}
