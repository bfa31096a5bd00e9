/*
 * Reads the names of symbol-table records and named-object dictionary entries, either from the
 * drawing held in Xbind_Com.curDb and Xbind_Com.curDoc or from an external DWG loaded into a
 * separate in-memory database, and appends them to a caller-supplied ArrayList. It can also show a
 * block's preview icon in a PictureBox, and it can copy a block, dimension style, layer, linetype
 * or text style from an external drawing into the current one. Each copy gets a free name made by
 * replacing "|" with a "$k$" token. Xbind_Com.curDb and Xbind_Com.curDoc must already point at the
 * target drawing. The copy methods update Xbind_Com.IdentifierDocument and the Xbind_Com
 * introduced-object counters, and they share the instance counter k, which carries over from one
 * call to the next.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using lanrovo.My.XBind.Resources;
using Teigha.DatabaseServices;
using OpenMode = Teigha.DatabaseServices.OpenMode;
using Teigha.GraphicsSystem;
using Teigha.Runtime;

namespace lanrovo
{
    /// <summary>
    /// Keeps the rename state used by the five ImplantXref methods. One instance can import several
    /// objects in turn, and because the suffix counter lives on the instance, the numbering
    /// continues across calls instead of restarting at zero.
    /// </summary>
    internal class Xbind
    {
        private string strNameNode;
        /// <summary>
        /// The candidate name on each pass of a rename loop: the original xref-qualified name with
        /// its "|" replaced by the current "$k$" token.
        /// </summary>
        private string curNameObj;
        /// <summary>
        /// The name finally given to an imported record. The loops seed it with the sentinel
        /// "$XXXXX$" and keep looping while it still equals that sentinel, so it only changes once
        /// a candidate is found that is absent from the current drawing.
        /// </summary>
        private string newNameObj;
        /// <summary>
        /// The separator token for the current pass, for example "$0$" when k is 0 or "$3$" when k
        /// is 3.
        /// </summary>
        private string strReplace;
        /// <summary>
        /// The numeric suffix counter. Only the constructor sets it, and the implant loops only
        /// increment it. A second import on the same instance therefore starts from the value where
        /// the previous one stopped, and it moves past that value at once if the name it produced
        /// now exists.
        /// </summary>
        private int k;
        public Xbind()
        {
            // Starting at 0 makes the first candidate for "Plan|Door" be "Plan$0$Door".
            this.k = 0;
        }
        // TOP NODE:
        internal void EnumerateTopNode(TreeNode parentNode)
        {
            // Builds the four fixed category nodes under parentNode, in the order block, layer,
            // text style and line type, taking their captions from the localized resources.
            // Calling it twice on the same parent adds a second set of four nodes.
            TreeNode aNode = new TreeNode();
            aNode.Text = XBind_Resources.EnumerateTopNode_subNode_Text_Block;
            // ImageIndex and SelectedImageIndex refer to the image list of the owning TreeView;
            // the values 2, 5, 6 and 7 pick the icon for each category, and the same index is used
            // whether or not the node is selected.
            aNode.ImageIndex = 2;
            aNode.SelectedImageIndex = 2;
            parentNode.Nodes.Add(aNode);
            // Name is assigned only after Add because FullPath joins the texts of the node and its
            // ancestors with the TreeView's PathSeparator, so the node must already be attached.
            // Under a parent with text "Root" and the default "\" separator, the key becomes
            // "Root\" plus the block caption.
            aNode.Name = aNode.FullPath;

            aNode = new TreeNode();
            aNode.Text = XBind_Resources.EnumerateTopNode_subNode_Text_Layer;
            aNode.ImageIndex = 5;
            aNode.SelectedImageIndex = 5;
            parentNode.Nodes.Add(aNode);
            aNode.Name = aNode.FullPath;


            aNode = new TreeNode();
            aNode.Text = XBind_Resources.EnumerateTopNode_subNode_Text_TextStyle;
            aNode.ImageIndex = 6;
            aNode.SelectedImageIndex = 6;
            parentNode.Nodes.Add(aNode);
            aNode.Name = aNode.FullPath;


            aNode = new TreeNode();
            aNode.Text = XBind_Resources.EnumerateTopNode_subNode_Text_LineType;
            aNode.ImageIndex = 7;
            aNode.SelectedImageIndex = 7;
            parentNode.Nodes.Add(aNode);
            aNode.Name = aNode.FullPath;

        }
        // Внешние ссылки:
        internal bool GetXrefs(ArrayList xrefs)
        {
            // Walks the block table of the current drawing and collects the file path of each
            // attached external reference. The list is not cleared first, so entries already in it
            // are kept and the same path can be added again. A Teigha exception yields false but
            // leaves any paths added before it.
            bool GetXrefs = false;
            using (var aDbTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
            {
                var aDbBlockTable = (BlockTable)aDbTransaction.GetObject(Xbind_Com.curDb.BlockTableId, OpenMode.ForRead);
                try
                {
                    { var withBlock = aDbBlockTable;
                        foreach (ObjectId blockId in withBlock)
                        { var blockDef = (BlockTableRecord)aDbTransaction.GetObject(blockId, OpenMode.ForRead);
                            // The non-short-circuit & evaluates all three tests. A block qualifies
                            // only if it has a non-empty path, was created from an external
                            // reference, and is not unloaded, so unloaded xrefs do not appear even
                            // though their path is known.
                            if (Strings.Len(blockDef.PathName) > 0 & blockDef.IsFromExternalReference & blockDef.IsUnloaded != true)
                                xrefs.Add(blockDef.PathName);
                        }
                    }
                    GetXrefs = true;
                }
                catch (Teigha.Runtime.Exception ex)
                {
                    GetXrefs = false;
                }
            }
            return GetXrefs;
        }
        // Блоки из внешних ссылок:
        internal bool GetXrefBlocks(ArrayList listBlock, string pathDWG)
        {
            // Lists the ordinary block names of an external DWG. A missing file throws
            // FileNotFoundException before the list is touched. Otherwise the list is cleared and
            // refilled from the block table of a private database that is disposed when the method
            // ends.
            bool GetXrefBlocks;
            if (!System.IO.File.Exists(pathDWG))
            {
                throw new System.IO.FileNotFoundException(pathDWG);
            }
            // Clearing happens only after the file check, so a missing path leaves the caller's
            // previous contents intact.
            listBlock.Clear();
            using (Database aDatabase = new Database(false, true))
            {
                // The read uses FileShare.Read, allows code-page conversion and passes an empty
                // password. It sits outside the try, so a read failure escapes as an exception
                // instead of a false result.
                aDatabase.ReadDwgFile(pathDWG, System.IO.FileShare.Read, true, "");
                using (var aDbTransaction = aDatabase.TransactionManager.StartTransaction())
                {
                    var aDbBlockTable = (BlockTable)aDbTransaction.GetObject(aDatabase.BlockTableId, OpenMode.ForRead);
                    try
                    {
                        { var withBlock = aDbBlockTable;
                            foreach (ObjectId blockId in withBlock)
                            {
                                var blockDef = (BlockTableRecord)aDbTransaction.GetObject(blockId, OpenMode.ForRead);
                                // Skips empty and single-space names, blocks that come from a
                                // nested xref, anonymous or layout blocks whose names contain "*"
                                // (such as "*Model_Space" or "*U2"), and xref-dependent names
                                // containing "|" (such as "Site|Tree"). A plain name like "Door"
                                // passes all five tests and is added.
                                if (Operators.CompareString(blockDef.Name, "", false) != 0 & Operators.CompareString(blockDef.Name, " ", false) != 0 & blockDef.IsFromExternalReference != true & Strings.InStr(blockDef.Name, "*", Constants.vbBinaryCompare) == 0 & Strings.InStr(blockDef.Name, "|", Constants.vbBinaryCompare) == 0)
                                    listBlock.Add(blockDef.Name);
                            }
                        }
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        GetXrefBlocks = false;
                    }
                }
                GetXrefBlocks = true;
            }
            return GetXrefBlocks;
        }
        // Стили размеров из внешних ссылок:
        internal bool GetXrefDimStyles(ArrayList listDimStyle, string pathDWG)
        {
            // Lists the dimension style names of an external DWG with the same file check,
            // clear-then-fill order and private database as the block listing. Only empty and
            // single-space names are filtered out.
            bool GetXrefDimStyles;
            if (!System.IO.File.Exists(pathDWG))
            {
                throw new System.IO.FileNotFoundException(pathDWG);
            }
            listDimStyle.Clear();
            using (Database aDatabase = new Database(false, true))
            {
                aDatabase.ReadDwgFile(pathDWG, System.IO.FileShare.Read, true, "");
                using (var aDbTransaction = aDatabase.TransactionManager.StartTransaction())
                {
                    var aDimStyleTable = (DimStyleTable)aDbTransaction.GetObject(aDatabase.DimStyleTableId, OpenMode.ForRead);
                    try
                    {
                        { var withBlock = aDimStyleTable;
                            foreach (ObjectId tableRecordId in withBlock)
                            {
                                var tableRecord = (DimStyleTableRecord)aDbTransaction.GetObject(tableRecordId, OpenMode.ForRead);
                                // No standard style is excluded, so a default style such as
                                // "Standard" is listed along with user styles.
                                if (Operators.CompareString(tableRecord.Name, "", false) != 0 & Operators.CompareString(tableRecord.Name, " ", false) != 0)
                                    listDimStyle.Add(tableRecord.Name);
                            }
                        }
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        GetXrefDimStyles = false;
                    }
                }
                GetXrefDimStyles = true;
            }
            return GetXrefDimStyles;
        }
        // Слои из внешних ссылок:
        internal bool GetXrefLayers(System.Collections.ArrayList listLayers, string pathDWG)
        {
            // Lists the layer names of an external DWG, leaving out the layers every drawing owns.
            bool GetXrefLayers;
            if (!System.IO.File.Exists(pathDWG))
            {
                throw new System.IO.FileNotFoundException(pathDWG);
            }
            listLayers.Clear();
            using (Database aDatabase = new Database(false, true))
            {
                aDatabase.ReadDwgFile(pathDWG, System.IO.FileShare.Read, true, "");
                using (var aDbTransaction = aDatabase.TransactionManager.StartTransaction())
                {
                    var aDbLayer = (LayerTable)(aDbTransaction.GetObject(aDatabase.LayerTableId, OpenMode.ForRead));
                    try
                    {
                        { var withBlock = aDbLayer;
                            foreach (ObjectId tableRecordId in withBlock)
                            {
                                var tableRecord = (LayerTableRecord)aDbTransaction.GetObject(tableRecordId, OpenMode.ForRead);
                                // Names are upper-cased before comparison, so "0", "Defpoints" and
                                // "DEFPOINTS" are all dropped. A name like "defpoints_old" differs
                                // from "DEFPOINTS" and is kept.
                                if (Operators.CompareString(tableRecord.Name, "", false) != 0 & Operators.CompareString(tableRecord.Name, " ", false) != 0 & Operators.CompareString(Strings.UCase(tableRecord.Name), "0", false) != 0 & Operators.CompareString(Strings.UCase(tableRecord.Name), "DEFPOINTS", false) != 0)
                                    listLayers.Add(tableRecord.Name);
                            }
                        }
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        GetXrefLayers = false;
                    }
                }
                GetXrefLayers = true;
            }
            return GetXrefLayers;
        }
        // Текстовые стили из внешних ссылок:
        internal bool GetXrefTextStyles(System.Collections.ArrayList listTextStyle, string pathDWG)
        {
            // Lists the text style names of an external DWG, filtering only empty and single-space
            // names, in the same way as the dimension-style listing.
            bool GetXrefTextStyles;
            if (!System.IO.File.Exists(pathDWG))
            {
                throw new System.IO.FileNotFoundException(pathDWG);
            }
            listTextStyle.Clear();
            using (Database aDatabase = new Database(false, true))
            {
                aDatabase.ReadDwgFile(pathDWG, System.IO.FileShare.Read, true, "");
                using (var aDbTransaction = aDatabase.TransactionManager.StartTransaction())
                {
                    var aStyleDbTable = (TextStyleTable)(aDbTransaction.GetObject(aDatabase.TextStyleTableId, OpenMode.ForRead));
                    try
                    {
                        { var withBlock = aStyleDbTable;
                            foreach (ObjectId tableRecordId in withBlock)
                            {
                                var tableRecord = (TextStyleTableRecord)aDbTransaction.GetObject(tableRecordId, OpenMode.ForRead);
                                if (Operators.CompareString(tableRecord.Name, "", false) != 0 & Operators.CompareString(tableRecord.Name, " ", false) != 0)
                                    listTextStyle.Add(tableRecord.Name);
                            }
                        }
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        GetXrefTextStyles = false;
                    }
                }
                GetXrefTextStyles = true;
            }
            return GetXrefTextStyles;
        }
        // Типы линий из внешних ссылок:
        internal bool GetXrefLineTypes(System.Collections.ArrayList listLineType, string pathDWG)
        {
            // Lists the linetype names of an external DWG, leaving out the three built-in
            // linetypes so that only user-defined ones remain.
            bool GetXrefLineTypes;
            if (!System.IO.File.Exists(pathDWG))
            {
                throw new System.IO.FileNotFoundException(pathDWG);
            }
            listLineType.Clear();
            using (Database aDatabase = new Database(false, true))
            {
                aDatabase.ReadDwgFile(pathDWG, System.IO.FileShare.Read, true, "");
                using (var aDbTransaction = aDatabase.TransactionManager.StartTransaction())
                {
                    var aLinetypeTable = (LinetypeTable)aDbTransaction.GetObject(aDatabase.LinetypeTableId, OpenMode.ForRead);
                    try
                    {
                        { var withBlock = aLinetypeTable;
                            foreach (ObjectId tableRecordId in withBlock)
                            {
                                var tableRecord = (LinetypeTableRecord)aDbTransaction.GetObject(tableRecordId, OpenMode.ForRead);
                                // Comparison is done on the upper-cased name, so "ByLayer",
                                // "BYLAYER" and "Continuous" are all excluded, while "DASHED" is
                                // added unchanged.
                                if (Operators.CompareString(tableRecord.Name, "", false) != 0 & Operators.CompareString(tableRecord.Name, " ", false) != 0 & Operators.CompareString(Strings.UCase(tableRecord.Name), "BYBLOCK", false) != 0 & Operators.CompareString(Strings.UCase(tableRecord.Name), "BYLAYER", false) != 0 & Operators.CompareString(Strings.UCase(tableRecord.Name), "CONTINUOUS", false) != 0)
                                    listLineType.Add(tableRecord.Name);
                            }
                        }
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        GetXrefLineTypes = false;
                    }
                }
                GetXrefLineTypes = true;
            }
            return GetXrefLineTypes;
        }
        // Предпросмотр иконки блока во внешней ссылке:
        internal bool PriorPreviewIconBlock(PictureBox aPictureBox, string pathDWG, string nameBlock)
        {
            // Shows the preview icon of one named block from an external DWG. The result stays
            // false when the block does not exist, because true is set only inside the Has branch.
            // In that case the PictureBox image is left as it was.
            bool PriorPreviewIconBlock = default;
            if (!System.IO.File.Exists(pathDWG))
            {
                throw new System.IO.FileNotFoundException(pathDWG);
            }
            // This database is not in a using block. It is disposed by the explicit call after the
            // transaction block, which runs only when no exception leaves the method first.
            var aDatabase = new Database(false, true);
            aDatabase.ReadDwgFile(pathDWG, System.IO.FileShare.Read, true, "");
            using (var aDbTransaction = aDatabase.TransactionManager.StartTransaction())
            {
                // The final false argument means an erased block table is not opened.
                var aDbBlockTable = (BlockTable)(aDbTransaction.GetObject(aDatabase.BlockTableId, OpenMode.ForRead, false));
                try
                {
                    // Has looks the block up by name in the source table; indexing the table with
                    // a name it lacks would throw, so the lookup is guarded.
                    if (aDbBlockTable.Has(nameBlock))
                    {
                        var blockDef = (BlockTableRecord)aDbTransaction.GetObject(aDbBlockTable[nameBlock], OpenMode.ForWrite);
                        if (blockDef.HasPreviewIcon)
                        {
                            // new Bitmap(Image) draws the icon into a new bitmap owned by the
                            // PictureBox, so the image stays usable after the database that
                            // supplied PreviewIcon is disposed.
                            var bitmapPreviewIcon = new System.Drawing.Bitmap(blockDef.PreviewIcon);
                            aPictureBox.Image = bitmapPreviewIcon;
                        }
                        else
                        {
                            // Clearing the image stops the preview of a previously selected block
                            // from staying on screen when the new block has no icon.
                            aPictureBox.Image = null;
                        }
                        PriorPreviewIconBlock = true;
                    }
                }
                catch (Teigha.Runtime.Exception ex)
                {
                    PriorPreviewIconBlock = false;
                }
            }
            aDatabase.Dispose();
            return PriorPreviewIconBlock;
        }
        // Блоки текущего чертежа:
        internal bool GetBlocks(ArrayList listBlock)
        {
            // Lists the ordinary block names of the current drawing under a document lock, using
            // the same name filter as the external listing. When the document's lock mode reads
            // "ProtectedAutoWrite", it returns false without locking, reading or clearing the
            // list.
            bool GetBlocks;
            // The check compares the enum's ToString text, so it matches only that exact mode
            // name; any other mode proceeds to LockDocument.
            if (Operators.CompareString(Xbind_Com.curDoc.LockMode().ToString(), "ProtectedAutoWrite", false) != 0) // Проверка режима блокировки документа
            {
                using (Xbind_Com.curDoc.LockDocument())
                {
                    // The list is cleared only after the lock is obtained, so the early-false path
                    // leaves the caller's old entries in place.
                    listBlock.Clear();
                    using (var aDbTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                    {
                        var aDbBlockTable = (BlockTable)aDbTransaction.GetObject(Xbind_Com.curDb.BlockTableId, OpenMode.ForRead);
                        try
                        {
                            { var withBlock = aDbBlockTable;
                                foreach (ObjectId blockId in withBlock)
                                {
                                    var blockDef = (BlockTableRecord)aDbTransaction.GetObject(blockId, OpenMode.ForRead);
                                    // Same five-way filter as the xref block listing: anonymous
                                    // "*" blocks, xref-dependent "|" names, xref blocks, and blank
                                    // names are left out.
                                    if (Operators.CompareString(blockDef.Name, "", false) != 0 & Operators.CompareString(blockDef.Name, " ", false) != 0 & blockDef.IsFromExternalReference != true & Strings.InStr(blockDef.Name, "*", Constants.vbBinaryCompare) == 0 & Strings.InStr(blockDef.Name, "|", Constants.vbBinaryCompare) == 0)
                                        listBlock.Add(blockDef.Name);
                                }
                            }
                            GetBlocks = true;
                        }
                        catch (Teigha.Runtime.Exception ex)
                        {
                            GetBlocks = false;
                        }
                    }
                }
            }
            else
            {
                // Reached only for the ProtectedAutoWrite lock mode.
                GetBlocks = false;
            }
            return GetBlocks;
        }
        // Стили размеров текущего чертежа:
        internal bool GetDimStyles(ArrayList listDimStyle)
        {
            // Lists dimension style names of the current drawing. The document is locked for the
            // whole read and the list is cleared before the lock. A Teigha exception returns
            // false, and any names added up to that point are kept.
            bool GetDimStyles;
            listDimStyle.Clear();
            using (Xbind_Com.curDoc.LockDocument())
            {
                using (var aDbTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                {
                    var aDimStyleTable = (DimStyleTable)aDbTransaction.GetObject(Xbind_Com.curDb.DimStyleTableId, OpenMode.ForRead);
                    try
                    {
                        { var withBlock = aDimStyleTable;
                            foreach (ObjectId tableRecordId in withBlock)
                            {
                                var tableRecord = (DimStyleTableRecord)aDbTransaction.GetObject(tableRecordId, OpenMode.ForRead);
                                if (Operators.CompareString(tableRecord.Name, "", false) != 0 & Operators.CompareString(tableRecord.Name, " ", false) != 0)
                                    listDimStyle.Add(tableRecord.Name);
                            }
                        }
                        GetDimStyles = true;
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        GetDimStyles = false;
                    }
                }
            }
            return GetDimStyles;
        }
        // Слои текущего чертежа:
        internal bool GetLayers(ArrayList listLayers)
        {
            // Lists layer names of the current drawing. Unlike the external version, "0" and
            // "Defpoints" are not filtered out here, so the current drawing's list includes them.
            bool GetLayers;
            listLayers.Clear();
            using (Xbind_Com.curDoc.LockDocument())
            {
                using (var aDbTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                {
                    var aDbLayer = (LayerTable)(aDbTransaction.GetObject(Xbind_Com.curDb.LayerTableId, OpenMode.ForRead));
                    try
                    {
                        { var withBlock = aDbLayer;
                            foreach (ObjectId tableRecordId in withBlock)
                            {
                                var tableRecord = (LayerTableRecord)aDbTransaction.GetObject(tableRecordId, OpenMode.ForRead);
                                // Only empty and single-space names are skipped.
                                if (Operators.CompareString(tableRecord.Name, "", false) != 0 & Operators.CompareString(tableRecord.Name, " ", false) != 0)
                                    listLayers.Add(tableRecord.Name);
                            }
                        }
                        GetLayers = true;
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        GetLayers = false;
                    }
                }
            }
            return GetLayers;
        }
        // Текстовые стили текущего чертежа:
        internal bool GetTextStyles(System.Collections.ArrayList listTextStyle)
        {
            // Lists text style names of the current drawing under a document lock, skipping only
            // empty and single-space names.
            bool GetTextStyles;
            listTextStyle.Clear();
            using (Xbind_Com.curDoc.LockDocument())
            {
                using (var aDbTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                {
                    var aStyleDbTable = (TextStyleTable)aDbTransaction.GetObject(Xbind_Com.curDb.TextStyleTableId, OpenMode.ForRead);
                    try
                    {
                        { var withBlock = aStyleDbTable;
                            foreach (ObjectId tableRecordId in withBlock)
                            {
                                var tableRecord = (TextStyleTableRecord)aDbTransaction.GetObject(tableRecordId, OpenMode.ForRead);
                                if (Operators.CompareString(tableRecord.Name, "", false) != 0 & Operators.CompareString(tableRecord.Name, " ", false) != 0)
                                    listTextStyle.Add(tableRecord.Name);
                            }
                        }
                        GetTextStyles = true;
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        GetTextStyles = false;
                    }
                }
            }
            return GetTextStyles;
        }
        // Типы линий текущего чертежа:
        internal bool GetLineTypes(System.Collections.ArrayList listLineType)
        {
            // Lists linetype names of the current drawing, replacing the three built-in names with
            // their localized captions instead of dropping them as the external listing does.
            bool GetLineTypes;
            listLineType.Clear();
            using (Xbind_Com.curDoc.LockDocument())
            {
                using (var aDbTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                {
                    var aLinetypeTable = (LinetypeTable)aDbTransaction.GetObject(Xbind_Com.curDb.LinetypeTableId, OpenMode.ForRead);
                    try
                    {
                        { var withBlock = aLinetypeTable;
                            foreach (ObjectId tableRecordId in withBlock)
                            {
                                var tableRecord = (LinetypeTableRecord)aDbTransaction.GetObject(tableRecordId, OpenMode.ForRead);
                                // The name is reset on every record and added only when it passes
                                // the blank-name test, so a blank record adds nothing.
                                string nameLineType = string.Empty;
                                if (Operators.CompareString(tableRecord.Name, "", false) != 0 & Operators.CompareString(tableRecord.Name, " ", false) != 0)
                                {
                                    // The comparisons are case-sensitive. "ByBlock" or "By Block"
                                    // becomes the localized ByBlock caption, "ByLayer" or "By
                                    // Layer" becomes the localized ByLayer caption, and
                                    // "Continuous" becomes its localized caption. A differently
                                    // cased "BYLAYER" matches none of them and is listed as is.
                                    if (Operators.CompareString(tableRecord.Name, "ByBlock", false) == 0 | Operators.CompareString(tableRecord.Name, "By Block", false) == 0)
                                        nameLineType = XBind_Resources.localizationByBlock;
                                    else if (Operators.CompareString(tableRecord.Name, "ByLayer", false) == 0 | Operators.CompareString(tableRecord.Name, "By Layer", false) == 0)
                                        nameLineType = XBind_Resources.localizationByLayer;
                                    else if (Operators.CompareString(tableRecord.Name, "Continuous", false) == 0)
                                        nameLineType = XBind_Resources.localizationContinuous;
                                    else
                                        nameLineType = tableRecord.Name;
                                    // Each non-blank record adds exactly one entry, localized or
                                    // original, so the list length equals the number of non-blank
                                    // linetypes.
                                    listLineType.Add(nameLineType);
                                }
                            }
                        }
                        GetLineTypes = true;
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        GetLineTypes = false;
                    }
                }
            }
            return GetLineTypes;
        }
        // Предпросмотр иконки блока в текущем чертеже:
        internal bool PriorPreviewBlockDWG(PictureBox aPictureBox, string nameBlock)
        {
            // Shows the preview icon of a named block in the current drawing. It works like the
            // external preview: false when the block is absent, a copied bitmap when an icon
            // exists, and null otherwise.
            bool PriorPreviewBlockDWG = default;
            // The lock is held for the whole transaction because the block record is opened for
            // write below.
            using (Xbind_Com.curDoc.LockDocument())
            {
                using (var aDbTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                {
                    var aDbBlockTable = (BlockTable)aDbTransaction.GetObject(Xbind_Com.curDb.BlockTableId, OpenMode.ForRead, false);
                    try
                    {
                        if (aDbBlockTable.Has(nameBlock))
                        {
                            var blockDef = (BlockTableRecord)aDbTransaction.GetObject(aDbBlockTable[nameBlock], OpenMode.ForWrite);
                            if (blockDef.HasPreviewIcon)
                            {
                                var bitmapPreviewIcon = new System.Drawing.Bitmap(blockDef.PreviewIcon);
                                aPictureBox.Image = bitmapPreviewIcon;
                            }
                            else
                            {
                                aPictureBox.Image = null;
                            }
                            PriorPreviewBlockDWG = true;
                        }
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        PriorPreviewBlockDWG = false;
                    }
                }
            }
            return PriorPreviewBlockDWG;
        }
        // Ввод блока из внешней ссылки:
        internal bool ImplantXrefBlock(string pathXref, string impNameObj, string orgNameObj, int indexMistake)
        {
            // Copies one block from an external drawing into the current one under a free name. It
            // opens the source, confirms the block exists, locks the current document, picks a
            // name absent from the current block table, renames the source record to it, and
            // clones that record into the current database. It commits the current transaction and
            // counts the import.
            bool ImplantXrefBlock = default;
            indexMistake = 0;
            // The file check runs before any database is created; a missing file throws
            // FileNotFoundException.
            if (!System.IO.File.Exists(pathXref))
            {
                throw new System.IO.FileNotFoundException(pathXref);
            }
            // The source drawing is opened as a side database with no document attached, read-only
            // to other processes, with code-page conversion allowed and no password. It is
            // disposed when the enclosing using block ends.
            using (var aDatabase = new Database(false, true))
            {
            // Read failures occur outside every try and so leave the method as exceptions.
            aDatabase.ReadDwgFile(pathXref, System.IO.FileShare.Read, true, "");
            using (var aDbTransaction = aDatabase.TransactionManager.StartTransaction())
            {
                var aDbBlockTable = (BlockTable)(aDbTransaction.GetObject(aDatabase.BlockTableId, OpenMode.ForRead, false));
                // When impNameObj is missing from the source drawing, the current drawing is never
                // locked or touched and the result is false.
                if (aDbBlockTable.Has(impNameObj)) // Проверить наличие блока в базе Чертежа 1.
                {
                    // The current document is locked only after the source lookup succeeds, and
                    // stays locked through the clone and the commit.
                    using (Xbind_Com.curDoc.LockDocument())
                    {
                        using (var xTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                        {
                            // The current block table is opened read-only just to test candidate
                            // names with Has; WblockCloneObjects does the writing.
                            var aDbCurBlock = (BlockTable)xTransaction.GetObject(Xbind_Com.curDb.BlockTableId, OpenMode.ForRead);
                            try
                            {
                                // Takes the text before the first "|" of orgNameObj; for
                                // "Plan|Door", InStr gives 5 and Mid returns the first 4
                                // characters, "Plan". orgNameObj must contain "|": with none,
                                // InStr gives 0, Mid gets length -1 and throws ArgumentException,
                                // which this Teigha-only catch does not handle.
                                Xbind_Com.IdentifierDocument = Strings.Mid(orgNameObj, 1, Strings.InStr(orgNameObj, "|", Constants.vbBinaryCompare) - 1);
                                // The sentinel forces at least one pass of the loop.
                                newNameObj = "$XXXXX$";

                                // Trace for orgNameObj "Plan|Door" with k at 0: the candidate is
                                // "Plan$0$Door"; if the current table has it, k becomes 1 and
                                // "Plan$1$Door" is tried, and so on. The first absent candidate
                                // ends the loop. k then keeps that value for the next call.
                                while (Operators.CompareString(newNameObj, "$XXXXX$", false) == 0) // Начинаем отсчет с $0 до появления свободного места.
                                {
                                    strReplace = "$" + Conversions.ToString(k) + "$";
                                    // Start 1 and count -1 replace every "|", so "A|B|C" with k at
                                    // 2 becomes "A$2$B$2$C".
                                    curNameObj = Strings.Replace(orgNameObj, "|", strReplace , 1, -1, Constants.vbBinaryCompare);
                                    if (aDbCurBlock.Has(curNameObj))
                                        k = k + 1;
                                    else
                                        newNameObj = curNameObj;
                                }
                                // The rename is made on the record in the source database, through
                                // the source transaction. That transaction is never committed, so
                                // the change is discarded when it is disposed, and nothing is
                                // written back to the DWG file.
                                var curBlock = (BlockTableRecord)(aDbTransaction.GetObject(aDbBlockTable[impNameObj], OpenMode.ForWrite));
                                curBlock.Name = newNameObj;
                                // Looking the record up again by its new name confirms that the
                                // rename took effect inside the open transaction before the clone
                                // is made.
                                ObjectId idObject = aDbBlockTable[newNameObj];
                                var ids = new ObjectIdCollection();
                                ids.Add(idObject);
                                var mapping = new IdMapping();
                                // The cloned record keeps the chosen free name in the current
                                // drawing. Because that name was checked to be absent, the Ignore
                                // option affects only dependent records, such as layers or
                                // linetypes used inside the block, that the current drawing
                                // already holds by name.
                                aDatabase.WblockCloneObjects(ids, Xbind_Com.curDb.BlockTableId, mapping, DuplicateRecordCloning.Ignore, false); // !!! DuplicateRecordCloning.Ignore - Примечание 1.
                                mapping.Dispose();
                                // Committing the current transaction makes the clone permanent. An
                                // exception thrown before this point leaves the transaction
                                // uncommitted, so the current drawing is unchanged.
                                xTransaction.Commit();
                                ImplantXrefBlock = true;
                                // The counter rises only after a successful commit, so failed or
                                // skipped imports are not counted.
                                Xbind_Com.countIntroducedBlocks = Xbind_Com.countIntroducedBlocks + 1;
                            }
                            catch (Teigha.Runtime.Exception ex)
                            {
                                // Records 1 for a Teigha exception raised during naming, renaming,
                                // cloning or committing.
                                indexMistake = 1; 
                                ImplantXrefBlock = false;
                            }
                        }
                    }
                }
                else
                {
                    // Records 2 when the requested name is not in the source drawing.
                    indexMistake = 2;
                    ImplantXrefBlock = false;
                }
            }
            }
            return ImplantXrefBlock; // Примечание 1:
                                     // .Overwrite - Перезаписать блок-конфликт. Rename - Переименовать новый блок из проекта. Ignore - Добавить в проект (сохранить локальное имя и все связи).
        }
        // Ввод стиля размера из внешней ссылки:
        internal bool ImplantXrefDimStyle(string pathXref, string impNameObj, string orgNameObj, int indexMistake)
        {
            // Imports a dimension style from an external drawing into the current one with the
            // same free-name scheme as the block import: "|" becomes "$k$", the source record is
            // renamed in memory, and the record is cloned into the current dimension style table.
            bool ImplantXrefDimStyle = default;
            indexMistake = 0;
            if (!System.IO.File.Exists(pathXref))
            {
                throw new System.IO.FileNotFoundException(pathXref);
            }
            using (var aDatabase = new Database(false, true))
            {
                aDatabase.ReadDwgFile(pathXref, System.IO.FileShare.Read, true, "");
                using (var aDbTransaction = aDatabase.TransactionManager.StartTransaction())
                {
                    var aDimStyleTable = (DimStyleTable)aDbTransaction.GetObject(aDatabase.DimStyleTableId, OpenMode.ForRead, false);
                    // Here the try encloses the source lookup, the document lock and the current
                    // transaction, so a Teigha exception from any of them, including Has, gives
                    // indexMistake 1 and false.
                    try
                    {
                        if (aDimStyleTable.Has(impNameObj)) // Проверить наличие стиля размера в базе Чертежа 1.
                        {
                            using (Xbind_Com.curDoc.LockDocument())
                            {
                                using (var xTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                                {
                                    var aDbCurDimStyleTable = (DimStyleTable)xTransaction.GetObject(Xbind_Com.curDb.DimStyleTableId, OpenMode.ForRead);
                                    // Same prefix extraction as the block import: the text before
                                    // the first "|", and orgNameObj must contain that character.
                                    Xbind_Com.IdentifierDocument = Strings.Mid(orgNameObj, 1, Strings.InStr(orgNameObj, "|", Constants.vbBinaryCompare) - 1);
                                    newNameObj = "$XXXXX$";
                                    while (Operators.CompareString(newNameObj, "$XXXXX$", false) == 0) // Начинаем отсчет с $0 до появления свободного места.
                                    {
                                        strReplace = "$" + Conversions.ToString(k) + "$";
                                        curNameObj = Strings.Replace(orgNameObj, "|", strReplace , 1, -1, Constants.vbBinaryCompare);
                                        if (aDbCurDimStyleTable.Has(curNameObj))
                                            k = k + 1;
                                        else
                                            newNameObj = curNameObj;
                                    }
                                    // The rename is made in the source side database; its
                                    // transaction is never committed, so it is undone when the
                                    // side database is closed.
                                    var curDimStyle = (DimStyleTableRecord)(aDbTransaction.GetObject(aDimStyleTable[impNameObj], OpenMode.ForWrite));
                                    curDimStyle.Name = newNameObj;
                                    ObjectId idObject = aDimStyleTable[newNameObj];
                                    var ids = new ObjectIdCollection();
                                    ids.Add(idObject);
                                    var mapping = new IdMapping();
                                    // The clone goes into the current drawing's dimension style
                                    // table. Its name was chosen to be absent there, so Ignore
                                    // applies only to dependent records that the style refers to.
                                    aDatabase.WblockCloneObjects(ids, Xbind_Com.curDb.DimStyleTableId, mapping, DuplicateRecordCloning.Ignore, false); // !!! DuplicateRecordCloning.Ignore - Примечание 1.
                                    mapping.Dispose();
                                    xTransaction.Commit();
                                    ImplantXrefDimStyle = true;
                                    // Counted only after the current transaction commits.
                                    Xbind_Com.countIntroducedDimStyles = Xbind_Com.countIntroducedDimStyles + 1;
                                }
                            }
                        }
                        else
                        {
                            indexMistake = 2; 
                            ImplantXrefDimStyle = false;
                        }
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        indexMistake = 1; 
                        ImplantXrefDimStyle = false;
                    }
                 }
            }
            return ImplantXrefDimStyle; // Примечание 1:
                                        // .Overwrite - Перезаписать блок-конфликт. Rename - Переименовать новый блок из проекта. Ignore - Добавить в проект (сохранить локальное имя и все связи).
        }
        // Ввод слоя из внешней ссылки:
        internal bool ImplantXrefLayer(string pathXref, string impNameObj, string orgNameObj, int indexMistake)
        {
            // Imports a layer from an external drawing under a free "$k$" name. It follows the
            // same steps as the block import, but with the layer tables of both drawings.
            bool ImplantXrefLayer = default;
            indexMistake = 0;
            if (!System.IO.File.Exists(pathXref))
            {
                throw new System.IO.FileNotFoundException(pathXref);
            }
            using (var aDatabase = new Database(false, true))
            {
                aDatabase.ReadDwgFile(pathXref, System.IO.FileShare.Read, true, "");
                using (var aDbTransaction = aDatabase.TransactionManager.StartTransaction())
                {
                    var aDbLayerTable = (LayerTable)aDbTransaction.GetObject(aDatabase.LayerTableId, OpenMode.ForRead, false);
                    if (aDbLayerTable.Has(impNameObj)) // Проверить наличие слоя в базе Чертежа 1.
                    {
                        using (Xbind_Com.curDoc.LockDocument())
                        {
                            // This try sits inside the document lock and wraps the current
                            // transaction. Failures before it, from the source read, the source
                            // Has or LockDocument, are not caught here.
                            try
                            {
                                using (var xTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                                {
                                    var aDbCurLayerTable = (LayerTable)(xTransaction.GetObject(Xbind_Com.curDb.LayerTableId, OpenMode.ForRead));
                                    Xbind_Com.IdentifierDocument = Strings.Mid(orgNameObj, 1, Strings.InStr(orgNameObj, "|", Constants.vbBinaryCompare) - 1);
                                    newNameObj = "$XXXXX$";
                                    while (Operators.CompareString(newNameObj, "$XXXXX$", false) == 0) // Начинаем отсчет с $0 до появления свободного места.
                                    {
                                        strReplace = "$" + Conversions.ToString(k) + "$";
                                        curNameObj = Strings.Replace(orgNameObj, "|", strReplace, 1, -1, Constants.vbBinaryCompare);
                                        if (aDbCurLayerTable.Has(curNameObj))
                                            k = k + 1;
                                        else
                                            newNameObj = curNameObj;
                                    }
                                    // Renames the source layer in memory only. The source
                                    // transaction is disposed without a commit.
                                    var curLayer = (LayerTableRecord)aDbTransaction.GetObject(aDbLayerTable[impNameObj], OpenMode.ForWrite);
                                    curLayer.Name = newNameObj;
                                    ObjectId idObject = aDbLayerTable[newNameObj];
                                    var ids = new ObjectIdCollection();
                                    ids.Add(idObject);
                                    var mapping = new IdMapping();
                                    // The layer's dependent records, such as its linetype, are
                                    // copied with it. Any that already exist by name in the
                                    // current drawing are left as they are because of Ignore.
                                    aDatabase.WblockCloneObjects(ids, Xbind_Com.curDb.LayerTableId, mapping, DuplicateRecordCloning.Ignore, false); // !!! DuplicateRecordCloning.Ignore - Примечание 1.
                                    mapping.Dispose();
                                    xTransaction.Commit();
                                    ImplantXrefLayer = true;
                                    Xbind_Com.countIntroducedLayers = Xbind_Com.countIntroducedLayers + 1;
                                }
                            }
                            catch (Teigha.Runtime.Exception ex)
                            {
                                indexMistake = 1; 
                                ImplantXrefLayer = false;
                            }
                        }
                    }
                    else
                    {
                        indexMistake = 2;
                        ImplantXrefLayer = false;
                    }
                }
            }
            return ImplantXrefLayer; // Примечание 1:
                                     // .Overwrite - Перезаписать блок-конфликт. Rename - Переименовать новый блок из проекта. Ignore - Добавить в проект (сохранить локальное имя и все связи).
        }
        // Ввод типа линии из внешней ссылки:
        internal bool ImplantXrefLineType(string pathXref, string impNameObj, string orgNameObj, int indexMistake)
        {
            // Imports a linetype from an external drawing under a free "$k$" name, using the
            // current drawing's linetype table for the name test and as the clone target.
            bool ImplantXrefLineType = default;
            indexMistake = 0;
            if (!System.IO.File.Exists(pathXref))
            {
                throw new System.IO.FileNotFoundException(pathXref);
            }
            using (var aDatabase = new Database(false, true))
            {
                aDatabase.ReadDwgFile(pathXref, System.IO.FileShare.Read, true, "");
                using (var aDbTransaction = aDatabase.TransactionManager.StartTransaction())
                {
                    var aDbLinetypeTable = (LinetypeTable)aDbTransaction.GetObject(aDatabase.LinetypeTableId, OpenMode.ForRead, false);
                    if (aDbLinetypeTable.Has(impNameObj)) // Проверить наличие типа линии в базе Чертежа 1.
                    {
                        using (Xbind_Com.curDoc.LockDocument())
                        {
                            using (var xTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                            {
                                var aDbCurLinetypeTable = (LinetypeTable)(xTransaction.GetObject(Xbind_Com.curDb.LinetypeTableId, OpenMode.ForRead));
                                // The try starts after the current transaction is opened, so it
                                // covers naming, renaming, cloning and committing but not the
                                // table lookups above it.
                                try
                                {
                                    Xbind_Com.IdentifierDocument = Strings.Mid(orgNameObj, 1, Strings.InStr(orgNameObj, "|", Constants.vbBinaryCompare) - 1);
                                    newNameObj = "$XXXXX$";
                                    while (Operators.CompareString(newNameObj, "$XXXXX$", false) == 0) // Начинаем отсчет с $0 до появления свободного места.
                                    {
                                        strReplace = "$" + Conversions.ToString(k) + "$";
                                        curNameObj = Strings.Replace( orgNameObj, "|", strReplace , 1, -1, Constants.vbBinaryCompare);
                                        if (aDbCurLinetypeTable.Has(curNameObj))
                                            k = k + 1;
                                        else
                                            newNameObj = curNameObj;
                                    }
                                    // The rename happens in the source transaction, which is never
                                    // committed; only the clone below carries the new name into
                                    // the current drawing.
                                    var curLinetype = (LinetypeTableRecord)(aDbTransaction.GetObject(aDbLinetypeTable[impNameObj], OpenMode.ForWrite));
                                    curLinetype.Name = newNameObj;
                                    ObjectId idObject = aDbLinetypeTable[newNameObj];
                                    var ids = new ObjectIdCollection();
                                    ids.Add(idObject);
                                    var mapping = new IdMapping();
                                    // If the linetype uses text styles or other shape data, those
                                    // dependent records follow the same Ignore rule for names that
                                    // already exist.
                                    aDatabase.WblockCloneObjects(ids, Xbind_Com.curDb.LinetypeTableId, mapping, DuplicateRecordCloning.Ignore, false); // !!! DuplicateRecordCloning.Ignore - Примечание 1.
                                    mapping.Dispose();
                                    xTransaction.Commit();
                                    ImplantXrefLineType = true;
                                    Xbind_Com.countIntroducedLineTypes = Xbind_Com.countIntroducedLineTypes + 1;
                                }
                                catch (Teigha.Runtime.Exception ex)
                                {
                                    indexMistake = 1; 
                                    ImplantXrefLineType = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        indexMistake = 2;
                        ImplantXrefLineType = false;
                    }
                }
            }
            return ImplantXrefLineType; // Примечание 1:
                                        // .Overwrite - Перезаписать блок-конфликт. Rename - Переименовать новый блок из проекта. Ignore - Добавить в проект (сохранить локальное имя и все связи).
        }
        // Ввод текстового стиля из внешней ссылки:
        internal bool ImplantXrefTextStyle(string pathXref, string impNameObj, string orgNameObj, int indexMistake)
        {
            // Imports a text style from an external drawing under a free "$k$" name, following the
            // same sequence as the linetype import against the text style tables.
            bool ImplantXrefTextStyle = default;
            indexMistake = 0;
            if (!System.IO.File.Exists(pathXref))
            {
                throw new System.IO.FileNotFoundException(pathXref);
            }
            using (var aDatabase = new Database(false, true))
            {
                aDatabase.ReadDwgFile(pathXref, System.IO.FileShare.Read, true, "");
                using (var aDbTransaction = aDatabase.TransactionManager.StartTransaction())
                {
                    var aDbTextStyleTable = (TextStyleTable)aDbTransaction.GetObject(aDatabase.TextStyleTableId, OpenMode.ForRead, false);
                    if (aDbTextStyleTable.Has(impNameObj)) // Проверить наличие текстового стиля в базе Чертежа 1.
                    {
                        using (Xbind_Com.curDoc.LockDocument())
                        {
                            using (var xTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                            {
                                var aDbCurTextStyleTable = (TextStyleTable)(xTransaction.GetObject(Xbind_Com.curDb.TextStyleTableId, OpenMode.ForRead));
                                try
                                {
                                    Xbind_Com.IdentifierDocument = Strings.Mid(orgNameObj, 1, Strings.InStr(orgNameObj, "|", Constants.vbBinaryCompare) - 1);
                                    newNameObj = "$XXXXX$";
                                    while (Operators.CompareString(newNameObj, "$XXXXX$", false) == 0) // Начинаем отсчет с $0 до появления свободного места.
                                    {
                                        strReplace = "$" + Conversions.ToString(k) + "$";
                                        curNameObj = Strings.Replace(orgNameObj, "|", strReplace, 1, -1, Constants.vbBinaryCompare);
                                        if (aDbCurTextStyleTable.Has(curNameObj))
                                            k = k + 1;
                                        else
                                            newNameObj = curNameObj;
                                    }
                                    // The source style is renamed only inside the uncommitted
                                    // side-database transaction.
                                    var curTextStyle = (TextStyleTableRecord)aDbTransaction.GetObject(aDbTextStyleTable[impNameObj], OpenMode.ForWrite);
                                    curTextStyle.Name = newNameObj;
                                    ObjectId idObject = aDbTextStyleTable[newNameObj];
                                    var ids = new ObjectIdCollection();
                                    ids.Add(idObject);
                                    var mapping = new IdMapping();
                                    // The style name was checked against the current text style
                                    // table, so the clone adds a new record rather than colliding
                                    // with an existing one.
                                    aDatabase.WblockCloneObjects(ids, Xbind_Com.curDb.TextStyleTableId, mapping, DuplicateRecordCloning.Ignore, false); // !!! DuplicateRecordCloning.Ignore - Примечание 1.
                                    mapping.Dispose();
                                    xTransaction.Commit();
                                    ImplantXrefTextStyle = true;
                                    Xbind_Com.countIntroducedTextStyles = Xbind_Com.countIntroducedTextStyles + 1;
                                }
                                catch (Teigha.Runtime.Exception ex)
                                {
                                    indexMistake = 1; 
                                    ImplantXrefTextStyle = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        indexMistake = 2; 
                        ImplantXrefTextStyle = false;
                    }
                }
            }
            return ImplantXrefTextStyle; // Примечание 1:
                                         // .Overwrite - Перезаписать блок-конфликт. Rename - Переименовать новый блок из проекта. Ignore - Добавить в проект (сохранить локальное имя и все связи).
        }
        // Листы чертежа:
        public bool GetLayout(ArrayList arrListLayout)
        {
            // Lists the paper-space layout names of the current drawing by walking the layout
            // dictionary under a document lock. The list order follows the dictionary's
            // enumeration, not tab order.
            bool GetLayout;
            arrListLayout.Clear();
            using (Xbind_Com.curDoc.LockDocument())
            {
                using (var aDbTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                {
                    var aLayoutDictionary = (DBDictionary)aDbTransaction.GetObject(Xbind_Com.curDb.LayoutDictionaryId, OpenMode.ForRead);
                    try
                    {
                        // Each dictionary entry's Value holds the ObjectId of a Layout, which is
                        // opened read-only to read its display name.
                        foreach (System.Collections.DictionaryEntry aLayoutTitleRecord in aLayoutDictionary)
                        {
                            var aDbLayout = (Layout)aDbTransaction.GetObject((ObjectId)aLayoutTitleRecord.Value, OpenMode.ForRead);
                            // Only the exact, case-sensitive name "Model" is excluded, so the
                            // model-space layout is left out and every paper-space layout is kept.
                            if (Operators.CompareString(aDbLayout.LayoutName, "Model", false) != 0)
                                arrListLayout.Add(aDbLayout.LayoutName);
                        }
                        GetLayout = true;
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        GetLayout = false;
                    }
                }
            }
            return GetLayout;
        }
        // Стили выносок:
        public bool GetMLeaderStyle(ArrayList arrListMLeaderStyle)
        {
            // Lists the multileader style names of the current drawing from its multileader style
            // dictionary. No style is filtered out, default styles included.
            bool GetMLeaderStyle;
            arrListMLeaderStyle.Clear();
            using (Xbind_Com.curDoc.LockDocument())
            {
                using (var aDbTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                {
                    var aMLeaderStyleDictionary = (DBDictionary)aDbTransaction.GetObject(Xbind_Com.curDb.MLeaderStyleDictionaryId, OpenMode.ForRead);
                    try
                    {
                        foreach (System.Collections.DictionaryEntry aMLeaderStyleTitleRecord in aMLeaderStyleDictionary)
                        {
                            var aDbMLeaderStyle = (MLeaderStyle)aDbTransaction.GetObject((ObjectId)aMLeaderStyleTitleRecord.Value, OpenMode.ForRead);
                            // The name added is the style object's own Name, not the dictionary
                            // key.
                            arrListMLeaderStyle.Add(aDbMLeaderStyle.Name);
                        }
                        GetMLeaderStyle = true;
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        GetMLeaderStyle = false;
                    }
                }
            }
            return GetMLeaderStyle;
        }
        // Стили таблиц:
        public bool GetTableStyle(ArrayList arrListTableStyle)
        {
            // Lists the table style names of the current drawing from its table style dictionary,
            // again without filtering any entry.
            bool GetTableStyle;
            arrListTableStyle.Clear();
            using (Xbind_Com.curDoc.LockDocument())
            {
                using (var aDbTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                {
                    var aTableStyleDictionary = (DBDictionary)aDbTransaction.GetObject(Xbind_Com.curDb.TableStyleDictionaryId, OpenMode.ForRead);
                    try
                    {
                        foreach (System.Collections.DictionaryEntry aTableStyleTitleRecord in aTableStyleDictionary)
                        {
                            var aDbTableStyle = (TableStyle)aDbTransaction.GetObject((ObjectId)aTableStyleTitleRecord.Value, OpenMode.ForRead);
                            arrListTableStyle.Add(aDbTableStyle.Name);
                        }
                        GetTableStyle = true;
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        GetTableStyle = false;
                    }
                }
            }
            return GetTableStyle;
        }
        // Стили мультиллиний:
        internal bool GetMLineStyle(ArrayList arrListMLineStyle)
        {
            // Lists the multiline style names of the current drawing, leaving out the default
            // style under both its English and its localized name.
            bool GetMLineStyle;
            arrListMLineStyle.Clear();
            using (Xbind_Com.curDoc.LockDocument())
            {
                using (var aDbTransaction = Xbind_Com.curDb.TransactionManager.StartTransaction())
                {
                    var aMLineStyleDictionary = (DBDictionary)aDbTransaction.GetObject(Xbind_Com.curDb.MLStyleDictionaryId, OpenMode.ForRead);
                    try
                    {
                        foreach (System.Collections.DictionaryEntry aMLineStyleTitleRecord in aMLineStyleDictionary)
                        {
                            var aDbMLineStyle = (MlineStyle)aDbTransaction.GetObject((ObjectId)aMLineStyleTitleRecord.Value, OpenMode.ForRead);
                            // Both sides are upper-cased, so "Standard", "STANDARD" and the
                            // localized default name in any casing are skipped, while a style such
                            // as "Wall200" is added.
                            if (Operators.CompareString(Strings.UCase(aDbMLineStyle.Name), "STANDARD", false) != 0 & Operators.CompareString(Strings.UCase(aDbMLineStyle.Name), Strings.UCase(XBind_Resources.STANDARD), false) != 0)
                                arrListMLineStyle.Add(aDbMLineStyle.Name);
                        }
                        GetMLineStyle = true;
                    }
                    catch (Teigha.Runtime.Exception ex)
                    {
                        GetMLineStyle = false;
                    }
                }
            }
            return GetMLineStyle;
        }
    }
}
