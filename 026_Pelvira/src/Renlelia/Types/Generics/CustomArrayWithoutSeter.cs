using System;
using System.Collections;
using System.Collections.Generic;

namespace Renlelia.Types.Generics
{
    /// <summary>
    /// Заготовка для нестандартного массива типов без сеттера.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public abstract class CustomArrayWithoutSeter<T> : System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<T>, ICollection
    {
        /// <summary>
        /// Метод, извлекающий значение по индексу.
        /// </summary>
        /// <param name="index">Индекс в массиве.</param>
        /// <returns></returns>
        protected abstract T getValue(int index);

        /// <summary>
        /// Количество элементов в массиве.
        /// </summary>
        public abstract int Count { get; }

        /// <summary>
        /// Индексатор массива.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public T this[int index]
        {
            get
            {
                return getValue(index);
            }
        }

        /// <summary>
        /// Index-based enumerator. It calls parent.Count on every step, so changes to the size
        /// during enumeration affect where it stops.
        /// </summary>
        private class _Enumerator : IEnumerator, IEnumerator<T>
        {
            private CustomArrayWithoutSeter<T> parent;
            private int index;

            private _Enumerator()
            { }
            public _Enumerator(CustomArrayWithoutSeter<T> parent)
            {
                this.parent = parent;
                Reset();
            }
            #region IEnumerator Members

            public object Current
            {
                get
                {
                    return parent[index];
                }
            }

            T IEnumerator<T>.Current
            {
                get
                {
                    return parent[index];
                }
            }

            public void Reset()
            {
                // Starts at -1 so that the first MoveNext moves to element 0. Reading Current
                // before that call passes -1 to getValue.
                index = -1;
            }

            public bool MoveNext()
            {
                // For an empty array the first call returns false.
                if (++index < parent.Count)
                    return true;
                else
                    return false;
            }

            public void Dispose()
            { }

            #endregion
        }

        #region IEnumerable Members

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return new _Enumerator(this);
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Получить перечислитель по элементам массива.
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerator<T> GetEnumerator()
        {
            // The non-generic enumerator is an _Enumerator, which also implements IEnumerator<T>,
            // so this cast always succeeds.
            return ((IEnumerable)this).GetEnumerator() as IEnumerator<T>;
        }

        #endregion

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
        protected CustomArrayWithoutSeter()
        {

        }

        #region ICollection Members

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
            // Returns null, so callers cannot lock on SyncRoot to synchronise access.
            get { return null; }
        }

        /// <summary>
        /// Копирует все элементы коллекции, начиная с указанного элемента массива назначения.
        /// </summary>
        /// <param name="array">Массив назначения.</param>
        /// <param name="arrayIndex">Начальный индекс массива.</param>
        public virtual void CopyTo(T[] array, int arrayIndex)
        {
            int count = Count;
            // Throws when the elements from arrayIndex to the end of the array cannot hold Count
            // elements. For example, Length 10, arrayIndex 7 and Count 4 throw.
            if (array.Length - arrayIndex < Count)
                throw new ArgumentOutOfRangeException("arrayIndex");

            for (int i = 0; i < count; i++)
                array.SetValue(this.getValue(i), i + arrayIndex);
        }

        /// <summary>
        /// Копирует все элементы коллекции, начиная с указанного элемента массива назначения.
        /// </summary>
        /// <param name="array">Массив назначения.</param>
        /// <param name="arrayIndex">Начальный индекс массива.</param>
        public virtual void CopyTo(Array array, int arrayIndex)
        {
            int count = Count;

            if (array.Length - arrayIndex < Count)
                throw new ArgumentOutOfRangeException("arrayIndex");

            for (int i = 0; i < count; i++)
                array.SetValue(this.getValue(i), i + arrayIndex);
        }

        #endregion
    }
}
