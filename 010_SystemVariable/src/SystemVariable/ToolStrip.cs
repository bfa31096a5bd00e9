/*
 * A fixed-height bar control with four image buttons (save, load, settings, help), a separator and
 * a search box, laid out left to right with the search box taking the space that is left. The
 * constructor builds the children and wires their events, then styles them, lays them out and
 * sizes the bar. Button clicks are re-raised as the bar's own events with the bar as sender.
 * Search changes and mouse-wheel turns from the search box are passed on to the bar's listeners.
 * Size changes re-run the layout, and back-colour changes re-run the styling, which resets images,
 * tooltips and search-box colours.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using SysVarMonitor;
using Button = SysVarMonitor.Button;

namespace SystemVariable
{
    public class ToolStrip : Control
    {
        private Color colorEnabledText = Color.Black;
        private Color colorDisabledText = Color.Gray;

        private Button btnSave;
        private Button btnLoad;

        /// <summary>
        /// Starts hidden, so the layout leaves no room for it until it is made visible.
        /// </summary>
        private SysVarMonitor.ToolStripSeparator sepFirst;

        private Button btnSettings;
        private Button btnHelp;

        private SearchTextBox tbSearch;

        private ToolTip tltpTips;


        // EVENTS
        public event EventHandlers.SearchChanged SearchChanged;
        public event EventHandler LoadButtonClicked;
        public event EventHandler SaveButtonClicked;
        public event EventHandler SettingsButtonClicked;
        public event EventHandler HelpButtonClicked;


        // CONSTRUCTORS
        public ToolStrip ()
        {
            this.btnSave = new Button();
            this.btnSave.BackgroundImageLayout = ImageLayout.Center;
            VisualStyleManager.SetupCustomToolStripImageButton(this.btnSave);
            this.btnSave.Click += new EventHandler(btnSave_Click);

            this.btnLoad = new Button();
            this.btnLoad.BackgroundImageLayout = ImageLayout.Center;
            VisualStyleManager.SetupCustomToolStripImageButton(this.btnLoad);
            this.btnLoad.Click += new EventHandler(btnLoad_Click);

            this.sepFirst = new SysVarMonitor.ToolStripSeparator();
            this.sepFirst.AutoSize = false;
            this.sepFirst.Visible = false;

            this.btnSettings = new Button();
            this.btnSettings.BackgroundImageLayout = ImageLayout.Center;
            VisualStyleManager.SetupCustomToolStripImageButton(this.btnSettings);
            this.btnSettings.Click += new EventHandler(btnSettings_Click);
            // Hidden from the start; while hidden it takes no horizontal space, so the help button
            // sits in its slot.
            this.btnSettings.Visible = false;

            this.btnHelp = new Button();
            this.btnHelp.BackgroundImageLayout = ImageLayout.Center;
            VisualStyleManager.SetupCustomToolStripImageButton(this.btnHelp);
            this.btnHelp.Click += new EventHandler(btnHelp_Click);

            this.tbSearch = new SearchTextBox();
            this.tbSearch.BorderStyle = BorderStyle.FixedSingle;
            this.tbSearch.IsRealTimeSearch = true;
            this.tbSearch.SearchChanged += new EventHandlers.SearchChanged(tbSearch_SearchChanged);
            this.tbSearch.MouseWheel += new MouseEventHandler(tbSearch_MouseWheel);

            
            this.tltpTips = new ToolTip();


            // CONTROL
            this.AutoSize = false;
            // This starting height is replaced by updateInitialHeight. The SizeChanged handler is
            // not attached yet, so this line does not trigger a layout, and updateSize is called
            // directly below.
            this.Height = 24;
            this.SizeChanged += new EventHandler(ToolStrip_SizeChanged);
            this.BackColorChanged += new EventHandler(ToolStrip_BackColorChanged);
            this.Click += new EventHandler(ToolStrip_Click);
            
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.sepFirst);
            this.Controls.Add(this.btnSettings);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.tbSearch);

            // Styling runs before layout. updateInitialHeight runs last: when it changes Height,
            // SizeChanged fires and updateSize lays the children out again for the measured
            // height.
            updateToolStrip();
            UpdateLocalization();
            updateSize();
            updateInitialHeight();
        }



        // EVENT HANDLERS
        private void ToolStrip_SizeChanged(object sender, System.EventArgs e)
        {
            updateSize();
        }

        private void ToolStrip_BackColorChanged(object sender, System.EventArgs e)
        {
            updateToolStrip();
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // The null check skips the call when nothing has subscribed. The sender is the bar
            // itself, not the inner button, so listeners never see the child controls.
            if (SaveButtonClicked != null)
                SaveButtonClicked(this, e);
        }

        private void btnLoad_Click(object sender, System.EventArgs e)
        {
            if (LoadButtonClicked != null)
                LoadButtonClicked(this, e);
        }

        private void btnSettings_Click(object sender, System.EventArgs e)
        {
            if (SettingsButtonClicked != null)
                SettingsButtonClicked(this, e);
        }

        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            if (HelpButtonClicked != null)
                HelpButtonClicked(this, e);
        }

        private void tbSearch_SearchChanged(object sender, EventArgs.SearchChanged e)
        {
            // If the search box is no longer active but still holds focus, focus moves to the bar.
            // Unlike the button events, the event is forwarded with the search box as sender.
            if (!this.tbSearch.IsActive && this.tbSearch.ContainsFocus)
                this.Focus();
            if (SearchChanged != null)
                SearchChanged(sender, e);
        }

        private void tbSearch_MouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel position is relative to the search box, so it is mapped through screen
            // coordinates into the bar's client coordinates and raised as the bar's own
            // MouseWheel. For example, with the box at Left 100 and Top 2, a wheel turn at (5, 3)
            // becomes (105, 5).
            Point point = ((Control)sender).PointToScreen(e.Location);
            point = this.PointToClient(point);
            MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta);
            OnMouseWheel(me);
           
        }

        private void ToolStrip_Click(object sender, System.EventArgs e)
        {
            // A click on the bar's empty area refreshes the search field and takes focus away from
            // it.
            tbSearch.UpdateSearchField();
            Focus();
        }

        /// <summary>
        /// Only tooltip texts are set here. The search box's placeholder text is read from
        /// localization in updateSearchFieldState, so it changes only through updateToolStrip or
        /// UpdateColors.
        /// </summary>
        public void UpdateLocalization()
        {
            tltpTips.SetToolTip(this.btnSave, SystemVariableLocalization.ToolStrip_SaveTip);
            tltpTips.SetToolTip(this.btnLoad, SystemVariableLocalization.ToolStrip_LoadTip);
            tltpTips.SetToolTip(this.btnSettings, SystemVariableLocalization.ToolStrip_SettingsTip);
            tltpTips.SetToolTip(this.btnHelp, SystemVariableLocalization.ToolStrip_HelpTip);
            tltpTips.SetToolTip(this.tbSearch, SystemVariableLocalization.ToolStrip_SearchTip);
        }


        // PROPERTIES
        public string SearchText
        {
            get { return tbSearch.Text; }
            set 
            { 
                tbSearch.Text = value;
                // Setting the text also moves focus into the search box.
                tbSearch.Focus();
            }
        }

        public void UpdateColors()
        {
            updateToolStrip();
        }

        public Color EnabledTextColor
        {
            get { return colorEnabledText; }
            set
            {
                // The comparison avoids a full restyle when the same colour is set again.
                if (colorEnabledText != value)
                {
                    colorEnabledText = value;
                    updateToolStrip();
                }
            }
        }

        public Color DisabledTextColor
        {
            get { return colorDisabledText; }
            set
            {
                if (colorDisabledText != value)
                {
                    colorDisabledText = value;
                    updateToolStrip();
                }
            }
        }

        public bool IsSearchInEdit
        {
            get { return tbSearch.IsInEdit; }
        }


        // METHODS
        private void updateSize()
        {
            // Update Left & Width
            int current_left = 2;

            //btnSave:
            btnSave.Top = 1;
            // Buttons are square: height is the client height minus one pixel above and below. A
            // hidden control still gets a position, but current_left does not advance past it, so
            // the next control takes its place. With client height 22, each button is 20×20, Save
            // sits at 2 and Load at 22.
            btnSave.Height = ClientSize.Height - btnSave.Top * 2;
            btnSave.Width = btnSave.Height;

            btnSave.Left = current_left;
            if (btnSave.Visible)
                current_left += btnSave.Width;

            //btnLoad:
            btnLoad.Top = 1;
            btnLoad.Height = ClientSize.Height - btnLoad.Top * 2;
            btnLoad.Width = btnLoad.Height;

            btnLoad.Left = current_left;
            if (btnLoad.Visible)
                current_left += btnLoad.Width;

            //sepFirst:
            sepFirst.Top = 5;
            sepFirst.Height = ClientSize.Height - sepFirst.Top * 2;

            // The separator is drawn 3 px after the cursor. When it is visible, the cursor
            // advances by its width plus 3 px on each side.
            sepFirst.Left = current_left + 3;
            if (sepFirst.Visible)
                current_left += sepFirst.Width + 3 + 3;

            //btnSettings:
            btnSettings.Top = 1;
            btnSettings.Height = ClientSize.Height - btnSettings.Top * 2;
            btnSettings.Width = btnSettings.Height;

            btnSettings.Left = current_left;
            if (btnSettings.Visible)
                current_left += btnSettings.Width;

            //btnHelp:
            btnHelp.Top = 1;
            btnHelp.Height = ClientSize.Height - btnHelp.Top * 2;
            btnHelp.Width = btnHelp.Height;

            btnHelp.Left = current_left;
            if (btnHelp.Visible)
                current_left += btnHelp.Width;



            //tbSearch:
            tbSearch.Top = 2;
            tbSearch.Height = ClientSize.Height - tbSearch.Top * 2;
            // Take maximum free space into edit field (but not less than 30px):
            int search_width = ClientSize.Width - current_left - 2;
            // The search box is capped at 150 px and then kept 2 px from the right edge. Otherwise
            // it fills the remaining space, but never narrower than 30 px, even if that runs past
            // the right edge. Example with height 22 and only Save, Load and Help visible:
            // current_left is 62. At width 300, 236 px are free, so the box is 150 wide at Left
            // 148. At width 150 it is 86 wide at Left 62. At width 80 it is 30 wide at Left 62 and
            // overhangs the edge.
            if (search_width > 150)
            {
                tbSearch.Width = 150;
                tbSearch.Left = ClientSize.Width - tbSearch.Width - 2;
            }
            else
            {
                if (search_width < 30)
                    search_width = 30;
                tbSearch.Width = search_width;
                tbSearch.Left = current_left;
            }

        }

        /// <summary>
        /// This is the full restyle, run on construction, on BackColor changes, on text-colour
        /// changes and through UpdateColors. It resets search-box colours and placeholder, button
        /// images, all tooltips and separator colours.
        /// </summary>
        private void updateToolStrip()
        {
            updateSearchFieldState();
            updatePinViewModeState();
            updateHideViewModeState();
            updateFollowViewModeState();
            updateReadOnlyViewModeState();

            this.sepFirst.MainColor = VisualStyleManager.ToolStripSeparatorMainColor;
            this.sepFirst.ShadowColor = VisualStyleManager.ToolStripSeparatorShadowColor;
        }

        private void updateSearchFieldState()
        {
            this.tbSearch.DefaultText = SystemVariableLocalization.ToolStrip_SearchLabel;
            this.tbSearch.ActiveTextColor = colorEnabledText;
            this.tbSearch.DefaultTextColor = colorDisabledText;
            // The search box takes the bar's BackColor, which is why BackColorChanged leads here.
            this.tbSearch.BackColor = BackColor;
            this.tbSearch.UpdateSearchField();
            this.tltpTips.SetToolTip(this.tbSearch, SystemVariableLocalization.ToolStrip_SearchTip);
        }

        private void updatePinViewModeState()
        {
            // The image is always 16×16, whatever the button size. The ImageLayout.Center set in
            // the constructor centres it inside the square button.
            Size size = new Size(16 * 1, 16 * 1);

            this.btnSave.BackgroundImage = ListViewImages.SaveFile(size);
            this.tltpTips.SetToolTip(this.btnSave, SystemVariableLocalization.ToolStrip_SaveTip);
        }

        private void updateHideViewModeState()
        {
            Size size = new Size(16 * 1, 16 * 1);

            this.btnLoad.BackgroundImage = ListViewImages.LoadFile(size);
            this.tltpTips.SetToolTip(this.btnLoad, SystemVariableLocalization.ToolStrip_LoadTip);
        }

        private void updateFollowViewModeState()
        {
            Size size = new Size(16 * 1, 16 * 1);

            this.btnSettings.BackgroundImage = ListViewImages.Settings(size);
            this.tltpTips.SetToolTip(this.btnSettings, SystemVariableLocalization.ToolStrip_SettingsTip);
        }

        private void updateReadOnlyViewModeState()
        {
            Size size = new Size(16 * 1, 16 * 1);

            this.btnHelp.BackgroundImage = ListViewImages.Help(size);
            this.tltpTips.SetToolTip(this.btnHelp, SystemVariableLocalization.ToolStrip_HelpTip);
        }

        public void updateInitialHeight()
        {
            // The bar's height is measured from a throwaway auto-sized label using the label's
            // font family at size 11. The larger of Height and PreferredHeight is used. Height is
            // set only when it differs, so an unchanged size causes no SizeChanged event and no
            // new layout.
            Label lblSample = new Label();
            lblSample.AutoSize = true;
            lblSample.Font = new System.Drawing.Font(lblSample.Font.FontFamily, 11, lblSample.Font.Style);
            lblSample.Text = "ToolStrip";
            int formHeight = Math.Max(lblSample.Height, lblSample.PreferredHeight);
            if (formHeight != this.Height)
                this.Height = formHeight;
        }
    }
}
