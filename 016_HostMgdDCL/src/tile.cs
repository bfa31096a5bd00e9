using HostMgd.EditorInput;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace HostMgd.DCL
{
    /// <summary>
    /// Base for single-control tiles. Dialog attributes (key, value, width and so on) are
    /// dependency properties so GetAttr can read them by name through reflection.
    /// </summary>
    public class tile : UserControl, ITile
    {
        /// <summary>
        /// Maps width/height and fixed_width/fixed_height onto the WPF sizing properties; only the
        /// width pair also drives HorizontalAlignment. IsEnabled follows is_enabled one way, so set
        /// is_enabled rather than IsEnabled.
        /// </summary>
        public void SetBindings()
        {
            FixedSizeBinder.Binds(this,
                                   MinWidthProperty, WidthProperty,
                                   "width",
                                   "fixed_width",
                                   HorizontalAlignmentProperty
                                );

            FixedSizeBinder.Binds(this,
                                   MinHeightProperty, HeightProperty,
                                   "height",
                                   "fixed_height",
                                   null
                                  );

            SetBinding(IsEnabledProperty, new Binding()
            {
                Source=this,
                Path = new PropertyPath( nameof(is_enabled)),
                Mode = BindingMode.OneWay
            });
        }

        public tile()
        {
            // Must run in the constructor so the bindings exist before any attribute is assigned.
            SetBindings();
        }

        #region Dependency Properties section

        #region read only

        #endregion

        #region read/write

        public string key
        {
            get { return (string)GetValue(keyProperty); }
            set { SetValue(keyProperty, value); }
        }

        // Using a DependencyProperty as the backing store for key.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty keyProperty =
            DependencyProperty.Register("key", typeof(string), typeof(tile), new UIPropertyMetadata(""));

        public double width
        {
            get { return (double)GetValue(widthProperty); }
            set { SetValue(widthProperty, value); }
        }

        // Using a DependencyProperty as the backing store for width.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty widthProperty =
            DependencyProperty.Register("width", typeof(double), typeof(tile), new UIPropertyMetadata(0.0));

        public string value
        {
            get { return (string)GetValue(valueProperty); }
            set { SetValue(valueProperty, value); }
        }

        // Using a DependencyProperty as the backing store for value.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty valueProperty =
            DependencyProperty.Register("value", typeof(string), typeof(tile), new UIPropertyMetadata(""));

        /// <summary>
        /// Defaults to 1; passed into the action expression as $reason.
        /// </summary>
        public int reason
        {
            get { return (int)GetValue(reasonProperty); }
            set { SetValue(reasonProperty, value); }
        }

        // Using a DependencyProperty as the backing store for reason.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty reasonProperty =
            DependencyProperty.Register("reason", typeof(int), typeof(tile), new UIPropertyMetadata(1));

        public string client_data
        {
            get { return (string)GetValue(client_dataProperty); }
            set { SetValue(client_dataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for client_data.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty client_dataProperty =
            DependencyProperty.Register("client_data", typeof(string), typeof(tile), new UIPropertyMetadata(""));

        public double height
        {
            get { return (double)GetValue(heightProperty); }
            set { SetValue(heightProperty, value); }
        }

        // Using a DependencyProperty as the backing store for height.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty heightProperty =
            DependencyProperty.Register("height", typeof(double), typeof(tile), new UIPropertyMetadata(0.0));

        public Alignment alignment
        {
            get { return (Alignment)GetValue(alignmentProperty); }
            set { SetValue(alignmentProperty, value); }
        }

        // Using a DependencyProperty as the backing store for alignment.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty alignmentProperty =
            DependencyProperty.Register("alignment", typeof(Alignment), typeof(tile), new UIPropertyMetadata(Alignment.Left));

        public bool fixed_width
        {
            get { return (bool)GetValue(fixed_widthProperty); }
            set { SetValue(fixed_widthProperty, value); }
        }

        // Using a DependencyProperty as the backing store for fixed_width.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty fixed_widthProperty =
            DependencyProperty.Register("fixed_width", typeof(bool), typeof(tile), new UIPropertyMetadata(false));

        public bool fixed_height
        {
            get { return (bool)GetValue(fixed_heightProperty); }
            set { SetValue(fixed_heightProperty, value); }
        }

        // Using a DependencyProperty as the backing store for fixed_height.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty fixed_heightProperty =
            DependencyProperty.Register("fixed_height", typeof(bool), typeof(tile), new UIPropertyMetadata(false));

        public bool is_enabled
        {
            get { return (bool)GetValue(is_enabledProperty); }
            set { SetValue(is_enabledProperty, value); }
        }

        // Using a DependencyProperty as the backing store for is_enabled.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty is_enabledProperty =
            DependencyProperty.Register("is_enabled", typeof(bool), typeof(tile), new UIPropertyMetadata(true));

        public string mnemonic
        {
            get { return (string)GetValue(mnemonicProperty); }
            set { SetValue(mnemonicProperty, value); }
        }

        // Using a DependencyProperty as the backing store for mnemonic.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty mnemonicProperty =
            DependencyProperty.Register("mnemonic", typeof(string), typeof(tile), new UIPropertyMetadata(""));

        #endregion

        #endregion

        #region Private methods

        /// <summary>
        /// Script set by ActionTile; while null or empty, TileExpr.Evaluate returns it unchanged
        /// and OnActionTile receives that value.
        /// </summary>
        private string Expr = null;

        // quote strings and escape embedded quotes
        static private string Escape(string v)
        {
            // Only quotes are escaped, not backslashes, unlike TileExpr.Escape; no code in this
            // class calls it.
            return "\"" + v.Replace("\"", "\\\"") + "\"";
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// False while SetTile writes the value, so the change it causes does not fire an action.
        /// </summary>
        public bool bUserChanging = true;

        /// <summary>
        /// Public so derived tiles and their control handlers can raise the action.
        /// </summary>
        public void fireActionTile()
        {
            if (OnActionTile != null && bUserChanging == true)
            {
                // reason is written with ToString() under the current culture; an int has no
                // decimal separator, so culture does not change it.
                string expr = TileExpr.Evaluate(Expr, key, GetTile(), GetReason().ToString(), GetClientData());
                OnActionTile(expr);
            }
            // Runs even when nothing fired, re-arming user changes that a tile had cleared.
            bUserChanging = true;
        }

        /// <summary>
        /// Adds the click point as $x and $y, written with InvariantCulture so the decimal
        /// separator is always '.'.
        /// </summary>
        protected void fireActionImageTile(Point pt)
        {
            if (OnActionTile != null && bUserChanging == true)
            {
                string expr = TileExpr.Evaluate(Expr, key, GetTile(), GetReason().ToString(), GetClientData(),
                    pt.X.ToString(CultureInfo.InvariantCulture), pt.Y.ToString(CultureInfo.InvariantCulture));
                OnActionTile(expr);
            }
            bUserChanging = true;
        }
        #endregion

        #region Public methods
        #region Dialog hosted tiles

        public virtual string GetTile()
        {
            return this.value;
        }

        /// <summary>
        /// Clears bUserChanging while writing so the value-change handler does not raise an action
        /// for script-driven updates, and sets it again afterwards for the user's next change.
        /// </summary>
        public virtual void SetTile(string newValue)
        {
            bUserChanging = false;
            this.value = newValue;
            bUserChanging = true;
        }
        /// <summary>
        /// Mode 4 and any value outside 0..4 are ignored.
        /// </summary>
        public void ModeTile(int newMode)
        {
            switch (newMode)
            {
                case 0: // Mode.Enabled:
                    is_enabled = true;
                    break;

                case 1: // Mode.ReadOnly:
                    is_enabled = false;
                    break;

                case 2: // Mode.ShowTab:
                    // For a Panel every focusable visible child is queued for focus, so the last
                    // one wins once the queued calls run.
                    if (Content is Panel)
                    {
                        foreach (object child in (Content as Panel).Children)
                        {

                            if (child is UIElement &&
                                (child as UIElement).Focusable &&
                                (child as UIElement).IsVisible)
                            {
                                KeyboardNavigationHack.Focus(child as UIElement);
                            }
                        }
                    }
                    else
                    {
                        var ctl = Content as UIElement;
                        if (ctl != null && ctl.Focusable && ctl.IsVisible)
                        {
                            KeyboardNavigationHack.Focus(ctl);
                        }
                    }

                    break;

                // Only TextBox children of a Panel get focus and have their text selected;
                // non-Panel content is ignored in this mode.
                case 3: // Mode.ShowEdit:
                    {
                        if (Content is Panel)
                        {
                            foreach (object child in (Content as Panel).Children)
                            {
                                UIElement ctl = child as UIElement;
                                if (ctl != null && ctl is TextBox &&
                                    ctl.Focusable && ctl.IsVisible)
                                {
                                    // Focus is immediate here, unlike the queued focus in mode 2.
                                    ctl.Focus();
                                    (ctl as TextBox).SelectAll();
                                }
                            }
                        }
                    }
                    break;
                case 4: // Mode.ContextMenu:
                    break;
            }
        }

        /// <summary>
        /// Replaces any earlier handler and expression rather than adding to them.
        /// </summary>
        public void ActionTile(HostMgd.DCL.ActionTileEvent onTile, string expr)
        {
            this.OnActionTile = onTile;
            this.Expr = expr;
        }

        public string GetAttr(string attribute)
        {
            // Looks up a public property by exact, case-sensitive name; unknown names return null
            // instead of throwing.
            var prop = this.GetType().GetProperty(attribute);
            if (prop == null)
                return null;
            var value = prop.GetValue(this, null);
            if (value == null)
                return null;

            // bool.ToString() returns "True" or "False"
            // need sent to dialog as "true" or "false"
            if (value is bool)
            {
                // Lowercase "true"/"false" because the dialog script expects those words.
                var bValue = (bool)value;
                if (bValue)
                    return "true";
                else
                    return "false";
            }

            // use InvariantCulture to use "." as separator regardless
            // of patform setting
            return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        }

        public int GetReason()
        {
            return reason;
        }

        public void SetReason(int newValue)
        {
            reason = newValue;
        }

        public string GetClientData()
        {
            return client_data;
        }

        public void SetClientData(string newValue)
        {
            client_data = newValue;
        }


        public event ActionTileEvent OnActionTile;
        #endregion
        #endregion

        /// <summary>
        /// Width and Height default to NaN (auto) so the layout sizes tiles until the fixed-size
        /// bindings set a value; every tile gets a margin of 3.
        /// </summary>
        static tile()
        {
            WidthProperty.OverrideMetadata(typeof(tile),
                new FrameworkPropertyMetadata(double.NaN));
            HeightProperty.OverrideMetadata(typeof(tile),
                new FrameworkPropertyMetadata(double.NaN));
            MinWidthProperty.OverrideMetadata(typeof(tile),
                new FrameworkPropertyMetadata(0.0));
            MinHeightProperty.OverrideMetadata(typeof(tile),
                new FrameworkPropertyMetadata(0.0));

            HorizontalAlignmentProperty.OverrideMetadata(typeof(tile),
                new FrameworkPropertyMetadata(HorizontalAlignment.Stretch));
            VerticalAlignmentProperty.OverrideMetadata(typeof(tile),
                new FrameworkPropertyMetadata(VerticalAlignment.Stretch));
            MarginProperty.OverrideMetadata(typeof(tile),
                new FrameworkPropertyMetadata(new Thickness(3)));

        }
    }
}
