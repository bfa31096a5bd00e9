/*
 * Extension entry point: Initialize applies the application's culture to resources and the current
 * UI thread and sets the dialog used for editing embedded RTF hyperlinks, while Terminate does
 * nothing.
 */
using System.Threading;
using System.Windows.Forms;
using Renlelia;

using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Projects;
using Pelvira.DataServices;
using Pelvira.Symbols;

namespace Mapiforms
{
    public class Initializer : Pelvira.Runtime.IExtensionApplication
    {
        public void Initialize()
        {
            System.Globalization.CultureInfo ci = McContext.GetCulture();

            Resources.Culture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            
            Pelvira.Text.Rtf.RtfEmbeddedHyperlinkExtensions.HyperlinkEditDialogType =
                typeof(Pelvira.WinForms.Forms.HyperlinkForm);
        }

        public void Terminate()
        {
        }
    }
}
