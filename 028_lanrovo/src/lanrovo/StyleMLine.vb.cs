/*
 * Copies one multiline style between the active drawing's multiline-style dictionary and a text
 * file made of code lines and value lines. Export reads the named style into the instance fields
 * and the parallel element lists, and packs its fill, miter and cap switches into one flag
 * integer. SaveFileMln then rewrites the file through a temporary copy, replacing that style's
 * block or appending a new one. Import walks the file with a step counter that waits for each code
 * line and reads the value after it, then builds a new style from the same fields inside a
 * transaction. SaveFileMln reads the fields rather than parameters, so it must run after the
 * export has filled them.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using DbDictionaryEnumerator = System.Collections.Generic.IEnumerator<Teigha.DatabaseServices.DBDictionaryEntry>;

namespace lanrovo {
    /// <summary>
    /// One instance carries a single style's data from the reading step to the writing step. Both
    /// export and import clear the element lists before refilling them, so reusing an instance does
    /// not mix elements from two styles.
    /// </summary>
    class StyleMLine
    {
        /// <summary>
        /// On export this holds the name exactly as the drawing stores it. On import it holds the
        /// file's line trimmed and uppercased.
        /// </summary>
        string workNameMLStyle;
        /// <summary>
        /// Export replaces an empty description with a single space. Import trims the value line,
        /// which turns that space back into an empty string.
        /// </summary>
        string workMLDescr;
        bool workMLBeginPiece;
        bool workMLEndingPiece;
        bool workMLBeginOutwardArc;
        bool workMLEndingOutwardArc;
        bool workMLBeginInnerAtcs;
        bool workMLEndingInnerAtcs;
        bool workMLDisplayButt;
        /// <summary>
        /// The start and end angles are kept in degrees here, while the style object stores
        /// radians. Export and import convert with the same factor.
        /// </summary>
        float workMLBeginAngle;
        float workMLEndingAngle;
        bool workMLFillOn;
        short workMLColorFill;
        /// <summary>
        /// Sum of switch values: 1 fill, 2 miters, 16 start square cap, 32 start inner arcs, 64
        /// start round cap, 256 end square cap, 512 end inner arcs, 1024 end round cap. Import
        /// decodes it bit by bit.
        /// </summary>
        int workMLCod70;
        /// <summary>
        /// The offset, colour and linetype lists are kept in step, one entry per style element.
        /// Writers and readers walk all three with the same index.
        /// </summary>
        ArrayList arrlstWorkElmRemoval;
        /// <summary>
        /// Colour index numbers, one per element. They are written after code 62 and rebuilt with
        /// ByAci on import.
        /// </summary>
        ArrayList arrlstWorkElmColorLine;
        /// <summary>
        /// Uppercased English colour names, filled during export from each element's display colour
        /// name.
        /// </summary>
        ArrayList arrlstWorkElmNameColorLine;
        /// <summary>
        /// Export stores linetype names uppercased. Import stores the trimmed text as read from the
        /// file.
        /// </summary>
        ArrayList arrlstWorkElmTypeLine;
        /// <summary>
        /// Captured once in the constructor, so every later transaction works on the document that
        /// was active when the object was created.
        /// </summary>
        HostMgd.ApplicationServices.Document curDoc;
        Teigha.DatabaseServices.Database curDb;
        HostMgd.EditorInput.Editor ed;
        public StyleMLine()
        {
            arrlstWorkElmRemoval = new ArrayList();
            arrlstWorkElmColorLine = new ArrayList();
            arrlstWorkElmNameColorLine = new ArrayList();
            arrlstWorkElmTypeLine = new ArrayList();
            curDoc = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            curDb = curDoc.Database;
            ed = curDoc.Editor;

        }
        /// <summary>
        /// Finds the style by a case-insensitive name scan, copies it into the fields, and hands
        /// writing over to SaveFileMln. Returns false when the name is absent, when the indexed
        /// entry's name differs, or when a Teigha exception occurs. Returns true once SaveFileMln
        /// has run.
        /// </summary>
        internal bool DbExportStyleMLineFile(string nameMLStyle, string pathFile)
        {
            bool DbExportStyleMLineFileRet = default;
            int i;
            bool styleMLFound = false;
            // This transaction is only used to read objects and is never committed. The finally
            // block disposes it on every path, including the early return.
            Teigha.DatabaseServices.Transaction tr = curDb.TransactionManager.StartTransaction();
            try
            {
                var mlStyleDict = (Teigha.DatabaseServices.DBDictionary)tr.GetObject(curDb.MLStyleDictionaryId, Teigha.DatabaseServices.OpenMode.ForRead);
                DbDictionaryEnumerator styleEnumerator = default;
                try
                {
                    styleEnumerator = mlStyleDict.GetEnumerator();
                    while (styleEnumerator.MoveNext())
                    {
                        DictionaryEntry entry = (DictionaryEntry)styleEnumerator.Current;
                        // Each entry's value is opened as a style and compared by uppercased name,
                        // so "standard" matches "STANDARD". The scan only sets a flag; the style
                        // itself is fetched again through the indexer below.
                        if (Operators.CompareString(Strings.UCase(((Teigha.DatabaseServices.MlineStyle)tr.GetObject((Teigha.DatabaseServices.ObjectId)entry.Value, Teigha.DatabaseServices.OpenMode.ForRead)).Name), Strings.UCase(nameMLStyle), false) == 0)
                        {
                            styleMLFound = true;
                            break;
                        }
                    }
                }
                finally
                {
                    if (styleEnumerator is object)
                        styleEnumerator.Dispose();
                }
                if (styleMLFound)
                {
                    arrlstWorkElmRemoval.Clear();
                    arrlstWorkElmColorLine.Clear();
                    arrlstWorkElmNameColorLine.Clear();
                    arrlstWorkElmTypeLine.Clear();
                    // The indexer looks the style up by the name as given. The uppercase
                    // comparison that follows confirms the opened style really carries the
                    // requested name; if it does not, the result is false.
                    object styleMLEntry = mlStyleDict[nameMLStyle];
                    var styleMLId = styleMLEntry == null ? default(Teigha.DatabaseServices.ObjectId) : (Teigha.DatabaseServices.ObjectId)styleMLEntry;
                    var styleML = (Teigha.DatabaseServices.MlineStyle)styleMLId.GetObject(Teigha.DatabaseServices.OpenMode.ForRead);
                    if (Operators.CompareString(Strings.UCase(styleML.Name), Strings.UCase(nameMLStyle), false) == 0)
                    {
                        workNameMLStyle = styleML.Name;
                        workMLDescr = styleML.Description;
                        if (Strings.Len(workMLDescr) == 0)
                            workMLDescr = " ";
                        workMLBeginPiece = styleML.StartSquareCap;
                        workMLEndingPiece = styleML.EndSquareCap;
                        workMLBeginOutwardArc = styleML.StartRoundCap;
                        workMLEndingOutwardArc = styleML.EndRoundCap;
                        workMLBeginInnerAtcs = styleML.StartInnerArcs;
                        workMLEndingInnerAtcs = styleML.EndInnerArcs;
                        // Dividing by the radians-per-degree factor converts to degrees. For
                        // example, 1.5707963 radians gives 90, which is stored as a float.
                        workMLBeginAngle = (float)(styleML.StartAngle / 0.0174532925199433);
                        workMLEndingAngle = (float)(styleML.EndAngle / 0.0174532925199433);
                        // Only the colour index of the fill colour is kept. This number is what
                        // goes after code 62 in the file.
                        workMLColorFill = styleML.FillColor.ColorIndex;
                        workMLFillOn = styleML.Filled;
                        workMLDisplayButt = styleML.ShowMiters;
                        {
                            var withBlock = styleML;
                            // With no elements this bound is -1, so the loop body never runs and
                            // the file will list 0 elements.
                            var lastElementIndex = checked(withBlock.Elements.Count - 1);
                            for (i = 0; i <= lastElementIndex; i++)
                            {
                                arrlstWorkElmRemoval.Add(withBlock.Elements[i].Offset);
                                arrlstWorkElmColorLine.Add(withBlock.Elements[i].Color.ColorIndex);
                                // The display colour name is first mapped from localized text to
                                // English by RestorationValuesVariables and then uppercased.
                                arrlstWorkElmNameColorLine.Add(Strings.UCase(RestorationValuesVariables(withBlock.Elements[i].Color.ColorNameForDisplay)));
                                Teigha.DatabaseServices.LinetypeTable linTypeTabRecord = (Teigha.DatabaseServices.LinetypeTable)tr.GetObject(curDb.LinetypeTableId, Teigha.DatabaseServices.OpenMode.ForRead);
                                // The element's linetype id is opened to read its name. The name,
                                // not the id, is what goes into the file, because ids do not carry
                                // over to another drawing.
                                var curLinType = (Teigha.DatabaseServices.LinetypeTableRecord)tr.GetObject(withBlock.Elements[i].LinetypeId, Teigha.DatabaseServices.OpenMode.ForRead);
                                arrlstWorkElmTypeLine.Add(Strings.UCase(curLinType.Name));
                            }
                        }

                        // The flag sum is rebuilt from zero on every export. For example, a filled
                        // style with square caps at both ends gives 1 + 16 + 256 = 273.
                        workMLCod70 = 0;
                        if (workMLFillOn)
                        {
                            workMLCod70 = checked(workMLCod70 + 1);
                        }
                        if (workMLDisplayButt)
                        {
                            workMLCod70 = checked(workMLCod70 + 2);
                        }
                        if (workMLBeginPiece)
                        {
                            workMLCod70 = checked(workMLCod70 + 16);
                        }
                        if (workMLBeginInnerAtcs)
                        {
                            workMLCod70 = checked(workMLCod70 + 32);
                        }
                        if (workMLBeginOutwardArc)
                        {
                            workMLCod70 = checked(workMLCod70 + 64);
                        }
                        if (workMLEndingPiece)
                        {
                            workMLCod70 = checked(workMLCod70 + 256);
                        }
                        if (workMLEndingInnerAtcs)
                        {
                            workMLCod70 = checked(workMLCod70 + 512);
                        }
                        if (workMLEndingOutwardArc)
                        {
                            workMLCod70 = checked(workMLCod70 + 1024);
                        }

                        // SaveFileMln returns false for a missing file, so an empty one is created
                        // first. An empty file makes SaveFileMln write a fresh block with its
                        // header.
                        if (!File.Exists(pathFile))
                            CreateFile(pathFile);
                        SaveFileMln(pathFile);
                        DbExportStyleMLineFileRet = true;
                    }
                    else
                    {
                        DbExportStyleMLineFileRet = false;
                    }
                }

                // Returning inside the try still runs the finally block, so the transaction is
                // disposed. The result is false when the style was not found.
                return DbExportStyleMLineFileRet;
            }
            catch (global::Teigha.Runtime.Exception ex)
            {
                // Only Teigha runtime exceptions are turned into a false result here.
                DbExportStyleMLineFileRet = false;
            }
            finally
            {
                if (tr is object)
                    tr.Dispose();
            }

            return DbExportStyleMLineFileRet;
        }
        /// <summary>
        /// Does nothing when the file already exists. Closing the stream right away releases the
        /// handle, so later delete, copy or append calls can open the file.
        /// </summary>
        internal void CreateFile(string fileName)
        {
            if (!File.Exists(fileName))
                File.Create(fileName).Close();
        }
        /// <summary>
        /// Writes the style held in the fields into an existing file, keeping all other content.
        /// Lines are copied into a temporary file, the old block for the same name is replaced or a
        /// new block is appended, and the temporary file then replaces the original. Returns false
        /// when the file does not exist.
        /// </summary>
        internal bool SaveFileMln(string fileName)
        {
            bool SaveFileMlnRet = default;
            long ndxLine = 0L;
            int maxFile;
            bool isN;
            int ndxFind = 0;
            if (File.Exists(fileName))
            {
                // The temporary name keeps everything up to the dot of the last ".MLN"
                // (case-insensitive) and adds "tmp". For example, "D:\s\walls.mln" becomes
                // "D:\s\walls.tmp". Without ".MLN" in the path, the length is 0 and the name is
                // just "tmp".
                string tmpFileName = Strings.Mid(fileName, 1, Strings.InStrRev(Strings.UCase(fileName), ".MLN", -1, CompareMethod.Binary)) + "tmp";
                try
                {
                    // Removes a leftover temporary file so that the appended output starts empty.
                    File.Delete(tmpFileName);
                }
                catch (global::Teigha.Runtime.Exception ex)
                {
                }

                CreateFile(tmpFileName);
                try
                {
                    // maxFile only works as a switch. A value of 0 (empty file) skips the scan and
                    // writes a fresh block; any nonzero value means the existing lines are scanned
                    // and copied.
                    if (FileSystem.FileLen(fileName) < 1L)
                    {
                        maxFile = 0;
                    }
                    else
                    {
                        maxFile = 26;
                    }

                    var fDest = new FileInfo(tmpFileName);
                    var outputStreamWriter = fDest.AppendText();
                    // The existing file is decoded with the code page named in the resources.
                    // Import reads files with the same encoding.
                    var enc = System.Text.Encoding.GetEncoding(My.StyleMLine.Resources.StyleMLine_Resources.Code_page_for_the_localization);
                    var streamReader = new StreamReader(fileName, enc);
                    isN = false;
                    if (maxFile > 0)
                    {
                        string curLine;
                        // ndxFind drives this loop: 0 copies lines until the style's name line
                        // appears, 10 drops the old block up to its terminator, and 1000 copies
                        // the rest. Empty lines are dropped. The VB comparison treats null like an
                        // empty string, so the end-of-file null is skipped and then ends the loop.
                        do
                        {
                            ndxLine = checked(unchecked(ndxLine) + 1L);
                            curLine = streamReader.ReadLine();
                            if (Operators.CompareString(curLine, "", false) != 0)
                            {
                                if (ndxFind == 0)
                                {
                                    // The match needs the leading space, because names are written
                                    // as a space plus the name; case does not matter. The name
                                    // line itself is not copied, but the header lines before it
                                    // already were, so the rewritten block keeps its header.
                                    if (Operators.CompareString(Strings.UCase(curLine), Strings.UCase(" " + workNameMLStyle), false) != 0)
                                        outputStreamWriter.WriteLine(curLine);
                                    else
                                    {
                                        ndxFind = 10;
                                        isN = true;
                                    }
                                }
                                else if (ndxFind == 10)
                                {
                                    // Value lines are written with a leading space and code lines
                                    // without one. So only the block's terminating code equals a
                                    // bare "0"; a value such as " 0" for the fill colour does not
                                    // match.
                                    if (Operators.CompareString(curLine, Conversions.ToString(0), false) == 0)
                                    {
                                        ndxFind = 100;
                                        isN = true;
                                        // The replacement starts at the name line and follows the
                                        // same layout as the appended block below, ending in its
                                        // own "0".
                                        outputStreamWriter.WriteLine(" " + workNameMLStyle);
                                        outputStreamWriter.WriteLine(70);
                                        outputStreamWriter.WriteLine(" " + Conversions.ToString(workMLCod70));
                                        outputStreamWriter.WriteLine(3);
                                        outputStreamWriter.WriteLine(" " + workMLDescr);
                                        outputStreamWriter.WriteLine(62);
                                        outputStreamWriter.WriteLine(" " + Conversions.ToString((int)workMLColorFill));
                                        outputStreamWriter.WriteLine(51);
                                        outputStreamWriter.WriteLine(" " + Strings.Format(Math.Round(workMLBeginAngle, 14), "#0.00000000000000"));
                                        outputStreamWriter.WriteLine(52);
                                        outputStreamWriter.WriteLine(" " + Strings.Format(Math.Round(workMLEndingAngle, 14), "#0.00000000000000"));
                                        outputStreamWriter.WriteLine(71);
                                        outputStreamWriter.WriteLine(" " + Conversions.ToString(arrlstWorkElmRemoval.Count));
                                        {
                                            int lastRemovalIndex = checked(arrlstWorkElmRemoval.Count - 1);
                                            for (int j = 0; j <= lastRemovalIndex; j++)
                                            {
                                                outputStreamWriter.WriteLine(49);
                                                // Math.Round is called late-bound because the
                                                // ArrayList holds boxed objects. The format then
                                                // gives 14 decimals, so an offset of 0.5 is written
                                                // as " 0.50000000000000".
                                                outputStreamWriter.WriteLine(" " + Strings.Format(NewLateBinding.LateGet(null, typeof(Math), "Round", new object[] { arrlstWorkElmRemoval[j], 14 }, null, null, null), "#0.00000000000000"));
                                                outputStreamWriter.WriteLine(62);
                                                outputStreamWriter.WriteLine(" " + Conversions.ToString(arrlstWorkElmColorLine[j]));
                                                outputStreamWriter.WriteLine(6);
                                                outputStreamWriter.WriteLine(" " + Conversions.ToString(arrlstWorkElmTypeLine[j]));
                                            }
                                        }

                                        // This "0" takes the place of the old terminator consumed
                                        // above. Every later line is then copied unchanged.
                                        outputStreamWriter.WriteLine(0);
                                        ndxFind = 1000;
                                        isN = true;
                                    }
                                }
                                else if (ndxFind == 1000 & isN)
                                {
                                    // isN is already true whenever ndxFind reaches 1000, so every
                                    // remaining non-empty line is copied.
                                    outputStreamWriter.WriteLine(curLine);
                                }
                            }
                        }
                        while (!(curLine is null));
                        outputStreamWriter.Flush();
                    }

                    if (maxFile == 0 | ndxFind == 0)
                    {
                        // A full block, header included, is appended when the file was empty or no
                        // name line matched. A replaced block never triggers this, because ndxFind
                        // is no longer 0.
                        outputStreamWriter.WriteLine("MLSTYLE");
                        // Layout: a code line, then its value with one leading space. The codes
                        // are 2 name, 70 flags, 3 description, 62 fill colour, 51 and 52 angles in
                        // degrees, and 71 element count. Each element adds 49 offset, 62 colour
                        // and 6 linetype, and a bare 0 ends the block.
                        outputStreamWriter.WriteLine(2);
                        outputStreamWriter.WriteLine(" " + workNameMLStyle);
                        outputStreamWriter.WriteLine(70);
                        outputStreamWriter.WriteLine(" " + Conversions.ToString(workMLCod70));
                        outputStreamWriter.WriteLine(3);
                        outputStreamWriter.WriteLine(" " + workMLDescr);
                        outputStreamWriter.WriteLine(62);
                        outputStreamWriter.WriteLine(" " + Conversions.ToString((int)workMLColorFill));
                        outputStreamWriter.WriteLine(51);
                        outputStreamWriter.WriteLine(" " + Strings.Format(Math.Round(workMLBeginAngle, 14), "#0.00000000000000"));
                        outputStreamWriter.WriteLine(52);
                        outputStreamWriter.WriteLine(" " + Strings.Format(Math.Round(workMLEndingAngle, 14), "#0.00000000000000"));
                        outputStreamWriter.WriteLine(71);
                        outputStreamWriter.WriteLine(" " + Conversions.ToString(arrlstWorkElmRemoval.Count));
                        {
                            int lastRemovalIndex = checked(arrlstWorkElmRemoval.Count - 1);
                            for (int j = 0; j <= lastRemovalIndex; j++)
                            {
                                outputStreamWriter.WriteLine(49);
                                outputStreamWriter.WriteLine(" " + Strings.Format(NewLateBinding.LateGet(null, typeof(Math), "Round", new object[] { arrlstWorkElmRemoval[j], 14 }, null, null, null), "#0.00000000000000"));
                                outputStreamWriter.WriteLine(62);
                                outputStreamWriter.WriteLine(" " + Conversions.ToString(arrlstWorkElmColorLine[j]));
                                outputStreamWriter.WriteLine(6);
                                outputStreamWriter.WriteLine(" " + Conversions.ToString(Strings.UCase(Conversions.ToString(arrlstWorkElmTypeLine[j]))));
                            }
                        }

                        outputStreamWriter.WriteLine(0);
                        outputStreamWriter.Flush();
                    }

                    // Both streams are closed before the delete and copy, so neither file is still
                    // held open.
                    streamReader.Close();
                    outputStreamWriter.Close();
                    File.Delete(fileName);
                    // CopyFile copies only when the destination does not exist, which is why the
                    // original is deleted first.
                    CopyFile(tmpFileName, fileName);
                    File.Delete(tmpFileName);
                    SaveFileMlnRet = true;
                }
                catch (global::Teigha.Runtime.Exception ex)
                {
                    // Only Teigha runtime exceptions give false here; the temporary file is left
                    // as it is.
                    SaveFileMlnRet = false;
                }
            }
            else
            {
                SaveFileMlnRet = false;
            }

            return SaveFileMlnRet;
        }
        /// <summary>
        /// Does nothing when the source is missing or the destination already exists, so an
        /// existing file is never overwritten.
        /// </summary>
        internal void CopyFile(string sourceName, string destName)
        {
            if (File.Exists(sourceName) & !File.Exists(destName))
                File.Copy(sourceName, destName);
        }
        /// <summary>
        /// Turns a localized colour name from the resources into its English keyword,
        /// case-insensitively. Each of the two layer variants maps to "ByLayer" and each of the two
        /// block variants to "ByBlock". Any other text comes back unchanged, so plain linetype
        /// names pass through; the initial "?" is replaced on every path.
        /// </summary>
        internal string RestorationValuesVariables(string oldValue)
        {
            string RestorationValuesVariablesRet = "?";
            if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.Red), false) == 0)
            {
                RestorationValuesVariablesRet = "red";
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(StyleMLineCom.ColorYellow), false) == 0)
            {
                RestorationValuesVariablesRet = "yellow";
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(StyleMLineCom.ColorGreen), false) == 0)
            {
                RestorationValuesVariablesRet = "green";
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.Cyan), false) == 0)
            {
                RestorationValuesVariablesRet = "cyan";
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.Blue), false) == 0)
            {
                RestorationValuesVariablesRet = "blue";
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.Magenta), false) == 0)
            {
                RestorationValuesVariablesRet = "magenta";
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.White), false) == 0)
            {
                RestorationValuesVariablesRet = "white";
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.The_Layer), false) == 0)
            {
                RestorationValuesVariablesRet = "ByLayer";
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.The_Layer_W), false) == 0)
            {
                RestorationValuesVariablesRet = "ByLayer";
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.On_the_block), false) == 0)
            {
                RestorationValuesVariablesRet = "ByBlock";
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.On_the_block_W), false) == 0)
            {
                RestorationValuesVariablesRet = "ByBlock";
            }
            else
            {
                RestorationValuesVariablesRet = oldValue;
            }

            return RestorationValuesVariablesRet;
        }
        /// <summary>
        /// Reads the block for nameMLStyle from the file and adds it to the drawing as a new style,
        /// then publishes its name to StyleMLineCom. Returns false when the file is missing, the
        /// name is not found, a style with that name already exists, a linetype cannot be loaded,
        /// or a Teigha exception is caught.
        /// </summary>
        internal bool DbImportStyleMLineFile(string nameMLStyle, string pathFile)
        {
            bool DbImportStyleMLineFileRet = default;
            try
            {
                int i;
                string curLine;
                int ndxFind = 0;
                long ndxLine = 0L;
                if (File.Exists(pathFile))
                {
                    try
                    {
                        if (FileSystem.FileLen(pathFile) >= 1L)
                        {
                            arrlstWorkElmRemoval.Clear();
                            arrlstWorkElmColorLine.Clear();
                            arrlstWorkElmNameColorLine.Clear();
                            arrlstWorkElmTypeLine.Clear();
                            var enc = System.Text.Encoding.GetEncoding(My.StyleMLine.Resources.StyleMLine_Resources.Code_page_for_the_localization);
                            var streamReader = new StreamReader(pathFile, enc);
                            i = 0;
                            // After the name is found, odd values of ndxFind wait for one code
                            // line and ignore any other line, while even values read the value
                            // line that follows. Steps 13 to 18 repeat once per element,
                            // collecting offset, colour and linetype.
                            do
                            {
                                ndxLine = checked(unchecked(ndxLine) + 1L);
                                curLine = streamReader.ReadLine();
                                if (Operators.CompareString(curLine, "", false) != 0)
                                {
                                    // The first bare "0" after the name ends reading. A "0" before
                                    // the name is ignored, because ndxFind is still 0.
                                    if (ndxFind > 0 & Operators.CompareString(curLine, Conversions.ToString(0), false) == 0)
                                    {
                                        break;
                                    }
                                    else if (ndxFind == 0)
                                    {
                                        // The name can match any trimmed line, not just the one
                                        // after code 2. It is stored uppercased, so " Wall"
                                        // requested as "wall" is imported as "WALL".
                                        if (Operators.CompareString(Strings.UCase(Strings.Trim(curLine)), Strings.UCase(nameMLStyle), false) == 0)
                                        {
                                            workNameMLStyle = Strings.UCase(Strings.Trim(curLine));
                                            ndxFind = 1;
                                        }
                                    }
                                    else if (ndxFind == 1)
                                    {
                                        if (Operators.CompareString(curLine, Conversions.ToString(70), false) == 0)
                                        {
                                            ndxFind = 2;
                                        }
                                    }
                                    else if (ndxFind == 2)
                                    {
                                        // Conversion.Int drops any fraction, so " 273" gives 273.
                                        // Its bits are decoded later with BitArray.
                                        workMLCod70 = Conversions.ToInteger(Conversion.Int(Strings.Trim(curLine)));
                                        ndxFind = 3;
                                    }
                                    else if (ndxFind == 3)
                                    {
                                        if (Operators.CompareString(curLine, Conversions.ToString(3), false) == 0)
                                        {
                                            ndxFind = 4;
                                        }
                                    }
                                    else if (ndxFind == 4)
                                    {
                                        workMLDescr = Strings.Trim(curLine);
                                        ndxFind = 5;
                                    }
                                    else if (ndxFind == 5)
                                    {
                                        if (Operators.CompareString(curLine, Conversions.ToString(62), false) == 0)
                                        {
                                            ndxFind = 6;
                                        }
                                    }
                                    else if (ndxFind == 6)
                                    {
                                        workMLColorFill = Conversions.ToShort(Strings.Trim(curLine));
                                        ndxFind = 7;
                                    }
                                    else if (ndxFind == 7)
                                    {
                                        if (Operators.CompareString(curLine, Conversions.ToString(51), false) == 0)
                                        {
                                            ndxFind = 8;
                                        }
                                    }
                                    else if (ndxFind == 8)
                                    {
                                        // Separators are first normalized for
                                        // StyleMLineCom.provider and then parsed with it. For
                                        // example, " 90.00000000000000" becomes 90.0 and is stored
                                        // as the float 90.
                                        curLine = FormationNumberDecimalSeparator(Strings.Trim(curLine));
                                        curLine = Conversions.ToString(Convert.ToDouble(curLine, StyleMLineCom.provider));
                                        workMLBeginAngle = Conversions.ToSingle(curLine);
                                        ndxFind = 9;
                                    }
                                    else if (ndxFind == 9)
                                    {
                                        if (Operators.CompareString(curLine, Conversions.ToString(52), false) == 0)
                                        {
                                            ndxFind = 10;
                                        }
                                    }
                                    else if (ndxFind == 10)
                                    {
                                        curLine = FormationNumberDecimalSeparator(Strings.Trim(curLine));
                                        curLine = Conversions.ToString(Convert.ToDouble(curLine, StyleMLineCom.provider));
                                        workMLEndingAngle = Conversions.ToSingle(curLine);
                                        ndxFind = 11;
                                    }
                                    else if (ndxFind == 11)
                                    {
                                        if (Operators.CompareString(curLine, Conversions.ToString(71), false) == 0)
                                        {
                                            ndxFind = 12;
                                        }
                                    }
                                    else if (ndxFind == 12)
                                    {
                                        // The count read here is not used to bound the loop. The
                                        // number of elements equals the number of 49, 62 and 6
                                        // groups found before the terminator.
                                        int maxi = Conversions.ToInteger(Conversion.Int(Strings.Trim(curLine)));
                                        ndxFind = 13;
                                    }
                                    else if (ndxFind == 13)
                                    {
                                        if (Operators.CompareString(curLine, Conversions.ToString(49), false) == 0)
                                        {
                                            ndxFind = 14;
                                        }
                                    }
                                    else if (ndxFind == 14)
                                    {
                                        curLine = FormationNumberDecimalSeparator(Strings.Trim(curLine));
                                        curLine = Conversions.ToString(Convert.ToDouble(curLine, StyleMLineCom.provider));
                                        arrlstWorkElmRemoval.Add(Conversions.ToSingle(curLine));
                                        ndxFind = 15;
                                    }
                                    else if (ndxFind == 15)
                                    {
                                        if (Operators.CompareString(curLine, Conversions.ToString(62), false) == 0)
                                        {
                                            ndxFind = 16;
                                        }
                                    }
                                    else if (ndxFind == 16)
                                    {
                                        arrlstWorkElmColorLine.Add(Conversions.ToShort(Strings.Trim(curLine)));
                                        ndxFind = 17;
                                    }
                                    else if (ndxFind == 17)
                                    {
                                        if (Operators.CompareString(curLine, Conversions.ToString(6), false) == 0)
                                        {
                                            ndxFind = 18;
                                        }
                                    }
                                    else if (ndxFind == 18)
                                    {
                                        curLine = Strings.Trim(curLine);
                                        arrlstWorkElmTypeLine.Add(curLine);
                                        i = checked(i + 1);
                                        // Going back to step 13 waits for the next element's
                                        // offset code.
                                        ndxFind = 13;
                                    }
                                }
                            }
                            while (!(curLine is null));
                            streamReader.Close();
                        }

                        // If the file is empty or the name was not found, no fields are read here,
                        // and import returns false.
                        if (ndxFind == 0)
                            return false;
                        // All changes go through this transaction. Only the success path commits;
                        // any path that leaves without Commit discards the new style.
                        Teigha.DatabaseServices.BlockTableRecord curSpace;
                        var tr = curDb.TransactionManager.StartTransaction();
                        try
                        {
                            var mlStyleDict = (Teigha.DatabaseServices.DBDictionary)tr.GetObject(curDb.MLStyleDictionaryId, Teigha.DatabaseServices.OpenMode.ForRead);
                            // Upgraded to write access because SetAt adds an entry to the
                            // dictionary.
                            mlStyleDict.UpgradeOpen();
                            var styleML = new Teigha.DatabaseServices.MlineStyle();
                            // The existence test is case-insensitive. An existing style is never
                            // overwritten; that case returns false.
                            if (!IsDbDictionaryExist(mlStyleDict, workNameMLStyle))
                            {
                                mlStyleDict.SetAt(workNameMLStyle, styleML);
                                styleML.Name = workNameMLStyle;
                                styleML.Description = workMLDescr;
                                // Degrees go back to radians with the same factor export used: 90
                                // × 0.0174532925199433 ≈ 1.5708.
                                styleML.StartAngle = workMLBeginAngle * 0.0174532925199433;
                                styleML.EndAngle = workMLEndingAngle * 0.0174532925199433;
                                styleML.FillColor = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, workMLColorFill);
                                // BitArray bit i stands for the value 2^i. Bit 0 is 1 (fill), bit
                                // 1 is 2 (miters), bits 4, 5 and 6 are 16, 32 and 64 (start caps
                                // and arcs), and bits 8, 9 and 10 are 256, 512 and 1024 (end). So
                                // 273 sets fill and both square caps.
                                var cod70 = new BitArray(new int[] { workMLCod70 });
                                styleML.Filled = Conversions.ToBoolean(cod70[0].ToString());
                                styleML.ShowMiters = Conversions.ToBoolean(cod70[1].ToString());
                                styleML.StartSquareCap = Conversions.ToBoolean(cod70[4].ToString());
                                styleML.EndSquareCap = Conversions.ToBoolean(cod70[8].ToString());
                                styleML.StartRoundCap = Conversions.ToBoolean(cod70[6].ToString());
                                styleML.EndRoundCap = Conversions.ToBoolean(cod70[10].ToString());
                                styleML.StartInnerArcs = Conversions.ToBoolean(cod70[5].ToString());
                                styleML.EndInnerArcs = Conversions.ToBoolean(cod70[9].ToString());
                                float curoffset;
                                Teigha.Colors.Color curColor;
                                Teigha.DatabaseServices.ObjectId linTypeRecId;
                                var linTypeTabRecord = (Teigha.DatabaseServices.LinetypeTable)tr.GetObject(curDb.LinetypeTableId, Teigha.DatabaseServices.OpenMode.ForRead);
                                int lastRemovalIndex = checked(arrlstWorkElmRemoval.Count - 1);
                                for (i = 0; i <= lastRemovalIndex; i++)
                                {
                                    curoffset = Conversions.ToSingle(arrlstWorkElmRemoval[i]);
                                    curColor = Teigha.Colors.Color.FromColorIndex(Teigha.Colors.ColorMethod.ByAci, Conversions.ToShort(arrlstWorkElmColorLine[i]));
                                    // Has is called late-bound on the linetype table. When the
                                    // name is missing, the linetype is loaded from the file at
                                    // StyleMLineCom.pathFileTypeLine before it is looked up.
                                    if (Conversions.ToBoolean(Operators.NotObject(NewLateBinding.LateGet(linTypeTabRecord, null, "Has", new object[] { arrlstWorkElmTypeLine[i] }, null, null, null))))
                                    {
                                        try
                                        {
                                            curDb.LoadLineTypeFile(Conversions.ToString(arrlstWorkElmTypeLine[i]), StyleMLineCom.pathFileTypeLine);
                                        }
                                        catch (global::Teigha.Runtime.Exception ex)
                                        {
                                            // When loading fails, the transaction is disposed
                                            // without Commit, so neither the dictionary entry nor
                                            // the new style is kept, and the result is false.
                                            DbImportStyleMLineFileRet = false;
                                            tr.Dispose();
                                            return DbImportStyleMLineFileRet;
                                        }
                                    }

                                    // The name goes through RestorationValuesVariables before the
                                    // indexer lookup. Ordinary linetype names come back unchanged.
                                    linTypeRecId = linTypeTabRecord[RestorationValuesVariables(Conversions.ToString(arrlstWorkElmTypeLine[i]))];
                                    styleML.Elements.Add(new Teigha.DatabaseServices.MlineStyleElement(curoffset, curColor, linTypeRecId), false);
                                }

                                mlStyleDict.DowngradeOpen();
                                // Registers the new style with the transaction so that Commit
                                // keeps it alongside the dictionary entry made by SetAt.
                                tr.AddNewlyCreatedDBObject(styleML, true);
                                curSpace = (Teigha.DatabaseServices.BlockTableRecord)tr.GetObject(curDb.CurrentSpaceId, Teigha.DatabaseServices.OpenMode.ForWrite);
                                // The imported name is published to StyleMLineCom as both the
                                // current sample and the base style.
                                StyleMLineCom.CurrentSample = workNameMLStyle;
                                StyleMLineCom.BazaStyleMLine = StyleMLineCom.CurrentSample;
                                tr.Commit();
                                DbImportStyleMLineFileRet = true;
                            }
                            else
                            {
                                DbImportStyleMLineFileRet = false;
                            }
                        }
                        finally
                        {
                            if (tr is object)
                                tr.Dispose();
                        }

                        return DbImportStyleMLineFileRet;
                    }
                    catch (global::Teigha.Runtime.Exception ex)
                    {
                        // The message number 1 marks the inner handler and number 2 the outer one,
                        // so a report shows which stage failed.
                        MessageBox.Show("1 - Ошибка при импорта стиля мультилиний" + "\r" + ex.ToString(), "Обработка исключения", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        DbImportStyleMLineFileRet = false;
                    }
                }

                // Reached when the file does not exist, or after the inner handler has shown its
                // message.
                DbImportStyleMLineFileRet = false;
            }
            catch (global::Teigha.Runtime.Exception ex)
            {
                MessageBox.Show("2 - Ошибка при импорта стиля мультилиний" + "\r" + ex.ToString(), "Обработка исключения", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return DbImportStyleMLineFileRet;
        }
        /// <summary>
        /// Scans the keys case-insensitively and stops at the first match. An empty dictionary
        /// gives false.
        /// </summary>
        internal bool IsDbDictionaryExist(Teigha.DatabaseServices.DBDictionary parent, string dictname)
        {
            DbDictionaryEnumerator dictEnum = default;
            bool IsDbDictionaryExistRet = false;
            try
            {
                dictEnum = parent.GetEnumerator();
                while (dictEnum.MoveNext())
                {
                    if (Operators.CompareString(Conversions.ToString(dictEnum.Current.Key).ToUpper(), Conversions.ToString(dictname).ToUpper(), false) == 0)
                    {
                        IsDbDictionaryExistRet = true;
                        break;
                    }
                }
            }
            finally
            {
                if (dictEnum is object)
                    dictEnum.Dispose();
            }

            return IsDbDictionaryExistRet;
        }
        /// <summary>
        /// Acts only when StyleMLineCom.spDS is ",": every dot is replaced, so "1.25" becomes
        /// "1,25". In any other case the input comes back unchanged.
        /// </summary>
        internal string PointToComma(string sStr)
        {
            string PointToCommaRet;
            string comma_StrVal;
            if (Operators.CompareString(StyleMLineCom.spDS, ",", false) == 0)
            {
                int ndx = Strings.InStr(sStr, ".", CompareMethod.Binary);
                while (ndx > 0)
                {
                    StringType.MidStmtStr(ref sStr, ndx, 1, ",");
                    ndx = Strings.InStr(sStr, ".", CompareMethod.Binary);
                }
            }

            comma_StrVal = sStr;
            PointToCommaRet = comma_StrVal;
            return PointToCommaRet;
        }
        /// <summary>
        /// Also acts only when StyleMLineCom.spDS is ",": every comma becomes a dot, so "1,25"
        /// becomes "1.25". In any other case the input comes back unchanged.
        /// </summary>
        internal string CommaToPoint(string sStr)
        {
            string CommaToPointRet;
            string comma_StrVal;
            if (Operators.CompareString(StyleMLineCom.spDS, ",", false) == 0)
            {
                int ndx = Strings.InStr(sStr, ",", CompareMethod.Binary);
                while (ndx > 0)
                {
                    StringType.MidStmtStr(ref sStr, ndx, 1, ".");
                    ndx = Strings.InStr(sStr, ",", CompareMethod.Binary);
                }
            }

            comma_StrVal = sStr;
            CommaToPointRet = comma_StrVal;
            return CommaToPointRet;
        }
        /// <summary>
        /// The direction depends on the provider's separator: with "." the text goes through
        /// CommaToPoint, otherwise through PointToComma. Both inner branches do the same thing, and
        /// the result is always trimmed. For example, with "." and spDS ",", " 90,5" becomes
        /// "90.5".
        /// </summary>
        internal string FormationNumberDecimalSeparator(string sStr)
        {
            string FormationNumberDecimalSeparatorRet = default;
            string comma_StrVal;
            comma_StrVal = "0.0";
            if (Operators.CompareString(StyleMLineCom.provider.NumberDecimalSeparator, ".", false) == 0)
            {
                if (Strings.InStr(Strings.Trim(sStr), StyleMLineCom.provider.NumberDecimalSeparator, CompareMethod.Binary) == 0)
                {
                    comma_StrVal = CommaToPoint(Strings.Trim(sStr));
                }
                else
                {
                    comma_StrVal = CommaToPoint(Strings.Trim(sStr));
                }
            }
            else if (Strings.InStr(Strings.Trim(sStr), StyleMLineCom.provider.NumberDecimalSeparator, CompareMethod.Binary) == 0)
            {
                comma_StrVal = PointToComma(Strings.Trim(sStr));
            }
            else
            {
                comma_StrVal = PointToComma(Strings.Trim(sStr));
            }

            FormationNumberDecimalSeparatorRet = comma_StrVal;
            return FormationNumberDecimalSeparatorRet;
        }
        /// <summary>
        /// The reverse of RestorationValuesVariables: English keywords, matched case-insensitively,
        /// become the localized resource text. "256", BYLAYER and both localized layer strings all
        /// give The_Layer, and BYBLOCK gives On_the_block. Anything else is returned unchanged.
        /// </summary>
        internal string TranslationValuesVariables(string oldValue)
        {
            string TranslationValuesVariablesRet;
            if (Operators.CompareString(Strings.UCase(oldValue), "RED", false) == 0)
            {
                TranslationValuesVariablesRet = My.StyleMLine.Resources.StyleMLine_Resources.Red;
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), "YELLOW", false) == 0)
            {
                TranslationValuesVariablesRet = StyleMLineCom.ColorYellow;
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), "GREEN", false) == 0)
            {
                TranslationValuesVariablesRet = StyleMLineCom.ColorGreen;
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), "CYAN", false) == 0)
            {
                TranslationValuesVariablesRet = My.StyleMLine.Resources.StyleMLine_Resources.Cyan;
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), "BLUE", false) == 0)
            {
                TranslationValuesVariablesRet = My.StyleMLine.Resources.StyleMLine_Resources.Blue;
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), "MAGENTA", false) == 0)
            {
                TranslationValuesVariablesRet = My.StyleMLine.Resources.StyleMLine_Resources.Magenta;
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), "WHITE", false) == 0)
            {
                TranslationValuesVariablesRet = My.StyleMLine.Resources.StyleMLine_Resources.White;
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), "BYLAYER", false) == 0)
            {
                TranslationValuesVariablesRet = My.StyleMLine.Resources.StyleMLine_Resources.The_Layer;
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.The_Layer_W), false) == 0)
            {
                TranslationValuesVariablesRet = My.StyleMLine.Resources.StyleMLine_Resources.The_Layer;
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), Strings.UCase(My.StyleMLine.Resources.StyleMLine_Resources.The_Layer), false) == 0)
            {
                TranslationValuesVariablesRet = My.StyleMLine.Resources.StyleMLine_Resources.The_Layer;
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), "256", false) == 0)
            {
                TranslationValuesVariablesRet = My.StyleMLine.Resources.StyleMLine_Resources.The_Layer;
            }
            else if (Operators.CompareString(Strings.UCase(oldValue), "BYBLOCK", false) == 0)
            {
                TranslationValuesVariablesRet = My.StyleMLine.Resources.StyleMLine_Resources.On_the_block;
            }
            else
            {
                TranslationValuesVariablesRet = oldValue;
            }

            return TranslationValuesVariablesRet;
        }
    }
}
