/*
 * Base for converters that re-read drawing strings under a different code page. Subclasses supply
 * the ids to process (getCollectionIds), read one object's string (getObjectString, exposed
 * through the indexer) and write a new one (convertingObject). The base turns these three into a
 * batch run that encodes each string with one code page, decodes the bytes with another and
 * commits each object in its own transaction. A second path, autoConverter and autoConverterList,
 * guesses the encoding itself by trying many code page pairs and scoring each result by its share
 * of Cyrillic letters, digits, underscores and spaces. Editor and Database come from the document
 * that is active when the object is built.
 */
using DWGConverterCP.Properties;
using System;
using System.Collections.Generic;
using System.Text;

using Teigha.DatabaseServices;
using HostMgd.EditorInput;

namespace DWGConverter
{
    public abstract class ConverterCP
    {
        #region Fields

        protected Editor ed;

        /// <summary>
        /// Bound when the object is built to the active document's database, and used from then on
        /// even if another document becomes active.
        /// </summary>
        protected Database db = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;

        // Диапазон русских букв
        private int beginChar = 0x0410;
        private int endChar = 0x044F;

        /// <summary>
        /// Threshold share for a string to count as English in isEnString or as readable Russian in
        /// autoSelectCP.
        /// </summary>
        private double minVal = 0.51;

        /// <summary>
        /// Code pages tried in pairs by the automatic search; 65000 and 65001 are UTF-7 and UTF-8.
        /// </summary>
        private int[] listCPVal = new int[] { 855, 866, 1250, 1251, 1252, 1253, 1254, 1255, 1256, 1258, 20866, 20880, 21866, 28595, 65000, 65001 };

        /// <summary>
        /// Marker between old and new text in the strings handed to commitDB(id, string).
        /// </summary>
        private string separator = "---->";

        #endregion // Fields

        #region Properties

        /// <summary>
        /// Lets callers read an object's current string as converter[id], delegating to the
        /// subclass.
        /// </summary>
        public string this[ObjectId id]
        {
            get
            {
                return getObjectString(id);
            }
        }

        #endregion // Properties

        #region Constructors

        public ConverterCP()
		{
            this.ed = HostMgd.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Editor;
		}

        #endregion // Constructors

        #region Abstract Methods

        protected abstract string getObjectString(ObjectId id);
        
        /// <summary>
        /// May return null; the batch paths then print STR_NULL_FOUND and convert nothing.
        /// </summary>
        public abstract ObjectId[] getCollectionIds();

        /// <summary>
        /// Writes newString into the object; commitDB calls it while its own transaction is open.
        /// </summary>
        protected abstract void convertingObject(ObjectId id, string newString);

        #endregion // AbstactMethods
        
        #region Methods

        /// <summary>
        /// Gives one entry per input string: the highest-weighted guess, or the literal text "NULL"
        /// when no code page pair produced a readable result. A null array yields an empty list
        /// after the message.
        /// </summary>
        public List<string> autoConverter(string[] collectionString)
        {
            List<string> list = new List<string>();
            List<ConvertingString> l = new List<ConvertingString>();
            if (collectionString == null)
            {
                ed.WriteMessage(Resources.STR_NULL_FOUND);
                return list;
            }
            foreach (string str in collectionString)
            {
                l.Clear();
                l = getListConvertingString(str);
                if (l.Count > 0)
                {
                    list.Add(l[0].ConvStr);
                }
                else
                {
                    list.Add("NULL");
                }
            }
            return list;
        }

        /// <summary>
        /// Like autoConverter, but keeps every candidate for each string, sorted by descending
        /// weight, so a caller can offer alternatives.
        /// </summary>
        public List<List<ConvertingString>> autoConverterList(string[] collectionString)
        {
            List<List<ConvertingString>> list = new List<List<ConvertingString>>();
            if (collectionString == null)
            {
                ed.WriteMessage(Resources.STR_NULL_FOUND);
                return list;
            }
            foreach (string str in collectionString)
            {
                list.Add(getListConvertingString(str));
            }
            return list;
        }

        /// <summary>
        /// Same as the string overload, but each object's text is first read through the indexer.
        /// </summary>
        public List<List<ConvertingString>> autoConverterList(ObjectId[] collectionId)
        {
            List<List<ConvertingString>> list = new List<List<ConvertingString>>();
            if (collectionId == null)
            {
                ed.WriteMessage(Resources.STR_NULL_FOUND);
                return list;
            }
            foreach (ObjectId ObjId in collectionId)
            {
                list.Add(getListConvertingString(this[ObjId]));
            }
            return list;
        }

        // возвращает список конвертированный из source
        // Weight == 0 -- строка не подходит из-за низкого удельного веса русских букв
        private List<ConvertingString> getListConvertingString(string source)
        {
            List<ConvertingString> list = new List<ConvertingString>();
            ConvertingString str;
            // A string that already scores at least 0.51 as English is returned alone and
            // unconverted, e.g. "Layer 1" has 5 letters over 7 - 2 = 5 counted characters and
            // scores 1.0.
            double val = isEnString(source);
            if (val >= minVal)
            {
                list.Add(new ConvertingString(source, val));
                return list;
            }
            // Every pair of listed pages is tried, but the outer index stops one entry short, so
            // 65001 is never the source page. Only results that are non-zero and not yet in the
            // list are kept.
            for (int i = 0; i < listCPVal.Length - 1; i++)
            {
                for (int j = 0; j < listCPVal.Length; j++)
                {
                    str = autoSelectCP(source, listCPVal[i], listCPVal[j]);
                    if (!str.IsZero() && isNewValue(list, str))
                    {
                        list.Add(str);
                    }
                }
            }
            sortListConvertingString(list);
            return list;
        }

        // Сортировка методом выбора
        private void sortListConvertingString(List<ConvertingString> list)
        {
            // Selection sort into descending weight: for weights 0.6, 0.9, 0.7 the first pass
            // swaps 0.9 to the front and the second swaps 0.7 ahead of 0.6, giving 0.9, 0.7, 0.6.
            ConvertingString temp;
            int max = 0;
            int count = list.Count;
            for (int i = 0; i < count - 1; i++)
            {
                max = i;
                temp = list[max];
                for (int j = i + 1; j < count; j++)
                {
                    if (list[j].Weight > temp.Weight)
                    {
                        max = j;
                        temp = list[max];
                    }
                }
                list[max] = list[i];
                list[i] = temp;
            }
        }

        // Проверяет - новое ли значение добавляется
        private bool isNewValue(List<ConvertingString> list, ConvertingString convString)
        {
            foreach (ConvertingString conv in list)
            {
                // Duplicates are judged by the converted text alone, so the first weight seen for
                // a given text is the one kept.
                if (conv.ConvStr == convString.ConvStr)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the index of the first entry with the highest weight, or -1 for an empty list;
        /// if no weight is above zero the answer is 0.
        /// </summary>
        private int getMaxDegree(List<ConvertingString> list)
        {
            int count = list.Count;
            if (count < 1)
            {
                return -1;
            }
            int indBestString = 0;
            double bestWeight = 0.0;

            for (int i = 0; i < count; i++)
            {
                if (bestWeight < list[i].Weight)
                {
                    bestWeight = list[i].Weight; 
                    indBestString = i;
                }
            }
            return indBestString;
        }

        private ConvertingString autoSelectCP(string source, int inCP, int outCP)
        {
            // Applying the same pair a second time lets the scores show whether a further pass
            // still makes the text more readable.
            string convStr1 = convertingCodePage(source, inCP, outCP);            
            string convStr2 = convertingCodePage(convStr1, inCP, outCP);
            // Если 2 раза подряд конвертировать
            
            double weightStr1 = isRusString(convStr1);
            double weightStr2 = isRusString(convStr2);

            // Если оба значения слишком маленькие
            if (weightStr1 < minVal && weightStr2 < minVal)
            {
                // Weight 0 marks the pair as useless, and getListConvertingString then drops it
                // through IsZero.
                return new ConvertingString(source);
            }
            // Если удельный вес одной и той же строки, полученной двумя друг за 
            // другом конверсиями одинаков
            if (convStr1 == convStr2)
            {
                // If a second pass changes nothing the result is stable; the source text, not
                // convStr1, is returned, carrying convStr1's weight.
                return  new ConvertingString(source, weightStr1);
            }
            // Получение строки с максимальным удельным весом
            while (weightStr2 >= minVal && weightStr1 < weightStr2)
            {                
                convStr1 = convertingCodePage(convStr1, inCP, outCP);
                convStr2 = convertingCodePage(convStr2, inCP, outCP);
                weightStr1 = isRusString(convStr1);
                weightStr2 = isRusString(convStr2);
            }

            return new ConvertingString(convStr1, weightStr1);
        }

        // Является ли строка английской строкой
        private double isEnString(string source)
        {            
            // Digits, underscores and spaces are removed from the denominator, so they neither
            // raise nor lower the score. An underscore also falls in the 'A'..127 range, so the
            // ratio can exceed 1, e.g. "A_" gives 2 / (2 - 1) = 2.0.
            int digCount = countDigitalSymbol(source);
            int length = source.Length;
            // Empty input scores -1, which is below minVal and also counts as zero in
            // ConvertingString.IsZero.
            if (length < 1)
            {
                return -1;
            }
            int count = 0;
            for (int i = 0; i < length; i++)
            {                
                if (isEnChar(source[i]))
                {
                    count++;
                }
            }
            length -= digCount;
            return (double)count / (double)length;
        }

        // Является ли строка русской строкой
        private double isRusString(string source)
        {
            // Share of characters that are Cyrillic letters, digits, underscore or space, e.g.
            // "Слой 1" gives 6 of 6 = 1.0; empty input gives -1.
            int length = source.Length;
            if (length < 1)
            {
                return -1;
            }            
            int count = 0;
            for (int i = 0; i < length; i++)
            {
                if (isRusChar(source[i]) || isSpecSymbol(source[i]))
                {
                    count++;
                }
            }
            return (double)count / (double)length;
        }

        // Определение кол-ва цифр в строке
        private int countDigitalSymbol(string source)
        {
            int count = 0;
            int length = source.Length;
            for (int i = 0; i < length; i++)
            {
                if (isSpecSymbol(source[i]))
                {
                    count++;
                }
            }
            return count;
        }

        // Определяет, является ли символ цифрой или спец. символом
        private bool isSpecSymbol(char ch)
        {
            if ((ch >= '0' && ch <= '9') || ch == '_' || ch == ' ')
            {
                return true;
            }
            return false;
        }

        // Определяет, является ли символ русской буквой
        private bool isRusChar(char ch)
        {
            if (ch >= beginChar && ch <= endChar)
            {
                return true;
            }
            return false;
        }

        // Определяет, является ли символ английской буквой
        private bool isEnChar(char ch)
        {
            // Covers codes 65..127: Latin capital and small letters plus the signs between and
            // after them, such as [, _, { and DEL.
            if (ch >= 'A' && ch <= 127)
            {
                return true;
            }
            return false;
        }

        // Записывает в базу строку, выбранную из списка вариантов
        public void commitDB(ObjectId id, string curConverting)
        {
            string newString = "";
            TransactionManager tm = db.TransactionManager;
            using (Transaction trans = tm.StartTransaction())
            {
                try
                {
                    // Takes the text after "---->" as the new value, e.g. "abc---->Слой" writes
                    // "Слой".
                    newString = getNewString(curConverting, separator);
                    convertingObject(id, newString);
                }
                finally
                {
                    // The commit sits in finally, so whatever convertingObject changed before an
                    // exception is kept.
                    trans.Commit();
                }
            }
        }

        // Записывает в базу строку, сконвертированную из одной кодовой страницы в другую
        public void commitDB(ObjectId id, int inCodePage, int outCodePage)
        {
            // The current string is read and converted before the write transaction opens.
            string newString = convertingCodePage(this[id], inCodePage, outCodePage);
            TransactionManager tm = db.TransactionManager;
            using (Transaction trans = tm.StartTransaction())
            {
                try
                {
                    convertingObject(id, newString);
                }
                finally
                {
                    trans.Commit();
                }
            }
        }

        public void executeConverting(int inCodePage, int outCodePage)
        {
            ObjectId[] ids = getCollectionIds();
            if (ids == null)
            {
                ed.WriteMessage(Resources.STR_NULL_FOUND);
                return;
            }
            executeConverting(ids, inCodePage, outCodePage);
        }

        protected void executeConverting(ObjectId[] collectionID, int inCodePage, int outCodePage)
        {
            foreach (ObjectId id in collectionID)
            {
                // Each id gets its own transaction through commitDB, so objects already renamed
                // stay changed if a later one throws.
                commitDB(id, inCodePage, outCodePage);
            }
        }

        /// <summary>
        /// Previews the batch conversion: it returns the converted strings in id order without
        /// writing anything.
        /// </summary>
        public List<string> getStringConvertingList(ObjectId[] collectionID, int inCodePage, int outCodePage)
        {
            List<string> list = new List<string>();
            if (collectionID == null)
            {
                ed.WriteMessage(Resources.STR_NULL_FOUND);
                return list;
            }
            foreach (ObjectId id in collectionID)
            {
                list.Add(convertingCodePage(this[id], inCodePage, outCodePage));
            }
            return list;
        }

        // Запрос номера кодовой страницы
        public StatusReturn inputCodePage(string msg, ref int result)
        {
            // Values outside 0..65535 print a message and prompt again recursively. OK stores the
            // number, Cancel returns CANCEL, and any other status returns COMPLETED with result
            // left as it was.
            PromptIntegerResult res = ed.GetInteger(msg);
            if (res.Status == PromptStatus.OK)
            {
                if (res.Value < 0 || res.Value > 65535)
                {
                    ed.WriteMessage(Resources.STR_VALUE_MUST_BE_0_65000);
                    return inputCodePage(msg, ref result);
                }
                result = res.Value;
            }
            else if (res.Status == PromptStatus.Cancel)
            {
                return StatusReturn.CANCEL;
            }
            return StatusReturn.COMPLETED;
        }

        // Возвращает часть строки после разделителя
        public string getNewString(string source, string separator)
        {
            // Drops everything up to and including the first separator, e.g. "abc---->Слой" gives
            // "Слой".
            int sepLength = separator.Length;
            int index = source.IndexOf(separator);
            index += sepLength;
            return source.Remove(0, index);
        }

        // Возвращает часть строки до разделителя
        public string getOldString(string source, string separator)
        {
            // Keeps only the text before the first separator, e.g. "abc---->Слой" gives "abc".
            int index = source.IndexOf(separator);
            return source.Remove(index, source.Length - index);
        }

        // Перекодирует строку из одной кодовой страницы в другую
        protected string convertingCodePage(string inStr, int baseCode, int outCode)
        {
            // Encodes with baseCode and decodes those bytes with outCode, e.g. 1252 then 1251
            // restores Cyrillic shown as Latin-1 mojibake. Characters that baseCode cannot encode
            // go through the encoder's replacement fallback, and an unknown page number makes
            // Encoding.GetEncoding throw.
            byte[] bytes = Encoding.GetEncoding(baseCode).GetBytes(inStr);
            return Encoding.GetEncoding(outCode).GetString(bytes);
        }

        protected void printMsg(string inMsg, string outStr)
        {
            ed.WriteMessage("\n" + inMsg + " -> " + outStr);
        }

        // Получить Id объектов по названию класса
        protected ObjectId[] getObjectIds(string nameClass)
        {
            ObjectId[] ids = null;
            TypedValue[] filterList = new TypedValue[1];
            // Group code 0 (DxfCode.Start) filters by entity type name, so SelectAll returns every
            // such entity in the drawing without the user picking anything; any status other than
            // OK leaves the result null.
            filterList.SetValue(new TypedValue((int)DxfCode.Start, nameClass), 0);
            SelectionFilter filter = new SelectionFilter(filterList);
            PromptSelectionResult res = ed.SelectAll(filter);
            if (res.Status == PromptStatus.OK)
            {
                SelectionSet set = res.Value;
                ids = set.GetObjectIds();
            }
            return ids;
        }

        // Получить Id выбранных пользователем объектов
        protected ObjectId[] getSelectionEnt()
        {
            ObjectId[] ids = null;
            // The user picks any objects; the result is null when the selection does not end with
            // OK.
            PromptSelectionResult res = ed.GetSelection();
            if (res.Status == PromptStatus.OK)
            {
                SelectionSet set = res.Value;
                ids = set.GetObjectIds();
            }
            return ids;
        }
        
        #endregion // Methods
    }
}
