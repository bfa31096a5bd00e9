using ToolStrip = System.Windows.Controls.ToolBar;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Pelvira.Wpf.AttachedProperties;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.MarkupExtensions;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// The main part runs the current Command. The toggle part opens a list of items, and picking
    /// an item makes its command and parameter the current ones and runs it. Each template part is
    /// looked up by name and may be absent.
    /// </summary>
    [TemplatePart(Name = "PART_CommandButton", Type = typeof(Button))]
    [TemplatePart(Name = "PART_Thumb", Type = typeof(ToggleButton))]
    [TemplatePart(Name = "PART_PopupList", Type = typeof(Popup))]
    public class McSplitButton : ItemsControl, ICommandSource
    {
        #region Dependency Properties

        /// <summary>Gets or sets the triggered command when the button is clicked.</summary>
        /// <remarks remarks="Возвращает или задает вызываемую команду при нажатии кнопки."/>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            "Command",
            typeof(ICommand),
            typeof(McSplitButton));

        /// <summary>Gets or sets a parameter passed to the command when the button is clicked.</summary>
        /// <remarks remarks="Возвращает или задает параметр, передаваемый команде при нажатии кнопки."/>
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            "CommandParameter",
            typeof(object),
            typeof(McSplitButton));

        /// <summary>Gets or sets an element, which will be the destination of the command.</summary>
        /// <remarks remarks="Возвращает или задает элемент, который будет являться получателем команды."/>
        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register(
            "CommandTarget",
            typeof(IInputElement),
            typeof(McSplitButton));

        /// <summary>Gets or sets the data template to the basic command.</summary>
        /// <remarks remarks="Возвращает или задает шаблон данных для главной команды."/>
        public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register(
            "ContentTemplate",
            typeof(DataTemplate),
            typeof(McSplitButton));

        /// <summary>Gets or sets the data template selector to the basic command.</summary>
        /// <remarks remarks="Возвращает или задает селектор шаблона данных для главной команды."/>
        public static readonly DependencyProperty ContentTemplateSelectorProperty = DependencyProperty.Register(
            "ContentTemplateSelector",
            typeof(DataTemplateSelector),
            typeof(McSplitButton));

        /// <summary>Gets or sets the decoration of the main button.</summary>
        /// <remarks remarks="Возвращает или задает оформление главной кнопки."/>
        public static readonly DependencyProperty ItemDecorationProperty = DependencyProperty.Register(
            "ItemDecoration",
            typeof(McButtonDecoration),
            typeof(McSplitButton),
            new FrameworkPropertyMetadata(McButtonDecoration.Text));

        /// <summary>Gets or sets the command executed when the button is clicked.</summary>
        /// <remarks remarks="Возвращает или задает нажатие кнопки команды."/>
        public ICommand Command
        {
            get { return (ICommand) GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>Gets or sets the parameter passed to the command when the button is clicked.</summary>
        /// <remarks remarks="Возвращает или задает параметр, передаваемый команде при нажатии кнопки."/>
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>Gets or sets the element on which the command is executed.</summary>
        /// <remarks remarks="Возвращает или задает элемент, который будет являться получателем команды."/>
        public IInputElement CommandTarget
        {
            get { return (IInputElement) GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        /// <summary>Gets or sets the command template.</summary>
        /// <remarks remarks="Возвращает или задает шаблон команды."/>
        public DataTemplate ContentTemplate
        {
            get { return (DataTemplate) GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        /// <summary>Gets or sets the command template selector.</summary>
        /// <remarks remarks="Возвращает или задает селектор шаблона команды."/>
        public DataTemplateSelector ContentTemplateSelector
        {
            get { return (DataTemplateSelector) GetValue(ContentTemplateSelectorProperty); }
            set { SetValue(ContentTemplateSelectorProperty, value); }
        }

        /// <summary>Gets or sets the decoration of the buttons.</summary>
        /// <remarks remarks="Возвращает или задает оформление кнопок."/>
        public McButtonDecoration ItemDecoration
        {
            get { return (McButtonDecoration) GetValue(ItemDecorationProperty); }
            set { SetValue(ItemDecorationProperty, value); }
        }

        #endregion

        #region Routed Events

        /// <summary>Event processed when selected element.</summary>
        /// <remarks remarks="Событие, обрабатываемое при выборе элемента."/>
        public static readonly RoutedEvent SplitItemSelectedEvent = EventManager.RegisterRoutedEvent(
            "SplitItemSelected",
            RoutingStrategy.Bubble,
            typeof(SplitItemSelectedEventHandler),
            typeof(McSplitButton));

        #endregion

        #region ctor

        /// <summary>
        /// The class handler runs when an item's SplitItemSelected bubbles up to this button,
        /// before instance handlers on the button.
        /// </summary>
        static McSplitButton()
        {
            // Default style
            DefaultStyleKeyProperty.OverrideMetadata(typeof(McSplitButton), new FrameworkPropertyMetadata(
                typeof(McSplitButton)));

            // Handler of events

            EventManager.RegisterClassHandler(
                typeof(McSplitButton),
                SplitItemSelectedEvent,
                new SplitItemSelectedEventHandler(OnSplitItemSelected));
        }

        #endregion

        #region Template elements

        /// <summary>
        ///     Gets main buttons
        /// </summary>
        protected Button CommandButton
        {
            // The part is looked up by name on every access rather than kept in a field.
            get { return Template.FindName("PART_CommandButton", this) as Button; }
        }

        /// <summary>
        ///     Gets the button with a band of glass
        /// </summary>
        protected ToggleButton Thumb
        {
            get { return Template.FindName("PART_Thumb", this) as ToggleButton; }
        }

        /// <summary>
        ///     Gets content band
        /// </summary>
        /// <remarks remarks="Возвращает содержимое ленты."/>
        protected Popup PopupList
        {
            get { return Template.FindName("PART_PopupList", this) as Popup; }
        }

        #endregion

        #region Event handlers

        /// <summary>
        ///     Processing element selection
        /// </summary>
        /// <param name="sender">источник события</param>
        /// <param name="e">Event arguments</param>
        /// <remarks remarks="Обработка события выбора элемента."/>
        private static void OnSplitItemSelected(object sender, SplitItemSelectedEventArgs e)
        {
            // Check the handling of the event
            if (e.Handled)
                return;

            // Check that the event is transmitted from SplitButton
            var splitButton = sender as McSplitButton;
            if (splitButton == null)
                return;

            // Явно нажатый - закрываем список
            var thumb = splitButton.Thumb;
            // If the toggle part or the popup is absent, the event is left unhandled and
            // NeedExecute stays false, so the picked item's command does not run.
            if (thumb == null)
                return;

            var popupList = splitButton.PopupList;
            if (popupList == null)
                return;

            // Получаем нажатую кнопку
            var pressedButton = e.OriginalSource as ButtonBase;
            // Only a button as the original source changes state. Any other source still marks the
            // event handled but leaves NeedExecute false.
            if (pressedButton != null)
            {
                // The list closes before the command runs, because the item's base click only
                // happens after this handler returns.
                thumb.IsChecked = false;
                popupList.IsOpen = false;

                // SetCurrentValue keeps any binding on Command and CommandParameter. The main
                // button then runs the picked command until a bound source pushes a new value.
                splitButton.SetCurrentValue(CommandProperty, pressedButton.Command);
                splitButton.SetCurrentValue(CommandParameterProperty, pressedButton.CommandParameter);

                // This event must be explicitly transferred to the command manager at me
                e.NeedExecute = true;
            }

            // Event handled
            e.Handled = true;
        }

        #endregion

        #region Support for the various elements of the container

        /// <inheritdoc cref="ItemsControl" />
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Use McSplitButtonItem if the item template is not set
            if (ItemTemplate == null && ItemTemplateSelector == null)
                return new McSplitButtonItem();

            // Otherwise, ready-to-use template
            return base.GetContainerForItemOverride();
        }

        /// <inheritdoc cref="ItemsControl" />
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            // Only McSplitButtonItem containers are restyled. With an item template the base
            // container is generated and none of this applies.
            if (element is McSplitButtonItem)
            {
                var button = (McSplitButtonItem) element;

                // Overwrite style of the button:
                //  1. Get sensible defaults for a given parameters
                var defaultButtonStyle = TryFindResource(ToolStrip.ButtonStyleKey) as Style;

                // Apply the default styles
                var defaultStyle = new Style(typeof(McSplitButtonItem), defaultButtonStyle);
                // The default style is sealed before merging. The merge receives it first and the
                // item's own style second.
                defaultStyle.Seal();
                button.Style = MergedStyleExtension.Merge(new[] {defaultStyle, button.Style});

                // We retrieved the command element from the collection of child elements of the main container
                var contentTemplate = ContentTemplate;
                var contentTemplateSelector = ContentTemplateSelector;

                // If the template is installed content of the main container, and it is a command
                if (contentTemplate != null || contentTemplateSelector != null)
                {
                    // With a content template, the item shows its data through that template and
                    // gets its command directly. Otherwise, decoration and command go through the
                    // CommandManager attached properties instead.
                    button.ContentTemplate = contentTemplate;
                    button.ContentTemplateSelector = contentTemplateSelector;
                    // An item that is not an ICommand yields a null command.
                    button.Command = item as ICommand;
                }
                else
                {
                    // Apply the decoration of the main container
                    AttachedProperties.CommandManager.SetButtonDecoration(button, ItemDecoration);

                    // For the rest of the branches can explicitly indicate the command
                    AttachedProperties.CommandManager.SetCommand(button, item as ICommand);
                }

            }
        }

        #endregion

        #region Functions

        /// <inheritdoc />
        /// <summary>Runs Вызывается время от времени, когда был применен к какой-либо внутри этого элемента System.Windows.Controls.Control.Template.  Это позволяет tSystem.Windows.Controls.Control элементов, определенных в<see cref="!:System.Windows.Controls.Control.Template"/> обеспечить ссылку этого класса, пока System.Windows.Controls.Control.Template является созданию и проверки.</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // MAIN BUTTON
            var commandButton = CommandButton;
            // The main button uses the same two modes as the items. Because the bindings use this
            // control as Source, a command picked from the list shows and runs here.
            if (commandButton != null)
            {
                var contentTemplate = ContentTemplate;
                var contentTemplateSelector = ContentTemplateSelector;

                // If the template is installed content of the main container, and it is a command
                if (contentTemplate != null || contentTemplateSelector != null)
                {
                    commandButton.ContentTemplate = contentTemplate;
                    commandButton.ContentTemplateSelector = ContentTemplateSelector;

                    // Check the assignment required properties
                    commandButton.SetBinding(ButtonBase.CommandProperty, new Binding("Command") {Source = this});
                    commandButton.SetBinding(ButtonBase.CommandParameterProperty, new Binding("CommandParameter") {Source = this});
                }
                else
                {
                    // Bindings
                    commandButton.SetBinding(AttachedProperties.CommandManager.ButtonDecorationProperty, new Binding("ItemDecoration") {Source = this});
                    commandButton.SetBinding(AttachedProperties.CommandManager.CommandProperty, new Binding("Command") {Source = this});
                    commandButton.SetBinding(AttachedProperties.CommandManager.CommandParameterProperty, new Binding("CommandParameter") {Source = this});
                }
            }

            // BUTTON GLASS
            var thumb = Thumb;
            if (thumb != null)
            {
                // Both preview handlers mark every press and release on the toggle part as
                // handled, so the ToggleButton's own click handling never runs; its state changes
                // only here.
                thumb.PreviewMouseDown += Thumb_PreviewMouseDown;
                thumb.PreviewMouseUp += Thumb_PreviewMouseUp;
            }
        }


        #endregion

        /// <summary>
        /// A left press on an item inside the open list is passed over so the release can click it.
        /// Any other left press flips the toggle and opens or closes the list to match. Other
        /// buttons uncheck the toggle and close the list.
        /// </summary>
        private void Thumb_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var btn = (ToggleButton) sender;

            if (e.ChangedButton == MouseButton.Left)
            {
                // Handle the release of the event techniques
                var popupList = PopupList;
                if (popupList != null && popupList.IsOpen)
                {
                    var btnPressed = e.OriginalSource as DependencyObject;
                    if (btnPressed != null)
                    {
                        var buttonItem = btnPressed.FindVisualParent<McSplitButtonItem>();
                        if (buttonItem != null)
                        {
                            // Marking the press handled keeps the toggle and the list as they are;
                            // the item is clicked on release in Thumb_PreviewMouseUp.
                            e.Handled = true;
                            return;
                        }
                    }
                }

                // Обрабатывает нажатие кнопки элемента
                bool bNewState = ((btn.IsChecked == null) || !btn.IsChecked.Value);
                // A null IsChecked counts as unchecked, so the first press opens the list.
                btn.IsChecked = bNewState;
                if (popupList != null)
                    popupList.IsOpen = bNewState;
            }
            else
            {
                // Removes the 'shift'
                btn.IsChecked = false;

                var popupList = PopupList;
                if (popupList != null && popupList.IsOpen)
                    popupList.IsOpen = false;
            }

            // The event is computed
            e.Handled = true;
        }

        /// <summary>
        /// Because the press was handled, an item never gets a normal click, so a left release over
        /// an item calls DoClick instead. Every release is marked handled, including releases
        /// outside any item.
        /// </summary>
        private void Thumb_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
            {
                // Handle the release of the event techniques
                var btnPressed = e.OriginalSource as DependencyObject;
                if (btnPressed != null)
                {
                    var elementButton = btnPressed.FindVisualParent<McSplitButtonItem>();
                    if (elementButton != null)
                    {
                        // DoClick does nothing for a disabled item.
                        elementButton.DoClick();
                    }
                }
            }

            // The event is computed
            e.Handled = true;
        }
    }
}
