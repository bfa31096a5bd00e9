using System;
using System.Collections.Generic;

using Teigha.DatabaseServices;
using Teigha.Runtime;
using DWGConverterCP.Properties;
using HostMgd.EditorInput;

namespace DWGConverter
{
    /// <summary>
    /// Renames block definitions. Layout blocks and xref-dependent blocks are excluded.
    /// </summary>
    public class BlockTableConverter : ConverterCP
    {
        #region Constructors

        public BlockTableConverter() : base()
        {

        }

        #endregion // Constructors

        #region Methods
        
        protected override void convertingObject(ObjectId id, string newString)
        {
            BlockTableRecord block = id.GetObject(OpenMode.ForWrite) as BlockTableRecord;
            try
            {
                string oldString = block.Name;
                block.Name = newString;
                printMsg(oldString, block.Name);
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
                            string oldString = block.Name;
                            // The handle is unique within the drawing, which resolves the clash.
                            // Handle 42 gives "name (Duplicate_42)". This assignment is outside
                            // the try, so a failure here propagates.
                            block.Name = newString + " (Duplicate_" + block.Handle.Value.ToString() + ")";
                            printMsg(oldString, block.Name);
                            break;
                        }
                    default:
                        // Other errors only report the name, which stays unchanged.
                        ed.WriteMessage(Resources.STR_CAN_NOT_RENAME + " " + Resources.STR_BLOCKS + " '{0}'"
                            , block.Name);
                        break;
                }
            }
        }

        // Получить идентификаторы объектов
        public override ObjectId[] getCollectionIds() 
        {
            List<ObjectId> list = new List<ObjectId>();
            TransactionManager tm = db.TransactionManager;
            using (Transaction trans = tm.StartTransaction())
            {
                BlockTable blocktable = trans.GetObject(db.BlockTableId, OpenMode.ForRead, false) as BlockTable;
                BlockTableRecord block;
                foreach (ObjectId id in blocktable)
                {
                    block = trans.GetObject(id, OpenMode.ForRead) as BlockTableRecord;
                    // Model and paper space blocks, and blocks that depend on an xref, are left
                    // out.
                    if (block.IsLayout || block.IsDependent)
                    {
                        continue;
                    }
                    list.Add(id);
                }
            }
            return list.ToArray();
        }

        // Возвращает строку
        protected override string getObjectString(ObjectId id)
        {
            BlockTableRecord block = id.GetObject(OpenMode.ForRead) as BlockTableRecord;
            return block.Name;
        }

        #endregion // Methods
    }
}
