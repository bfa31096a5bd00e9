/*
 * Runs when the extension is loaded: it applies the culture from McContext to the resource classes
 * and the current thread's UI culture, and registers a command that runs McOneUI_ExampleDialog.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.Runtime;
using Pelvira.Wpf.Dialogs;
using Pelvira.Wpf.McOneUI;
using Pelvira.Wpf.ValidationRules;
using System.IO.Packaging;
using System.Threading;

namespace Talveria
{
    public class Initializer : IExtensionApplication
    {
        public void Initialize()
        {
            var cultureInfo = McContext.GetCulture();

            Talveria.Properties.Resources.Culture = cultureInfo;
            McExpressionEditorResources.Culture = cultureInfo;
            ValidationRulesResources.Culture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;

            // Reading the field makes PackUriHelper's static initialization run now, before pack
            // URIs are used; the value itself is ignored.
            var temp = PackUriHelper.UriSchemePack;// to init

            McContext.RegisterCommand("McOneUI_ExampleDialog", McOneUI_ExampleDialog.cmd_RunDialog, CommandFlags.RegeneratePipeline | CommandFlags.Session | CommandFlags.Multiple | CommandFlags.NoPerspective);
        }

        /// <summary>
        /// Nothing is undone on shutdown.
        /// </summary>
        public void Terminate()
        {
        }
    }
}
