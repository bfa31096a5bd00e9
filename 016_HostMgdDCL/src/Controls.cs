/*
 * Implements the WPF side of DCL dialogs: cluster subclasses that frame and stack child tiles, the
 * button and edit_box tiles, a panel that shares spare space among children, a control that
 * instantiates a DataTemplate, and the static Dialogs facade that drives it all. Dialogs keeps
 * static state: loaded units keyed by integer id, the current content and window, and two stacks
 * with one entry per open, possibly nested, dialog. The expected call order is LoadDialog, then
 * NewDialog, then tile setup calls, then StartDialog, which blocks until an accept or cancel
 * action calls DoneDialog. Lists and images are filled between StartList/EndList and
 * StartImage/EndImage, which keep the selected tile in a static field.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Brushes = System.Windows.Media.Brushes;
using System.Windows.Data;

namespace HostMgd.DCL
{
    /// <summary>
    /// A cluster drawn with a labelled frame whose children stack top to bottom; the label text
    /// comes from the label property below.
    /// </summary>
    public class boxed_column : cluster
    {
        /// <summary>
        /// Each cluster class registers its own "label" property under its own owner type, so the
        /// shared name does not clash; the default is an empty string.
        /// </summary>
        public static readonly System.Windows.DependencyProperty labelProperty =
            System.Windows.DependencyProperty.Register(
                "label", typeof(string), typeof(boxed_column),
                new System.Windows.UIPropertyMetadata(""));

        public boxed_column()
        {
            // The frame comes from the control template stored under this key, and the items panel
            // is built for vertical orientation; both are set per instance.
            Template = Templates.ControlTemplate("boxed_column_template");
            ItemsPanel = Templates.ItemsPanelTemplate(Orientation.Vertical);
        }

        public string label
        {
            get { return (string)GetValue(labelProperty); }
            set { SetValue(labelProperty, value); }
        }
    }

    /// <summary>
    /// Same as boxed_column, but it uses the radio-column template key.
    /// </summary>
    public class boxed_radio_column : cluster
    {
        public static readonly System.Windows.DependencyProperty labelProperty =
            System.Windows.DependencyProperty.Register(
                "label", typeof(string), typeof(boxed_radio_column),
                new System.Windows.UIPropertyMetadata(""));

        public boxed_radio_column()
        {
            Template = Templates.ControlTemplate("boxed_radio_column_template");
            ItemsPanel = Templates.ItemsPanelTemplate(Orientation.Vertical);
        }

        public string label
        {
            get { return (string)GetValue(labelProperty); }
            set { SetValue(labelProperty, value); }
        }
    }

    /// <summary>
    /// A framed cluster whose children are laid out horizontally and which uses the radio-row
    /// template.
    /// </summary>
    public class boxed_radio_row : cluster
    {
        public static readonly System.Windows.DependencyProperty labelProperty =
            System.Windows.DependencyProperty.Register(
                "label", typeof(string), typeof(boxed_radio_row),
                new System.Windows.UIPropertyMetadata(""));

        public boxed_radio_row()
        {
            Template = Templates.ControlTemplate("boxed_radio_row_template");
            ItemsPanel = Templates.ItemsPanelTemplate(Orientation.Horizontal);
        }

        public string label
        {
            get { return (string)GetValue(labelProperty); }
            set { SetValue(labelProperty, value); }
        }
    }

    /// <summary>
    /// A framed cluster with a horizontal items panel, using the boxed-row template.
    /// </summary>
    public class boxed_row : cluster
    {
        public static readonly System.Windows.DependencyProperty labelProperty =
            System.Windows.DependencyProperty.Register(
                "label", typeof(string), typeof(boxed_row),
                new System.Windows.UIPropertyMetadata(""));

        public boxed_row()
        {
            Template = Templates.ControlTemplate("boxed_row_template");
            ItemsPanel = Templates.ItemsPanelTemplate(Orientation.Horizontal);
        }

        public string label
        {
            get { return (string)GetValue(labelProperty); }
            set { SetValue(labelProperty, value); }
        }
    }

    /// <summary>
    /// A tile whose Content is a WPF Button built from the "button" template; each click is passed
    /// on as an image-tile action together with a point inside the button.
    /// </summary>
    public class button : tile
    {
        public static readonly System.Windows.DependencyProperty is_defaultProperty =
            System.Windows.DependencyProperty.Register(
                "is_default", typeof(bool), typeof(button),
                new System.Windows.UIPropertyMetadata(false));

        public static readonly System.Windows.DependencyProperty is_cancelProperty =
            System.Windows.DependencyProperty.Register(
                "is_cancel", typeof(bool), typeof(button),
                new System.Windows.UIPropertyMetadata(false));

        /// <summary>
        /// Defaults to true, as does allow_accept, while is_default, is_cancel and is_help default
        /// to false.
        /// </summary>
        public static readonly System.Windows.DependencyProperty is_tab_stopProperty =
            System.Windows.DependencyProperty.Register(
                "is_tab_stop", typeof(bool), typeof(button),
                new System.Windows.UIPropertyMetadata(true));

        public static readonly System.Windows.DependencyProperty is_helpProperty =
            System.Windows.DependencyProperty.Register(
                "is_help", typeof(bool), typeof(button),
                new System.Windows.UIPropertyMetadata(false));

        public static readonly System.Windows.DependencyProperty allow_acceptProperty =
            System.Windows.DependencyProperty.Register(
                "allow_accept", typeof(bool), typeof(button),
                new System.Windows.UIPropertyMetadata(true));

        public static readonly System.Windows.DependencyProperty labelProperty =
            System.Windows.DependencyProperty.Register(
                "label", typeof(string), typeof(button),
                new System.Windows.UIPropertyMetadata(""));

        /// <summary>
        /// Static, so every button instance shares it: it holds the last click position that fell
        /// inside a button, and it starts at (0,0).
        /// </summary>
        private static Point pt_default = new Point();

        public button()
        {
            // The template must yield a Button, because the Click hookup below casts Content with
            // as and dereferences the result.
            Content = Templates.CreateFromTemplate<Button>("button");

            (Content as Button).Click += new RoutedEventHandler(inner_Click);
       }

        static button()
        {
            // These overrides run once for the button type, before any instance exists, and change
            // its defaults only: a fixed height of 3.0 and a value of "1".
            fixed_heightProperty
                .OverrideMetadata(
                    typeof(button),
                    new System.Windows.UIPropertyMetadata(true));

            heightProperty
                .OverrideMetadata(
                    typeof(button),
                    new System.Windows.UIPropertyMetadata(3.0));

            valueProperty
                .OverrideMetadata(
                    typeof(button),
                    new System.Windows.UIPropertyMetadata("1"));
        }

        private void inner_Click(object sender, RoutedEventArgs e)
        {
            // The position is relative to this tile, so the bounds test below compares it with
            // ActualWidth and ActualHeight.
            Point pt = System.Windows.Input.Mouse.GetPosition(this);
            // Only a point strictly inside the tile is kept. For an 80x24 button, a mouse click at
            // (10,5) is stored. If the click comes from the keyboard while the mouse is at
            // (-30,200), the stored point from an earlier click is reused, and that point may come
            // from another button.
            if (pt.X > 0 && pt.Y > 0 && pt.X < ActualWidth && pt.Y < ActualHeight)
            {
                pt_default = pt;
            }

            // The chosen point is handed to fireActionImageTile, inherited from tile, for both
            // mouse and non-mouse clicks.
            fireActionImageTile(pt_default);
        }

        public bool is_default
        {
            get { return (bool)GetValue(is_defaultProperty); }
            set { SetValue(is_defaultProperty, value); }
        }

        public bool is_cancel
        {
            get { return (bool)GetValue(is_cancelProperty); }
            set { SetValue(is_cancelProperty, value); }
        }
    
        public bool is_tab_stop
        {
            get { return (bool)GetValue(is_tab_stopProperty); }
            set { SetValue(is_tab_stopProperty, value); }
        }

        public bool is_help
        {
            get { return (bool)GetValue(is_helpProperty); }
            set { SetValue(is_helpProperty, value); }
        }
 
        public bool allow_accept
        {
            get { return (bool)GetValue(allow_acceptProperty); }
            set { SetValue(allow_acceptProperty, value); }
        }

        public string label
        {
            get { return (string)GetValue(labelProperty); }
            set { SetValue(labelProperty, value); }
        }
    }

    /// <summary>
    /// Unlike boxed_column, it assigns no Template, so it gets only the vertical items panel and no
    /// frame.
    /// </summary>
    public class column : cluster
    {
        public static readonly System.Windows.DependencyProperty labelProperty =
            System.Windows.DependencyProperty.Register(
                "label", typeof(string), typeof(column),
                new System.Windows.UIPropertyMetadata(""));

        public column()
        {
            ItemsPanel = Templates.ItemsPanelTemplate(Orientation.Vertical);
        }

        public string label
        {
            get { return (string)GetValue(labelProperty); }
            set { SetValue(labelProperty, value); }
        }
    }

    public partial class DataControl : ContentControl
    {
        /// <summary>
        /// Holds the DataTemplate whose loaded content becomes this control's Content.
        /// </summary>
        public static readonly DependencyProperty ContentDataTemplateProperty =
            DependencyProperty.Register(
                "ContentDataTemplate", typeof(DataTemplate), typeof(DataControl),
                new UIPropertyMetadata(null));

        public static readonly DependencyProperty DataTypeProperty =
            DependencyProperty.Register(
                "DataType", typeof(Type), typeof(DataControl),
                new UIPropertyMetadata(null));

        public DataControl()
        {
            // The XAML part is loaded before the bindings below are set up, so any
            // ContentDataTemplate it assigns is already in place when the DataType binding reads
            // it.
            InitializeComponent();

            // Content follows ContentDataTemplate through DataTemplateLoader, so each change of
            // template builds a new element tree, and a null template gives null Content. OneWay
            // keeps changes to Content from being written back.
            SetBinding(
                ContentProperty, new Binding
                {
                    Source = this,
                    Path = new PropertyPath("ContentDataTemplate"),
                    Mode = BindingMode.OneWay,
                    Converter = new DataTemplateLoader(),
                });

            // Source is read once, here, so DataType tracks the template present when this
            // constructor runs; assigning another ContentDataTemplate later does not move this
            // binding. TwoWay also writes changes to DataType back into that template.
            SetBinding(
                DataTypeProperty, new Binding
                {
                    Source = ContentDataTemplate,
                    Path = new PropertyPath("DataType"),
                    Mode = BindingMode.TwoWay,
                });
        }

        public DataTemplate ContentDataTemplate
        {
            get { return (DataTemplate)GetValue(ContentDataTemplateProperty); }
            set { SetValue(ContentDataTemplateProperty, value); }
        }

        public Type DataType
        {
            get { return (Type)GetValue(DataTypeProperty); }
            set { SetValue(DataTypeProperty, value); }
        }
    }

    /// <summary>
    /// A converter that turns a DataTemplate into a fresh instance of its content; it is used by
    /// DataControl's Content binding.
    /// </summary>
    [ValueConversion(typeof(object), typeof(DataTemplate))]
    public class DataTemplateLoader : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything that is not a DataTemplate, including null, converts to null. Otherwise
            // LoadContent builds a new tree on every call, so no element is shared between
            // conversions.
            DataTemplate dataTemplate = value as DataTemplate;
            return (dataTemplate == null) ? null : dataTemplate.LoadContent();
        }

        public object ConvertBack(
            object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns null for any input. The OneWay binding in DataControl never calls it.
            return null;
        }

        #endregion

    }

    /// <summary>
    /// The root cluster of a DCL dialog; children stack vertically, and its value mirrors its
    /// label.
    /// </summary>
    public class dialog : cluster
    {
        public static readonly System.Windows.DependencyProperty initial_focusProperty =
            System.Windows.DependencyProperty.Register(
                "initial_focus", typeof(string), typeof(dialog),
                new System.Windows.UIPropertyMetadata(""));

        public static readonly System.Windows.DependencyProperty labelProperty =
            System.Windows.DependencyProperty.Register(
                "label", typeof(string), typeof(dialog),
                new System.Windows.UIPropertyMetadata(""));

        public dialog()
        {
            ItemsPanel = Templates.ItemsPanelTemplate(Orientation.Vertical);
            // Binding value to label one way makes reading the dialog's value return its title,
            // while writing value does not change the label.
            SetBinding(valueProperty, new Binding
            {
                Source = this,
                Path = new PropertyPath("label"),
                Mode = BindingMode.OneWay,
            });
        }

        static dialog()
        {
            // Sets the default margin for dialog instances to 3 on every side, leaving other types
            // unchanged.
            MarginProperty
                .OverrideMetadata(
                    typeof(dialog),
                    new FrameworkPropertyMetadata(new System.Windows.Thickness(3)));
        }

        /// <summary>
        /// Holds the name of the tile that should get focus first. Dialogs.ModeTile writes it when
        /// focus is requested before the window has loaded.
        /// </summary>
        public string initial_focus
        {
            get { return (string)GetValue(initial_focusProperty); }
            set { SetValue(initial_focusProperty, value); }
        }

        public string label
        {
            get { return (string)GetValue(labelProperty); }
            set { SetValue(labelProperty, value); }
        }
    }

    /// <summary>
    /// The procedural DCL entry points. Every call works on the static current content and window,
    /// so only one dialog at a time receives calls: the top of the stacks, or the dialog just
    /// created by NewDialog.
    /// </summary>
    public static class Dialogs
    {
        /// <summary>
        /// Set by StartList and cleared by EndList; AddList adds only to this tile.
        /// </summary>
        private static IListTile listTile = null;
        /// <summary>
        /// Set by StartImage and cleared by EndImage; the image drawing calls draw only on this
        /// tile.
        /// </summary>
        private static IImageTile imageTile = null;
        /// <summary>
        /// Written by DoneDialog and returned by StartDialog; it starts as Cancel.
        /// </summary>
        private static int DialogResult = (int)DialogResults.Cancel;
        /// <summary>
        /// Holds the last id handed out. Ids start at 1 and are never reused, and 0 is kept as
        /// LoadDialog's failure value.
        /// </summary>
        private static int unitsId = 0;
        private static Dictionary<int, Unit> units = new Dictionary<int, Unit>();
        /// <summary>
        /// The dialog that receives tile calls, with its window below; NewDialog sets both, and
        /// StartDialog and DoneDialog restore the parent dialog.
        /// </summary>
        private static Content content = null;
        private static Window window = null;
        /// <summary>
        /// Parallel stacks with one entry per dialog created by NewDialog and not yet closed; the
        /// top is the innermost dialog. DoneDialog pops windows, and StartDialog pops contents
        /// after the modal call returns.
        /// </summary>
        private static Stack<Content> contents = new Stack<Content>();
        private static Stack<Window> windows = new Stack<Window>();

        /// <summary>
        /// Returns the new unit id, or 0 after showing the exception text in a message box.
        /// </summary>
        public static int LoadDialog(Stream From)
        {
            try
            {
                // ++unitsId is evaluated before the Unit constructor runs, so a failed load still
                // uses up an id. For example: success gives 1, a failure uses 2 and returns 0, and
                // the next success gives 3.
                units.Add(++unitsId, new Unit(From));
                return unitsId;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                return 0;
            }
        }

        /// <summary>
        /// Same contract as the Stream overload; the string is passed unchanged to Unit's
        /// constructor.
        /// </summary>
        public static int LoadDialog(string From)
        {
            try
            {
                units.Add(++unitsId, new Unit(From));
                return unitsId;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
                return 0;
            }
        }

        /// <summary>
        /// Removing an unknown id does nothing, because Dictionary.Remove just returns false.
        /// </summary>
        public static void UnloadDialog(int Id)
        {
            units.Remove(Id);
        }

        /// <summary>
        /// Returns true only when the named dialog was created and pushed. It returns false for an
        /// unknown id, a dialog the unit cannot create, or a dialog with no accept or cancel key.
        /// Every tile first receives OnTile and Expr as its action.
        /// </summary>
        public static bool NewDialog(int Id, string Name, ActionTileEvent OnTile, string Expr)
        {
            if (units.ContainsKey(Id))
            {
                // The out parameter replaces the static window even if CreateDialog returns null;
                // a dialog that cannot be shown then puts back the open parent's content and
                // window, if there is one. On success, both the content and the window are pushed
                // so they stay paired by depth.
                content = units[Id].CreateDialog(Name, out window);
                if (content != null)
                {
                    // At least one of the two keys is required, because only those tiles are wired
                    // to DoneDialog below.
                    if (String.IsNullOrEmpty(content.AcceptKey) && String.IsNullOrEmpty(content.CancelKey))
                    {
                        MessageBox.Show(String.Format("Dialog '{0}'\n has neither an OK nor a CANCEL button", Name));
                        // Falls back to the parent dialog if one is open. With no parent, content
                        // becomes null, and window keeps the value CreateDialog produced, which
                        // was never pushed.
                        content = contents.Count > 0 ? contents.Peek() : null;
                        window = windows.Count > 0 ? windows.Peek() : window;
                        return false;
                    }
                    // Ensures ConvertLib.FillBackgroundStruct runs at most once: right after the
                    // first image tile gets its action. It does not run at all if the dialog has
                    // no image tile.
                    bool backgroundPending = true;
                    foreach (ITile tile in content.EnumTiles)
                    {
                        tile.ActionTile(OnTile, Expr);
                        if (backgroundPending && tile is IImageTile)
                        {
                            ConvertLib.FillBackgroundStruct();
                            backgroundPending = false;
                        }
                    }
                    // These run after the loop, so the accept and cancel tiles get their closing
                    // actions last. They reach the tiles through the static content, which already
                    // points at the new dialog. Each lambda ignores its argument.
                    ActionTile(content.AcceptKey, (s) => { DoneDialog((int)DialogResults.OK); }, "");
                    ActionTile(content.CancelKey, (s) => { DoneDialog((int)DialogResults.Cancel); }, "");
                    // The content and window are pushed together, only on success, so the two
                    // stacks keep the same depth.
                    contents.Push(content);
                    windows.Push(window);
                }
                // Reached when CreateDialog returned null, in which case the open parent becomes
                // current again.
                if (content == null && contents.Count > 0)
                {
                    content = contents.Peek();
                    window = windows.Peek();
                    return false;
                }
                // True here only if content is the newly pushed dialog; false means no dialog
                // existed to fall back to.
                return content != null;
            }
            return false;
        }

        /// <summary>
        /// Returns Error when there is no current dialog. Otherwise it returns whatever DoneDialog
        /// recorded in DialogResult.
        /// </summary>
        public static int StartDialog()
        {
            if (content == null || window == null)
            {
                return (int)DialogResults.Error;
            }
            // Handlers are attached on every call; DoneDialog detaches them before it closes the
            // window.
            window.Loaded += new RoutedEventHandler(OnLoaded);
            window.Closing += new System.ComponentModel.CancelEventHandler(OnClosing);
            if (window.IsLoaded)
            {
                // Recursive DCL calling: Avoid calling this window as a modal window while the parent window is already a modal.
                return DialogResult;
            }
            else
            {
                // Blocks until the window closes, normally through DoneDialog, which has already
                // popped the window stack and stored the result. Example: with A and B open, B's
                // cancel leaves windows=[A]; after this returns, contents=[A] and content is A.
                HostMgd.ApplicationServices.Application.ShowModalWindow(null, window, false);

                // We get here after closing our dialog.
                if (contents.Count > 0)
                {
                    contents.Pop();
                }
                // When the outermost dialog closes, the stack is empty and content keeps referring
                // to the closed dialog.
                if (contents.Count > 0)
                {
                    content = contents.Peek();
                }
                return DialogResult;
            }
        }

        /// <summary>
        /// Runs when the window first loads and applies initial focus, including any name stored in
        /// dialog.initial_focus by ModeTile.
        /// </summary>
        private static void OnLoaded(object sender, EventArgs e)
        {
            if (content == null)
            {
                return;
            }
            content.SetInitialFocus();
        }

        /// <summary>
        /// Marks the content as already closing, so DoneDialog does not call Close again. WPF does
        /// not allow Close on a window that is already closing.
        /// </summary>
        private static void OnClosing(object sender, EventArgs e)
        {
            if (window == null || content == null)
            {
                return;
            }
            content.IsClosing = true;
        }

        /// <summary>
        /// Does nothing without a current dialog. Otherwise it closes the current window unless it
        /// is already closing, makes the parent window current, and records Result for StartDialog.
        /// </summary>
        public static void DoneDialog(int Result)
        {
            if (content == null || window == null)
            {
                return;
            }
            // Newly built delegates still detach the earlier ones, because delegates for the same
            // static method compare equal. Detaching before Close also keeps OnClosing from
            // setting IsClosing for this programmatic close.
            window.Loaded -= new RoutedEventHandler(OnLoaded);
            window.Closing -= new System.ComponentModel.CancelEventHandler(OnClosing);
            // If the window is already closing, the flag is cleared instead of calling Close, so
            // the content can be used again.
            if (content.IsClosing)
            {
                content.IsClosing = false;
            }
            else
            {
                window.Close();
            }
            // Pops only the window stack; the matching content pop happens in StartDialog after
            // the modal call returns.
            if (windows.Count > 0)
            {
                windows.Pop();
            }
            if (windows.Count > 0)
            {
                window = windows.Peek();
            }
            DialogResult = Result;
        }

        /// <summary>
        /// Without a current dialog, the call does nothing; otherwise the value goes to the named
        /// tile's SetTile.
        /// </summary>
        public static void SetTile(string Name, string Value)
        {
            if (content == null)
            {
                return;
            }
            content.Tile(Name).SetTile(Value);
        }

        /// <summary>
        /// Returns an empty string when no dialog is current.
        /// </summary>
        public static string GetTile(string Name)
        {
            if (content == null)
            {
                return "";
            }
            return content.Tile(Name).GetTile();
        }

        /// <summary>
        /// Between NewDialog and StartDialog, a FocusOn request for an enabled tile is saved as the
        /// dialog's initial_focus, and OnLoaded applies it. Any other mode, a disabled tile, or a
        /// loaded window goes straight to the tile. When content is set, window must not be null,
        /// and content.Root is cast to dialog.
        /// </summary>
        public static void ModeTile(string Name, int Mode)
        {
            if (content == null)
            {
                return;
            }
            else if (!(window.IsLoaded) &&
                     Mode == (int)TileModes.FocusOn && (content.Tile(Name) as tile).is_enabled)
            {
                (content.Root as dialog).initial_focus = Name;
            }
            else
            {
                content.Tile(Name).ModeTile(Mode);
            }
        }

        /// <summary>
        /// Returns an empty string when no dialog is current; otherwise it returns the named tile's
        /// answer for that attribute.
        /// </summary>
        public static string GetAttr(string Name, string Attribute)
        {
            if (content == null)
            {
                return "";
            }
            return content.Tile(Name).GetAttr(Attribute);
        }

        /// <summary>
        /// Public entry point, also used by NewDialog to wire the accept and cancel tiles.
        /// </summary>
        public static void ActionTile(string Name, ActionTileEvent OnTile, string Expr)
        {
            if (content == null)
            {
                return;
            }
            content.Tile(Name).ActionTile(OnTile, Expr);
        }

        /// <summary>
        /// Does nothing without a current dialog or an accept key. Otherwise it runs fireActionTile
        /// on the accept tile, the tile NewDialog wired to DoneDialog with OK.
        /// </summary>
        public static void FireAcceptTile()
        {
            if (content == null)
            {
                return;
            }
            if (String.IsNullOrEmpty(content.AcceptKey))
            {
                return;
            }
            (content.Tile(content.AcceptKey) as tile).fireActionTile();
        }

        public static void StartList(string Name, int Mode, int Index)
        {
            if (content == null)
            {
                return;
            }
            // If the tile is missing or is not a list, listTile becomes null, and later AddList
            // calls log errors until another StartList succeeds.
            listTile = content.Tile(Name) as IListTile;
            if (listTile != null)
            {
                (listTile as tile).bUserChanging = false;
                // The mode and index are stored on the list for its Add calls to use.
                // bUserChanging is cleared for the whole fill and is set back in EndList for
                // non-popup lists.
                listTile.mode = Mode;
                listTile.index = Index;
                // Only the Clear mode empties the list here; other modes leave its items in place.
                if (Mode == (int)ListBoxModes.Clear)
                {
                    listTile.Clear();
                }
            }
            else
            {
                Trace.TraceError(String.Format("DCL.Dialogs.StartList: tile '{0}' not found or is not a list", Name));
            }
        }

        /// <summary>
        /// Adds to the list chosen by the last successful StartList; with no list selected, it only
        /// logs.
        /// </summary>
        public static void AddList(string Value)
        {
            if (listTile != null)
            {
                listTile.Add(Value);
            }
            else
            {
                Trace.TraceError("DCL.Dialogs.AddList: list not selected");
            }
        }

        /// <summary>
        /// Ends the fill. Without a selected list, it does nothing.
        /// </summary>
        public static void EndList()
        {
            if (listTile == null)
            {
                return;
            }
            // A popup list gets its value set to "0" instead of having bUserChanging restored.
            if (listTile is popup_list)
            {
                (listTile as tile).SetTile("0");
            }
            else
            {
                (listTile as tile).bUserChanging = true;
            }
            // Clearing the selection makes every AddList call need a new StartList.
            listTile = null;
        }

        /// <summary>
        /// Selects the image tile for the drawing calls that follow; a missing or non-image tile
        /// leaves imageTile null.
        /// </summary>
        public static void StartImage(string Name)
        {
            if (content == null)
            {
                return;
            }
            imageTile = content.Tile(Name) as IImageTile;
            if (imageTile == null)
            {
                Trace.TraceError(String.Format("DCL.Dialogs.StartImage: tile '{0}' not found or is not a image", Name));
            }
        }

        /// <summary>
        /// Coordinates and color are passed unchanged to the selected image tile.
        /// </summary>
        public static void FillImage(int x1, int y1, int width, int height, int color)
        {
            if (imageTile != null)
            {
                imageTile.FillImage(x1, y1, width, height, color);
            }
            else
            {
                Trace.TraceError("DCL.Dialogs.FillImage: image not selected");
            }
        }

        public static void VectorImage(int x1, int y1, int x2, int y2, int color)
        {
            if (imageTile != null)
            {
                imageTile.VectorImage(x1, y1, x2, y2, color);
            }
            else
            {
                Trace.TraceError("DCL.Dialogs.VectorImage: image not selected");
            }
        }

        /// <summary>
        /// Unlike the other drawing calls, failures here are caught and shown in a message box, so
        /// a bad slide does not abort the caller.
        /// </summary>
        public static void SlideImage(int x1, int y1, int width, int height, string slideName)
        {
            if (imageTile != null)
            {
                try
                {
                    imageTile.SlideImage(x1, y1, width, height, slideName);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.ToString());
                }
            }
            else
            {
                Trace.TraceError("DCL.Dialogs.SlideImage: image not selected");
            }
        }

        /// <summary>
        /// Clears the selection unconditionally, even when no image was selected.
        /// </summary>
        public static void EndImage()
        {
            imageTile = null;
        }

        /// <summary>
        /// Returns the tile's width rounded to an int, or 0 when there is no dialog or the tile is
        /// missing.
        /// </summary>
        public static int DimXTile(string Name)
        {
            if (content == null)
            {
                return 0;
            }
            tile t = content.Tile(Name) as tile;
            if (t == null)
            {
                Trace.TraceError(String.Format("DCL.Dialogs.DimXTile: tile '{0}' not found", Name));
                return 0;
            }
            double w = t.Width; // The 'Width' can have auto resizing by the host environment.
            // Width is NaN when no explicit width was set. The fallback is then the larger of the
            // inner content's MinWidth and the tile's MinWidth; tile.Content must be a
            // FrameworkElement.
            if (Double.IsNaN(w))
            {
                w = Math.Max((t.Content as FrameworkElement).MinWidth, t.MinWidth);
            }
            // Math.Round rounds halves to even by default. For example, an inner MinWidth of 75.4
            // and a tile MinWidth of 60 give 75, while 74.5 gives 74.
            return (int)Math.Round(w);
        }

        /// <summary>
        /// Same as DimXTile, using Height, MinHeight and the same NaN fallback.
        /// </summary>
        public static int DimYTile(string Name)
        {
            if (content == null)
            {
                return 0;
            }
            tile t = content.Tile(Name) as tile;
            if (t == null)
            {
                Trace.TraceError(String.Format("DCL.Dialogs.DimYTile: tile '{0}' not found", Name));
                return 0;
            }
            double h = t.Height; // The 'Height' can have auto resizing by the host environment.
            if (Double.IsNaN(h))
            {
                h = Math.Max((t.Content as FrameworkElement).MinHeight, t.MinHeight);
            }
            return (int)Math.Round(h);
        }
    }

    /// <summary>
    /// Interaction logic for DialogWindow.xaml
    /// </summary>
    public partial class DialogWindow : Window
    {
        public DialogWindow()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// This DistributedPanel is mostly used to arranges the child cell-elements of a cluster.
    /// The goal is to divide the available width (horizontal), available height (vertical) between the child tile whenever there is extra available space available that needs to be distributed.
    /// </summary>
    public class DistributedPanel : Panel
    {
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register(
                "Orientation", typeof(Orientation), typeof(DistributedPanel),
                new UIPropertyMetadata(Orientation.Horizontal));

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Ignores availableSize and measures every child without limits. The desired size is the
        /// sum along the orientation and the largest child across it, so it may be larger than the
        /// space offered.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            if (base.Children.Count == 0)
            {
                return new Size(0, 0);
            }
            else
            {
                // Measure each child using infinite size.
                List<double> widths = new List<double>();
                List<double> heights = new List<double>();
                foreach (UIElement i in base.Children)
                {
                    i.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
                    widths.Add(i.DesiredSize.Width);
                    heights.Add(i.DesiredSize.Height);
                }

                // This will use the greatest child width for vertical layout. 
                // While for horizontal, total child width will apply.
                // Same is also true for heights.
                double width = this.Orientation == Orientation.Horizontal ? widths.Sum() : widths.Max();
                double height = this.Orientation == Orientation.Vertical ? heights.Sum() : heights.Max();

                return new Size(width, height);
            }
        }

        /// <summary>
        /// Spreads the difference between the final size and the total desired size evenly over the
        /// children, along the orientation. Across it, each child gets the larger of the final size
        /// and the largest desired size.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            // Obtain total measured size
            if (base.Children.Count == 0)
            {
                return finalSize;
            }
            else
            {
                List<double> widths = new List<double>();
                List<double> heights = new List<double>();
                int count = 0;
                foreach (UIElement i in base.Children)
                {
                    widths.Add(i.DesiredSize.Width);
                    heights.Add(i.DesiredSize.Height);
                    count++;
                }
                // These totals use the same rule as MeasureOverride, so the spare space is
                // measured against what the panel asked for.
                double totalWidth = this.Orientation == Orientation.Horizontal ? widths.Sum() : widths.Max();
                double totalHeight = this.Orientation == Orientation.Vertical ? heights.Sum() : heights.Max();

                // Origin
                Point org = new Point(0.0, 0.0);

                // Example: a final width of 300 with children 50, 100 and 90 wide gives a total of
                // 240 and a share of 20. The widths become 70, 120 and 110, at x=0, 70 and 190. A
                // final width below the total makes the share negative, so each child shrinks by
                // the same amount.
                if (this.Orientation == Orientation.Horizontal)
                {
                    // Distribute extra width
                    double w = (finalSize.Width - totalWidth ) / count; // Shared width between the elements.

                    // The cross axis never drops below the tallest child, even if finalSize is
                    // smaller.
                    double h = Math.Max(totalHeight, finalSize.Height);

                    foreach (UIElement i in base.Children)
                    {
                        // Normalize to arrange sizes again
                        Rect rect = new Rect(org, new Size(w + i.DesiredSize.Width, h));
                        // Each child is placed at the running origin, which then moves by the
                        // width just given.
                        i.Arrange(rect);

                        // Prepare next origin
                        org.Offset(rect.Width, 0.0);
                    }

                    return new Size(org.X, h); // Will return the initial finalSize.
                }
                else
                {
                    // Distribute extra height
                    double h = (finalSize.Height - totalHeight) / count; // Shared height between the elements.

                    // The vertical case mirrors the horizontal one: each child gets its desired
                    // height plus the share, and the full cross width.
                    double w = Math.Max(totalWidth, finalSize.Width);

                    // Stack each child at a time
                    foreach (UIElement i in base.Children)
                    {
                        // Normalize to arrange sizes again
                        Rect rect = new Rect(org, new Size(w, i.DesiredSize.Height + h));
                        i.Arrange(rect);

                        // Prepare next origin
                        org.Offset(0.0, rect.Height);
                    }

                    // The returned height is the sum of the arranged heights, which equals
                    // finalSize.Height whenever the children fit.
                    return new Size(w, org.Y); // Will return the initial finalSize.
                }
            }
        }
    }


    /// <summary>
    /// A tile whose Content is a Grid from the "edit_box" template. Focus changes and the Enter key
    /// on its text box drive the tile's action.
    /// </summary>
    public class edit_box : tile
    {
        public static readonly System.Windows.DependencyProperty labelProperty =
            System.Windows.DependencyProperty.Register(
                "label", typeof(string), typeof(edit_box),
                new System.Windows.UIPropertyMetadata(""));

        public static readonly System.Windows.DependencyProperty edit_widthProperty =
            System.Windows.DependencyProperty.Register(
                "edit_width", typeof(double), typeof(edit_box),
                new System.Windows.UIPropertyMetadata(0d));

        public static readonly System.Windows.DependencyProperty edit_limitProperty =
            System.Windows.DependencyProperty.Register(
                "edit_limit", typeof(int), typeof(edit_box),
                new System.Windows.UIPropertyMetadata(0));

        public static readonly System.Windows.DependencyProperty errmsgProperty =
            System.Windows.DependencyProperty.Register(
                "errmsg", typeof(string), typeof(edit_box),
                new System.Windows.UIPropertyMetadata(""));

        public static readonly System.Windows.DependencyProperty allow_acceptProperty =
            System.Windows.DependencyProperty.Register(
                "allow_accept", typeof(bool), typeof(edit_box),
                new System.Windows.UIPropertyMetadata(false));

        public static readonly System.Windows.DependencyProperty fixed_width_fontProperty =
            System.Windows.DependencyProperty.Register(
                "fixed_width_font", typeof(bool), typeof(edit_box),
                new System.Windows.UIPropertyMetadata(false));

        public edit_box()
        {
            // The template's Grid must have a TextBox as its second child, because all three
            // hookups below cast Children[1] and dereference the result.
            Content = Templates.CreateFromTemplate<Grid>("edit_box");

            (((System.Windows.UIElement)((System.Windows.Controls.Panel)(Content as System.Windows.Controls.Grid)).Children[1])
                as System.Windows.Controls.TextBox).GotFocus += new RoutedEventHandler(editText_GotFocus);
            (((System.Windows.UIElement)((System.Windows.Controls.Panel)(Content as System.Windows.Controls.Grid)).Children[1])
                as System.Windows.Controls.TextBox).LostFocus += new RoutedEventHandler(editText_LostFocus);

            (((System.Windows.UIElement)((System.Windows.Controls.Panel)(Content as System.Windows.Controls.Grid)).Children[1])
                as System.Windows.Controls.TextBox).PreviewKeyDown += new System.Windows.Input.KeyEventHandler(OnPreviewKeyDown);
        }

        /// <summary>
        /// Gives edit boxes a fixed height of 3.0 by default, like button, leaving other tile types
        /// unchanged.
        /// </summary>
        static edit_box()
        {
            fixed_heightProperty
                .OverrideMetadata(
                    typeof(edit_box),
                    new System.Windows.UIPropertyMetadata(true));

            heightProperty
                .OverrideMetadata(
                    typeof(edit_box),
                    new System.Windows.UIPropertyMetadata(3.0));
        }

        /// <summary>
        /// Each time the text box gets focus, the tile calls ModeTile with the current-value mode.
        /// </summary>
        private void editText_GotFocus(object sender, RoutedEventArgs e)
        {
            ModeTile((int)TileModes.CurrentValue);
        }

        /// <summary>
        /// Leaving the text box always fires the action as a user change. This happens even after
        /// Enter has already fired it.
        /// </summary>
        private void editText_LostFocus(object sender, RoutedEventArgs e)
        {
            bUserChanging = true;
            reason = (int)ActionReasons.UnknownReason; // Not really 'UnknownReason'.
            fireActionTile();
        }

        /// <summary>
        /// Enter sets the reason to Return whatever allow_accept is, so the Return reason stays
        /// until the next event sets another.
        /// </summary>
        private void OnPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter)
            {
                reason = (int)ActionReasons.Return;
                // When allow_accept is true, the key is left unhandled and nothing fires here, so
                // the key goes on to the parent.
                if (!allow_accept)
                {
                    bUserChanging = true;
                    fireActionTile();
                    e.Handled = true; // Don't pass this key event directly to the parent object that may trigger an unwanted acceptance of the dialog.
                }
            }
        }

        public string label
        {
            get { return (string)GetValue(labelProperty); }
            set { SetValue(labelProperty, value); }
        }

        public double edit_width
        {
            get { return (double)GetValue(edit_widthProperty); }
            set { SetValue(edit_widthProperty, value); }
        }

        public int edit_limit
        {
            get { return (int)GetValue(edit_limitProperty); }
            set { SetValue(edit_limitProperty, value); }
        }

        public string errmsg
        {
            get { return (string)GetValue(errmsgProperty); }
            set { SetValue(errmsgProperty, value); }
        }

        public bool allow_accept
        {
            get { return (bool)GetValue(allow_acceptProperty); }
            set { SetValue(allow_acceptProperty, value); }
        }

        public bool fixed_width_font
        {
            get { return (bool)GetValue(fixed_width_fontProperty); }
            set { SetValue(fixed_width_fontProperty, value); }
        }
    }

}
