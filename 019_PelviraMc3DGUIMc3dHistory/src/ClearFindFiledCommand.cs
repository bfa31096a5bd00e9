/*
 * Provides a toolbar-style command, shown with the clear-command name and the erase image, that
 * empties a TextBox passed to it as the command parameter.
 */
using System.Windows.Controls;
using Pelvira.Wpf.Media;
using Pelvira.Wpf.ViewModels.Commands;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class ClearFindFiledCommand : UICommand
    {
        public ClearFindFiledCommand()
        {
            DisplayName = Resources.ClearCommandName;
            Description = Resources.ClearCommandName;
            ImageLibrary = Images.ImageLib;
            LibraryImageId = ImageIndex.TIS_Erased;
        }

        public override void Execute(object parameter)
        {
            // Any other parameter, including null, is ignored, so the command does nothing unless
            // the binding passes the TextBox itself.
            if (parameter is TextBox textbox)
            {
                textbox.Clear();
            }
        }
    }
}
