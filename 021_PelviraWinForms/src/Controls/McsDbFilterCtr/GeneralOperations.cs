/*
 * Static helpers behind the database filter control. They work on two stores of the same technics
 * data: an XML cache document laid out as technics, group, folder, element, subitem and prop
 * nodes, and project nodes of type McPrjNode. Column lists come from the first element found for a
 * technics index, with names matching the exclusion list dropped, and rows for each element are
 * then built by matching those names. setItemInfo2PrjNode writes a chosen list item into a project
 * node with subitem and filter children, which GetFilterNode and the project overloads read back.
 * Other helpers load preview thumbnails, expand description templates, turn reference markers into
 * links and keep column widths per technics index in settings storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using Pelvira;
using Pelvira.DataServices;
using Pelvira.AplicationServices;
using Pelvira.Projects;
using Pelvira.ComponentModel;
using Renlelia.Settings;
using System.Drawing;

namespace Pelvira.WinForms.Controls.McsDbFilterCtr
{
    static class GeneralOperations
    {
        /// <summary>
        /// IsPropertyNameValid matches these entries as substrings, not whole names, so any
        /// property whose name contains one of them is kept out of the column lists; for example
        /// "groupindex" is dropped because it contains "index".
        /// </summary>
        static String[] _notValidProperiesNames = new String[] { "Name", "Basis", "TheType", "TheSubType", "fulldescription",
            "row_id", "CraneType", "TheSubType", "index", "image", "MCSUID", "expand", "ExcavatorType", "SideLetter"};

        /// <summary>
        /// Returns false for null and for any name containing an entry of the exclusion list; the
        /// ordinal, case-sensitive Contains means "Name" excludes "SubName" but not "name".
        /// </summary>
        private static Boolean IsPropertyNameValid(String propertyName)
        {
            for(int i = 0; i < _notValidProperiesNames.Length; i++)
            {
                if (propertyName == null)
                    return false;
                if (propertyName.Contains(_notValidProperiesNames[i]))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// True only when some prop in the list has a name attribute equal to key and inner text
        /// equal to text, both compared exactly; every prop in the list must carry a name
        /// attribute.
        /// </summary>
        private static Boolean IsPropertyExists(XmlNodeList properties, String key, String text)
        {
            for (int i = 0; i < properties.Count; i++)
            {
                if (properties[i].Attributes["name"].Value == key && properties[i].InnerText == text)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collects, in document order, the names of the element's direct prop children that pass
        /// IsPropertyNameValid, then appends those of the first subitem only. Later subitems are
        /// ignored, and names repeated between element and subitem stay duplicated. A null element
        /// gives an empty list, not null.
        /// </summary>
        private static List<String> GetValidPropertiesNamesFromXML(XmlElement element)
        {
            List<String> propNames = new List<String>();

            if (element == null)
                return propNames;

            XmlNodeList properties = element.SelectNodes("prop");
            for(int i = 0; i < properties.Count; i++)
            {
                if (IsPropertyNameValid(properties[i].Attributes["name"].Value))
                {
                    propNames.Add(properties[i].Attributes["name"].Value);
                }
            }

            XmlNodeList subItems = element.SelectNodes("subitem");

            if (subItems.Count > 0)
            {
                XmlNodeList subProperties = subItems[0].SelectNodes("prop");

                for (int i = 0; i < subProperties.Count; i++)
                {
                    if (IsPropertyNameValid(subProperties[i].Attributes["name"].Value))
                    {
                        propNames.Add(subProperties[i].Attributes["name"].Value);
                    }
                }
            }

            return propNames;
        }

        /// <summary>
        /// Project counterpart of GetValidPropertiesNamesFromXML: it filters the node's property
        /// names, then appends the filtered names of the first "subitem" child only, so both
        /// sources yield column lists of the same shape.
        /// </summary>
        private static List<String> GetValidPropertiesNamesFromProject(McPrjNode node)
        {
            if (node == null)
                return new List<String>();

            List<String> propNames = node.ObjectProperties.GetNames();

            // The index advances only when nothing is removed, because RemoveAt shifts the next
            // name into slot i; for ["A","index","image","B"], i stays 1 across two removals and
            // the result is ["A","B"].
            for(int i = 0; i < propNames.Count;)
            {
                if(!IsPropertyNameValid(propNames[i]))
                {
                    propNames.RemoveAt(i);
                    continue;
                }
                i++;
            }

            List<McPrjNode> subNodes = node.GetChildNodes("subitem");

            if (subNodes.Count > 0)
            {
                List<String> subItemsNames = subNodes[0].ObjectProperties.GetNames();
                for (int i = 0; i < subItemsNames.Count;)
                {
                    if (!IsPropertyNameValid(subItemsNames[i]))
                    {
                        subItemsNames.RemoveAt(i);
                        continue;
                    }
                    i++;
                }

                for (int j = 0; j < subItemsNames.Count; j++)
                {
                    propNames.Add(subItemsNames[j]);
                }
            }

            return propNames;
        }

        /// <summary>
        /// Takes the first group under the technics node whose index attribute equals techIndex and
        /// walks its folders that hold a checked element. It returns the first checked element
        /// passing the group's exquery filter, or null when no group, folder or matching element
        /// exists. Only the first matching group is searched, and that group must carry an exquery
        /// attribute.
        /// </summary>
        public static XmlElement GetFirstElemInCache(int techIndex, XmlDocument xmlCache)
        {
            String query = String.Format("root/technics[@index={0}]/group", techIndex); 
            XmlNodeList groupNodes = xmlCache.SelectNodes(query);
            if (groupNodes.Count > 0 )
            {
                XmlNode group = groupNodes.Item(0);
                XmlNodeList foldersNotNesting = GetFoldersWithElemsInCache(group);
                for (int f = 0; f < foldersNotNesting.Count; f++)
                {
                    String exQuery = group.Attributes["exquery"].Value;
                    XmlNodeList elements = GetElementsFromFolderInCache(foldersNotNesting.Item(f), exQuery);
                    if ( elements.Count > 0 )
                    {
                        return elements.Item(0) as XmlElement;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first node the project-wide query yields for node type DBTechnics and this
        /// index, or null when it yields none; the loop exits on its first pass.
        /// </summary>
        public static McPrjNode GetFirstElemInProject(int techIndex, McPrjNode prjNode)
        {
            String query = String.Format("[node-type=\"DBTechnics\"] and [index={0}]", techIndex);
            List<McPrjNode> elementsInProject = prjNode.Project.SelectNodes(query, true);

            foreach (McPrjNode pNode in elementsInProject)
            {
                return pNode;
            }

            return null;
        }

        /// <summary>
        /// Dispatches on the container type: an XmlDocument is searched as the cache and an
        /// McPrjNode as the project, each through its first element for techIndex. Any other
        /// object, null included, yields null, whereas a container with no matching element yields
        /// an empty list.
        /// </summary>
        public static List<String> GetValidPropertiesNames(object elementContainer, int techIndex)
        {
            if (elementContainer is XmlDocument )
            {
                return GetValidPropertiesNamesFromXML(GetFirstElemInCache(techIndex, (XmlDocument)elementContainer));
            }
            else if ( elementContainer is McPrjNode )
            {
                return GetValidPropertiesNamesFromProject(GetFirstElemInProject(techIndex, (McPrjNode)elementContainer));
            }

            return null;
        }

        /// <summary>
        /// Maps each prop name under the technics node with this index to its alias attribute. With
        /// subFilter, only props below sub_filter_props count; without it, every prop at any depth
        /// under the technics node counts, sub-filter ones included.
        /// </summary>
        public static Dictionary<String, String> GetAliases( XmlDocument xmlFilter, int techIndex, Boolean subFilter )
        {
            String xmlKey;   
            
            if( subFilter )
            {
                xmlKey = String.Format("//technics[@index={0}]/sub_filter_props//prop", techIndex);
            }
            else
            {
                xmlKey = String.Format("//technics[@index={0}]//prop", techIndex);
            }

            Dictionary<String, String> dict = new Dictionary<string, string>();
            XmlNodeList filterProperties = xmlFilter.SelectNodes(xmlKey);
            foreach (XmlElement prop in filterProperties)
            {
                String name = prop.GetAttribute("name");
                if (String.IsNullOrEmpty(name) == true)
                {
                    continue;
                }

                String alias = prop.GetAttribute("alias");
                // An explicit alias always overwrites. A missing alias falls back to the name only
                // when the name has no entry yet, so for prop W without alias followed by W with
                // alias "Weight" the result is "Weight", and in the reverse order "Weight" is kept
                // as well.
                if (String.IsNullOrEmpty(alias) == true)
                {
                    //ничего больше сделать не можем - запись не верна
                    if (dict.ContainsKey(name)) continue;
                    alias = name;
                }

                dict[name] = alias;
            }
            return dict;
        }

        /// <summary>
        /// Single-element overload: an XmlElement is read as a cache element and an McPrjNode as a
        /// project node; anything else, an XmlDocument included, returns null.
        /// </summary>
        public static List<String> GetValidPropertiesNames(object elementContainer)
        {
            if (elementContainer is XmlElement)
            {
                return GetValidPropertiesNamesFromXML((XmlElement)elementContainer);
            }
            else if (elementContainer is McPrjNode)
            {
                return GetValidPropertiesNamesFromProject((McPrjNode)elementContainer);
            }

            return null;
        }

        /// <summary>
        /// Returns false, meaning keep the element, when the key and text pair matches a prop of
        /// the element itself or of any of its subitems; returns true only when no prop anywhere
        /// matches. Unlike the column-name collection, every subitem is checked here, not just the
        /// first.
        /// </summary>
        public static Boolean IsElementMustBeFiltered(XmlElement element, String key, String text)
        {
            XmlNodeList mainProperties = element.SelectNodes("prop");
            if (IsPropertyExists(mainProperties, key, text))
            {
                return false;
            }

            XmlNodeList subItems = element.SelectNodes("subitem");

            for (int i = 0; i < subItems.Count; i++)
            {
                XmlNodeList subProperties = subItems[i].SelectNodes("prop");
                if (IsPropertyExists(subProperties, key, text))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Treats null as empty, runs the marker-based link pass with the marker stripped from each
        /// collected link, and wraps the result in a styled body element for display.
        /// </summary>
        public static String ParseAndAddLinks(String htmlSource)
        {
            String refSign = "сточник: ";
            if (htmlSource == null)
                htmlSource = "";

            htmlSource = GeneralOperations.ParseAndAddLinks(htmlSource, refSign, true);
            return "<body style=\"font-size:12px;font-name:Verdana;color:Black;background:#f0f0f0;\">" + htmlSource + "</body>";
        }

        /// <summary>
        /// The first pass collects links. Each time refSign is found, the text from it onward is
        /// kept, the marker is skipped when splitRefSign is set, and everything up to the next
        /// space becomes one link. The search resumes from that space, so scanning stops once the
        /// marker is absent or a link runs to the end of the text.
        /// </summary>
        public static String ParseAndAddLinks(String htmlSource, String refSign, Boolean splitRefSign )
        {
            List<String> foundedLinks = new List<String>();
            Int32 refSignCoord = 0;
            String currentString = htmlSource;

            while (refSignCoord > -1)
            {
                refSignCoord = currentString.IndexOf(refSign);
                if (refSignCoord > -1)
                {
                    currentString = currentString.Substring(refSignCoord);

                    if( splitRefSign )
                        currentString = currentString.Substring(refSign.Length);

                    String[] splitedString;
                    splitedString = currentString.Split(' ');
                    foundedLinks.Add(splitedString[0]);
                    refSignCoord = currentString.IndexOf(" ");

                    if(refSignCoord > -1)
                    {
                        currentString = currentString.Substring(refSignCoord);
                    }
                }
            }

            // Tokens of 10 characters or fewer are not linked. Each longer token is replaced
            // everywhere it occurs in the whole source; for example the 11-character token
            // "abcdefghijk" becomes an anchor whose href and text are both "abcdefghijk".
            for( Int32 i = 0; i < foundedLinks.Count; i++ )
            {
                if (foundedLinks[i].Length <= 10 )
                    continue;

                htmlSource = htmlSource.Replace(foundedLinks[i], "<a href=\"" + foundedLinks[i] + "\">" + foundedLinks[i] + "</a>");
            }


            return htmlSource;
        }

        /// <summary>
        /// A list item counts as a tree root when its ItemInfo tag has no parent item; the tag must
        /// be an ItemInfo.
        /// </summary>
        public static Boolean isTreeRootItem(ListViewItem item)
        {
            if ((item.Tag as ItemInfo).Parent == null)
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Reads the MCSUID attribute from the source's XML node and hands it to the string
        /// overload. A null source, or any failure reading the attribute, returns without touching
        /// the picture box.
        /// </summary>
        public static void ShowPreview(Pelvira.DataServices.McXmlPropertySrc xmlSrc, PictureBox pic)
        {
            String id_elem = String.Empty;
            if (xmlSrc == null)
                return;

            try
            {
                id_elem = xmlSrc.Node.Attributes["MCSUID"].Value;
            }
            catch (Exception)
            {
                return;
            }

            GeneralOperations.ShowPreview(id_elem, pic);
        }

        public static void ShowPreview(String id_elem, PictureBox pic)
        {
            Int64 uid;
            try
            {
                // The id is parsed as base 16, so "1F" gives 31; any parse failure ends the call
                // with the picture box unchanged.
                uid = Convert.ToInt64(id_elem, 16);
            }
            catch (Exception)
            {
                return;
            }
            
            Element dbElement = (new Connection()).GetElement(uid);
            if (dbElement != null)
            {
                // The thumbnail is requested 4 pixels smaller than the box in each dimension, and
                // pixels of exact color (255,0,255) become transparent before it is shown; when no
                // element is found, the previous image stays.
                Bitmap bmp = dbElement.GetThumbnailImage(pic.Width - 4, pic.Height - 4);
                bmp.MakeTransparent(System.Drawing.Color.FromArgb(255, 0, 255));
                pic.Image = bmp;
            }
        }

        /// <summary>
        /// Expands the item's fulldescription. A block between the include_subitem and
        /// end_include_subitem markers (15 and 19 characters long) is cut out. With a subitem
        /// source, each of its property names inside the block is replaced by its value, "-" for
        /// null, and the block is reinserted in place; without one, the block is dropped. Each
        /// newline then becomes " &lt;BR&gt;". Example: "A include_subitemW kgend_include_subitem"
        /// with W = 5 gives "A 5 kg".
        /// </summary>
        public static String GetDescriptionText(McPropertySource srcItem, McPropertySource srcSubItem)
        {
            String description = String.Empty;
            description = (String)srcItem.ObjectProperties["fulldescription"] ?? String.Empty;
            Int32 index = description.IndexOf("include_subitem");
            if (index >= 0)
            {
                Int32 lastIndex = description.IndexOf("end_include_subitem", index);
                String sub = description.Substring(index + 15, lastIndex - index - 15);
                description = description.Remove(index, lastIndex - index + 19);
                if (srcSubItem != null)
                {
                    foreach (String name in srcSubItem.ObjectProperties.GetNames())
                    {
                        object propValue = srcSubItem.ObjectProperties[name] ?? "-";

                        sub = sub.Replace(name, Util.ObjectToString(propValue));
                    }
                    description = description.Insert(index, sub);
                }
            }

            description = description.Replace("\n", " <BR>");
            return description;
        }

        /// <summary>
        /// Clears the settings key for this technics index, then stores each column's width under
        /// its header text, so columns no longer shown don't linger. Headers with the same text
        /// keep only the last width, and the method always returns true.
        /// </summary>
        public static Boolean SaveColumnsParametrs(ListView listview, Int32 Techindex)
        {
            McRegStorage colW = new McRegStorage(true, String.Format(@"DbFilter\Columns\tech{0}", Techindex));
            colW.Clear();
            foreach (ColumnHeader ch in listview.Columns)
            {
                colW[ch.Text] = ch.Width;
            }

            return true;
        }

        /// <summary>
        /// Reads back the header-text-to-width pairs that SaveColumnsParametrs stored under the
        /// same key, converting each value to Int32.
        /// </summary>
        public static Dictionary<String, Int32> LoadColumnsParametrs(Int32 Techindex)
        {
            Dictionary<String, Int32> dict = new Dictionary<string, int>();
            RegStorage blocks = new McRegStorage(true, String.Format(@"DbFilter\Columns\tech{0}", Techindex));
            foreach (var pair in blocks)
            {
                dict.Add(pair.Key, Convert.ToInt32(pair.Value));
            }
            return dict;
        }

        /// <summary>
        /// Builds one list row. Slot 0 holds the display name, and slot i+1 holds the inner text of
        /// the direct prop named propertiesNames[i], or an empty string when that prop is absent.
        /// When both name attributes exist, lowercase "name" wins because it is checked second;
        /// nameIfSubItem, when given, replaces both. Example: names ["W","L"] with only W=5 present
        /// give [name, "5", ""].
        /// </summary>
        public static String[] GetPropertiesValuesOfElementFromXML(XmlNode element, List<String> propertiesNames, String nameIfSubItem)
        {
            if (element == null)
            {
                return null;
            }

            XmlNodeList properties = element.SelectNodes("prop");
            String[] values = new String[propertiesNames.Count + 1];

            if (nameIfSubItem == null)
            {
                if (element.Attributes["Name"] != null)
                {
                    values[0] = element.Attributes["Name"].Value;
                }
                if (element.Attributes["name"] != null)
                {
                    values[0] = element.Attributes["name"].Value;
                }
            }
            else
            {
                values[0] = nameIfSubItem;
            }

            for (int i = 0; i < propertiesNames.Count; i++)
            {
                values[i + 1] = String.Empty;
                for (int j = 0; j < properties.Count; j++)
                {
                    if (properties[j].Attributes["name"].Value == propertiesNames[i])
                    {
                        values[i + 1] = properties[j].InnerText;
                        break;
                    }
                }
            }

            return values;
        }

        /// <summary>
        /// Gathers the distinct, non-empty inner texts of direct prop children named propertyName
        /// across all elements of all lists, in first-seen order; subitem props are not searched.
        /// </summary>
        public static List<String> GetElementsPropertyValuesFromXML(List<XmlNodeList> elements, String propertyName)
        {
            if (elements == null)
            {
                return null;
            }

            List<String> values = new List<String>();

            for (int i = 0; i < elements.Count; i++)
            {
                System.Collections.IEnumerator enumerator = elements[i].GetEnumerator();
                // The enumerator is advanced once here to reach the first node and once after each
                // node, so exactly Count nodes are visited per list.
                enumerator.MoveNext();
                for (int j = 0; j < elements[i].Count; j++)
                {
                    XmlNode node = (XmlNode)enumerator.Current;

                    for (int e = 0; e < node.ChildNodes.Count; e++)
                    {
                        if (node.ChildNodes[e].Name.Equals("prop"))
                        {
                            XmlAttribute propNameAttribute = node.ChildNodes[e].Attributes["name"];
                            if (propNameAttribute != null && propNameAttribute.Value.Equals(propertyName) && node.ChildNodes[e].InnerText != "")
                            {
                                String value = node.ChildNodes[e].InnerText;
                                if (!values.Contains(value))
                                {
                                    values.Add(value);
                                }
                            }
                        }
                    }

                    enumerator.MoveNext();
                }
            }

            return values;
        }

        /// <summary>
        /// Wraps the item's XML element in a newly initialized McXmlPropertySrc; null info gives
        /// null.
        /// </summary>
        public static McXmlPropertySrc GetElemPropertySrc(ItemInfo info)
        {
            if (info == null)
            {
                return null;
            }

            McXmlPropertySrc xmlSrc = new McXmlPropertySrc();
            xmlSrc.init(info.xElement);
            return xmlSrc;
        }

        /// <summary>
        /// Returns the ItemInfo tagged on the parent list item, or null for a null or root item.
        /// </summary>
        public static ItemInfo GetParentItemInfo(ItemInfo info)
        {
            if (info == null)
            {
                return null;
            }

            if (info.Parent != null)
            {
                info = info.Parent.Tag as ItemInfo;
            }
            else
                return null;

            return info;
        }

        /// <summary>
        /// Gives the parent item's property source, or null when the item is a root or null.
        /// </summary>
        public static McXmlPropertySrc GetParentElemPropertySrc(ItemInfo info)
        {
            return GeneralOperations.GetElemPropertySrc(GetParentItemInfo(info));
        }

        /// <summary>
        /// Returns the SideLetter attribute of the first technics node with this index, or an empty
        /// string when the node or attribute is missing.
        /// </summary>
        public static String GetSideLetter(int techIndex, XmlDocument xmlTechFilter)
        {
            String sideLetterXmlPath = String.Format(@"//technics[@index={0}]", techIndex);
            XmlNode techNode = xmlTechFilter.SelectSingleNode(sideLetterXmlPath);
            if (techNode != null)
            {
                XmlNode sideLetterNode = techNode.Attributes.GetNamedItem("SideLetter");
                if (sideLetterNode != null)
                {
                    return sideLetterNode.Value;
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// Reads the first prop under the group's output/db_sbuitems path. imageIndex is written
        /// only when both the name attribute and an integer image attribute are read, because the
        /// name is read first and the conversion can still fail. Any failure returns an empty
        /// string, as does a missing prop.
        /// </summary>
        public static String GetSubItemsNameAndImgIndex(ref int imageIndex, int techIndex, int groupIndex, XmlDocument xmlTechFilter)
        {
            string groupXmlPath = String.Format(@"//technics[@index={0}]/group[@index={1}]/output/db_sbuitems/prop", techIndex, groupIndex);
            XmlNode nameIE = xmlTechFilter.SelectSingleNode(groupXmlPath);
            if (nameIE == null) return String.Empty;

            String subNamePath = String.Empty;
            try
            {
                subNamePath = nameIE.Attributes["name"].Value;
                imageIndex = Convert.ToInt32(nameIE.Attributes["image"].Value);
            }
            catch (Exception)
            {
                return String.Empty;
            }

            return subNamePath;
        }

        public static XmlNodeList GetElementsFromFolderInCache(XmlNode folder, String exQuery)
        {
            String elementsQuery = String.Empty;
            if (!String.IsNullOrEmpty(exQuery))
            {
                elementsQuery = String.Format(@"element[@chk=1 and subitem[{0}]]", exQuery);
            }
            else 
            {
                elementsQuery = String.Format(@"element[@chk=1]");
            }
            return folder.SelectNodes(elementsQuery);
        }

        /// <summary>
        /// Selects folders at any depth below the group that have at least one direct checked
        /// element; checked elements nested only in deeper folders do not qualify their ancestors.
        /// </summary>
        public static XmlNodeList GetFoldersWithElemsInCache(XmlNode groupNode)
        {
            String query = String.Format(@".//folder[element[@chk=1]]");
            return groupNode.SelectNodes(query);
        }

        /// <summary>
        /// Counts every element at any depth, checked or not.
        /// </summary>
        public static int GetAllElemCountOfGroupInCache(XmlNode groupNode)
        {
            String query = String.Format(@".//element");
            return groupNode.SelectNodes(query).Count;
        }

        /// <summary>
        /// Returns one node list of all descendant elements per group, in group order; null or
        /// empty input gives null rather than an empty list.
        /// </summary>
        public static List<XmlNodeList> GetElementsOfGroupsInCache(XmlNodeList groupNodes)
        {
            if (groupNodes == null)
            {
                return null;
            }

            if (groupNodes.Count == 0)
            {
                return null;
            }

            String query = String.Format(@".//element");
            List<XmlNodeList> elemsList = new List<XmlNodeList>();

            for (int i = 0; i < groupNodes.Count; i++)
            {
                elemsList.Add(groupNodes[i].SelectNodes(query));
            }

            return elemsList;
        }

        /// <summary>
        /// Reads the technics node's image attribute as an integer; a missing node, a missing
        /// attribute or a non-integer value all give 0, the same as a stored 0.
        /// </summary>
        public static Int32 GetTechImageIndexFromCache(int techIndex, XmlDocument xmlTechFilter)
        {
            String groupXmlPath = String.Format(@"//technics[@index={0}]", techIndex);
            XmlNode nameIE = xmlTechFilter.SelectSingleNode(groupXmlPath);
            if (nameIE == null) 
                return 0;

            XmlNode node = nameIE.Attributes.GetNamedItem("image");
            if (node != null)
            {
                Int32 retVal = 0;
                if (Int32.TryParse(node.Value, out retVal))
                    return retVal;
            }
            return 0;
        }

        /// <summary>
        /// Rebuilds the filter of a saved project node. Property names come from the filter_props
        /// template of this technics index in the XML, and each value is copied from the node's
        /// "filter" child as written by setItemInfo2PrjNode. Returns null when the node or its
        /// filter child is missing.
        /// </summary>
        public static McPropertySource GetFilterNode(McPrjNode node, int techIndex, XmlDocument xmlTechFilter)
        {
            if (node == null)
                return null;

            McPrjNode filterNode = node.GetChildNode("filter");
            if (filterNode == null)
                return null;

            string filterXmlPath = String.Format(@"//technics[@index={0}]/filter_props", techIndex);
            XmlNode filterXml = xmlTechFilter.SelectSingleNode(filterXmlPath);
            McXmlPropertySrc filterSrc = new McXmlPropertySrc();
            filterSrc.init(filterXml);

            foreach (String name in filterSrc.ObjectProperties.GetNames())
            {
                filterSrc.ObjectProperties[name] = filterNode.ObjectProperties[name];
            }

            return filterSrc;
        }

        /// <summary>
        /// Stores a selected list item into a project node. An item with a parent is a subitem: its
        /// parent list item supplies the image and main data, and the item itself becomes a
        /// "subitem" child. A root item supplies both, and no subitem is made. Returns false only
        /// when the tag isn't an ItemInfo or the node is null.
        /// </summary>
        public static bool setItemInfo2PrjNode(McPrjNode node, ListViewItem item, int techIndex, McPropertiesUnion filterProperties, XmlDocument xmlTechFilter)
        {
            ItemInfo itemInfo = item.Tag as ItemInfo;
            ItemInfo parentInfo = null;

            if (itemInfo == null || node == null)
                return false;

            if (itemInfo.Parent != null)
            {
                node.ObjectProperties["image"] = itemInfo.Parent.ImageIndex;
                parentInfo = itemInfo.Parent.Tag as ItemInfo;
            }
            else
            {
                node.ObjectProperties["image"] = item.ImageIndex;
                parentInfo = itemInfo;
                itemInfo = null;
            }

            node.ObjectProperties["Name"] = parentInfo.xElement.GetAttribute("Name");
            node.ObjectProperties["Comment"] = parentInfo.xElement.GetAttribute("Comment");
            node.ObjectProperties["MCSUID"] = parentInfo.xElement.GetAttribute("MCSUID");
            node.ObjectProperties["index"] = techIndex;
            node.ObjectProperties["groupindex"] = parentInfo.GroupIndex;

            node.ObjectProperties["SideLetter"] = GeneralOperations.GetSideLetter(techIndex, xmlTechFilter);

            McXmlPropertySrc src = new McXmlPropertySrc();
            src.init(parentInfo.xElement);

            // Props copied from the main XML element come after the fixed keys, so a prop sharing
            // a name with Name, Comment or another fixed key overwrites it.
            foreach (String propName in src.ObjectProperties.GetNames())
            {
                node.ObjectProperties[propName] = src.ObjectProperties[propName];
            }

            if (itemInfo != null)
            {
                McPrjNode subItem = node.Create("subitem");
                // The same source object is reinitialized from the subitem's element and reused.
                src.init(itemInfo.xElement);

                foreach (String propName in src.ObjectProperties.GetNames())
                {
                    subItem.ObjectProperties[propName] = src.ObjectProperties[propName];
                }
            }

            // Every property of the filter union is copied into a new "filter" child, which
            // GetFilterNode reads back.
            McPrjNode filterNode = node.Create("filter");

            foreach (String propName in filterProperties.m_propSrc.GetNames())
            {
                filterNode.ObjectProperties[propName] = filterProperties.m_propSrc[propName];
            }


            return true;
        }

        /// <summary>
        /// Counterpart of GetPropertiesValuesOfElementFromXML for project nodes. Slot 0 is the node
        /// name unless nameIfSubItem is given, and slot i+1 is the node's property
        /// propertiesNames[i] converted by Util.ObjectToString, or empty when the node lacks it.
        /// </summary>
        public static String[] GetPropertiesValuesOfElementFromProject(McPrjNode node, List<String> propertiesNames, String nameIfSubItem)
        {
            if (node == null)
            {
                return null;
            }
            List<String> allProp = node.ObjectProperties.GetNames();
            Int32 count = propertiesNames.Count + 1;
            String[] values = new String[count];
            if (nameIfSubItem == null)
            {
                values[0] = node.Name;
            }
            else
            {
                values[0] = nameIfSubItem;
            }
            for (int i = 0; i < propertiesNames.Count; i++)
            {
                values[i + 1] = String.Empty;
                for (int j = 0; j < allProp.Count; j++)
                {
                    if (allProp[j] == propertiesNames[i])
                    {
                        values[i + 1] = Util.ObjectToString(node.ObjectProperties[allProp[j]]);
                        break;
                    }
                }
            }
            return values;
        }
    }
}
