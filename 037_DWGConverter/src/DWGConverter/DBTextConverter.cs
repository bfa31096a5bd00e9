/*
 * Converts single-line text entities. Every TEXT entity in the drawing is found by type name, and
 * each one's TextString is replaced, with the change echoed as old -> new.
 */
using Teigha.DatabaseServices;
using DWGConverterCP.Properties;

namespace DWGConverter
{
    // Класс конвертации объекта DBText
    public class DBTextConverter : ConverterCP
    {
        #region Constructors

        public DBTextConverter() : base()
        {

        }

        #endregion // Constructors

        #region Methods
        
        protected override void convertingObject(ObjectId id, string newString)
        {
            DBText text = id.GetObject(OpenMode.ForWrite) as DBText;
            string oldString = text.TextString;
            text.TextString = newString;
            printMsg(oldString, text.TextString);            
        }

        // Получить идентификаторы объектов
        public override ObjectId[] getCollectionIds()
        {
            // Selecting by the DXF type name "Text" leaves multiline text, whose type name is
            // MText, out of this set.
            return getObjectIds("Text");
        }

        // Возвращает строку
        protected override string getObjectString(ObjectId id)
        {
            string str = "";
            Entity ent = id.GetObject(OpenMode.ForRead) as Entity;
            // An object that is not DBText reads as an empty string rather than failing.
            if (ent is DBText)
            {
                DBText text = ent as DBText;
                str = text.TextString;
            }
            return str; 
        }

        #endregion // Methods
    }
}
