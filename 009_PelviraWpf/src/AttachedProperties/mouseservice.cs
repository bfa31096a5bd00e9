/*
 * Runs an ICommand with its CommandParameter when a chosen mouse gesture, left click or left
 * double click, happens on an element. BehaviorEvent picks the gesture, and a handler for it is
 * attached only while Command is non-null. CommandChanged attaches or detaches that handler when
 * the command goes to or from null. BehaviorEventChanged moves it when the gesture changes.
 * Handlers read Command and CommandParameter at click time, so replacing the command or parameter
 * needs no rewiring.
 */
using Pelvira;
using System.Windows;
using System.Windows.Input;

namespace Pelvira.Wpf.AttachedProperties
{
    public class MouseService
    {
        public static DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command",
                typeof(ICommand), typeof(MouseService), new UIPropertyMetadata(CommandChanged));

        public static DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter",
                typeof(object), typeof(MouseService), new UIPropertyMetadata(null));

        /// <summary>
        /// Default is LeftDoubleClick, so setting only Command wires double-click behavior.
        /// </summary>
        public static DependencyProperty BehaviorEventProperty =
            DependencyProperty.RegisterAttached("BehaviorEvent",
                typeof(McMouseEvent), typeof(MouseService),
                   new UIPropertyMetadata(McMouseEvent.LeftDoubleClick, BehaviorEventChanged));

        public static void SetBehaviorEvent(DependencyObject target, McMouseEvent value)
        {
            target.SetValue(BehaviorEventProperty, value);
        }

        public static McMouseEvent GetBehaviorEvent(DependencyObject target)
        {
            return (McMouseEvent)target.GetValue(BehaviorEventProperty);
        }

        /// <summary>
        /// Detaches the handler for the old event type, then attaches the handler for the new
        /// type when a command is already set.
        /// </summary>
        private static void BehaviorEventChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var element = target as FrameworkElement;
            if (element != null)
            {
                if (e.OldValue != null)
                {
                    if ((McMouseEvent)e.OldValue == McMouseEvent.LeftDoubleClick)
                    {
                        element.MouseDown -= OnMouseLeftDoubleClick;                        
                    }
                    else if ((McMouseEvent)e.OldValue == McMouseEvent.LeftClick)
                    {
                        element.MouseLeftButtonUp -= OnMouseLeftClick;
                    }
                }
            }

            element = target as FrameworkElement;
            if (element != null && element.GetValue(CommandProperty) != null)
            {
                if (e.NewValue != null)
                {
                    // Only the two known values map to handlers; any other McMouseEvent value
                    // attaches nothing.
                    if ((McMouseEvent)e.NewValue == McMouseEvent.LeftClick)
                    {
                        element.MouseLeftButtonUp += OnMouseLeftClick;
                    }
                    else if ((McMouseEvent)e.NewValue == McMouseEvent.LeftDoubleClick)
                    {
                        element.MouseDown += OnMouseLeftDoubleClick;
                    }
                }
            }
        }

        public static void SetCommand(DependencyObject target, ICommand value)
        {
            target.SetValue(CommandProperty, value);
        }

        public static void SetCommandParameter(DependencyObject target, object value)
        {
            target.SetValue(CommandParameterProperty, value);
        }

        public static object GetCommandParameter(DependencyObject target)
        {
            return target.GetValue(CommandParameterProperty);
        }

        /// <summary>
        /// Wires the handler for the current gesture only on a change from null to a command, and
        /// unwires it on a change back to null. Swapping one non-null command for another changes
        /// no subscriptions.
        /// </summary>
        private static void CommandChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var element = target as FrameworkElement;
            if (element != null)
            {
                McMouseEvent me = (McMouseEvent)element.GetValue(BehaviorEventProperty);
                if (me == McMouseEvent.LeftDoubleClick)
                {
                    if (e.NewValue != null && e.OldValue == null)
                    {
                        element.MouseDown += OnMouseLeftDoubleClick;
                    }
                    else if (e.NewValue == null && e.OldValue != null)
                    {
                        element.MouseDown -= OnMouseLeftDoubleClick;
                    }
                }
                else
                if (me == McMouseEvent.LeftClick)
                {
                    if (e.NewValue != null && e.OldValue == null)
                    {
                        element.MouseLeftButtonUp += OnMouseLeftClick;
                    }
                    else if(e.NewValue == null && e.OldValue != null)
                    {
                        element.MouseLeftButtonUp -= OnMouseLeftClick;
                    }
                }
            }
        }

        /// <summary>
        /// Attached to MouseDown, which fires for every button; the check keeps only the second
        /// press of a left double click. A quick double click raises ClickCount 1, then 2, and only
        /// the second press runs the command.
        /// </summary>
        private static void OnMouseLeftDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && e.ClickCount == 2)
            {
                var element = sender as FrameworkElement;
                if (element != null)
                {
                    var command = (ICommand)element.GetValue(CommandProperty);
                    if (command != null)
                    {
                        var commandParameter = element.GetValue(CommandParameterProperty);
                        // Execute is called directly; CanExecute is not consulted here.
                        command.Execute(commandParameter);
                    }
                }
            } 
        }

        private static void OnMouseLeftClick(object sender, MouseButtonEventArgs e)
        {
            // Raised on left button release, when LeftButton reads Released; only a release
            // reporting ClickCount 1 runs the command.
            if (e.LeftButton == MouseButtonState.Released && e.ClickCount == 1)
            {
                var element = sender as FrameworkElement;
                if (element != null)
                {
                    var command = (ICommand)element.GetValue(CommandProperty);
                    if (command != null)
                    {
                        var commandParameter = element.GetValue(CommandParameterProperty);
                        command.Execute(commandParameter);
                    }
                }
            }            
        }
    }
}
