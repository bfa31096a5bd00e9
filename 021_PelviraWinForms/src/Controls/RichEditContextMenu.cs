/*
 * Builds the right-click menu for a rich-text editor from a fixed set of items.
 * InitializeComponent creates every item and fills the submenus, but an item only reaches
 * MainMenuStrip when a constructor adds it. Which base items are added depends on the constructor
 * flag, a registry check and a configuration bit. Caller-supplied elements are added after them.
 * The FractionSize property keeps exactly one of the three fraction-size entries checked to match
 * the stored value.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.AccessControl;
using System.Windows.Forms;

using Microsoft.Win32;
using Pelvira.AplicationServices;

namespace Pelvira.WinForms.Controls
{
  public class RichEditContextMenu : UserControl
  {
    private IContainer components;

    public ContextMenuStrip MainMenuStrip;

    public ToolStripMenuItem NormaCSSearchToolStripMenuItem;

    private ToolStripSeparator NormaCSToolStripSeparator;

    public ToolStripMenuItem NormaCSSymbolToolStripMenuItem;

    public ToolStripMenuItem NormaCSTitleToolStripMenuItem;

    public ToolStripMenuItem NormaCSTextToolStripMenuItem;

    public ToolStripMenuItem CutToolStripMenuItem;

    public ToolStripMenuItem CopyToolStripMenuItem;

    public ToolStripMenuItem PasteToolStripMenuItem;

    public ToolStripMenuItem DeleteToolStripMenuItem;

    public ToolStripMenuItem SelectAllToolStripMenuItem;

    public ToolStripSeparator BigBracketsToolStripSeparator;

    public ToolStripMenuItem InsertBigBracketsMenuItem;

    public ToolStripSeparator FractionTextSizeToolStripSeparator;

    public ToolStripMenuItem FractionTextSizeMenuItem;

    public ToolStripMenuItem FractionSizeDefaultMenuItem;

    public ToolStripMenuItem FractionSizeBasicMenuItem;

    public ToolStripMenuItem FractionSizeOneStepLessMenuItem;

    private RichEdit.FractionTextSize _fractionSize;

    public ToolStripSeparator SymbolToolStripSeparator;

    public ToolStripMenuItem SymbolMenuItem;

    public ToolStripMenuItem SymbolToleranceMMenuItem;

    public ToolStripMenuItem SymbolTolerancePMenuItem;

    public ToolStripMenuItem SymbolDiameterMenuItem;

    public ToolStripMenuItem SymbolDegreeMenuItem;

    public ToolStripMenuItem SymbolPlusMinusMenuItem;

    public ToolStripMenuItem SymbolParagraphMenuItem;

    public ToolStripMenuItem SymbolOpenBracketMenuItem;

    public ToolStripMenuItem SymbolCloseBracketMenuItem;

    public ToolStripMenuItem SymbolNumberMenuItem;

    public ToolStripMenuItem SymbolGradientLeftMenuItem;

    public ToolStripMenuItem SymbolGradientRightMenuItem;

    public ToolStripMenuItem SymbolTaperLeftMenuItem;

    public ToolStripMenuItem SymbolTaperRightMenuItem;

    public ToolStripSeparator SymbolTableToolStripSeparator;

    public ToolStripMenuItem SymbolTableMenuItem;

    /// <summary>
    /// Opens the NormacsHLink.Document key under HKEY_CLASSES_ROOT read-only. An existing key gives
    /// true, a missing key gives false, and any exception (for example, access denied) also gives
    /// false. The registry is queried on every read, with no cached result.
    /// </summary>
    private static bool _bNormaCSInstalled
    {
      get
      {
        try
        {
          using (RegistryKey rk = Registry.ClassesRoot.OpenSubKey("NormacsHLink.Document", RegistryKeyPermissionCheck.ReadSubTree, RegistryRights.QueryValues))
          {
            return rk != null;
          }
        }
        catch
        {
          return false;
        }
      }
    }

    /// <summary>
    /// The getter returns only the stored field and never reads the items back. The setter checks
    /// the Basic or OneStepLess item for those two values. Any other value falls to the last branch
    /// and checks the Default item.
    /// </summary>
    public RichEdit.FractionTextSize FractionSize
    {
      get => _fractionSize;

      set
      {
        _fractionSize = value;
        if (value == RichEdit.FractionTextSize.Basic)
        {
          FractionSizeBasicMenuItem.Checked = true;
          FractionSizeDefaultMenuItem.Checked = false;
          FractionSizeOneStepLessMenuItem.Checked = false;
        }
        else if (value == RichEdit.FractionTextSize.OneStepLess)
        {
          FractionSizeBasicMenuItem.Checked = false;
          FractionSizeDefaultMenuItem.Checked = false;
          FractionSizeOneStepLessMenuItem.Checked = true;
        }
        else
        {
          FractionSizeBasicMenuItem.Checked = false;
          FractionSizeDefaultMenuItem.Checked = true;
          FractionSizeOneStepLessMenuItem.Checked = false;
        }
      }
    }

    /// <summary>
    /// When bInitBaseCommands is false, the strip stays empty, so only elements added by the list
    /// constructor can appear.
    /// </summary>
    public RichEditContextMenu(bool bInitBaseCommands, bool bTextHasFractions)
    {
      InitializeComponent();

      if (bInitBaseCommands)
      {
        // The NormaCS search group goes first, but only when the registry key exists and bit
        // 0x4000000 of ConfigurationID is clear. For example, 0x4000001 has that bit set, so the
        // group is left out.
        if (_bNormaCSInstalled && ((int)McContext.ConfigurationID & 0x4000000) == 0)
        {
          MainMenuStrip.Items.AddRange(new ToolStripItem[] { NormaCSSearchToolStripMenuItem, NormaCSToolStripSeparator });
        }
        // The order of these AddRange calls is the order shown to the user: edit commands,
        // separator, big brackets, separator, symbol submenu, then the fraction-size group.
        MainMenuStrip.Items.AddRange(new ToolStripItem[] {
          CutToolStripMenuItem, CopyToolStripMenuItem, PasteToolStripMenuItem, DeleteToolStripMenuItem,
          SelectAllToolStripMenuItem, BigBracketsToolStripSeparator, InsertBigBracketsMenuItem,
          SymbolToolStripSeparator, SymbolMenuItem });

        MainMenuStrip.Items.AddRange(new ToolStripItem[] { FractionTextSizeToolStripSeparator, FractionTextSizeMenuItem });

        // Paste is disabled only when the clipboard holds none of RTF, plain text or Unicode text.
        // The check runs once, when the menu is constructed.
        if (!Clipboard.ContainsText(TextDataFormat.Rtf) &&
            !Clipboard.ContainsText(TextDataFormat.Text) &&
            !Clipboard.ContainsText(TextDataFormat.UnicodeText))
        {
          PasteToolStripMenuItem.Enabled = false;
        }
      }
    }

    /// <summary>
    /// The chained constructor runs first, so custom elements always follow the base commands. A
    /// null list adds nothing, and null entries or entries whose GetMenuItem returns null are
    /// skipped.
    /// </summary>
    public RichEditContextMenu(List<RichEditContextMenuElement> listCommands, bool bInitBaseCommands, bool bTextHasFractions)
      : this(bInitBaseCommands, bTextHasFractions)
    {
      if (listCommands == null)
      {
        return;
      }

      List<ToolStripItem> elements = new List<ToolStripItem>();
      for (int i = 0; i < listCommands.Count; i++)
      {
        ToolStripItem menuItem = null;
        if (listCommands[i] != null) menuItem = listCommands[i].GetMenuItem();
        if (menuItem != null) elements.Add(menuItem);
      }

      MainMenuStrip.Items.AddRange(elements.ToArray());
    }

    /// <summary>
    /// MainMenuStrip was created with the components container, so disposing that container also
    /// disposes the strip.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Every item is created whatever the constructor flags. The three submenus get their children
    /// here, and top-level placement is left to the constructors.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
      MainMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
      NormaCSSearchToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      NormaCSSymbolToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      NormaCSTitleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      NormaCSTextToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      NormaCSToolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
      CutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      CopyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      PasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      DeleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      SelectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      InsertBigBracketsMenuItem = new ToolStripMenuItem();
      BigBracketsToolStripSeparator = new ToolStripSeparator();

      FractionTextSizeToolStripSeparator = new ToolStripSeparator();
      FractionTextSizeMenuItem = new ToolStripMenuItem();
      FractionSizeDefaultMenuItem = new ToolStripMenuItem();
      FractionSizeBasicMenuItem = new ToolStripMenuItem();
      FractionSizeOneStepLessMenuItem = new ToolStripMenuItem();

      SymbolMenuItem = new ToolStripMenuItem();
      SymbolToolStripSeparator = new ToolStripSeparator();
      SymbolToleranceMMenuItem = new ToolStripMenuItem();
      SymbolTolerancePMenuItem = new ToolStripMenuItem();
      SymbolDiameterMenuItem = new ToolStripMenuItem();
      SymbolDegreeMenuItem = new ToolStripMenuItem();
      SymbolPlusMinusMenuItem = new ToolStripMenuItem();
      SymbolParagraphMenuItem = new ToolStripMenuItem();
      SymbolOpenBracketMenuItem = new ToolStripMenuItem();
      SymbolCloseBracketMenuItem = new ToolStripMenuItem();
      SymbolNumberMenuItem = new ToolStripMenuItem();
      SymbolGradientLeftMenuItem = new ToolStripMenuItem();
      SymbolGradientRightMenuItem = new ToolStripMenuItem();
      SymbolTaperLeftMenuItem = new ToolStripMenuItem();
      SymbolTaperRightMenuItem = new ToolStripMenuItem();
      SymbolTableToolStripSeparator = new ToolStripSeparator();
      SymbolTableMenuItem = new ToolStripMenuItem();

      SuspendLayout();

      MainMenuStrip.Name = "contextMenuStrip1";
      MainMenuStrip.Size = new System.Drawing.Size(61, 4);

      NormaCSSearchToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { NormaCSSymbolToolStripMenuItem, NormaCSTitleToolStripMenuItem, NormaCSTextToolStripMenuItem });
      NormaCSSearchToolStripMenuItem.Name = "NormaCSSearchToolStripMenuItem";
      NormaCSSearchToolStripMenuItem.Size = new System.Drawing.Size(201, 22);
      NormaCSSearchToolStripMenuItem.Text = RichEditResources.NormaCSSearch;

      NormaCSSymbolToolStripMenuItem.Name = "NormaCSSymbolToolStripMenuItem";
      NormaCSSymbolToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
      NormaCSSymbolToolStripMenuItem.Text = RichEditResources.NormaCSSymbolsSearch;

      NormaCSTitleToolStripMenuItem.Name = "NormaCSTitleToolStripMenuItem";
      NormaCSTitleToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
      NormaCSTitleToolStripMenuItem.Text = RichEditResources.NormaCSTitlesSearch;

      NormaCSTextToolStripMenuItem.Name = "NormaCSTextToolStripMenuItem";
      NormaCSTextToolStripMenuItem.Size = new System.Drawing.Size(168, 22);
      NormaCSTextToolStripMenuItem.Text = RichEditResources.NormaCSTextSeacrch;

      NormaCSToolStripSeparator.Name = "NormaCSToolStripMenuItem";
      NormaCSToolStripSeparator.Size = new System.Drawing.Size(169, 6);

      CutToolStripMenuItem.Name = "CutToolStripMenuItem";
      CutToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
      CutToolStripMenuItem.Text = RichEditResources.Cut;

      CopyToolStripMenuItem.Name = "CopyToolStripMenuItem";
      CopyToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
      CopyToolStripMenuItem.Text = RichEditResources.Copy;

      PasteToolStripMenuItem.Name = "PasteToolStripMenuItem";
      PasteToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
      PasteToolStripMenuItem.Text = RichEditResources.Paste;

      DeleteToolStripMenuItem.Name = "DeleteToolStripMenuItem";
      DeleteToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
      DeleteToolStripMenuItem.Text = RichEditResources.Delete;

      SelectAllToolStripMenuItem.Name = "SelectAllToolStripMenuItem";
      SelectAllToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
      SelectAllToolStripMenuItem.Text = RichEditResources.SelectAll;

      InsertBigBracketsMenuItem.Name = "InsertBigBracketsMenuItem";
      InsertBigBracketsMenuItem.Size = new System.Drawing.Size(172, 22);
      InsertBigBracketsMenuItem.Text = RichEditResources.InsertBigBrackets;

      BigBracketsToolStripSeparator.Name = "BigBracketsToolStripSeparator";
      BigBracketsToolStripSeparator.Size = new System.Drawing.Size(169, 6);


      FractionTextSizeMenuItem.DropDownItems.AddRange(new ToolStripItem[] { FractionSizeDefaultMenuItem, FractionSizeBasicMenuItem, FractionSizeOneStepLessMenuItem });
      FractionTextSizeMenuItem.Name = "FractionTextSizeMenuItem";
      FractionTextSizeMenuItem.Size = new System.Drawing.Size(172, 22);
      FractionTextSizeMenuItem.Text = RichEditResources.FractionTextSize;

      FractionTextSizeToolStripSeparator.Name = "FractionTextSizeToolStripSeparator";
      FractionTextSizeToolStripSeparator.Size = new System.Drawing.Size(169, 6);

      FractionSizeDefaultMenuItem.Name = "FractionSizeDefaultMenuItem";
      FractionSizeDefaultMenuItem.Size = new System.Drawing.Size(172, 22);
      FractionSizeDefaultMenuItem.Text = RichEditResources.FractionSizeDefault;

      FractionSizeBasicMenuItem.Name = "FractionSizeBasicMenuItem";
      FractionSizeBasicMenuItem.Size = new System.Drawing.Size(172, 22);
      FractionSizeBasicMenuItem.Text = RichEditResources.FractionSizeBasic;

      FractionSizeOneStepLessMenuItem.Name = "FractionSizeOneStepLessMenuItem";
      FractionSizeOneStepLessMenuItem.Size = new System.Drawing.Size(172, 22);
      FractionSizeOneStepLessMenuItem.Text = RichEditResources.FractionSizeOneStepLess;





      SymbolMenuItem.DropDownItems.AddRange(new ToolStripItem[] { SymbolToleranceMMenuItem, SymbolTolerancePMenuItem, SymbolDiameterMenuItem, SymbolDegreeMenuItem, SymbolPlusMinusMenuItem, SymbolParagraphMenuItem, SymbolOpenBracketMenuItem, SymbolCloseBracketMenuItem, SymbolNumberMenuItem, SymbolGradientLeftMenuItem, SymbolGradientRightMenuItem, SymbolTaperLeftMenuItem, SymbolTaperRightMenuItem, SymbolTableToolStripSeparator, SymbolTableMenuItem });
      SymbolMenuItem.Name = "SymbolMenuItem";
      SymbolMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolMenuItem.Text = RichEditResources.Symbol;

      SymbolToolStripSeparator.Name = "SymbolToolStripSeparator";
      SymbolToolStripSeparator.Size = new System.Drawing.Size(169, 6);

      SymbolToleranceMMenuItem.Name = "SymbolToleranceMMenuItem";
      SymbolToleranceMMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolToleranceMMenuItem.Text = RichEditResources.DependentTolerance;

      SymbolTolerancePMenuItem.Name = "SymbolTolerancePMenuItem";
      SymbolTolerancePMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolTolerancePMenuItem.Text = RichEditResources.ExtendedToleranceRange;

      SymbolDiameterMenuItem.Name = "SymbolDiameterMenuItem";
      SymbolDiameterMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolDiameterMenuItem.Text = RichEditResources.Diameter;

      SymbolDegreeMenuItem.Name = "SymbolDegreeMenuItem";
      SymbolDegreeMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolDegreeMenuItem.Text = RichEditResources.Degree;

      SymbolPlusMinusMenuItem.Name = "SymbolPlusMinusMenuItem";
      SymbolPlusMinusMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolPlusMinusMenuItem.Text = RichEditResources.PlusMinus;

      SymbolParagraphMenuItem.Name = "SymbolParagraphMenuItem";
      SymbolParagraphMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolParagraphMenuItem.Text = RichEditResources.Paragraph;

      SymbolOpenBracketMenuItem.Name = "SymbolOpenBracketMenuItem";
      SymbolOpenBracketMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolOpenBracketMenuItem.Text = RichEditResources.OpenBrackets;

      SymbolCloseBracketMenuItem.Name = "SymbolCloseBracketMenuItem";
      SymbolCloseBracketMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolCloseBracketMenuItem.Text = RichEditResources.CloseBracket;

      SymbolNumberMenuItem.Name = "SymbolNumberMenuItem";
      SymbolNumberMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolNumberMenuItem.Text = RichEditResources.Number;

      SymbolGradientLeftMenuItem.Name = "SymbolGradientLeftMenuItem";
      SymbolGradientLeftMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolGradientLeftMenuItem.Text = RichEditResources.LeftInclination;

      SymbolGradientRightMenuItem.Name = "SymbolGradientRightMenuItem";
      SymbolGradientRightMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolGradientRightMenuItem.Text = RichEditResources.RightInclination;

      SymbolTaperLeftMenuItem.Name = "SymbolTaperLeftMenuItem";
      SymbolTaperLeftMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolTaperLeftMenuItem.Text = RichEditResources.LeftTaper;

      SymbolTaperRightMenuItem.Name = "SymbolTaperRightMenuItem";
      SymbolTaperRightMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolTaperRightMenuItem.Text = RichEditResources.RightTaper;

      SymbolTableMenuItem.Name = "SymbolTableMenuItem";
      SymbolTableMenuItem.Size = new System.Drawing.Size(172, 22);
      SymbolTableMenuItem.Text = RichEditResources.SymbolsTable;

      SymbolTableToolStripSeparator.Name = "SymbolTableToolStripSeparator";
      SymbolTableToolStripSeparator.Size = new System.Drawing.Size(169, 6);

      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      Name = "RichEditContextMenu";
      ResumeLayout(false);
    }
  }
}
