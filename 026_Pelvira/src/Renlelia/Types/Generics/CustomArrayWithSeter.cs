using System;

namespace Renlelia.Types.Generics
{
    /// <summary>
    /// Аргументы события о изменении значения в массиве.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public class SetValueEventArgs<T> : EventArgs
    {
        private CustomArrayWithSeter<T> parent;
        private int index;
        private T value;

        /// <summary>
        /// Значение.
        /// </summary>
        public T Value
        {
            get { return value; }
            // The setter writes through the parent indexer instead of changing the stored field.
            // It therefore raises ValueUpdated again, while Value keeps returning the value
            // captured when the args were created.
            set
            {
                parent[index] = value;
            }
        }
        /// <summary>
        /// Индекс.
        /// </summary>
        public int Index
        {
            get { return index; }
        }

        internal SetValueEventArgs(int index, T value, CustomArrayWithSeter<T> parent)
        {
            this.parent = parent;
            this.index = index;
            this.value = value;
        }
    }

    /// <summary>
    /// Заготовка для нестандартного массива со сеттером.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [Serializable]
    public abstract class CustomArrayWithSeter<T> : CustomArrayWithoutSeter<T>
    {
        /// <summary>
        /// Событие изменения значения.
        /// </summary>
        public event EventHandler<SetValueEventArgs<T>> ValueUpdated;

        /// <summary>
        /// Индексатор массива.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public new T this[int index]
        {
            get
            {
                return getValue(index);
            }
            set
            {
                // The value is stored first and the event is raised afterwards, so handlers
                // already see the new value.
                setValue(index, value);
                if (ValueUpdated != null)
                    ValueUpdated(this, new SetValueEventArgs<T>(index, value, this));
            }
        }

        /// <summary>
        /// Способ чтения/записи коллекции.
        /// </summary>
        public override bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Способ записи значения в массив. Если массив только для чтения, выбрасывается исключение.
        /// </summary>
        /// <param name="index">Индекс.</param>
        /// <param name="value">Величина, которую необходимо записать.</param>
        protected virtual void setValue(int index, T value)
        {
            if (IsReadOnly)
                throw new AccessViolationException();
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        protected CustomArrayWithSeter()
        {
        }

        /// <summary>
        /// Копирует все элементы коллекции, начиная с указанного элемента массива назначения.
        /// </summary>
        /// <param name="array">Массив назначения.</param>
        /// <param name="arrayIndex">Начальный индекс массива.</param>
        public override void CopyTo(T[] array, int arrayIndex)
        {
            // Count is read once, and the loop copies that many elements through getValue.
            int count = Count;
            
            if (array.Length + arrayIndex != Count) // Поддерживается только Array.Length == count
                throw new ArgumentOutOfRangeException("arrayIndex");

            for (int i = 0;i < count;i++)
                array.SetValue(this.getValue(i), i + arrayIndex);
            
        }

        /// <summary>
        /// Копирует все элементы коллекции, начиная с указанного элемента массива назначения.
        /// </summary>
        /// <param name="array">Массив назначения.</param>
        /// <param name="arrayIndex">Начальный индекс массива.</param>
        public override void CopyTo(Array array, int arrayIndex)
        {
            int count = Count;

            if (array.Length + arrayIndex != Count) // Поддерживается только Array.Length == count
                throw new ArgumentOutOfRangeException("arrayIndex");

            for (int i = 0; i < count; i++)
                array.SetValue(this.getValue(i), i + arrayIndex);
        }
    }
}
