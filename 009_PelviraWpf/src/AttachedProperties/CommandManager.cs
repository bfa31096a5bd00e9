/*
 * Attached properties that let a WPF command source get its command and parameter from XAML, then
 * build its visible content from that command. Setting Command copies the value by reflection onto
 * the control's own Command property. For buttons and menu items it then adds or removes bindings
 * picked by the decoration flags. Setting CommandParameter is copied the same way, and a
 * DelegateCommand is then told to re-raise its can-execute event. A private IsDecorated marker on
 * each element keeps adding and removing paired, and removal must be given the same flags the add
 * used.
 */
namespace Pelvira.Wpf.AttachedProperties {
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Media;
    using Pelvira.Wpf.ViewModels.Commands;

    public class CommandManager {
        /// <summary>
        /// The change callback does the real work; the attached value itself is read back only by
        /// GetCommand and by OnCommandParameterChanged.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
            "Command", typeof(ICommand), typeof(CommandManager), new PropertyMetadata(default(ICommand), OnCommandChanged));

        /// <summary>
        /// Limits where designers offer this property to ICommandSource types; the accessors
        /// themselves accept any source.
        /// </summary>
        [AttachedPropertyBrowsableForType(typeof(ICommandSource))]
        public static ICommand GetCommand(ICommandSource commandSource) {
            // Objects that are not DependencyObjects cannot hold an attached value, so this getter
            // yields null and the setter below does nothing for them.
            return commandSource is DependencyObject dependencyObject
                ? (ICommand)dependencyObject.GetValue(CommandProperty) : null;
        }
        public static void SetCommand(ICommandSource commandSource, ICommand command) {
            if (commandSource is DependencyObject dependencyObject) {
                dependencyObject.SetValue(CommandProperty, command);
            }
        }
        private static void OnCommandChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e) {
            if (dependencyObject is ICommandSource commandSource) {
                // The command source's own Command CLR property is found by name on its runtime
                // type, so the attached value reaches, for example, ButtonBase.Command; a
                // read-only Command property is left alone and only the decorating below happens.
                var commandProperty = dependencyObject.GetType().GetProperty("Command");
                if (commandProperty.CanWrite) {
                    commandProperty.SetValue(dependencyObject, e.NewValue, null);
                }

                if (dependencyObject is ButtonBase button) {
                    // The flags used are the element's current ones, Text by default for buttons,
                    // so attaching a command to a plain Button binds its Content to
                    // Command.DisplayName; setting the command to null strips what those same
                    // flags added.
                    var decoration = (McButtonDecoration)dependencyObject.GetValue(ButtonDecorationProperty);
                    if (e.NewValue == null) {
                        RemoveDecorationFromButton(button, decoration);
                    }
                    else {
                        AddDecorationToButton(button, decoration);
                    }
                }
                else if (dependencyObject is MenuItem menuItem) {
                    var decoration = (McMenuItemDecoration)dependencyObject.GetValue(MenuItemDecorationProperty);
                    if (e.NewValue == null) {
                        RemoveDecorationFromMenuItem(menuItem, decoration);
                    }
                    else {
                        AddDecorationToMenuItem(menuItem, decoration);
                    }
                }
            }
        }

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached(
            "CommandParameter", typeof(object), typeof(CommandManager), new PropertyMetadata((object)null, OnCommandParameterChanged));

        [AttachedPropertyBrowsableForType(typeof(ICommandSource))]
        public static object GetCommandParameter(ICommandSource commandSource) {
            return commandSource is DependencyObject dependencyObject ?
                dependencyObject.GetValue(CommandParameterProperty) : null;
        }
        public static void SetCommandParameter(ICommandSource commandSource, object parameter) {
            if (commandSource is DependencyObject dependencyObject) {
                dependencyObject.SetValue(CommandParameterProperty, parameter);
            }
        }
        private static void OnCommandParameterChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e) {
            if (dependencyObject is ICommandSource commandSource) {
                var commandParameterProperty = dependencyObject.GetType().GetProperty("CommandParameter");
                if (commandParameterProperty.CanWrite) {
                    commandParameterProperty.SetValue(dependencyObject, e.NewValue, null);
                }
            }
            // This runs whether or not the object is a command source: a DelegateCommand held in
            // the attached Command gets RaiseCanExecuteChanged, because the parameter may change
            // after the command was set.
            if (dependencyObject.GetValue(CommandProperty) is DelegateCommand command) {
                command.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// With the default of Text only, a button with a command shows the display name as its
        /// content, with no image and no tooltip.
        /// </summary>
        public static readonly DependencyProperty ButtonDecorationProperty = DependencyProperty.RegisterAttached(
            "ButtonDecoration", typeof(McButtonDecoration), typeof(CommandManager), new PropertyMetadata(
                McButtonDecoration.Text, OnButtonDecorationChanged));

        [AttachedPropertyBrowsableForType(typeof(ButtonBase))]
        public static McButtonDecoration GetButtonDecoration(ButtonBase button) {
            return (McButtonDecoration)button.GetValue(ButtonDecorationProperty);
        }
        public static void SetButtonDecoration(ButtonBase button, McButtonDecoration decoration) {
            button.SetValue(ButtonDecorationProperty, decoration);
        }
        private static void OnButtonDecorationChanged(DependencyObject dependencyObject,
                                                      DependencyPropertyChangedEventArgs e) {
            // Old flags go to the remove step and new ones to the add step. Remove must run first:
            // AddDecorationToButton returns early while IsDecorated is true, so the other order
            // would leave the old decoration in place. Neither call checks for a command, so
            // changing flags on a button with no command still decorates it.
            var oldDecoration = (McButtonDecoration)e.OldValue;
            var newDecoration = (McButtonDecoration)e.NewValue;
            if (dependencyObject is ButtonBase button) {
                RemoveDecorationFromButton(button, oldDecoration);
                AddDecorationToButton(button, newDecoration);
            }
        }

        /// <summary>
        /// The default holds every flag the add and remove methods test except ToolTip, so a menu
        /// item gets a tooltip only when asked for one.
        /// </summary>
        public static readonly DependencyProperty MenuItemDecorationProperty = DependencyProperty.RegisterAttached(
            "MenuItemDecoration", typeof(McMenuItemDecoration), typeof(CommandManager), new PropertyMetadata(
                McMenuItemDecoration.Header | McMenuItemDecoration.Icon | McMenuItemDecoration.InputGestureText |
                McMenuItemDecoration.IsCheckable | McMenuItemDecoration.IsChecked | McMenuItemDecoration.ItemsSource,
                OnMenuItemDecorationChanged));

        [AttachedPropertyBrowsableForType(typeof(MenuItem))]
        public static McMenuItemDecoration GetMenuItemDecoration(MenuItem menuItem) {
            return (McMenuItemDecoration)menuItem.GetValue(MenuItemDecorationProperty);
        }
        public static void SetMenuItemDecoration(MenuItem menuItem, McMenuItemDecoration decoration) {
            menuItem.SetValue(MenuItemDecorationProperty, decoration);
        }
        private static void OnMenuItemDecorationChanged(DependencyObject dependencyObject,
                                                        DependencyPropertyChangedEventArgs e) {
            // Uses the same remove-then-add order as for buttons, for the same reason: the add
            // step is skipped while IsDecorated is still set.
            var oldDecoration = (McMenuItemDecoration)e.OldValue;
            var newDecoration = (McMenuItemDecoration)e.NewValue;
            if (dependencyObject is MenuItem menuItem) {
                RemoveDecorationFromMenuItem(menuItem, oldDecoration);
                AddDecorationToMenuItem(menuItem, newDecoration);
            }
        }

        /// <summary>
        /// A private marker, set after an add and cleared after a remove. It stops a second add
        /// from stacking bindings or replacing content twice, and it makes remove do nothing on an
        /// element that was never decorated.
        /// </summary>
        private static readonly DependencyProperty IsDecoratedProperty = DependencyProperty.RegisterAttached(
            "IsDecorated", typeof(bool), typeof(CommandManager), new PropertyMetadata(false));

        private static bool GetIsDecorated(DependencyObject dependencyObject) {
            return (bool)dependencyObject.GetValue(IsDecoratedProperty);
        }
        private static void SetIsDecorated(DependencyObject dependencyObject, bool objectIsDecorated) {
            dependencyObject.SetValue(IsDecoratedProperty, objectIsDecorated);
        }

        /// <summary>
        /// The image's Source comes from a style rather than a direct binding, so the DataTrigger
        /// can override it. It normally shows Command.EnabledImage of the nearest ancestor of
        /// parentCommandElementType, and Command.DisabledImage while that ancestor's IsEnabled is
        /// false. Clearing Style, as the remove step does, drops both bindings at once.
        /// </summary>
        private static Image CreateImageElement(Type parentCommandElementType) {
            var imageElement = new Image { Stretch = Stretch.None };

            var imageStyle = new Style(typeof(Image));
            var imageSourceBinding = CreateRelativeSourceBinding(
                parentCommandElementType, "Command.EnabledImage", BindingMode.OneWay);
            imageStyle.Setters.Add(new Setter(Image.SourceProperty, imageSourceBinding));

            var imageDataTrigger = new DataTrigger {
                Binding = CreateRelativeSourceBinding(parentCommandElementType, "IsEnabled", BindingMode.OneWay),
                Value = false
            };
            var disabledImageBinding = CreateRelativeSourceBinding(
                parentCommandElementType, "Command.DisabledImage", BindingMode.OneWay);
            imageDataTrigger.Setters.Add(new Setter(Image.SourceProperty, disabledImageBinding));

            imageStyle.Triggers.Add(imageDataTrigger);

            imageElement.Style = imageStyle;
            return imageElement;
        }
        /// <summary>
        /// FindAncestor walks up from the target element, so these bindings resolve only once the
        /// element sits inside the command element, such as the image and text inside a button's
        /// grid.
        /// </summary>
        private static Binding CreateRelativeSourceBinding(Type sourceElementType, string path,
                                                           BindingMode bindingMode) {
            return new Binding(path) {
                Mode = bindingMode,
                RelativeSource = new RelativeSource {
                    Mode = RelativeSourceMode.FindAncestor,
                    AncestorType = sourceElementType
                }
            };
        }
        /// <summary>
        /// Self bindings read paths on the decorated element itself; for example,
        /// "Command.DisplayName" goes through the element's own Command property, which
        /// OnCommandChanged filled by reflection.
        /// </summary>
        private static Binding CreateSelfBinding(string path, BindingMode bindingMode) {
            return new Binding(path) {
                Mode = bindingMode,
                RelativeSource = new RelativeSource { Mode = RelativeSourceMode.Self }
            };
        }

        private static void AddDecorationToButton(ButtonBase button, McButtonDecoration decoration) {
            if (button == null) return;
            // None adds nothing and leaves IsDecorated false, so a later call with other flags can
            // still decorate the button.
            if (decoration == McButtonDecoration.None) return;
            if ((bool)button.GetValue(IsDecoratedProperty)) return;

            // The flags combine freely: Text and Image give a grid, Text alone gives a Content
            // binding, Image alone gives a bare image, and ToolTip can be added to any of these.
            var hasText = (decoration & McButtonDecoration.Text) != 0;
            var hasImage = (decoration & McButtonDecoration.Image) != 0;

            if (hasText && hasImage) {
                var grid = new Grid();
                // Column 0 sizes to the image, which stays in the default column 0. Column 1 takes
                // the remaining width for the text, which is set 4 units to the right of the
                // image.
                grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(0.0, GridUnitType.Auto)});
                grid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1.0, GridUnitType.Star)});

                var imageElement = CreateImageElement(typeof(ButtonBase));
                var textElement = new TextBlock { Margin = new Thickness(4.0, 0.0, 0.0, 0.0) };
                textElement.SetValue(Grid.ColumnProperty, 1);
                BindingOperations.SetBinding(textElement, TextBlock.TextProperty, 
                    CreateRelativeSourceBinding(typeof(ButtonBase), "Command.DisplayName", BindingMode.OneWay));

                grid.Children.Add(imageElement);
                grid.Children.Add(textElement);

                button.Content = grid;
            }
            else if (hasText) {
                // Content itself is bound here, so no element is created, and the remove step only
                // has to reset Content.
                button.SetBinding(ContentControl.ContentProperty,
                    CreateSelfBinding("Command.DisplayName", BindingMode.OneWay));
            }
            else if (hasImage) {
                button.Content = CreateImageElement(typeof(ButtonBase));
            }

            if ((decoration & McButtonDecoration.ToolTip) != 0) {
                button.SetBinding(FrameworkElement.ToolTipProperty,
                    CreateSelfBinding("Command.Description", BindingMode.OneWay));
            }

            // Flags holding only ToolTip also set the marker, while Content is left untouched.
            button.SetValue(IsDecoratedProperty, true);
        }
        private static void RemoveDecorationFromButton(ButtonBase button, McButtonDecoration decoration) {
            if (button == null) return;
            // Relies on getting the flags the add step used; with other flags, some content or
            // bindings would stay behind even though the marker is cleared.
            if (!(bool)button.GetValue(IsDecoratedProperty)) return;

            var hasText = (decoration & McButtonDecoration.Text) != 0;
            var hasImage = (decoration & McButtonDecoration.Image) != 0;

            if (hasText && hasImage) {
                // The image's style holds the FindAncestor bindings; setting it to null detaches
                // them before Content is set to null below.
                if (button.Content is Grid grid) {
                    foreach (var element in grid.Children) {
                        if (element is Image imageElement) {
                            imageElement.Style = null;
                        }
                    }
                }
            }
            else if (hasImage) {
                // The bare image from the image-only case has its style cleared the same way.
                if (button.Content is Image imageElement) {
                    imageElement.Style = null;
                }
            }

            // Content is cleared only when the flags included text or image, since those
            // replaced it.
            if (hasText || hasImage) {
                button.Content = null;
            }

            if ((decoration & McButtonDecoration.ToolTip) != 0) {
                BindingOperations.ClearBinding(button, FrameworkElement.ToolTipProperty);
            }

            button.SetValue(IsDecoratedProperty, false);
        }

        /// <summary>
        /// Unlike the button version, there is no None check here: with no bits set nothing is
        /// bound, yet the item is still marked decorated.
        /// </summary>
        private static void AddDecorationToMenuItem(MenuItem menuItem, McMenuItemDecoration decoration) {
            if (menuItem == null) return;
            if ((bool)menuItem.GetValue(IsDecoratedProperty)) return;

            if ((decoration & McMenuItemDecoration.Header) != 0) {
                BindingOperations.SetBinding(menuItem, MenuItem.HeaderProperty,
                                             CreateSelfBinding("Command.Header", BindingMode.OneWay));
            }
            if ((decoration & McMenuItemDecoration.Icon) != 0) {
                // The converter reads the three values by position (IsEnabled, EnabledImage,
                // DisabledImage), so the order of these Add calls must match it. It returns a new
                // Image holding whichever source applies.
                var multiBinding = new MultiBinding { Mode = BindingMode.OneWay, Converter = new MultiImageConverter() };
                multiBinding.Bindings.Add(CreateSelfBinding("IsEnabled", BindingMode.OneWay));
                multiBinding.Bindings.Add(CreateSelfBinding("Command.EnabledImage", BindingMode.OneWay));
                multiBinding.Bindings.Add(CreateSelfBinding("Command.DisabledImage", BindingMode.OneWay));
                BindingOperations.SetBinding(menuItem, MenuItem.IconProperty, multiBinding);
            }
            if ((decoration & McMenuItemDecoration.InputGestureText) != 0) {
                BindingOperations.SetBinding(menuItem, MenuItem.InputGestureTextProperty,
                                             CreateSelfBinding("Command.KeyGestureText", BindingMode.OneWay));
            }
            if ((decoration & McMenuItemDecoration.IsCheckable) != 0) {
                // IsCheckable and IsChecked are two-way, so a click that toggles a checkable item
                // writes IsChecked back to the command.
                BindingOperations.SetBinding(menuItem, MenuItem.IsCheckableProperty,
                                             CreateSelfBinding("Command.IsCheckable", BindingMode.TwoWay));
            }
            if ((decoration & McMenuItemDecoration.IsChecked) != 0) {
                BindingOperations.SetBinding(menuItem, MenuItem.IsCheckedProperty,
                                             CreateSelfBinding("Command.IsChecked", BindingMode.TwoWay));
            }
            if ((decoration & McMenuItemDecoration.ItemsSource) != 0) {
                // Command.Subcommands becomes the item's child collection, which gives the command
                // a submenu.
                BindingOperations.SetBinding(menuItem, MenuItem.ItemsSourceProperty,
                                             CreateSelfBinding("Command.Subcommands", BindingMode.OneWay));
            }
            if ((decoration & McMenuItemDecoration.ToolTip) != 0) {
                BindingOperations.SetBinding(menuItem, MenuItem.ToolTipProperty,
                                             CreateSelfBinding("Command.Description", BindingMode.OneWay));
            }

            menuItem.SetValue(IsDecoratedProperty, true);
        }
        private static void RemoveDecorationFromMenuItem(MenuItem menuItem,
                                                         McMenuItemDecoration decoration) {
            if (menuItem == null) return;
            if (!(bool)menuItem.GetValue(IsDecoratedProperty)) return;

            // Each flag clears only its own binding; after ClearBinding, the property falls back
            // to its style or default value.
            if ((decoration & McMenuItemDecoration.Header) != 0) {
                BindingOperations.ClearBinding(menuItem, MenuItem.HeaderProperty);
            }
            if ((decoration & McMenuItemDecoration.Icon) != 0) {
                BindingOperations.ClearBinding(menuItem, MenuItem.IconProperty);
            }
            if ((decoration & McMenuItemDecoration.InputGestureText) != 0) {
                BindingOperations.ClearBinding(menuItem, MenuItem.InputGestureTextProperty);
            }
            if ((decoration & McMenuItemDecoration.IsCheckable) != 0) {
                BindingOperations.ClearBinding(menuItem, MenuItem.IsCheckableProperty);
            }
            if ((decoration & McMenuItemDecoration.IsChecked) != 0) {
                BindingOperations.ClearBinding(menuItem, MenuItem.IsCheckedProperty);
            }
            if ((decoration & McMenuItemDecoration.ItemsSource) != 0) {
                BindingOperations.ClearBinding(menuItem, MenuItem.ItemsSourceProperty);
            }
            if ((decoration & McMenuItemDecoration.ToolTip) != 0) {
                BindingOperations.ClearBinding(menuItem, MenuItem.ToolTipProperty);
            }

            menuItem.SetValue(IsDecoratedProperty, false);
        }

        /// <summary>
        /// Expects values in the order IsEnabled, EnabledImage, DisabledImage. For example, with
        /// IsEnabled false and a DisabledImage source, it returns a new Image showing that source.
        /// If the chosen value is not an ImageSource, for example null, the result is null and the
        /// item shows no icon.
        /// </summary>
        private class MultiImageConverter : IMultiValueConverter {
            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture) {
                var isEnabled = (bool)values[0];
                if (!((isEnabled ? values[1] : values[2]) is ImageSource source)) return null;

                return new Image { Source = source };
            }
            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) {
                // The icon binding is OneWay, so WPF never asks to convert back.
                throw new NotSupportedException();
            }
        }
    }
}
