using HostMgd.EditorInput;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace HostMgd.DCL
{
    /// <summary>
    /// Container counterpart of tile with the same attributes, plus group_name; it is an
    /// ItemsControl so child tiles go in Items.
    /// </summary>
    public class cluster : ItemsControl, ITile
    {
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
                Source = this,
                Path = new PropertyPath(nameof(is_enabled)),
                Mode = BindingMode.OneWay
            });
        }

        public cluster()
        {
            SetBindings();
            // Each cluster gets a generated group name so radio buttons in different clusters do
            // not form one group.
            group_name = RadioPool.Generate();
            // Not focusable itself, so Tab moves straight to the child tiles.
            Focusable = false;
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
        public static readonly DependencyProperty keyProperty =
            DependencyProperty.Register("key", typeof(string), typeof(cluster), new UIPropertyMetadata(""));

        public string value
        {
            get { return (string)GetValue(valueProperty); }
            set { SetValue(valueProperty, value); }
        }

        // Using a DependencyProperty as the backing store for value.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty valueProperty =
            DependencyProperty.Register("value", typeof(string), typeof(cluster), new UIPropertyMetadata(""));

        public int reason
        {
            get { return (int)GetValue(reasonProperty); }
            set { SetValue(reasonProperty, value); }
        }

        // Using a DependencyProperty as the backing store for reason.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty reasonProperty =
            DependencyProperty.Register("reason", typeof(int), typeof(cluster), new UIPropertyMetadata(1));

        public string client_data
        {
            get { return (string)GetValue(client_dataProperty); }
            set { SetValue(client_dataProperty, value); }
        }

        // Using a DependencyProperty as the backing store for client_data.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty client_dataProperty =
            DependencyProperty.Register("client_data", typeof(string), typeof(cluster), new UIPropertyMetadata(""));

        public string group_name
        {
            get { return (string)GetValue(group_nameProperty); }
            set { SetValue(group_nameProperty, value); }
        }

        // Using a DependencyProperty as the backing store for group_name.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty group_nameProperty =
            DependencyProperty.Register("group_name", typeof(string), typeof(cluster), new UIPropertyMetadata(""));

        public double width
        {
            get { return (double)GetValue(widthProperty); }
            set { SetValue(widthProperty, value); }
        }

        // Using a DependencyProperty as the backing store for width.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty widthProperty =
            DependencyProperty.Register("width", typeof(double), typeof(cluster), new UIPropertyMetadata(0.0));

        public double height
        {
            get { return (double)GetValue(heightProperty); }
            set { SetValue(heightProperty, value); }
        }

        // Using a DependencyProperty as the backing store for height.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty heightProperty =
            DependencyProperty.Register("height", typeof(double), typeof(cluster), new UIPropertyMetadata(0.0));

        public Alignment alignment
        {
            get { return (Alignment)GetValue(alignmentProperty); }
            set { SetValue(alignmentProperty, value); }
        }

        // Using a DependencyProperty as the backing store for alignment.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty alignmentProperty =
            DependencyProperty.Register("alignment", typeof(Alignment), typeof(cluster), new UIPropertyMetadata(Alignment.Left));

        public bool fixed_width
        {
            get { return (bool)GetValue(fixed_widthProperty); }
            set { SetValue(fixed_widthProperty, value); }
        }

        // Using a DependencyProperty as the backing store for fixed_width.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty fixed_widthProperty =
            DependencyProperty.Register("fixed_width", typeof(bool), typeof(cluster), new UIPropertyMetadata(false));

        public bool fixed_height
        {
            get { return (bool)GetValue(fixed_heightProperty); }
            set { SetValue(fixed_heightProperty, value); }
        }

        // Using a DependencyProperty as the backing store for fixed_height.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty fixed_heightProperty =
            DependencyProperty.Register("fixed_height", typeof(bool), typeof(cluster), new UIPropertyMetadata(false));

        public bool is_enabled
        {
            get { return (bool)GetValue(is_enabledProperty); }
            set { SetValue(is_enabledProperty, value); }
        }

        // Using a DependencyProperty as the backing store for is_enabled.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty is_enabledProperty =
            DependencyProperty.Register("is_enabled", typeof(bool), typeof(cluster), new UIPropertyMetadata(true));

        public string mnemonic
        {
            get { return (string)GetValue(mnemonicProperty); }
            set { SetValue(mnemonicProperty, value); }
        }

        // Using a DependencyProperty as the backing store for mnemonic.
        // This enables animation, styling, binding, etc...
        public static readonly DependencyProperty mnemonicProperty =
            DependencyProperty.Register("mnemonic", typeof(string), typeof(cluster), new UIPropertyMetadata(""));

        #endregion

        #endregion

        #region Private methods

        private string Expr = null;

        // quote strings and escape embedded quotes
        static private string Escape(string v)
        {
            return "\"" + v.Replace("\"", "\\\"") + "\"";
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Unlike tile, there is no bUserChanging check, so SetTile on a cluster does not suppress
        /// actions.
        /// </summary>
        protected void fireActionTile()
        {
            if (OnActionTile != null)
            {
                string expr = TileExpr.Evaluate(Expr, key, GetTile(), GetReason().ToString(), GetClientData());
                OnActionTile(expr);
            }

        }

        protected void fireActionImageTile(Point pt)
        {
            if (OnActionTile != null)
            {
                // The point is not passed on, so $x and $y stay unset for clusters.
                string expr = TileExpr.Evaluate(Expr, key, GetTile(), GetReason().ToString(), GetClientData());
                OnActionTile(expr);
            }
        }
        #endregion

        #region Public methods
        #region Dialog hosted tiles

        public string GetTile()
        {
            return this.value;
        }

        public void SetTile(string newValue)
        {
            this.value = newValue;
        }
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

                // Focus and context-menu modes have no effect on a cluster.
                case 2: // Mode.ShowTab:
                case 3: // Mode.ShowEdit:
                case 4: // Mode.ContextMenu:
                    break;
            }
        }

        public void ActionTile(HostMgd.DCL.ActionTileEvent onTile, string expr)
        {
            this.OnActionTile = onTile;
            this.Expr = expr;
        }

        public string GetAttr(string attribute)
        {
            var prop = this.GetType().GetProperty(attribute);
            if (prop == null)
                return null;
            var value = prop.GetValue(this, null);
            if (value == null)
                return null;

            // Unlike tile.GetAttr, this uses ToString(): bools come out as "True"/"False" and
            // doubles in the current culture.
            return value.ToString();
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
    }
}
