/*
 * Keeps four state values for an embedded geometry object and shows each of them as the checked or
 * enabled state of context menu items created in InitializeComponent. The parameterized
 * constructor fills MainMenuStrip with those items in a fixed order. It then applies the four
 * values through the property setters, and the order of those calls matters because the Alignment
 * setter reads the fitted-in-row flag.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Pelvira.WinForms.Controls
{
  public class RichEditGeometryObjectContextMenu : UserControl
  {
    /// <summary>
    /// These backing fields reach the menu only through the property setters, so writing a field
    /// directly leaves the menu items showing stale state.
    /// </summary>
    private bool _bGeometryUsesOwnStyle;
    private bool _bGeometryIsEditable;
    private bool _bGeometryFitsInRow;
    private RichEdit.VerticalAlignment _alignment;

    private IContainer components;
    public ContextMenuStrip MainMenuStrip; // Меню по правой кнопке мыши
    public ToolStripMenuItem EditObjectToolStripMenuItem; // Редактировать геометрию
    public ToolStripMenuItem FitInRowToolStripMenuItem; // Встроить в строку
    public ToolStripMenuItem UseOriginalStyleMenuItem; // Использовать исходный стиль объекта
    public ToolStripMenuItem ExtractObjectToolStripMenuItem; // Извлечь объект
    private ToolStripSeparator ToolStripSeparator1;
    public ToolStripRadioButtonMenuItem AlignTopToolStripRadioButtonMenuItem; // Выравнивание по верхнему краю текста
    public ToolStripRadioButtonMenuItem AlignCenterToolStripRadioButtonMenuItem; // Выравнивание по центру
    public ToolStripRadioButtonMenuItem AlignBottomToolStripRadioButtonMenuItem; // Выравнивание по нижней линии
    private ToolStripSeparator ToolStripSeparator2;
    public ToolStripMenuItem DeleteObjectToolStripMenuItem; // Удалить объект

    public bool GeometryUsesOwnStyle
    {
      get => _bGeometryUsesOwnStyle;
      set
      {
        _bGeometryUsesOwnStyle = value;
        UseOriginalStyleMenuItem.Checked = _bGeometryUsesOwnStyle;
      }
    }

    public bool GeometryIsEditable
    {
      get => _bGeometryIsEditable;
      set
      {
        _bGeometryIsEditable = value;
        // One flag controls both the edit and extract items, so false greys out both of them
        // together.
        EditObjectToolStripMenuItem.Enabled = _bGeometryIsEditable;
        ExtractObjectToolStripMenuItem.Enabled = _bGeometryIsEditable;
      }
    }

    public bool GeometryFitsInRow
    {
      get => _bGeometryFitsInRow;
      set
      {
        _bGeometryFitsInRow = value;
        // Fitting the object into the row disables all three alignment choices. For example, true
        // disables Top, Center and Bottom and checks the FitInRow item.
        AlignBottomToolStripRadioButtonMenuItem.Enabled = !_bGeometryFitsInRow;
        AlignCenterToolStripRadioButtonMenuItem.Enabled = !_bGeometryFitsInRow;
        AlignTopToolStripRadioButtonMenuItem.Enabled = !_bGeometryFitsInRow;
        FitInRowToolStripMenuItem.Checked = _bGeometryFitsInRow;
      }
    }

    public RichEdit.VerticalAlignment Alignment
    {
      get => _alignment;
      set
      {
        // While the object is fitted in the row, the radio items are left untouched but _alignment
        // is still stored. The getter can then return a value the menu does not show, and setting
        // GeometryFitsInRow back to false does not reapply it.
        if (!_bGeometryFitsInRow)
          switch (value)
          {
            case RichEdit.VerticalAlignment.Top:
              AlignTopToolStripRadioButtonMenuItem.Checked = true;
              break;
            case RichEdit.VerticalAlignment.Center:
              AlignCenterToolStripRadioButtonMenuItem.Checked = true;
              break;
            case RichEdit.VerticalAlignment.Bottom:
              AlignBottomToolStripRadioButtonMenuItem.Checked = true;
              break;
            // Any value other than Top, Center or Bottom clears all three alignment checks.
            default:
              AlignBottomToolStripRadioButtonMenuItem.Checked = false;
              AlignCenterToolStripRadioButtonMenuItem.Checked = false;
              AlignTopToolStripRadioButtonMenuItem.Checked = false;
              break;
          }

        _alignment = value;
      }
    }

    /// <summary>
    /// This constructor never adds the items to MainMenuStrip, so the strip stays empty.
    /// </summary>
    public RichEditGeometryObjectContextMenu()
    {
      InitializeComponent();
    }

    public RichEditGeometryObjectContextMenu(bool bGeometryIsEditable, bool bGeometryFitsInRow,
      bool bGeometryUsesOwnStyle, RichEdit.VerticalAlignment vertAlignment)
    {
      InitializeComponent();

      // The separators split the object commands, the alignment group and the delete command.
      MainMenuStrip.Items.AddRange(new ToolStripItem[]
      {
        EditObjectToolStripMenuItem,
        FitInRowToolStripMenuItem,
        UseOriginalStyleMenuItem,
        ExtractObjectToolStripMenuItem,
        ToolStripSeparator1,
        AlignTopToolStripRadioButtonMenuItem,
        AlignCenterToolStripRadioButtonMenuItem,
        AlignBottomToolStripRadioButtonMenuItem,
        ToolStripSeparator2,
        DeleteObjectToolStripMenuItem
      });

      // GeometryFitsInRow must be set before Alignment. If Alignment ran first, it would read the
      // default false flag and check an alignment item for an object that is fitted in the row.
      GeometryIsEditable = bGeometryIsEditable;
      GeometryFitsInRow = bGeometryFitsInRow;
      GeometryUsesOwnStyle = bGeometryUsesOwnStyle;
      Alignment = vertAlignment;
    }

    /// <summary>
    ///   Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    ///   true if managed resources should be disposed;
    ///   otherwise, false.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      // MainMenuStrip was created with components as its container, so disposing components also
      // disposes the strip.
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    ///   Required method for Designer support - do not modify
    ///   the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      MainMenuStrip = new ContextMenuStrip(components);
      EditObjectToolStripMenuItem = new ToolStripMenuItem();
      FitInRowToolStripMenuItem = new ToolStripMenuItem();
      UseOriginalStyleMenuItem = new ToolStripMenuItem();
      ExtractObjectToolStripMenuItem = new ToolStripMenuItem();
      AlignTopToolStripRadioButtonMenuItem = new ToolStripRadioButtonMenuItem();
      AlignCenterToolStripRadioButtonMenuItem = new ToolStripRadioButtonMenuItem();
      AlignBottomToolStripRadioButtonMenuItem = new ToolStripRadioButtonMenuItem();
      DeleteObjectToolStripMenuItem = new ToolStripMenuItem();
      ToolStripSeparator1 = new ToolStripSeparator();
      ToolStripSeparator2 = new ToolStripSeparator();
      SuspendLayout();
      //
      // contextMenuStrip1
      //
      MainMenuStrip.Name = "contextMenuStrip1";
      MainMenuStrip.Size = new System.Drawing.Size(61, 4);
      //
      // EditObjectToolStripMenuItem
      //
      EditObjectToolStripMenuItem.Name = "EditObjectToolStripMenuItem";
      EditObjectToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
      EditObjectToolStripMenuItem.Text = RichEditResources.EditObject;
      //
      // FitInRowToolStripMenuItem
      //
      FitInRowToolStripMenuItem.Name = "FitInRowToolStripMenuItem";
      FitInRowToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
      FitInRowToolStripMenuItem.Text = RichEditResources.FitInRow;
      FitInRowToolStripMenuItem.CheckOnClick = true;
      //
      // UseOriginalStyleMenuItem
      //
      UseOriginalStyleMenuItem.Name = "UseOriginalStyleMenuItem";
      UseOriginalStyleMenuItem.Size = new System.Drawing.Size(172, 22);
      UseOriginalStyleMenuItem.Text = RichEditResources.UseOriginalGeomStyle;
      UseOriginalStyleMenuItem.CheckOnClick = true;
      //
      // ExtractObject
      //
      ExtractObjectToolStripMenuItem.Name = "ExtractObjectToolStripMenuItem";
      ExtractObjectToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
      ExtractObjectToolStripMenuItem.Text = RichEditResources.ExtractObject;
      //
      // AlignTopToolStripRadioButtonMenuItem
      //
      AlignTopToolStripRadioButtonMenuItem.Name = "AlignTopToolStripRadioButtonMenuItem";
      AlignTopToolStripRadioButtonMenuItem.Size = new System.Drawing.Size(172, 22);
      AlignTopToolStripRadioButtonMenuItem.Text = RichEditResources.AlignGeomTop;
      //
      // AlignCenterToolStripRadioButtonMenuItem
      //
      AlignCenterToolStripRadioButtonMenuItem.Name = "AlignCenterToolStripRadioButtonMenuItem";
      AlignCenterToolStripRadioButtonMenuItem.Size = new System.Drawing.Size(172, 22);
      AlignCenterToolStripRadioButtonMenuItem.Text = RichEditResources.AlignGeomCenter;
      //
      // AlignBottomToolStripRadioButtonMenuItem
      //
      AlignBottomToolStripRadioButtonMenuItem.Name = "AlignBottomToolStripRadioButtonMenuItem";
      AlignBottomToolStripRadioButtonMenuItem.Size = new System.Drawing.Size(172, 22);
      AlignBottomToolStripRadioButtonMenuItem.Text = RichEditResources.AlignGeomBottom;
      //
      // DeleteObjectToolStripMenuItem
      //
      DeleteObjectToolStripMenuItem.Name = "DeleteObjectToolStripMenuItem";
      DeleteObjectToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
      DeleteObjectToolStripMenuItem.Text = RichEditResources.DeleteEmbd;
      //
      // toolStripSeparator1
      //
      ToolStripSeparator1.Name = "ToolStripSeparator1";
      ToolStripSeparator1.Size = new System.Drawing.Size(169, 6);
      //
      // toolStripSeparator2
      //
      ToolStripSeparator2.Name = "ToolStripSeparator2";
      ToolStripSeparator2.Size = new System.Drawing.Size(169, 6);
      //
      // Control
      //
      AutoScaleMode = AutoScaleMode.Font;
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      ResumeLayout(false);
    }
  }
} // namespace
