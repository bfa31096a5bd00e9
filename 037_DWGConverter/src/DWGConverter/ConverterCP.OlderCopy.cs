/*
 * Repairs text that was read with the wrong code page: the string is turned into bytes with one
 * .NET encoding and read back with another. The two code pages are either entered by the user or
 * found by trying pairs from a fixed list and scoring each result by its share of Cyrillic
 * characters. Subclasses supply three things: how to collect object ids, how to read an object's
 * string and how to write a new one. The base class wraps those reads and writes in transactions
 * on the database of the document that was active when the converter was built.
 */
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
using System;
using System.Collections.Generic;
using System.Text;
using Teigha.DatabaseServices;
using Teigha.Runtime;
using Properties = DWGConverterCP.Properties;

namespace DWGConverter
{
    /// <summary>
    /// One candidate decoding and its score. Weight comes from isRusString or isEnString;
    /// candidates that are kept score at least 0.51, and the Latin score can go above 1.
    /// </summary>
    public struct ConvertingString
    {
        public readonly double Weight;
        public readonly string ConvStr;

        /// <summary>
        /// A candidate built without a weight scores 0, and IsZero treats it as rejected.
        /// autoSelectCP returns this form when no conversion reaches the threshold.
        /// </summary>
        public ConvertingString(string source)
        {
            ConvStr = source;
            Weight = 0;
        }

        public ConvertingString(string source, double weight)
            : this(source)
        {
            Weight = weight;
        }

        /// <summary>
        /// Any weight below 0.000001 counts as zero, negative ones included.
        /// </summary>
        public bool IsZero()
        {
            return Weight < 0.000001;
        }
    }

    public abstract class ConverterCP
    {
        /// <summary>
        /// U+0410..U+044F covers А–я but not Ё and ё, which lie outside this range.
        /// </summary>
        int beginChar = 0x0410;//начало русского алфавита
        int endChar = 0x044F;//конец русского алфавита
        /// <summary>
        /// A decoding needs more than half of its counted characters to be Cyrillic, or Latin for
        /// the early check in getListConvertingString.
        /// </summary>
        double minVal = 0.51;

        /// <summary>
        /// All transactions of this converter run against the database of the document that was
        /// active when the object was created.
        /// </summary>
        protected Database db = Application.DocumentManager.MdiActiveDocument.Database;
        protected Editor ed;


        /// <summary>
        /// Code page identifiers passed to Encoding.GetEncoding while searching for candidates.
        /// </summary>
        int[] listCPVal = new int[] { 855, 866, 1250, 1251, 1252, 1253, 1254, 1255, 1256, 1258,
                20866, 20880, 21866, 28595, 65001 };
        /// <summary>
        /// In strings passed to the first commitDB overload, marks where the new value starts, as
        /// in "old----&gt;new".
        /// </summary>
        string separator = "---->";

        public ConverterCP()
        {
            ed = Application.DocumentManager.MdiActiveDocument.Editor;
        }

        /// <summary>
        /// Для конкретного объекта возвращает его строку декодирования
        /// </summary>
        public string this[ObjectId id]
        {
            // The transaction is disposed without a commit, which is enough for a read.
            get
            {
                using (db.TransactionManager.StartTransaction())
                {
                    return getObjectString(id);
                }
            }
        }

        /// <summary>
        /// Writes the part of curConverting after the separator, so "Abc----&gt;Абв" writes "Абв".
        /// Commit sits in finally: anything convertingObject changed before an exception is still
        /// committed, and the exception then leaves the method.
        /// </summary>
        public void commitDB(ObjectId id, string curConverting)
        {
            string newStr = "";
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    newStr = getNewString(curConverting, separator);
                    convertingObject(id, newStr);
                }
                finally
                {
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Reads the current string through the indexer in its own transaction and converts it
        /// between the two pages. It then writes the result in a second transaction, committed the
        /// same way.
        /// </summary>
        public void commitDB(ObjectId id, int inCodePage, int outCodePage)
        {
            string newStr = convertingCodePage(this[id], inCodePage, outCodePage);
            using (Transaction trans = db.TransactionManager.StartTransaction())
            {
                try
                {
                    convertingObject(id, newStr);
                }
                finally
                {
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// getCollectionIds returns null when nothing was found; in that case only a message is
        /// written.
        /// </summary>
        public void executeConverting(int inCodePage, int outCodePage)
        {
            ObjectId[] ids = getCollectionIds();
            if (ids == null)
            {
                ed.WriteMessage(Properties.Resources.STR_NULL_FOUND);
                return;
            }
            executeConverting(ids, inCodePage, outCodePage);
        }

        protected void executeConverting(ObjectId[] collectionID, int inCodePage, int outCodePage)
        {
            foreach (ObjectId id in collectionID)
            {
                commitDB(id, inCodePage, outCodePage);
            }
        }

        public List<string> getStringConvertingList(ObjectId[] collectionID, int inCodePage, int outCodePage)
        {
            List<string> list = new List<string>();
            if (collectionID == null)
            {
                ed.WriteMessage(Properties.Resources.STR_NULL_FOUND);
                return list;
            }
            foreach (ObjectId id in collectionID)
            {
                list.Add(convertingCodePage(this[id], inCodePage, outCodePage));
            }
            return list;
        }

        /// <summary>
        /// Takes the first, highest-weight candidate for each string. An input with no candidate
        /// gives the literal "NULL", so the result has one entry per input, in input order.
        /// </summary>
        public List<string> autoConverter(string[] collectionString)
        {
            List<string> retList = new List<string>();
            List<ConvertingString> listConvString = new List<ConvertingString>();
            if (collectionString == null)
            {
                ed.WriteMessage(Properties.Resources.STR_NULL_FOUND);
                return retList;
            }
            foreach (string str in collectionString)
            {
                listConvString.Clear();
                listConvString = getListConvertingString(str);
                if (listConvString.Count > 0)
                {
                    retList.Add(listConvString[0].ConvStr);
                }
                else
                {
                    retList.Add("NULL");
                }
            }
            return retList;
        }

        /// <summary>
        /// Keeps every candidate list, one per input string, in input order.
        /// </summary>
        public List<List<ConvertingString>> autoConverterList(string[] collectionString)
        {
            List<List<ConvertingString>> retList = new List<List<ConvertingString>>();
            if (collectionString == null)
            {
                ed.WriteMessage(Properties.Resources.STR_NULL_FOUND);
                return retList;
            }
            foreach (string str in collectionString)
            {
                retList.Add(getListConvertingString(str));
            }
            return retList;
        }

        /// <summary>
        /// Reads each object's string through the indexer, one transaction per object, before
        /// scoring it.
        /// </summary>
        public List<List<ConvertingString>> autoConverterList(ObjectId[] collectionId)
        {
            List<List<ConvertingString>> retList = new List<List<ConvertingString>>();
            if (collectionId == null)
            {
                ed.WriteMessage(Properties.Resources.STR_NULL_FOUND);
                return retList;
            }
            foreach (ObjectId id in collectionId)
            {
                retList.Add(getListConvertingString(this[id]));
            }
            return retList;
        }

        /// <summary>
        /// Builds the sorted candidate list for one string. A mostly Latin string is returned alone
        /// with its Latin score, and no code pages are tried. Otherwise pairs of pages are tried. A
        /// pair with the same page on both sides returns text that page can encode unchanged, so a
        /// string that is already Cyrillic can appear as its own candidate. A repeated result is
        /// kept once, with the weight of the first pair that produced it.
        /// </summary>
        private List<ConvertingString> getListConvertingString(string source)
        {
            ConvertingString cs;
            List<ConvertingString> list = new List<ConvertingString>();
            double check = isEnString(source);
            // Example: "Layer1" has 5 Latin characters and 1 digit, so 5/(6-1)=1.0, which reaches
            // 0.51, and the string is kept as it is.
            if (check >= minVal)
            {
                list.Add(new ConvertingString(source, check));
                return list;
            }
            // i stops one short of the end, so the last code page in listCPVal is only ever a
            // target, never a source.
            for (int i = 0; i < (listCPVal.Length - 1); i++)
            {
                for (int j = 0; j < listCPVal.Length; j++)
                {
                    cs = autoSelectCP(source, listCPVal[i], listCPVal[j]);
                    if (!cs.IsZero())
                    {
                        if (isNewValue(list, cs))
                        {
                            list.Add(cs);
                        }
                    }
                }
            }
            sortListConvertingString(list);
            return list;
        }

        /// <summary>
        /// Selection sort in place, highest Weight first. Only a strictly larger weight replaces
        /// the current maximum, so among equal weights the earliest one is chosen at each step.
        /// </summary>
        private void sortListConvertingString(List<ConvertingString> list)
        {
            ConvertingString swapConvString;
            int maxIndex = 0;
            int count = list.Count;
            for (int i = 0; i < (count - 1); i++)
            {
                maxIndex = i;
                swapConvString = list[maxIndex];
                for (int j = (i + 1); j < count; j++)
                {
                    if (list[j].Weight > swapConvString.Weight)
                    {
                        maxIndex = j;
                        swapConvString = list[maxIndex];
                    }
                }
                // Swaps the maximum into position i; when maxIndex equals i, both writes store the
                // same value.
                list[maxIndex] = list[i];
                list[i] = swapConvString;
            }
        }

        /// <summary>
        /// Compares converted text only, so two code page pairs that produce the same string count
        /// once.
        /// </summary>
        private bool isNewValue(List<ConvertingString> list, ConvertingString convString)
        {
            foreach (ConvertingString convS in list)
            {
                if (convS.ConvStr == convString.ConvStr)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the index of the largest weight: -1 for an empty list, and 0 when no weight is
        /// above 0.
        /// </summary>
        private int getMaxDegree(List<ConvertingString> list)
        {
            int count = list.Count;
            if (count < 1)
            {
                return -1;
            }
            int index = 0;
            double maxVal = 0;
            for (int i = 0; i < count; i++)
            {
                if (maxVal < list[i].Weight)
                {
                    maxVal = list[i].Weight;
                    index = i;
                }
            }
            return index;
        }

        /// <summary>
        /// Scores one conversion applied once (buf) and twice (buf2). If neither reaches 0.51, the
        /// result has weight 0 and is dropped. If a second pass changes nothing, the original
        /// source is returned with the first score. Otherwise the conversion keeps being applied
        /// while the further-converted text scores higher, which undoes text that was mangled
        /// several times. Each pass gives the same output for the same input, so buf always becomes
        /// the previous buf2.
        /// </summary>
        private ConvertingString autoSelectCP(string source, int inCP, int outCP)
        {
            string buf = convertingCodePage(source, inCP, outCP);
            string buf2 = convertingCodePage(buf, inCP, outCP);
            double rate1 = isRusString(buf);
            double rate2 = isRusString(buf2);
            if (rate1 < minVal && rate2 < minVal)
            {
                return new ConvertingString(source);
            }
            if (buf == buf2)
            {
                return new ConvertingString(source, rate1);
            }
            // Example: with rate1 0.2 and rate2 0.9 the loop runs, buf becomes the twice-converted
            // text scoring 0.9, and buf2 becomes a third pass. If the third pass scores 0.9 or
            // less, the loop stops and the twice-converted text is returned with 0.9. Every path
            // past the first check returns a weight of at least 0.51.
            while (rate2 >= minVal && rate1 < rate2)
            {
                buf = convertingCodePage(buf, inCP, outCP);
                buf2 = convertingCodePage(buf2, inCP, outCP);
                rate1 = isRusString(buf);
                rate2 = isRusString(buf2);
            }
            return new ConvertingString(buf, rate1);
        }

        /// <summary>
        /// Latin share, with digits, underscores and spaces left out of the denominator. "Layer_1"
        /// has six characters from 'A' to 127 (the underscore among them) and two special ones, so
        /// 6/(7-2)=1.2. An empty string returns -1. A string of only digits and spaces gives 0/0,
        /// which is NaN and fails every comparison.
        /// </summary>
        private double isEnString(string source)
        {
            int numC = countDigitalSymbol(source);
            int count = source.Length;
            if (count < 1)
            {
                return -1;
            }
            int sum = 0;
            for (int i = 0; i < count; i++)
            {
                if (isEnChar(source[i]))
                {
                    sum++;
                }
            }
            count -= numC;
            return ((double)sum) / count;
        }

        /// <summary>
        /// Share of characters that are Cyrillic А–я or a digit, underscore or space. "Слой 1"
        /// gives 6/6=1.0; an empty string gives -1.
        /// </summary>
        private double isRusString(string source)
        {
            int count = source.Length;
            if (count < 1)
            {
                return -1;
            }
            int sum = 0;
            for (int i = 0; i < count; i++)
            {
                if (isRusChar(source[i]) || isSpecSymbol(source[i]))
                {
                    sum++;
                }
            }
            return ((double)sum) / count;
        }

        /// <summary>
        /// Counts every character isSpecSymbol accepts, including underscores and spaces, not only
        /// digits.
        /// </summary>
        private int countDigitalSymbol(string source)
        {
            int num = 0;
            int count = source.Length;
            for (int i = 0; i < count; i++)
            {
                if (isSpecSymbol(source[i]))
                {
                    num++;
                }
            }
            return num;
        }

        private bool isSpecSymbol(char ch)
        {
            if ((ch >= '0' && ch <= '9') || ch == '_' || ch == ' ')
            {
                return true;
            }
            return false;
        }

        private bool isRusChar(char ch)
        {
            if ((ch < beginChar) || (ch > endChar))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Accepts every char from 'A' through 127, so lower-case letters and symbols such as '_'
        /// and '{' count, while digits and the space do not.
        /// </summary>
        private bool isEnChar(char ch)
        {
            if ((ch < 'A') || (ch > 127))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calls itself again until the value is between 0 and 65535 or the prompt is cancelled.
        /// Any status other than OK or Cancel returns COMPLETED and leaves result unchanged.
        /// </summary>
        public StatusReturn inputCodePage(string msg, ref int result)
        {
            PromptIntegerResult pirCodePage = ed.GetInteger(msg);
            if (pirCodePage.Status == PromptStatus.OK)
            {
                if (pirCodePage.Value < 0 || pirCodePage.Value > 65535)
                {
                    ed.WriteMessage(Properties.Resources.STR_VALUE_MUST_BE_0_65000);
                    return inputCodePage(msg, ref result);
                }
                result = pirCodePage.Value;
            }
            else if (pirCodePage.Status == PromptStatus.Cancel)
            {
                return StatusReturn.CANCEL;
            }
            return StatusReturn.COMPLETED;
        }

        /// <summary>
        /// Returns the text after the first separator: "abc----&gt;xyz" gives "xyz".
        /// </summary>
        public string getNewString(string source, string separator)
        {
            int sepLen = separator.Length;
            int indexSep = source.IndexOf(separator);
            indexSep += sepLen;
            return source.Remove(0, indexSep);
        }

        /// <summary>
        /// Returns the text before the first separator: "abc----&gt;xyz" gives "abc".
        /// </summary>
        public string getOldString(string source, string separator)
        {
            int sepLen = separator.Length;
            int indexSep = source.IndexOf(separator);
            return source.Remove(indexSep, source.Length - indexSep);
        }

        /// <summary>
        /// Encodes the text to bytes with baseCode and decodes those bytes with outCode. Text shown
        /// through the wrong page is restored when baseCode is the page it was wrongly read with
        /// and outCode is the page it was written in.
        /// </summary>
        protected string convertingCodePage(string inStr, int baseCode, int outCode)
        {
            byte[] bytes = Encoding.GetEncoding(baseCode).GetBytes(inStr);
            return Encoding.GetEncoding(outCode).GetString(bytes);
        }

        protected void printMsg(string inMsg, string outStr)
        {
            string msg = "\n" + inMsg + " -> " + outStr;
            ed.WriteMessage(msg);
        }

        /// <summary>
        /// Selects every entity in the drawing whose DXF type name (group code 0) equals nameClass,
        /// such as "Text". Returns null unless the selection status is OK.
        /// </summary>
        protected ObjectId[] getObjectIds(string nameClass)
        {
            ObjectId[] retVal = null;
            TypedValue[] filList = new TypedValue[1] { new TypedValue((int)DxfCode.Start, nameClass) };
            SelectionFilter filter = new SelectionFilter(filList);
            PromptSelectionResult selRes = ed.SelectAll(filter);
            if (selRes.Status == PromptStatus.OK)
            {
                retVal = selRes.Value.GetObjectIds();
            }
            return retVal;
        }

        /// <summary>
        /// Lets the user pick entities; returns null unless the selection ends with status OK.
        /// </summary>
        protected ObjectId[] getSelectionEnt()
        {
            ObjectId[] retVal = null;
            PromptSelectionResult selRes = ed.GetSelection();
            if (selRes.Status == PromptStatus.OK)
            {
                retVal = selRes.Value.GetObjectIds();
            }
            return retVal;
        }
        /// <summary>
        /// Called while a caller's transaction is open, so implementations open objects with
        /// GetObject directly.
        /// </summary>
        protected abstract string getObjectString(ObjectId id);
        public abstract ObjectId[] getCollectionIds();
        /// <summary>
        /// Runs inside commitDB's write transaction, which is committed even if this method throws.
        /// </summary>
        protected abstract void convertingObject(ObjectId id, string newString);
    }
}
