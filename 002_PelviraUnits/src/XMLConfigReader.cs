/*
 * Reads an XML file of unit definitions forward-only and hands back one measure item per call.
 * Init opens the file and resets the depth-tracking state, then GetNode is called repeatedly until
 * it returns false. Each GetNode call lets ReadNode advance to the next element at path
 * definitions\measureitemgroups\measureitemgroup\measureitem and turns that element's attributes
 * into typed values. On its way, ReadNode records each group's category and, for a linear group,
 * its Small/Middle/Large unit ids, which are exposed as properties. Dispose closes the underlying
 * reader.
 */
using System;
using System.IO;

namespace Pelvira.Units
{
    internal class XMLConfigReader : IDisposable
    {
        /// <summary>
        /// Returns false when the file cannot be opened. Any earlier reader is closed first, and
        /// errors from that close are ignored. Setting m_level to -1 keeps Path empty until the
        /// first element is read.
        /// </summary>
        public bool Init(string fileName)
        {
            // Resetting the sizes here keeps the values of a previously read file from carrying
            // over.
            LinearSmall = Name.Default;
            LinearMiddle = Name.Default;
            LinearLarge = Name.Default;

            if (m_reader != null)
            {
                try
                {
                    m_reader.Close();
                }
                catch
                {
                }

                m_reader = null;
            }

            // With whitespace and comments skipped, Read stops only at meaningful nodes, so every
            // element is seen by the depth switch in ReadNode.
            m_settings.ConformanceLevel = System.Xml.ConformanceLevel.Document;
            m_settings.IgnoreWhitespace = true;
            m_settings.IgnoreComments = true;

            try
            {
                m_reader = System.Xml.XmlReader.Create(fileName, m_settings);
            }
            catch
            {
                m_reader = null;
                return false;
            }

            m_level0 = "";
            m_level1 = "";
            m_level2 = "";
            m_level3 = "";
            m_level = -1;

            return true;
        }

        /// <summary>
        /// Init must have succeeded before this is called. A false result comes either from the end
        /// of the file or from an item whose group category is not one of the four recognised
        /// names.
        /// </summary>
        public bool GetNode(
                out string matchString, out Name unit, out MeasureCategory category,
                out double multiplier, out bool forControls, out bool forHeaders, out bool defaultName)
        {
            matchString = "";
            unit = Name.Undefined;
            category = MeasureCategory.Undefined;
            multiplier = 0;
            forControls = false;
            forHeaders = false;
            defaultName = false;

            if (m_reader.EOF || !ReadNode())
                return false;

            // The category comes from the enclosing group, not from the item. For example, an item
            // under category="Angle" gets Angular, and ToLower makes the match case-insensitive.
            switch (m_category.ToLower())
            {
                case "linear": category = MeasureCategory.Linear; break;
                case "angle": category = MeasureCategory.Angular; break;
                case "area": category = MeasureCategory.Areal; break;
                case "volume": category = MeasureCategory.Volumetric; break;
                default: return false;
            }

            matchString = getStringAttribute("matchstring", "");

            try
            {
                // A missing or non-numeric id yields -1, which matches no Name member, because an
                // enum cast does not check its value.
                unit = (Name)getIntAttribute("id", -1);
            }
            catch
            {
                return false;
            }

            multiplier = getDoubleAttribute("multiplier", 0);
            // When absent, forControls and defaultName default to true and forHeaders to false.
            // Only the exact text "1" counts as true.
            forControls = ("1" == getStringAttribute("useforcontrols", "1"));
			forHeaders = ("1" == getStringAttribute("useforheaders", "0"));
            defaultName = ("1" == getStringAttribute("defaultcaption", "1"));

            return true;
        }

        /// <summary>
        /// GetAttribute gives null for an absent attribute, which is mapped to the default here.
        /// </summary>
        protected string getStringAttribute(string attrName, string defaultValue)
        {
            string s = "";

            try
            {
                s = m_reader.GetAttribute(attrName);
            }
            catch
            {
                s = defaultValue;
            }

            if (s == null)
                return defaultValue;

            return s;
        }

        /// <summary>
        /// An empty or unparsable value, such as "abc", returns defaultValue.
        /// </summary>
        protected int getIntAttribute(string attrName, int defaultValue)
        {
            string s = getStringAttribute(attrName, "");
            if (s == "")
                return defaultValue;

            try
            {
                return Convert.ToInt32(s);
            }
            catch
            { }
            return defaultValue;
        }

        protected double getDoubleAttribute(string attrName, double defaultValue)
        {
            string s = getStringAttribute(attrName, "");
            if (s == "") 
                return defaultValue;

            try
            {
                return MeasureItemDB.ToDoubleEx(s); 
            }
            catch
            { }
            return defaultValue;
        }

        /// <summary>
        /// Sets the level name for elements at depths 0 to 3; a deeper element sets m_level to -1,
        /// which empties Path. Names at shallower depths stay as they were last set, so Path
        /// combines the current element with its most recent ancestors.
        /// </summary>
        protected bool ReadNode()
        {
            if (m_reader == null)
                return false;

            while (m_reader.Read())
            {
                if (m_reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (m_reader.Depth)
                    {
                        case 0:
                            m_level = 0;
                            m_level0 = m_reader.Name;
                            break;
                        case 1:
                            m_level = 1;
                            m_level1 = m_reader.Name;
                            break;
                        case 2:
                            m_level = 2;
                            m_level2 = m_reader.Name;

                            // Group attributes are read when the group element itself is reached,
                            // before its items. The size properties therefore hold the values of
                            // the latest linear group.
                            if (Path == @"definitions\measureitemgroups\measureitemgroup"
                                && m_reader.HasAttributes)
                            {
                                m_category = "";
                                try
                                {
                                    // If the category attribute is missing, the exception is
                                    // swallowed and m_category stays empty, so GetNode then
                                    // returns false for that group's items.
                                    m_category = m_reader.GetAttribute("category").ToString(UnitUtils.g_Culture);
                                }
                                catch
                                { }

                                if (m_category.ToLower() == "linear")
                                {
                                    // Name.Default is used when the group gives no size.
                                    LinearSmall = (Name)getIntAttribute("Small", (int)Name.Default);
                                    LinearMiddle = (Name)getIntAttribute("Middle", (int)Name.Default);
                                    LinearLarge = (Name)getIntAttribute("Large", (int)Name.Default);
                                }
                            }
                            break;
                        case 3:
                            m_level = 3;
                            m_level3 = m_reader.Name;
                            break;
                        default:
                            m_level = -1;
                            break;
                    }

                    if ((m_level == 3) && (Path == @"definitions\measureitemgroups\measureitemgroup\measureitem"))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected string m_level0 = "";
        protected string m_level1 = "";
        protected string m_level2 = "";
        protected string m_level3 = "";
        protected string m_category = "";

        /// <summary>
        /// Joins the lowercased names up to the current depth with backslashes; for example, at
        /// depth 1 the result is "definitions\measureitemgroups".
        /// </summary>
        public string Path
        {
            get
            {
                string s = "";
                if (m_level >= 0)
                    s += m_level0.ToLower();
                if (m_level >= 1)
                    s += @"\" + m_level1.ToLower();
                if (m_level >= 2)
                    s += @"\" + m_level2.ToLower();
                if (m_level >= 3)
                    s += @"\" + m_level3.ToLower();
                return s;
            }
        }

        protected int m_level = -1;

        public Name LinearSmall { get; private set; }
        public Name LinearMiddle { get; private set; }
        public Name LinearLarge { get; private set; }

        #region IDisposable Members

        protected System.Xml.XmlReaderSettings m_settings = new System.Xml.XmlReaderSettings();

        protected System.Xml.XmlReader m_reader;
        protected bool m_disposed = false;

        public XMLConfigReader()
        {
        }

        ~XMLConfigReader()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The m_disposed flag makes repeated calls, including the one from the finalizer, close
        /// the reader only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_disposed)
            {

                if (m_reader != null)
                {
                    m_reader.Close();
                    m_reader = null;
                }

                m_disposed = true;
            }
        }

        #endregion
    }
}
