/*
 * Registers the TextDecoder command, which opens the converter form as a modal dialog. ItemDWG
 * pairs an object id with its name for display.
 */
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using ViewDWGConverterCP;

namespace ViewDWGConverterCP
{
    public class CDWGConverterCP
    {
        [CommandMethod("TextDecoder")]
        public static void ViewConverter()
        {
            Application.ShowModalDialog(new ViewConverterDWGCPForm());
        }

        /// <summary>
        /// Carries no CommandMethod attribute, so it is reached only from code; it passes a name to
        /// the form.
        /// </summary>
        public static void ViewConverter(string name)
        {
            Application.ShowModalDialog(new ViewConverterDWGCPForm(name));
        }
    }

    public struct ItemDWG
    {
        public readonly ObjectId id;
        public readonly string name;

        public ItemDWG(ObjectId id, string name)
        {
            this.id = id;
            this.name = name;
        }

        /// <summary>
        /// Returns the name, so a control listing ItemDWG values shows the name.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
