/*
 * Loads a ribbon commands XML file and turns each command element into a RibbonCommand in an
 * observable collection. The loaded document is kept alongside the collection.
 */
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.Xml.XPath;

namespace VelveNix.Models.Ribbon
{
    internal class RibbonCommandsFile
    {
        private readonly ObservableCollection<RibbonCommand> _commandCollection;
        private readonly XDocument _document;

        /// <summary>
        /// The constructor only stores the document. The commands are filled in by Load.
        /// </summary>
        public RibbonCommandsFile(XDocument document)
        {
            _commandCollection = new ObservableCollection<RibbonCommand>();
            _document = document;
        }

        public ObservableCollection<RibbonCommand> CommandCollection => _commandCollection;

        public static RibbonCommandsFile Load(string fileName)
        {
            // SetBaseUri records the source location on the loaded nodes.
            var doc = XDocument.Load(fileName, LoadOptions.SetBaseUri);
            var imageFile = new RibbonCommandsFile(doc);
            // XPath names are case-sensitive, so only elements with exactly these names under the
            // document root are read.
            var q = "/Ribboncmds/Ribboncmd";

            foreach (var element in doc.XPathSelectElements(q))
            {
                var c = new RibbonCommand();

                // Each value is copied only when it is present. A missing Command leaves that
                // property null, and a missing resolved leaves it 0.
                if (element.Attribute("UID") != null)
                {
                    c.Uid = element.Attribute("UID").Value;
                }

                if (element.Attribute("resolved") != null)
                {
                    // A resolved value that is not an integer becomes 0.
                    c.Resolved = int.TryParse(element.Attribute("resolved").Value, out var resolved) ? resolved : 0;
                }

                if (element.Element("Command") != null)
                {
                    c.Command = element.Element("Command").Value;
                }

                imageFile.CommandCollection.Add(c);
            }

            return imageFile;
        }
    }
}
