/*
 * Collapsible panel control: a header label and a square toggle button sit above a read-only rich
 * text box inside a panel. The collapsed flag and the control height are kept in step both ways.
 * The Collapsed setter changes the height, and the SizeChanged handler derives the flag from the
 * height, treating exactly the header height as collapsed. Header height follows the label, so
 * label size changes move the button and panel and re-collapse where needed. The height before
 * collapsing is saved so that expanding restores it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace SysVarMonitor
{
    public class CollapsibleTextBox : Control
    {
        #region constructors
        public CollapsibleTextBox()
        {
            isCollapsed = true;
            // The label does not exist yet, so MinimumHeaderHeight returns MinimumHeight (22)
            // here, and expanding before any resize keeps the height at 22.
            heightSaved = MinimumHeaderHeight;
            Height = MinimumHeaderHeight;

            lblHeaderLabel = new Label();
            lblHeaderLabel.AutoSize = true;
            lblHeaderLabel.Top = 2;
            lblHeaderLabel.Left = 4;
            lblHeaderLabel.SizeChanged += LblHeaderLabel_SizeChanged;

            ctrlHeaderCollapse = new Control();
            ctrlHeaderCollapse.Height = lblHeaderLabel.Height;
            ctrlHeaderCollapse.Width = lblHeaderLabel.Height;
            // Centers the square button in the header: a label 13 high gives a header of 17 and a
            // top of (17-13)/2 = 2.
            ctrlHeaderCollapse.Top = (MinimumHeaderHeight - ctrlHeaderCollapse.Height) / 2;
            ctrlHeaderCollapse.BackgroundImageLayout = ImageLayout.Stretch;
            ctrlHeaderCollapse.Click += new System.EventHandler(ctrlHeaderCollapse_Click);

            rtbText = new RichTextBox();
            rtbText.Top = 3;
            rtbText.Left = 3;
            rtbText.BorderStyle = BorderStyle.None;
            rtbText.ScrollBars = RichTextBoxScrollBars.ForcedBoth;
            rtbText.HideSelection = false;
            rtbText.ReadOnly = true;
            rtbText.MouseEnter += TextBox_MouseEnter; // https://stackoverflow.com/a/33667486/3080668

            pnlTextPanel = new Panel();
            pnlTextPanel.Top = MinimumHeaderHeight;
            pnlTextPanel.Left = 1;
            pnlTextPanel.AutoScroll = false; //https://stackoverflow.com/a/38445349/3080668
            pnlTextPanel.Controls.Add(rtbText);
            pnlTextPanel.MouseEnter += TextBox_MouseEnter; //https://stackoverflow.com/a/33667486/3080668

            tltpTips = new ToolTip();

            MinimumSize = new System.Drawing.Size(0, MinimumHeaderHeight);
            Controls.Add(lblHeaderLabel);
            Controls.Add(ctrlHeaderCollapse);
            Controls.Add(pnlTextPanel);

            // Subscribed last so the size assignments above don't run updateSize or flip the
            // collapsed flag before all children exist.
            SizeChanged += CollapsibleTextBox_SizeChanged;
            updateSize();
        }

        /// <summary>
        /// Re-raises the inner controls' MouseEnter as this control's own, so subscribers still see
        /// it while the pointer is over the text area.
        /// </summary>
        private void TextBox_MouseEnter(object sender, EventArgs e)
        {
            OnMouseEnter(e);
        }
        #endregion

        #region public properties
        public readonly int MinimumHeight = 22;

        /// <summary>
        /// Collapsed state property.
        /// </summary>
        public bool Collapsed
        {
            get { return isCollapsed; }
            set
            {
                if (!value)
                {
                    // Restoring the height raises SizeChanged, whose handler may already clear
                    // isCollapsed and raise CollapsedChanged; the check below then skips a second
                    // raise.
                    Height = heightSaved;
                    if (value != isCollapsed)
                    {
                        isCollapsed = value;
                        onCollapsedChanged();
                    }
                }
                else
                {
                    if (value != isCollapsed)
                    {
                        // The height is saved before shrinking so that a later expand returns to
                        // it.
                        heightSaved = Height;
                        Height = MinimumHeaderHeight;
                        isCollapsed = value;
                        onCollapsedChanged();
                    }
                    // Applied even when already collapsed so that a changed header height is
                    // picked up.
                    Height = MinimumHeaderHeight;
                }
            }
        }

        public System.Drawing.Image CollapseButtonImage
        {
            get { return imageCollapseButton; }
            set
            {
                imageCollapseButton = value;
                updateCollapseButton();
            }
        }

        public System.Drawing.Image ExpandButtonImage
        {
            get { return imageExpandButton; }
            set
            {
                imageExpandButton = value;
                updateCollapseButton();
            }
        }

        new public System.Drawing.Color ForeColor
        {
            get { return rtbText.ForeColor; }
            set {
                rtbText.ForeColor = value;
                lblHeaderLabel.ForeColor = value;
            }
        }

        new public System.Drawing.Color BackColor
        {
            get { return rtbText.BackColor; }
            set
            {
                rtbText.BackColor = value;
                pnlTextPanel.BackColor = value;
            }
        }

        /// <summary>
        /// The base background shows only in the one-pixel margins that updateSize leaves around
        /// the text panel, so it acts as a border colour.
        /// </summary>
        public System.Drawing.Color EdgesColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
            }
        }

        public string HeaderText
        {
            get { return lblHeaderLabel.Text; }
            set { lblHeaderLabel.Text = value; }
        }

        public System.Drawing.Font HeaderFont
        {
            get { return lblHeaderLabel.Font; }
            set { lblHeaderLabel.Font = value; }
        }

        public override string Text
        {
            get { return rtbText.Text; }
            set
            {
                rtbText.Text = value;
            }
        }

        public string SelectedText
        {
            get { return rtbText.SelectedText; }
            set
            {
                rtbText.SelectedText = value;
            }
        }

        new public System.Drawing.Font Font
        {
            get { return rtbText.Font; }
            set { rtbText.Font = value; }
        }

        /// <summary>
        /// Focus goes to the panel, not to the rich text box, so this call does not make IsInEdit
        /// true.
        /// </summary>
        new public void Focus()
        {
            pnlTextPanel.Focus();
        }

        public override ContextMenuStrip ContextMenuStrip
        {
            get { return rtbText.ContextMenuStrip; }
            set { rtbText.ContextMenuStrip = value; }
        }

        public bool IsInEdit
        {
            get { return rtbText.Focused; }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Lays out the children from the current client size. Example: a client 100 high with a
        /// header of 17 gives a panel 82 high, with one pixel left below it, and a rich text box 76
        /// high, which is the panel's client height minus 6. The panel leaves one pixel at each
        /// side, and the box starts 3 pixels in and is 3 narrower than the panel's client width.
        /// </summary>
        private void updateSize()
        {
            pnlTextPanel.Height = ClientSize.Height - pnlTextPanel.Top - 1;
            rtbText.Height = pnlTextPanel.ClientSize.Height - 7;
            rtbText.Height += 1;

            pnlTextPanel.Width = ClientSize.Width - 2;
            rtbText.Width = pnlTextPanel.ClientSize.Width - 3;

            // Keeps the toggle button right-aligned, one pixel from the edge.
            ctrlHeaderCollapse.Left = ClientSize.Width - ctrlHeaderCollapse.Width - 1;
        }

        /// <summary>
        /// Derives the collapsed flag from the height after any resize, including ones made by the
        /// user or by a parent layout: exactly the header height means collapsed and anything else
        /// means expanded. heightSaved is not updated here.
        /// </summary>
        private void CollapsibleTextBox_SizeChanged(object sender, EventArgs e)
        {
            updateSize();
            if (isCollapsed)
            {
                if (Height != MinimumHeaderHeight)
                {
                    isCollapsed = false;
                    onCollapsedChanged();
                }
            }
            else
            {
                if (Height == MinimumHeaderHeight)
                {
                    isCollapsed = true;
                    onCollapsedChanged();
                }
            }
        }

        private void onCollapsedChanged()
        {
            updateCollapseButton();
            if (CollapsedChanged != null)
                CollapsedChanged(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Shows the action a click would take: the expand image and tooltip while collapsed, and
        /// the collapse ones while expanded.
        /// </summary>
        private void updateCollapseButton()
        {
            if (isCollapsed)
            {
                ctrlHeaderCollapse.BackgroundImage = imageExpandButton;
                tltpTips.SetToolTip(ctrlHeaderCollapse, SystemVariableLocalization.Expand);
            }
            else
            {
                ctrlHeaderCollapse.BackgroundImage = imageCollapseButton;
                tltpTips.SetToolTip(ctrlHeaderCollapse, SystemVariableLocalization.Collapse);
            }
        }

        private void ctrlHeaderCollapse_Click(object sender, EventArgs e)
        {
            Collapsed = !Collapsed;
            onCollapsedChanged();
        }

        /// <summary>
        /// The header height is the label height plus its top offset above and below, e.g. 13 + 2*2
        /// = 17. Before the label is created, the MinimumHeight field is returned instead.
        /// </summary>
        private int MinimumHeaderHeight
        {
            get 
            {
                if (lblHeaderLabel != null)
                {
                    return lblHeaderLabel.Height + lblHeaderLabel.Top * 2;
                }
                return MinimumHeight;
            }
        }

        /// <summary>
        /// Runs when the header text or font changes the label size; the button size, the panel top
        /// and the collapsed height all depend on it.
        /// </summary>
        private void LblHeaderLabel_SizeChanged(object sender, EventArgs e)
        {
            ctrlHeaderCollapse.Height = lblHeaderLabel.Height;
            ctrlHeaderCollapse.Width = lblHeaderLabel.Height;
            ctrlHeaderCollapse.Top = (MinimumHeaderHeight - ctrlHeaderCollapse.Height) /2;

            // HACK fix position for text panel to hide selection colour issue quick
            pnlTextPanel.Top = MinimumHeaderHeight;

            // HACK fix where it can sometimes uncollapse
            if (isCollapsed || (Height <= MinimumHeaderHeight))
            {
                // Reapplies the header height so that a collapsed control follows a taller or
                // shorter label.
                Collapsed = true;
            }
        }
        #endregion

        #region events
        public event System.EventHandler CollapsedChanged;
        #endregion

        #region member variables
        private bool isCollapsed;
        private int heightSaved;
        private System.Drawing.Image imageCollapseButton;
        private System.Drawing.Image imageExpandButton;

        private System.Windows.Forms.Control ctrlHeaderCollapse;
        private System.Windows.Forms.Label lblHeaderLabel;

        private Panel pnlTextPanel;
        private System.Windows.Forms.RichTextBox rtbText;

        private System.Windows.Forms.ToolTip tltpTips;
        #endregion
    }
}
