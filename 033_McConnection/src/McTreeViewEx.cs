/*
 * Owner-drawn TreeView that keeps its own multi-selection set and a separate set of search hits:
 * selected nodes are painted in system highlight colours, and hits in blue on yellow. WndProc
 * intercepts left and right button presses and the Up and Down keys before the native control sees
 * them, and turns them into selection changes. A plain click selects one node, Ctrl toggles a
 * node, and Shift selects the visible range from the anchor node. m_NodeSelFirst is the Shift
 * anchor and m_NodeSelLast is the current node that SelectedNode returns. Highlighting also sets
 * the native TVIS_SELECTED state through SendMessage and invalidates the node rectangle so it
 * repaints.
 */
using McConnection.Windows;
using Pelvira.AplicationServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace McConnection
{
    // the global-namespace TreeNode of the engine stand-ins would hide the WinForms one
    using TreeNode = System.Windows.Forms.TreeNode;
    /// <summary>
    /// /<see cref="TreeView"/>/ c новым методом перерисовки узлов, чтобы можно было поддержать маркеры софии выделений в дереве.
    /// </summary>
    public class McTreeViewEx : TreeView
    {
        /// <summary>
        /// Membership in this set, not the native selection, decides which nodes OnDrawNode paints
        /// as selected.
        /// </summary>
        protected HashSet<TreeNode> m_hsetSelNodes = new HashSet<TreeNode>();
        /// <summary>
        /// Search hits are painted only when a node is not also in the selection set.
        /// </summary>
        protected HashSet<TreeNode> m_hsetFoundNodes = new HashSet<TreeNode>();

        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hWnd, W32_TVM msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll")]
        internal static extern IntPtr SendMessage(IntPtr hWnd, W32_TVM msg, IntPtr wParam, ref TVITEM tvi);
        [DllImport("user32.dll")]
        internal static extern bool InvalidateRect(IntPtr hWnd, ref RECT rc, int bErase);

        /// <summary>
        /// Anchor for Shift ranges. It moves on every click without Shift.
        /// </summary>
        protected TreeNode m_NodeSelFirst;
        /// <summary>
        /// The most recently clicked or navigated node. Arrow keys move from it, and SelectedNode
        /// returns it.
        /// </summary>
        protected TreeNode m_NodeSelLast;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<TreeNode> SelectedNodes
        {
            // The getter returns a new list each time, in hash-set order rather than tree order,
            // so changing it does not affect the selection.
            get { return m_hsetSelNodes.ToList<TreeNode>(); }
            set
            {
                // The old highlight must be removed before the set is cleared, otherwise those
                // nodes keep their native selected state.
                highlightSelectedNodes(false);
                m_NodeSelFirst = null;
                m_NodeSelLast = null;
                m_hsetSelNodes.Clear();
                if (value != null)
                {
                    if (value.Count > 0)
                    {
                        // The first and last list entries become the anchor and current node.
                        // Duplicate entries collapse into one in the set, and a null list just
                        // clears the selection.
                        m_NodeSelFirst = value[0];
                        m_NodeSelLast = value[value.Count - 1];
                    }
                    for (int i = 0; i < value.Count; i++)
                    {
                        m_hsetSelNodes.Add(value[i]);
                    }
                    highlightSelectedNodes(true);
                }
                // Update repaints the invalidated rectangles immediately.
                this.Update();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TreeNode SelectedNode
        {
            // This is declared over the base TreeView.SelectedNode. Code holding an McTreeViewEx
            // gets the current node from here, while code holding a plain TreeView reference still
            // reaches the native property.
            get { return m_NodeSelLast; }
            set
            {
                highlightSelectedNodes(false);
                m_NodeSelFirst = null;
                m_NodeSelLast = null;
                m_hsetSelNodes.Clear();
                if (value != null)
                {
                    m_NodeSelFirst = value;
                    m_NodeSelLast = value;
                    m_hsetSelNodes.Add(value);
                    highlightSelectedNodes(true);
                }
                this.Update();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<TreeNode> FoundNodes
        {
            get { return m_hsetFoundNodes.ToList<TreeNode>(); }
            set
            {
                // Setting found nodes also moves the anchor and current node to the ends of the
                // list, but leaves the selection set as it is.
                highlightFoundNodes(false);
                m_NodeSelFirst = null;
                m_NodeSelLast = null;
                m_hsetFoundNodes.Clear();
                if (value != null)
                {
                    if (value.Count > 0)
                    {
                        m_NodeSelFirst = value[0];
                        m_NodeSelLast = value[value.Count - 1];
                    }
                    for (int i = 0; i < value.Count; i++)
                    {
                        m_hsetFoundNodes.Add(value[i]);
                    }
                    highlightFoundNodes(true);
                }
                this.Update();
            }
        }

        /// <summary>
        /// OwnerDrawText routes the drawing of node text to OnDrawNode, while the control still
        /// draws lines and images.
        /// </summary>
        public McTreeViewEx() { this.DrawMode = TreeViewDrawMode.OwnerDrawText; }

        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            e.DrawDefault = false;

            Color clrBk = SystemColors.Window;
            Color clrTx = SystemColors.WindowText;
            // Selection takes priority over the search-hit colours when a node is in both sets.
            if (m_hsetSelNodes.Contains(e.Node))
            {
                clrBk = SystemColors.Highlight;
                clrTx = SystemColors.HighlightText;
            }
            else if (m_hsetFoundNodes.Contains(e.Node))
            {
                clrBk = Color.Yellow;
                clrTx = Color.Blue;
            }
            // The background covers only the node's text bounds, and the text is drawn from their
            // top-left corner with the control font.
            e.Graphics.FillRectangle(new SolidBrush(clrBk), e.Node.Bounds);
            e.Graphics.DrawString(e.Node.Text, this.Font, new SolidBrush(clrTx), new PointF(e.Node.Bounds.Left, e.Node.Bounds.Top));
            return;
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);
            // Equality with ModifierKeys means Ctrl+Shift counts as neither Ctrl nor Shift, so
            // such a click acts as a plain click.
            bool bIsCtrl = Keys.Control == Control.ModifierKeys;
            bool bIsShiftP = Keys.Shift == Control.ModifierKeys;
            if (!bIsCtrl && !bIsShiftP && m_NodeSelLast != null)
            {
                // A plain click on a node that was already part of a multi-selection leaves the
                // set untouched in OnLButtonDown. When the click completes, the selection
                // collapses to that node here.
                if (m_hsetSelNodes.Contains(m_NodeSelLast))
                {
                    highlightSelectedNodes(false);
                    m_hsetSelNodes.Clear();
                    m_hsetSelNodes.Add(m_NodeSelLast);
                    highlightSelectedNodes(true);
                }
            }
        }

        // Для хранения пары из 2-х 16-битных слов (типа point)
        private void GetWords(uint N, out ushort Hi, out ushort Lo)
        {
            // Example: 0x00140032 gives Hi 0x14 (20) and Lo 0x32 (50).
            Hi = (ushort)((N & 0xFFFF0000) >> 16);
            Lo = (ushort)(N & 0x0000FFFF);
        }

        /// <summary>
        /// Обработка сообщений @ WindowsProcedure.
        /// </summary>
        /// <param name="msg"></param>
        protected override void WndProc(ref Message msg)
        {
            bool bLockWndProc = false;
            if (msg.Msg == W32.WM_LBUTTONDOWN)
            {
                ushort x; ushort y;
                // The low word of lParam is the x coordinate and the high word is y. The call
                // receives them as (x, y) = (Hi, Lo), and passing (y, x) puts them back in order.
                // Example: 0x00140032 becomes the point (50, 20).
                GetWords((uint)msg.LParam, out x, out y);
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, y, x, 0);
                OnLButtonDown(e, ref bLockWndProc);
            }
            else if (msg.Msg == W32.WM_RBUTTONDOWN)
            {
                ushort x; ushort y;
                GetWords((uint)msg.LParam, out x, out y);
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Right, 1, y, x, 0);
                OnRButtonDown(e);
            }
            else if (msg.Msg == W32.WM_KEYDOWN)
            {
                // navigate: UpArrow Key   <=> KeyPressParam = 0x0048;
                // navigate: DownArrow Key <=> KeyPressParam = 0x0050;
                Keys key = (Keys)msg.WParam;
                // Arrow navigation is turned into a left click at the centre of the neighbouring
                // visible node. Held Ctrl or Shift therefore applies, so Shift+Down extends the
                // range, and the key message still goes on to the base control.
                if (Keys.Up == key && m_NodeSelLast != null && m_NodeSelLast.PrevVisibleNode != null)
                {
                    m_NodeSelLast.PrevVisibleNode.EnsureVisible();
                    Rectangle rc = m_NodeSelLast.PrevVisibleNode.Bounds;
                    MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, rc.Left + (rc.Width / 2), rc.Top + rc.Height / 2, 0);
                    OnLButtonDown(e, ref bLockWndProc);
                }
                else if (Keys.Down == key && m_NodeSelLast != null && m_NodeSelLast.NextVisibleNode != null)
                {
                    m_NodeSelLast.NextVisibleNode.EnsureVisible();
                    Rectangle rc = m_NodeSelLast.NextVisibleNode.Bounds;
                    MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, rc.Left + (rc.Width / 2), rc.Top + rc.Height / 2, 0);
                    OnLButtonDown(e, ref bLockWndProc);
                }
            }
            // Only a Ctrl-click on an already selected node sets the lock. Skipping base.WndProc
            // keeps the native control from acting on that press.
            if (!bLockWndProc)
            {
                base.WndProc(ref msg);
            }
        }

        private void OnLButtonDown(MouseEventArgs e, ref bool bLockWndProc)
        {
            bLockWndProc = false;

            TreeViewHitTestInfo hitTestInfo = this.HitTest(e.Location);
            if (hitTestInfo == null)
            {
                return;
            }
            if ((hitTestInfo.Node == null))
            {
                return;
            }
            // Clicks on the expand button, indent or empty row space are left to the native
            // control without changing the selection.
            if ((hitTestInfo.Location != TreeViewHitTestLocations.Image) &&
                (hitTestInfo.Location != TreeViewHitTestLocations.Label))
            {
                return;
            }

            bool bIsCtrl = Keys.Control == Control.ModifierKeys;
            bool bIsShiftP = Keys.Shift == Control.ModifierKeys;
            // Is Ctrl-click ?
            if (bIsCtrl && m_hsetSelNodes.Contains(hitTestInfo.Node))
            {
                // Ctrl-click on a selected node removes it only if another node stays selected, so
                // the set is never emptied this way.
                bLockWndProc = true; // Minimal one node is selected: not lose selection (you can drag/copy/...).
                if (m_hsetSelNodes.Count > 1)
                {
                    highlightSelNode(hitTestInfo.Node, false);
                    m_hsetSelNodes.Remove(hitTestInfo.Node);
                    this.Update();
                }
                return;
            }

            // The current node moves on every remaining click, and the anchor moves unless Shift
            // is held.
            m_NodeSelLast = hitTestInfo.Node;
            if (!bIsShiftP)
            {
                m_NodeSelFirst = hitTestInfo.Node;
            }

            if (bIsCtrl)
            {
                if (!m_hsetSelNodes.Contains(hitTestInfo.Node))
                {
                    highlightSelNode(hitTestInfo.Node, true);
                    m_hsetSelNodes.Add(hitTestInfo.Node);
                }
                else
                {
                    highlightSelNode(hitTestInfo.Node, false);
                    m_hsetSelNodes.Remove(hitTestInfo.Node);
                }
            }
            else if (bIsShiftP)
            {
                TreeNode node0 = m_NodeSelFirst;
                TreeNode node1 = hitTestInfo.Node;
                // Each list runs from the node up through its parents, ending with null. The first
                // entry of one list found in the other is their nearest common ancestor, and null
                // stands for the common level of top-level nodes.
                List<TreeNode> listDeep0 = getDeepList(node0);
                List<TreeNode> listDeep1 = getDeepList(node1);
                if (listDeep0 == null || listDeep1 == null)
                {
                    return;
                }
                int i0 = -1;
                int i1 = -1;
                while (-1 == i1 && i0 + 1 < listDeep0.Count)
                {
                    i1 = listDeep1.IndexOf(listDeep0[++i0]);
                }
                int j0 = -1;
                int j1 = -1;
                while (-1 == j1 && j0 + 1 < listDeep1.Count)
                {
                    j1 = listDeep0.IndexOf(listDeep1[++j0]);
                }
                // An index of 0 means one node is the other or its ancestor, so there is no pair
                // of sibling branches to compare. The selection then stays as it was, although the
                // current node has already moved.
                if (i1 - 1 < 0 || j1 - 1 < 0)
                {
                    // Search failed !!!
                    McContext.DebugOutputMessage("Cann't find top..bottom sequence in multiselection tree");
                    return;
                }
                // These are the children of the common ancestor on each path. Example: B and C
                // under A give lists [B,A,null] and [C,A,null], i1 = j1 = 1, so B.Index is
                // compared with C.Index.
                TreeNode nodeI0 = listDeep0[j1 - 1];
                TreeNode nodeI1 = listDeep1[i1 - 1];

                // Whick node is upper ? Выбираем диапазон.
                if (nodeI0.Index > nodeI1.Index)
                {
                    // After the swap node0 is the upper node, so the NextVisibleNode walk runs
                    // downwards.
                    Main.Swap<TreeNode>(ref node0, ref node1);
                }

                // To highlight selected range
                if (m_hsetSelNodes.Count > 0)
                {
                    highlightSelectedNodes(false);
                    m_hsetSelNodes.Clear();
                }
                // Walks visible nodes from the upper node to the lower one; from a hidden node
                // the walk may end before node1 is reached.
                for (TreeNode node = node0; node != null && node != node1; node = node.NextVisibleNode)
                {
                    m_hsetSelNodes.Add(node);
                }
                // node1 is added separately because the loop stops before it.
                m_hsetSelNodes.Add(node1);
                highlightSelectedNodes(true);
            }
            else if (!m_hsetSelNodes.Contains(hitTestInfo.Node))
            {
                // A plain click on a node outside the selection replaces the whole selection with
                // that node.
                if (m_hsetSelNodes.Count > 0)
                {
                    highlightSelectedNodes(false);
                    m_hsetSelNodes.Clear();
                }
                m_hsetSelNodes.Add(hitTestInfo.Node);
                highlightSelectedNodes(true);
            }
            this.Update();
        }

        private void OnRButtonDown(MouseEventArgs e)
        {
            TreeViewHitTestInfo hitTestInfo = this.HitTest(e.Location);
            if (hitTestInfo == null)
            {
                return;
            }
            if ((hitTestInfo.Node == null))
            {
                return;
            }
            if ((hitTestInfo.Location != TreeViewHitTestLocations.Image) &&
                (hitTestInfo.Location != TreeViewHitTestLocations.Label))
            {
                return;
            }
            // A right click on an unselected node makes it the only selection. On a selected node
            // the multi-selection is kept, and neither the anchor nor the current node moves.
            if (!m_hsetSelNodes.Contains(hitTestInfo.Node))
            {
                if (m_hsetSelNodes.Count > 0)
                {
                    highlightSelectedNodes(false);
                    m_hsetSelNodes.Clear();
                }
                m_hsetSelNodes.Add(hitTestInfo.Node);
                highlightSelectedNodes(true);
                this.Update();
            }
        }

        public int FindNodes(string sFindText)
        {
            // Earlier hits lose their highlight before the search, because highlight and selection
            // share the native selected flag.
            if (m_hsetFoundNodes.Count > 0)
            {
                highlightFoundNodes(false);
                m_hsetFoundNodes.Clear();
            }
            // Every root is searched recursively, including nodes inside collapsed branches.
            foreach (TreeNode node in base.Nodes)
            {
                _FindNodes(node, sFindText);
            }
            highlightFoundNodes(true);
            return m_hsetFoundNodes.Count;
        }

        private int _FindNodes(TreeNode node, string sFindText)
        {
            // Only the node text is lower-cased, so sFindText must already be lower-case for a
            // case-insensitive match. Nodes whose ImageIndex is 207 are never reported.
            if (node.ImageIndex != 207 && (node.Text.ToLowerInvariant().Contains(sFindText)))
            {
                m_hsetFoundNodes.Add(node);
            }
            foreach (TreeNode subNode in node.Nodes)
            {
                _FindNodes(subNode, sFindText);
            }
            return m_hsetFoundNodes.Count;
        }

        #region TrueTree tool functions
        protected void highlightSelectedNodes(bool bHighlight)
        {
            foreach (TreeNode node in m_hsetSelNodes)
            {
                highlightSelNode(node, bHighlight);
            }
        }

        protected void highlightFoundNodes(bool bHighlight)
        {
            foreach (TreeNode node in m_hsetFoundNodes)
            {
                // Nodes no longer attached to a tree are skipped, because they have no handle to
                // update.
                if ((node != null) && (node.TreeView != null))
                {
                    highlightSelNode(node, bHighlight);
                }
            }
            // Clearing a hit's highlight also clears the native selected flag of a node that is
            // selected, so the selection highlight is applied again afterwards.
            highlightSelectedNodes(true);
        }

        protected bool TreeView_SetItemState(IntPtr hwndTV, IntPtr hItem, uint state, uint stateMask)
        {
            // Only TVIF_STATE is set in the mask, and stateMask limits the change to the given
            // bits, so other item state is preserved.
            TVITEM tvi = new TVITEM();
            tvi.mask = W32.TVIF_STATE;
            tvi.hItem = hItem;
            tvi.state = state;
            tvi.stateMask = stateMask;
            IntPtr res = McTreeViewEx.SendMessage(this.Handle, W32_TVM.TVM_SETITEMW, IntPtr.Zero, ref tvi);
            // The message result 1 is treated as success.
            return ((int)res) == 1;
        }

        // 'bHighlight' - set or remove highlighting for 'node'
        protected void highlightSelNode(TreeNode node, bool bHighlight)
        {
            if ((node == null) || (node.TreeView == null))
            {
                return;
            }
            // Only the TVIS_SELECTED bit is changed. A highlight value of false clears it and true
            // sets it.
            uint state = (uint)(bHighlight ? W32.TVIS_SELECTED : 0);
            TreeView_SetItemState(this.Handle, node.Handle, state, W32.TVIS_SELECTED);
            RECT rc = new RECT();
            rc.left = node.Bounds.Left;
            rc.top = node.Bounds.Top;
            rc.right = node.Bounds.Right;
            rc.bottom = node.Bounds.Bottom;
            // Invalidating just the node's rectangle without erasing the background makes
            // OnDrawNode repaint that node on the next Update.
            McTreeViewEx.InvalidateRect(this.Handle, ref rc, 0);
        }

        // Load nested nodes into 'List<TreeNode>' object.
        // This order: 'node', if do not 'null' - then 'node.Parent', then node.Parent.Parent',...
        protected List<TreeNode> getDeepList(TreeNode node)
        {
            // A null node, or one removed from its tree, returns null, and the caller treats that
            // as "no range".
            if (node == null || node.TreeView == null)
            {
                return null;
            }
            List<TreeNode> list = new List<TreeNode>();
            while (node != null)
            {
                list.Add(node);
                node = node.Parent;
            }
            // The trailing null gives two top-level nodes a shared final entry, so the
            // common-ancestor search still finds their level.
            list.Add(null);
            return list;
        }
        #endregion
    }
}
