/*
 * Registers the MLSTYLE command, which opens the multiline style dialog modally.
 */
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;
using Teigha.Colors;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using System.Runtime.CompilerServices;

namespace lanrovo
{
// Команда для запуска программы
public class StyleMLineCmd
{
  //Запуск программы
  [CommandMethod("MLSTYLE")]
  public void StartStyleMLine()
  {
    // Blocks until the dialog is closed.
    HostMgd.ApplicationServices.Application.ShowModalDialog(new StyleMLineUI());
  }
}
}
