using Pelvira;

namespace McNet3dCmnObjects
{
    public class PairId
    {
        /// <summary>
        /// This index is part of equality, so the same two parents with different bevel numbers are
        /// different pairs.
        /// </summary>
        int idx; // 0 - Если пара не имеет фаски. Иначе idx - номер фаски по порядку.

        public void SetId(int idx)
        {
            this.idx = idx;
        }

        public McObjectId id1 = McObjectId.Null, id2 = McObjectId.Null;

        public PairId(PairId otherPair)
        {
            id1 = otherPair.id1;
            id2 = otherPair.id2;
            idx = otherPair.idx;
        }

        public PairId()
        {
            id1 = new();
            id2 = new();
            idx = 0;
        }

        /// <summary>
        /// Конструктор для обозначений типа ab и ba
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        public PairId(McObjectId id1, McObjectId id2)
        {
            this.id1 = id1;
            this.id2 = id2;
            idx = 0;
        }

        /// <summary>
        /// Конструктор для обозначений типа abFasc (с фасками)
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        /// <param name="idx"></param>
        public PairId(McObjectId id1, McObjectId id2, int idx)
        {
            this.id1 = id1;
            this.id2 = id2;
            SetId(idx);
        }

        // Возвращает true, если id1 и id2 совпадают с id1 и id2 пары в любом порядке (без учёта фаски)
        public bool Equal(McObjectId id1, McObjectId id2)
        {
            // Order does not matter here: (a,b) equals (b,a). The bevel index is not checked.
            var equalIn = (this.id1 == id1 && this.id2 == id2);
            var equalOut = (this.id1 == id2 && this.id2 == id1);
            return equalIn || equalOut;
        }

        public override int GetHashCode()
        {
            // Addition is commutative, so (a,b) and (b,a) hash the same, as the order-free Equals
            // requires.
            return id1.GetHashCode() + id2.GetHashCode();
        }

        public override bool Equals(object otherPair)
        {
            return Equals(otherPair as PairId);
        }

        public bool Equals(PairId otherPair)
        {
            if (otherPair is null)
            {
                return false;
            }

            if (!this.Equal(otherPair.id1, otherPair.id2))
            {
                return false;
            }

            if (idx != otherPair.idx)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This always returns 0 and never returns idx. Use Idx for the bevel number.
        /// </summary>
        public int GetId()
        {
            return 0;
        }
        public McObjectId FirstParent
        {
            set { id1 = value; }
            get { return id1; }
        }

        /// <summary>
        /// Id второго объекта пары
        /// </summary>
        /// <value></value>
        public McObjectId SecondParent
        {
            set { id2 = value; }
            get { return id2; }
        }

        // idx фаски пары
        public int Idx
        {
            get { return idx; }

            set { idx = value; }
        }

        /// <summary>
        /// Объемное тело, к которому относится сварной шов
        /// </summary>
        public McObjectId SolidId1
        {
            // This returns the parent of the first id, not id1 itself.
            get { return id1.ParentId; }
        }

        /// <summary>
        /// Второй элемент пары объемного тела к которому относится сварной шов 
        /// </summary>
        public McObjectId SolidId2
        {
            get { return id2.ParentId; }
        }

        public McObjectId idWeld1 = McObjectId.Null;
        public McObjectId idWeld2 = McObjectId.Null;
        public McObjectId idConnectedSurf1 = McObjectId.Null;
        public McObjectId idConnectedSurf2 = McObjectId.Null;
    }
}
