/*
 * Describes caller-defined menu entries as a tree that RichEditContextMenu turns into WinForms
 * items. It does this by calling GetMenuItem on each top-level element. A command recursively
 * builds its submenu children, and a separator yields a plain ToolStripSeparator.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Pelvira.WinForms.Controls
{
  public class RichEditContextMenuCommand : RichEditContextMenuElement
  {
    public string MenuItemText { get; set; }
    public Action Command { get; set;}
    public List<RichEditContextMenuElement> SubMenuElements { get; set; }

    public RichEditContextMenuCommand(string itemText, Action command, List<RichEditContextMenuElement> subElems)
    {
      this.MenuItemText = itemText;
      this.Command = command;
      this.SubMenuElements = subElems;
    }

    /// <summary>
    /// A new item is built on each call. The click handler reads Command when the click happens,
    /// not when the item is built.
    /// </summary>
    public override ToolStripItem GetMenuItem()
    {
      ToolStripMenuItem result = new ToolStripMenuItem();

      result.Text = this.MenuItemText;
      result.Click += (s, e) =>
      {
        Command.Invoke();
      };

      if (this.SubMenuElements != null)
      {
        for (int i = 0; i < this.SubMenuElements.Count; i++)
        {
          ToolStripItem subMenuItem = SubMenuElements[i].GetMenuItem();
          result.DropDownItems.Add(subMenuItem);
        }
      }

      return result;
    }
  }

  public class RichEditContextMenuSeparator : RichEditContextMenuElement
  {
    public override ToolStripItem GetMenuItem()
    {
      return new ToolStripSeparator();
    }
  }

  public abstract class RichEditContextMenuElement
  {
    public abstract ToolStripItem GetMenuItem();
  }
}
