/*
 * A list of sheet-metal bends that can be gathered from a solid and its child features and saved
 * to or loaded from a stream. GetAllBendsOfHost asks each child id, and then the solid's own id,
 * for an IBends feature and appends its bends. read and write use a version-1 block holding a
 * count followed by each bend's own record. Equals compares contents regardless of order.
 */
using System.Collections.Generic;

using Pelvira;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Mc3D;

namespace VelleVel
{
    /// <summary>
    /// Коллекция линий сгиба.
    /// </summary>
    internal class BendCollection : List <SheetMetalBend>, IMcStreamSerializable
    {
        #region Конструкторы

        public BendCollection() : base() { }
        
        public BendCollection(IEnumerable<SheetMetalBend> bends) : base()
        { 
            AddRange(bends);
        }
        #endregion

        #region Методы

        /// <summary>
        /// Возвращает коллекцию всех линий сгиба на заданном теле.
        /// </summary>
        /// <param name="hostSolid">Выбранный тел, на котором определены линии сгиба.</param>
        /// <returns>Коллекция линий сгиба на заданном теле.</returns>
        public static BendCollection GetAllBendsOfHost(Mc3dSolid hostSolid)
        {
            // Children come first and the host's own id is appended last, so bends of child
            // features precede the host's bends in the result.
            var bendPartsIds = hostSolid.DbEntity.ChildrenIds;
            bendPartsIds.Add(hostSolid.ID);
            var result = new BendCollection();
            foreach (var id in bendPartsIds)
            {
                // An id that does not resolve to a McCustom3dFeature implementing IBends
                // contributes nothing; if no id does, the result is empty.
                if (id.GetObjectOfType<McCustom3dFeature>() is IBends feature)
                {
                    foreach (var bend in feature.Bends)
                    {
                        result.Add(bend);
                    }
                }
            }
            return result;
        }
        #endregion

        #region IMcStreamSerializable

        public hresult read(McStream stream)
        {
            short buildNumber, protocolVersion;
            if (!stream.GetVersion(out buildNumber, out protocolVersion))
            {
                return hresult.e_DWG_read_file;
            }
            if (buildNumber != 1)
            {
                return hresult.e_DWG_read_file;
            }
            int count;
            if (!stream.GetInt(out count))
            {
                return hresult.e_Fail;
            }
            // The list is cleared before reading, so if a bend fails to read, the collection keeps
            // only the bends read up to that point.
            this.Clear();
            for (int i = 0; i < count; ++i)
            {
                // Each bend is read by SheetMetalBend.ReadFromStream, the counterpart of the
                // per-bend write called in write.
                if (SheetMetalBend.ReadFromStream(stream, out var res).IsFailure())
                {
                    return hresult.e_Fail;
                }
                Add(res);
            }
            if (!stream.ReadVersionBlockEnd())
            {
                return hresult.e_Fail;
            }
            return hresult.s_Ok;
        }
        public bool SupportMcStreamSerialization()
        {
            return true;
        }
        /// <summary>
        /// Multiset comparison: each element of this must match a distinct, still-unused element of
        /// other. For {A, A, B} against {A, B, B}, the first A takes other[0], the second A finds
        /// only B's left, so the result is false. Needs a non-null other.
        /// </summary>
        public bool Equals(BendCollection other)
        {
            var otherCount = other.Count;
            if (otherCount != this.Count) { return false; }
            bool[] bUsed = new bool[otherCount];
            for (int i = 0; i < otherCount; ++i) { bUsed[i] = false; }
            for (int i = 0; i < otherCount; ++i)
            {
                bool bThisEqual = false;
                for (int j = 0; j < otherCount; ++j)
                {
                    if (bUsed[j]) { continue; }

                    if (this[i].Equals (other[j]))
                    {
                        bThisEqual = true;
                        bUsed[j] = true;
                        break;
                    }
                }
                if (!bThisEqual) { return false; }
            }

            return true;
        }
        public hresult write(McStream stream)
        {
            if (!stream.PutVersion(1, 0))
            {
                return hresult.e_Fail;
            }
            // The count is written before the bends so read knows how many records to take.
            if (!stream.PutInt(Count))
            {
                return hresult.e_Fail;
            }
            foreach (var bend in this)
            {
                if (bend.write(stream).IsFailure())
                {
                    return hresult.e_Fail;
                }
            }
            if (!stream.WriteVersionBlockEnd())
            {
                return hresult.e_Fail;
            }
            return hresult.s_Ok;
        }
        #endregion
    }
}
