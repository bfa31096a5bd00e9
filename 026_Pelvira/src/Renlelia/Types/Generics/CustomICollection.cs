using System;
using System.Collections;
using System.Collections.Generic;

namespace Renlelia.Types.Generics
{
    /// <summary>
    /// Заготовка для нестандартной коллекции типов.
    /// </summary>
    public abstract class CustomICollection<T> : ICollection<T>
    {
        /// <summary>
        /// Внутренняя коллекция, по которой будет осуществляться перебор.
        /// </summary>
        /// <returns>Возвращает внутренний список.</returns>
        protected abstract System.Collections.Generic.List<T> getValues();

        /// <summary>
        /// Enumerator over the list that getValues returned at construction or at the last Reset.
        /// </summary>
        private class _Enumerator : IEnumerator, IEnumerator<T>
        {
            private CustomICollection<T> parent;
            private int index;
            private List<T> objects;

            private _Enumerator()
            { }
            public _Enumerator(CustomICollection<T> parent)
            {
                this.parent = parent;
                Reset();
            }
            #region IEnumerator Members

            object IEnumerator.Current
            {
                get
                {
                    return objects[index];
                }
            }

            T IEnumerator<T>.Current
            {
                get
                {
                    return objects[index];
                }
            }

            public void Reset()
            {
                index = -1;
                // Keeps a reference to the list returned now. If later getValues calls return a
                // different list, it is not seen until Reset is called again.
                objects = parent.getValues();
            }

            public bool MoveNext()
            {
                if (++index < objects.Count)
                    return true;
                else
                    return false;
            }

            public void Dispose()
            { }

            #endregion
        }

        #region ICollection<T> Members

        /// <summary>
        /// Добавляет элемент в конец коллекции.
        /// </summary>
        /// <param name="item">Добавляемый элемент.</param>
        public abstract void Add(T item);

        /// <summary>
        /// Полностью очищает коллекцию
        /// </summary>
        public abstract void Clear();

        /// <summary>
        /// Определяет, присутствует ли элемент в коллекции.
        /// </summary>
        /// <param name="item">Искомый элемент.</param>
        /// <returns>True, если элемент присутствует в списке. False - в ином случае.</returns>
        public virtual bool Contains(T item)
        {
            // Linear search using the default equality comparer for T. It returns true on the
            // first match.
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            foreach (T i in this)
            {
                if (comparer.Equals(i, item))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Количество элементов в коллекции.
        /// </summary>
        public virtual int Count
        {
            // getValues is called on every read, so Count always reflects the list it currently
            // returns.
            get { return getValues().Count; }
        }

        /// <summary>
        /// Удаляет указанный элемент.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public abstract bool Remove(T item);

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new _Enumerator(this);
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Получить перечислитель по элементам коллекции.
        /// </summary>
        /// <returns>Объект перечисления.</returns>
        public virtual IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable)this).GetEnumerator() as IEnumerator<T>;
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Способ чтения/записи коллекции.
        /// </summary>
        public virtual bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected CustomICollection()
        {

        }

        /// <summary>
        /// Получает значение, указывающее, является ли доступ к объекту ICollection синхронизированным (потокобезопасным).
        /// </summary>
        public virtual bool IsSynchronized
        {
            get { return false; }
        }

        /// <summary>
        /// Получает объект, который можно использовать для синхронизации доступа к объекту ICollection.
        /// </summary>
        public virtual object SyncRoot
        {
            get { return null; }
        }

        /// <summary>
        /// Копирует все элементы коллекции, начиная с указанного элемента массива назначения.
        /// </summary>
        /// <param name="array">Массив назначения.</param>
        /// <param name="arrayIndex">Начальный индекс массива.</param>
        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            // The size check uses Count, but copying uses the enumerator. Both call getValues, so
            // they can disagree if the derived class returns a different list between the two
            // calls.
            if (array.Length - arrayIndex < Count)
                throw new ArgumentOutOfRangeException("arrayIndex");

            int arraySeed = 0;
            foreach (T t in this)
            {
                array.SetValue(t, arraySeed + arrayIndex);
                arraySeed++;
            }
        }

        /// <summary>
        /// Копирует все элементы коллекции, начиная с указанного элемента массива назначения.
        /// </summary>
        /// <param name="array">Массив назначения.</param>
        /// <param name="arrayIndex">Начальный индекс массива.</param>
        public virtual void CopyTo(Array array, int arrayIndex)
        {
            if (array.Length - arrayIndex < Count)
                throw new ArgumentOutOfRangeException("arrayIndex");

            int arraySeed = 0;
            foreach (T t in this)
            {
                array.SetValue(t, arraySeed + arrayIndex);
                arraySeed++;
            }
        }

        #endregion
    }
}
