using System;
using System.Collections.Generic;

using Teigha.DatabaseServices;
using DWGConverterCP.Properties;
using Teigha.Runtime;

namespace DWGConverter
{
    /// <summary>
    /// Renames layers, skipping layers that depend on an xref.
    /// </summary>
    public class LayerTableConverter : ConverterCP
    {
        #region Constructors

        public LayerTableConverter() : base()
        {

        }

        #endregion // Constructors

        #region Methods
                
        protected override void convertingObject(ObjectId id, string newString)
        {
            LayerTableRecord layer = id.GetObject(OpenMode.ForWrite) as LayerTableRecord;
            try
            {
                string oldString = layer.Name;
                layer.Name = newString;
                printMsg(oldString, layer.Name);
            }
            catch (Teigha.Runtime.Exception e)
            {
                Teigha.Runtime.ErrorStatus stat = e.ErrorStatus;
                switch (stat)
                {
                    // Если имена дублируются
                    case Teigha.Runtime.ErrorStatus.DuplicateRecordName:
                        {
                            // The first assignment threw, so Name still holds the old value here.
                            string oldString = layer.Name;
                            // The handle is unique within the drawing. Handle 42 gives "name
                            // (Duplicate_42)". This assignment is outside the try, so a failure
                            // here propagates.
                            layer.Name = newString + " (Duplicate_" + layer.Handle.Value.ToString() + ")";
                            printMsg(oldString, layer.Name);
                            break;
                        }
                    default:
                        // Other errors only report the name, which stays unchanged.
                        ed.WriteMessage(Resources.STR_CAN_NOT_RENAME + " " + Resources.STR_LAYER + " '{0}'"
                            , layer.Name);
                        break;
                }
            }
        }
        
        public override ObjectId[] getCollectionIds()
        {
            List<ObjectId> list = new List<ObjectId>();
            TransactionManager tm = db.TransactionManager;
            using (Transaction trans = tm.StartTransaction())
            {
                LayerTable layertable = trans.GetObject(db.LayerTableId, OpenMode.ForRead, false) as LayerTable;
                LayerTableRecord rec;
                foreach (ObjectId id in layertable)
                {
                    rec = trans.GetObject(id, OpenMode.ForRead) as LayerTableRecord;
                    // Layers that come from an xref are skipped.
                    if (rec.IsDependent)
                    {
                        continue;
                    }
                    list.Add(id);
                }
            }
            return list.ToArray(); 
        }

        protected override string getObjectString(ObjectId id)
        {
            LayerTableRecord layer = id.GetObject(OpenMode.ForRead) as LayerTableRecord;
            return layer.Name;
        }

        #endregion // Methods
    }
}
