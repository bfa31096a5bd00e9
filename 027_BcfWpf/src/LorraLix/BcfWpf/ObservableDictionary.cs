using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


namespace LorraLix.BcfWpf
{
   /// <summary>
   /// Values in display order, plus two maps that tie each key to its position. Both maps must
   /// always mirror the item positions so that key lookups and index lookups agree.
   /// </summary>
   public class ObservableDictionary<Tkey, Tvalue> : ObservableCollection<Tvalue>
   {
      /// <summary>
      /// Key to position. Positions run from 0 to Count-1.
      /// </summary>
      private Dictionary<Tkey, int> m_keysIndices = new Dictionary<Tkey, int>();
      /// <summary>
      /// Position to key. This is the reverse of the map above and is rebuilt after every insert or
      /// removal.
      /// </summary>
      private Dictionary<int, Tkey> m_indicesKeys = new Dictionary<int, Tkey>();

      /// <summary>
      /// Becomes false once any Items* operation throws and is never reset, so callers can tell
      /// that the maps and the items may be out of step.
      /// </summary>
      private bool m_isValid = true;
      public bool IsValid { get => m_isValid; }

      /// <summary>
      /// Добавить элемент в конец словаря
      /// </summary>
      /// <param name="key">Ключ</param>
      /// <param name="value">Значение(элемент)</param>
      /// <returns>Если добавление прошло успешно - возвращеет true</returns>
      public bool ItemsAdd(Tkey key, Tvalue value)
      {
         bool added = false;
         try
         {
            if (key != null)
            {
               // A new item goes to the end, so its position equals the current count. With three
               // items the new one gets position 3.
               int index = this.Count;
               // A duplicate key is rejected without throwing, so a duplicate returns false and
               // leaves everything unchanged.
               if (!m_keysIndices.ContainsKey(key))
               {
                  m_keysIndices.Add(key, index);
                  m_indicesKeys.Add(index, key);
                  // The item is added after both maps are updated, so CollectionChanged handlers
                  // already find the key registered.
                  this.Add(value);
                  added = true;
               }
            }
         }
         catch (Exception)
         {
            m_isValid = false;
         }
         return added;
      }


      /// <summary>
      /// Вставдить новый элемент в словарь под определённым индексом
      /// </summary>
      /// <param name="index">Индекс</param>
      /// <param name="key">Ключ</param>
      /// <param name="value">Элемент</param>
      /// <returns>Если добавление прошло успешно - возвращеет true</returns>
      public bool ItemsInsert(int index, Tkey key, Tvalue value)
      {
         bool added = false;
         try
         {
            // Null keys and negative positions are refused. An index past Count makes Insert
            // throw, which marks the collection invalid.
            if (index >= 0 && key != null)
            {
               if (!m_keysIndices.ContainsKey(key))
               {
                  // The reverse map is rebuilt from scratch because every position at or after the
                  // insert point moves up by one.
                  m_indicesKeys.Clear();
                  foreach (KeyValuePair<Tkey, int> keyValues in m_keysIndices)
                  {
                     int currValueIndex = keyValues.Value;
                     if (currValueIndex >= index)
                     {
                        // Inserting at 1 moves the keys at 1 and 2 to 2 and 3. Keys before the
                        // insert point keep their positions.
                        m_keysIndices[keyValues.Key] = ++currValueIndex;
                     }
                     m_indicesKeys.Add(currValueIndex, keyValues.Key);
                  }
                  m_keysIndices.Add(key, index);
                  m_indicesKeys.Add(index, key);
                  // The item is inserted only after the maps are updated, so the maps already hold
                  // the new key when observers are notified.
                  this.Insert(index, value);
                  added = true;
               }
            }
         }
         catch (Exception)
         {
            m_isValid = false;
         }
         return added;
      }

      /// <summary>
      /// Удалить элемент из словаря по ключу
      /// </summary>
      /// <param name="key">Ключ</param>
      /// <returns>Если удаление прошло успешно - возвращеет true</returns>
      public bool ItemsRemove(Tkey key)
      {
         bool removed = false;
         try
         {
            if (key != null)
            {
               if (m_keysIndices.ContainsKey(key))
               {
                  int index = m_keysIndices[key];
                  // The item is removed first, then the positions of everything after it are
                  // shifted down in both maps.
                  this.RemoveAt(index);
                  {
                     m_keysIndices.Remove(key);
                     m_indicesKeys.Clear();
                     foreach (KeyValuePair<Tkey, int> keyValues in m_keysIndices)
                     {
                        int currValueIndex = keyValues.Value;
                        // Only later positions shift. Removing position 1 from 0..3 turns 2 and 3
                        // into 1 and 2.
                        if (currValueIndex > index)
                           m_keysIndices[keyValues.Key] = --currValueIndex;
                        m_indicesKeys.Add(currValueIndex, keyValues.Key);
                     }
                  }
                  removed = true;
               }
            }
         }
         catch (Exception)
         {
            m_isValid = false;
         }
         return removed;
      }

      /// <summary>
      /// Удалить элемент из словаря по индексу
      /// </summary>
      /// <param name="index">Индекс</param>
      /// <returns>Если удаление прошло успешно -возвращеет true</returns>
      public bool ItemsRemoveAt(int index)
      {
         bool removed = false;
         try
         {
            if (index >= 0)
            {
               Tkey key = default;
               // The key is resolved through the reverse map so that removal goes through the key
               // path, which keeps both maps in step.
               if (m_indicesKeys.TryGetValue(index, out key))
               {
                  removed = ItemsRemove(key);
               }
            }
         }
         catch (Exception)
         {
            m_isValid = false;
         }
         return removed;
      }

      /// <summary>
      /// Проверка, существует ли в словаря элемент с переданный ключом
      /// </summary>
      /// <param name="key">Ключ</param>
      /// <returns>Если есть - true</returns>
      public bool ItemsContains(Tkey key)
      {
         bool contains = false;
         try
         {
            // Returns false for a null key instead of passing it to Dictionary, which would throw.
            contains = key != null && m_keysIndices.ContainsKey(key);
         }
         catch (Exception)
         {
            m_isValid = false;
         }
         return contains;
      }

      /// <summary>
      /// Возвращает элемент в словаре по указанному ключу
      /// </summary>
      /// <param name="key">Ключ</param>
      /// <returns>Найеденный элемент если нету то null</returns>
      public object ItemsFind(Tkey key)
      {
         object elem = null;
         try
         {
            if (key != null)
            {
               int index = -1;
               // A missing key leaves the index at -1, so the result is null rather than an
               // exception.
               if (m_keysIndices.TryGetValue(key, out int value))
               {
                  index = value;
               }
               if (index >= 0)
               {
                  elem = this[index];
               }
            }
         }
         catch (Exception)
         {
            m_isValid = false;
         }
         return elem;
      }

      /// <summary>
      /// Возвращает индекс элемента по ключу
      /// </summary>
      /// <param name="key">Ключ</param>
      /// <returns>Если элемент найден - возвращет его индекс, иначе -1.</returns>
      public int ItemsIndexOf(Tkey key)
      {
         int index = -1;
         try
         {
            if (key != null && m_keysIndices.TryGetValue(key, out int value))
            {
               index = value;
            }
         }
         catch (Exception)
         {
            m_isValid = false;
         }
         return index;
      }

      /// <summary>
      /// Возвращает ключ элемента по индексу
      /// </summary>
      /// <param name="index">Индекс</param>
      /// <returns>Если элемент найден - возвращет его ключ , иначе null.</returns>
      public object ItemsKeyOf(int index)
      {
         object key = null;
         try
         {
            // Returns the key boxed as object, or null when no item sits at that position.
            if (index >= 0 && m_indicesKeys.TryGetValue(index, out Tkey keyValue))
            {
               key = keyValue;
            }
         }
         catch (Exception)
         {
            m_isValid = false;
         }
         return key;
      }

      /// <summary>
      /// Полная очистка словаря
      /// </summary>
      /// <returns></returns>
      public bool ItemsClear()
      {
         bool clearedAll = false;
         try
         {
            // Items are cleared first, which raises a reset for bindings, and then both maps are
            // cleared.
            this.Clear();
            m_keysIndices.Clear();
            m_indicesKeys.Clear();
            clearedAll = true;
         }
         catch (Exception)
         {
            m_isValid = false;
         }
         return clearedAll;
      }
   }
}
