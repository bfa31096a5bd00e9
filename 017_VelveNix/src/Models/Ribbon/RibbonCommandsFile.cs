/*
 * Loads a ribbon commands XML file into a list of RibbonCommand objects, one per Ribboncmd element
 * directly under the Ribboncmds root, keeping the parsed document alongside.
 */
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.Xml.XPath;

namespace VelveNix.Models.Ribbon
{
    class RibbonCommandsFile
    {
        private readonly ObservableCollection<RibbonCommand> _commandCollection;
        private readonly XDocument _document;

        public RibbonCommandsFile(XDocument document)
        {
            _commandCollection = new ObservableCollection<RibbonCommand>();
            _document = document;
        }

        public ObservableCollection<RibbonCommand> CommandCollection
        {
            get { return _commandCollection; }
        }

        public static RibbonCommandsFile Load(string fileName)
        {
            // XDocument.Load throws on a missing file or malformed XML; SetBaseUri records the
            // source location on the nodes.
            XDocument doc = XDocument.Load(fileName, LoadOptions.SetBaseUri);

            RibbonCommandsFile file = new RibbonCommandsFile(doc);

            // Absolute path: only Ribboncmd children of a root named Ribboncmds match, in document
            // order.
            string elementName = @"/Ribboncmds/Ribboncmd";

            foreach (XElement element in doc.XPathSelectElements(elementName))
            {
                RibbonCommand command = new RibbonCommand();

                // An absent UID, resolved or Command leaves the command's default in place; a
                // non-numeric resolved becomes 0.
                if (element.Attribute("UID") != null)
                {
                    command.Uid = element.Attribute("UID").Value;
                }

                if (element.Attribute("resolved") != null)
                {
                    command.Resolved = int.TryParse(element.Attribute("resolved").Value, out int value) ? value : 0;
                }

                if (element.Element("Command") != null)
                {
                    command.Command = element.Element("Command").Value;
                }

                file.CommandCollection.Add(command);
            }

            return file;
        }
    }
}
