/*
 * Fills four shared static dictionaries with the enumeration values that an XSD declares for the
 * simple types TopicType, TopicStatus, Priority and AssignedTo. Either public loader calls a
 * private parser once per type name and assigns each freshly built dictionary through the matching
 * property setter. The string-based path swaps the built-in values of three types for localized
 * resource text, while the file-based path keeps every value as written. Parse errors are caught
 * and swallowed, so a failing type ends up with whatever entries were collected before the error.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using LorraLix.BcfWpf;

namespace BcfWpf
{
    public static class XsdConverter
    {
        #region [private fields]

        /// <summary>
        /// Only a backslash is treated as the directory separator when the executable name is cut
        /// off the assembly location.
        /// </summary>
        private const char BACKSLASH = '\\';

        /// <summary>
        /// Each dictionary starts out empty rather than null, so code that reads a property before
        /// any load gets an empty collection.
        /// </summary>
        private static ObservableDictionary<string, string> m_topicTypeValues = new ObservableDictionary<string, string>();
        private static ObservableDictionary<string, string> m_topicStatusValues = new ObservableDictionary<string, string>();
        private static ObservableDictionary<string, string> m_priorityValues = new ObservableDictionary<string, string>();
        private static ObservableDictionary<string, string> m_assignedToValues = new ObservableDictionary<string, string>();

        /// <summary>
        /// These strings must equal the name attribute of the xs:simpleType elements; the
        /// string-based parser also uses them to choose the localization branch.
        /// </summary>
        private const string TOPIC_TYPE = "TopicType";
        private const string TOPIC_STATUS = "TopicStatus";
        private const string PRIORITY = "Priority";
        private const string ASSIGNED_TO = "AssignedTo";

        #endregion

        #region [public properties]

        /// <summary>
        /// The setter assigns unless the incoming dictionary compares equal to the current one; a
        /// load replaces the whole instance, so holders of the old instance keep seeing the old
        /// entries.
        /// </summary>
        public static ObservableDictionary<string, string> TopicTypeValues
        {
            get { return m_topicTypeValues; }

            set
            {
                if ((null == m_topicTypeValues) || (m_topicTypeValues != value))
                {
                    m_topicTypeValues = value;
                }
            }
        }

        public static ObservableDictionary<string, string> TopicStatusValues
        {
            get { return m_topicStatusValues; }

            set
            {
                if ((null == m_topicStatusValues) || (m_topicStatusValues != value))
                {
                    m_topicStatusValues = value;
                }
            }
        }

        public static ObservableDictionary<string, string> PriorityValues
        {
            get { return m_priorityValues; }

            set
            {
                if ((null == m_priorityValues) || (m_priorityValues != value))
                {
                    m_priorityValues = value;
                }
            }
        }

        public static ObservableDictionary<string, string> AssignedToValues
        {
            get { return m_assignedToValues; }

            set
            {
                if ((null == m_assignedToValues) || (m_assignedToValues != value))
                {
                    m_assignedToValues = value;
                }
            }
        }

        #endregion

        #region [public methods]
        
        /// <summary>
        /// The XSD text is parsed again for each of the four type names. Each parser catches its
        /// own errors, so a problem with one type leaves that dictionary empty and the remaining
        /// types still load.
        /// </summary>
        public static void LoadValuesFromXsdToCollections(string xsd)
        {
            try
            {
                TopicTypeValues = LoadValuesCollectionFromXsd(xsd, TOPIC_TYPE);
                TopicStatusValues = LoadValuesCollectionFromXsd(xsd, TOPIC_STATUS);
                PriorityValues = LoadValuesCollectionFromXsd(xsd, PRIORITY);
                AssignedToValues = LoadValuesCollectionFromXsd(xsd, ASSIGNED_TO);
            }
            catch (Exception exc) { }
        }

        /// <summary>
        /// With no argument, the path is taken from the executing assembly's folder. For example,
        /// "C:\App\Viewer.exe" is cut to "C:\App", becomes "C:\App\", and yields
        /// "C:\App\BcfExtensions.xsd".
        /// </summary>
        public static void LoadValuesFromXsdFileToCollections(string xsdFilePath = null)
        {
            try
            {
                if (null == xsdFilePath)
                {
                    // path to current, BCF WPF viewer's executable file
                    var assemblyLocation = Assembly.GetExecutingAssembly().Location;

                    if (null != assemblyLocation)
                    {
                        // hiding the viewer's executable file name
                        var lastBackslashIndex = assemblyLocation.LastIndexOf(BACKSLASH);
                        // If Location is empty, no backslash is found and the length check adds
                        // nothing, so the path is the bare file name, resolved against the current
                        // directory.
                        if (lastBackslashIndex >= 0)
                        {
                            assemblyLocation = assemblyLocation.Substring(0, lastBackslashIndex);
                        }

                        if (assemblyLocation.Length > 0)
                            assemblyLocation += @"\";

                        // xsdFilePath is a path to BcfExtensions.Xsd file placed in the viewer's root folder.
                        xsdFilePath = assemblyLocation + "BcfExtensions.xsd";
                    }
                }
                // When the file is missing, no setter runs and all four collections keep their
                // previous contents.
                if (File.Exists(xsdFilePath))
                {
                    TopicTypeValues = LoadValuesCollectionFromXsdFile(xsdFilePath, TOPIC_TYPE);
                    TopicStatusValues = LoadValuesCollectionFromXsdFile(xsdFilePath, TOPIC_STATUS);
                    PriorityValues = LoadValuesCollectionFromXsdFile(xsdFilePath, PRIORITY);
                    AssignedToValues = LoadValuesCollectionFromXsdFile(xsdFilePath, ASSIGNED_TO);
                }
            }
            catch (Exception exc) { }
        }

        #endregion

        #region [private methods]
        
        /// <summary>
        /// Returns a new dictionary in every case: it is empty if the XML cannot be parsed or no
        /// matching simpleType exists, and it is partial if an error occurs partway through the
        /// enumerations.
        /// </summary>
        private static ObservableDictionary<string, string> LoadValuesCollectionFromXsd(string xsd, string simpleTypeName)
        {
            ObservableDictionary<string, string> res = new ObservableDictionary<string, string>();
            try
            {
                // xml doc for .xsd
                XmlDocument xmlDoc = new XmlDocument();
                // With a null resolver, LoadXml does not fetch external DTDs or entities
                // referenced by the schema text.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(xsd);

                // The query reuses the root element's own prefix and namespace. For a root written
                // as xs:schema, the path becomes
                // xs:schema/xs:simpleType[@name='Priority']/xs:restriction/xs:enumeration.
                string prefix = xmlDoc.DocumentElement.Prefix, namespaceURI = xmlDoc.DocumentElement.NamespaceURI;
                XmlNamespaceManager manager = new XmlNamespaceManager(xmlDoc.NameTable);
                manager.AddNamespace(prefix, namespaceURI);
                // s:schema/s:simpleType[@name='TopicType']/s:restriction/s:enumeration, s:schema/s:simpleType[@name='TopicStatus']/s:restriction/s:enumeration, s:schema/s:simpleType[@name='Priority']/s:restriction/s:enumeration - XPath, s -prefix for xml-namespace
                foreach (XmlNode curEnum in
                    xmlDoc.SelectNodes(
                    $"{ prefix }:schema/{ prefix }:simpleType[@name='{ simpleTypeName }']/{ prefix }:restriction/{ prefix }:enumeration", manager))
                {
                    // An enumeration element with no value attribute makes this access throw; the
                    // catch below then keeps the entries added so far and skips the rest.
                    var value = curEnum.Attributes[@"value"].Value;
                    // built-in values are localized, all other values are kept as they are
                    switch (simpleTypeName)
                    {
                        // As an example, "Warning" under TopicType is stored as the IDS_WARNING
                        // resource text. AssignedTo values and any unlisted values pass through
                        // without change.
                        case TOPIC_TYPE:
                            switch (value)
                            {
                                case "Information":
                                    value = LorraLix.Properties.Resources.IDS_INFORMATION;
                                    break;
                                case "Warning":
                                    value = LorraLix.Properties.Resources.IDS_WARNING;
                                    break;
                                case "Error":
                                    value = LorraLix.Properties.Resources.IDS_ERROR;
                                    break;
                                case "Request":
                                    value = LorraLix.Properties.Resources.IDS_REQUEST;
                                    break;
                            }
                            break;
                        case TOPIC_STATUS:
                            switch (value)
                            {
                                case "Open":
                                    value = LorraLix.Properties.Resources.IDS_OPEN;
                                    break;
                                case "Closed":
                                    value = LorraLix.Properties.Resources.IDS_CLOSED;
                                    break;
                                case "Reopened":
                                    value = LorraLix.Properties.Resources.IDS_REOPENED;
                                    break;
                            }
                            break;
                        case PRIORITY:
                            switch (value)
                            {
                                case "Low":
                                    value = LorraLix.Properties.Resources.IDS_LOW;
                                    break;
                                case "Medium":
                                    value = LorraLix.Properties.Resources.IDS_MEDIUM;
                                    break;
                                case "High":
                                    value = LorraLix.Properties.Resources.IDS_HIGH;
                                    break;
                            }
                            break;
                    }
                    // The key and the value are both the final text, so after localization the
                    // translated string, not the schema literal, is the key.
                    res.ItemsAdd(value, value);
                }
            }
            catch (Exception exc) { }

            return res;
        }

        /// <summary>
        /// Mirrors the string parser but reads from disk and applies no localization. It checks
        /// again that the file exists, so a path that vanishes after the caller's check yields an
        /// empty dictionary.
        /// </summary>
        private static ObservableDictionary<string, string> LoadValuesCollectionFromXsdFile(string xsdFileName, string simpleTypeName)
        {
            ObservableDictionary<string, string> res = new ObservableDictionary<string, string>();
            try
            {
                if (File.Exists(xsdFileName))
                {
                    // xml doc for .xsd
                    XmlDocument xmlDoc = new XmlDocument();
                    // As in the string parser, a null resolver stops Load from resolving external
                    // references found in the file.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(xsdFileName);

                    string prefix = xmlDoc.DocumentElement.Prefix, namespaceURI = xmlDoc.DocumentElement.NamespaceURI;
                    XmlNamespaceManager manager = new XmlNamespaceManager(xmlDoc.NameTable);
                    manager.AddNamespace(prefix, namespaceURI);
                    // s:schema/s:simpleType[@name='TopicType']/s:restriction/s:enumeration, s:schema/s:simpleType[@name='TopicStatus']/s:restriction/s:enumeration, s:schema/s:simpleType[@name='Priority']/s:restriction/s:enumeration - XPath, s -prefix for xml-namespace
                    foreach (XmlNode curEnum in
                        xmlDoc.SelectNodes(
                        $"{ prefix }:schema/{ prefix }:simpleType[@name='{ simpleTypeName }']/{ prefix }:restriction/{ prefix }:enumeration", manager))
                    {
                        var value = curEnum.Attributes[@"value"].Value;
                        // Raw schema text is used for both key and value here, so the file-based
                        // and string-based paths can store different text for the same built-in
                        // values.
                        res.ItemsAdd(value, value);
                    }
                }
            }
            catch (Exception exc) { }

            return res;
        }
        
        #endregion
    }
}
