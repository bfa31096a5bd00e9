/*
 * Loads an HTML file into an HtmlAgilityPack document, edits elements found by their id attribute,
 * and writes the result back with Save. Every edit does nothing, returning false where it returns
 * a value, unless the last Load succeeded; an id with no matching element behaves the same way.
 * Several methods treat an attribute value as a space-separated token list, as with class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HtmlAgilityPack;
using System.IO;

namespace NCStartScreen
{
    class HtmlEditor
    {
        HtmlAgilityPack.HtmlDocument HtmlDoc;
        bool loaded;

        public HtmlEditor()
        {
            HtmlDoc = new HtmlAgilityPack.HtmlDocument();
            loaded = false;
        }

        public HtmlEditor(string path) : this()
        {
            Load(path);
        }

        /// <summary>
        /// loaded is cleared first, so a failed Load leaves IsLoaded false even if an earlier Load
        /// worked; any exception is swallowed.
        /// </summary>
        public bool Load(string path)
        {
            loaded = false;
            try
            {
                using (var htmlFile = File.OpenRead(path))
                {
                    HtmlDoc.Load(htmlFile);
                }
                loaded = true;
            }
            catch
            {

            }
            return IsLoaded;
        }

        public bool IsLoaded { get { return HtmlDoc != null && loaded; } }

        /// <summary>
        /// Assigns InnerHtml, so text is parsed as markup rather than escaped, and any tags in it
        /// become child nodes.
        /// </summary>
        public bool SetNodeInnerTextById(string id, string text)
        {
            bool res = false;
            if (IsLoaded)
            {
                HtmlAgilityPack.HtmlNode node = HtmlDoc.GetElementbyId(id);
                if (node != null)
                {
                    node.InnerHtml = text;
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Returns an empty string both when the attribute is absent and when the document or
        /// element is missing.
        /// </summary>
        public string GetNodeAttributeById(string id, string attrname)
        {
            if (IsLoaded)
            {
                HtmlAgilityPack.HtmlNode node = HtmlDoc.GetElementbyId(id);
                if (node != null)
                {
                    return node.GetAttributeValue(attrname, "");
                }
            }
            return "";
        }

        public bool SetNodeAttributeById(string id, string attrname, string attrvalue)
        {
            bool res = false;
            if (IsLoaded)
            {
                HtmlAgilityPack.HtmlNode node = HtmlDoc.GetElementbyId(id);
                if (node != null)
                {
                    node.SetAttributeValue(attrname, attrvalue);
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Adds attrvalue as a token only if it is not already present, and still returns true when
        /// it was. The append always adds a leading space, so an empty attribute becomes " value".
        /// </summary>
        public bool AddNodeAttributeValueById(string id, string attrname, string attrvalue)
        {
            bool res = false;
            if (IsLoaded)
            {
                HtmlAgilityPack.HtmlNode node = HtmlDoc.GetElementbyId(id);
                if (node != null)
                {
                    string curattr = node.GetAttributeValue(attrname, "");
                    string[] seps = { " " };
                    if (!curattr.Split(seps, StringSplitOptions.RemoveEmptyEntries).Contains(attrvalue))
                    {
                        curattr += " " + attrvalue;
                        node.SetAttributeValue(attrname, curattr);
                    }
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Removes every occurrence of the token and rewrites the rest joined by single spaces; the
        /// attribute is kept even when it ends up empty.
        /// </summary>
        public bool RemoveNodeAttributeValueById(string id, string attrname, string attrvalue)
        {
            bool res = false;
            if (IsLoaded)
            {
                HtmlAgilityPack.HtmlNode node = HtmlDoc.GetElementbyId(id);
                if (node != null)
                {
                    string curattr = node.GetAttributeValue(attrname, "");
                    string[] seps = { " " };
                    string[] values = curattr.Split(seps, StringSplitOptions.RemoveEmptyEntries);
                    curattr = "";
                    foreach (var i in values)
                    {
                        if (i != attrvalue)
                        {
                            if (curattr != "")
                            {
                                curattr += " ";
                            }
                            curattr += i;
                        }
                    }
                    node.SetAttributeValue(attrname, curattr);
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// Cuts the value at the first occurrence of startstr and appends newstr. Example:
        /// "img/a.png?v=1" with startstr "?v=" and newstr "?v=2" finds position 9 and yields
        /// "img/a.png?v=2". A match at position 0, or no match, leaves the attribute unchanged and
        /// returns false.
        /// </summary>
        public bool ReplaceNodeEndOfAttributeValueById(string id, string attrname, string startstr, string newstr)
        {
            bool res = false;
            string curattr = GetNodeAttributeById(id, attrname);
            int pos = curattr.IndexOf(startstr);
            if (pos > 0)
            {
                curattr = curattr.Remove(pos);
                curattr += newstr;
                SetNodeAttributeById(id, attrname, curattr);
                res = true;
            }
            return res;
        }

        public void DeleteNodeAttributeById(string id, string attrname)
        {
            if (IsLoaded)
            {
                HtmlAgilityPack.HtmlNode node = HtmlDoc.GetElementbyId(id);
                if (node != null)
                {
                    node.Attributes.Remove(attrname);
                }
            }
        }

        public void ClearNodeContentById(string id)
        {
            if (IsLoaded)
            {
                HtmlAgilityPack.HtmlNode node = HtmlDoc.GetElementbyId(id);
                if (node != null)
                {
                    node.RemoveAllChildren();
                }
            }
        }

        /// <summary>
        /// Only direct children of the parent are checked, and class must equal classname exactly
        /// rather than contain it as a token. The index advances only when nothing was removed,
        /// because a removal shifts the next child into the same slot.
        /// </summary>
        public void RemoveNodesByClass(string parentid, string classname)
        {
            if (IsLoaded)
            {
                HtmlAgilityPack.HtmlNode parent = HtmlDoc.GetElementbyId(parentid);
                if (parent != null)
                {
                    int i = 0;
                    while (i < parent.ChildNodes.Count)
                    {
                        HtmlAgilityPack.HtmlNode node = parent.ChildNodes[i];
                        HtmlAttributeCollection attrs = node.Attributes;
                        if (attrs.Contains("class") && attrs["class"].Value == classname)
                        {
                            node.Remove();
                        }
                        else
                        {
                            ++i;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates an empty element named tag, sets each attribute on it, and appends it as the
        /// last child; attrs may be null.
        /// </summary>
        public void AppendChildNodeToNodeById(string id, string tag, Dictionary<string, string> attrs)
        {
            if (IsLoaded)
            {
                HtmlAgilityPack.HtmlNode parent = HtmlDoc.GetElementbyId(id);
                if (parent != null)
                {
                    HtmlAgilityPack.HtmlNode pNode = HtmlNode.CreateNode("<" + tag + "></" + tag + ">");
                    if (attrs != null)
                    foreach (var i in attrs)
                    {
                        pNode.SetAttributeValue(i.Key, i.Value);
                    }
                    parent.AppendChild(pNode);
                }
            }
        }

        /// <summary>
        /// html is parsed by HtmlNode.CreateNode, and the resulting node is appended as the last
        /// child.
        /// </summary>
        public void AppendChildNodeToNodeById(string id, string html)
        {
            if (IsLoaded)
            {
                HtmlAgilityPack.HtmlNode parent = HtmlDoc.GetElementbyId(id);
                if (parent != null)
                {
                    HtmlAgilityPack.HtmlNode pNode = HtmlNode.CreateNode(html);
                    parent.AppendChild(pNode);
                }
            }
        }

        /// <summary>
        /// File.OpenWrite does not truncate, so SetLength(0) is needed, or a shorter document would
        /// leave old bytes at the end. Returns false when nothing is loaded or when writing throws.
        /// </summary>
        public bool Save(string path)
        {
            try
            {
                if (IsLoaded)
                {
                    using (var htmlFile = File.OpenWrite(path))
                    {
                        htmlFile.SetLength(0);
                        HtmlDoc.Save(htmlFile);
                    }
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }
    }
}
