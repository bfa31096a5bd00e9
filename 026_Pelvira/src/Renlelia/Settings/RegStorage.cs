/*
 * Exposes the values of one registry key as a string-to-object dictionary whose keys are value
 * names. The constructor opens or creates the key once. The indexer then reads and writes through
 * the static Registry methods by the key's full name, while Count, Keys, Values, Remove and Clear
 * go through the open RegistryKey. A missing value reads as null, so null marks absence throughout
 * Contains, ContainsKey, TryGetValue and Remove.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace Renlelia.Settings
{
	/// <summary>
	/// Хранение данных в реестре Windows.	d
	/// </summary>
	public class RegStorage : IDictionary<string, object>
	{
		/// <summary>
		/// Holds the full key name, hive prefix included, in the form that Registry.GetValue and
		/// SetValue expect.
		/// </summary>
		private string path;
		private RegistryKey root;

		public bool IsReadOnly
		{
			get { return false; }
		}

		private static readonly string[] regSections = new string[] {
            Registry.ClassesRoot.Name, 
            Registry.CurrentUser.Name, 
            Registry.LocalMachine.Name, 
            Registry.Users.Name, 
            Registry.PerformanceData.Name, 
            Registry.CurrentConfig.Name }; 

		public RegStorage(string keysRoot, RegistryHive section)
		{
			try
			{
				// The local registry's hive (Mono has no remote registry, not even for an empty machine name).
				RegistryKey r = RegistryKey.OpenBaseKey(section, RegistryView.Default);
				// CreateSubKey opens the key when it exists and creates it otherwise, and returns
				// it writable.
				root = r.CreateSubKey(keysRoot);
				path = root.ToString();
			}
			catch (Exception e)
			{
				throw e;
			}
		}


		public object this[string key]
		{
			get
			{
				// The null default is returned when the value name is absent.
				return Registry.GetValue(path, key, null);
			}
			set
			{
				// The registry value kind follows the runtime type of value, and an existing value
				// is overwritten.
				Registry.SetValue(path, key, value);
			}
		}

        public int Count
        {
            // Counts values only, not subkeys.
            get { return root.ValueCount; }
        }


        private class _Enumerator : IEnumerator<KeyValuePair<string, object>>
        {
            private RegStorage parent;
            private string[] names;
            private int index;

            public _Enumerator(RegStorage parent)
            {
                this.parent = parent;
                // Value names are captured once here, but values are read live, so a value deleted
                // during enumeration yields null.
                this.names = (string[])parent.Keys;
                this.index = -1;
            }

            public object Current
            {
                get { return parent[names[index]]; }
            }


            KeyValuePair<string, object> IEnumerator<KeyValuePair<string, object>>.Current
            {
                get { return new KeyValuePair<string, object>(names[index], parent[names[index]]); }
            }

            /// <summary>
            /// Stops advancing at names.Length, so repeated calls after the end keep returning
            /// false.
            /// </summary>
            public bool MoveNext()
            {
                if (index < names.Length)
                {
                    index++;
                    return index < names.Length;
                }
                return false;
            }

            public void Reset()
            {
                index = -1;
            }


            public void Dispose()
            {
            }
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return new _Enumerator(this);
        }


        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<KeyValuePair<string, object>>)this).GetEnumerator();
        }

        public bool Remove(string key)
        {
            try
            {
                // DeleteValue throws for a missing name, which is reported as false.
                root.DeleteValue(key);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public bool Remove(KeyValuePair<string, object> item)
        {
            try
            {
                // A missing key reads as null, and calling Equals on it throws, which the catch
                // turns into false. The value is deleted only when it equals item.Value.
                if (this[item.Key].Equals(item.Value))
                {
                    root.DeleteValue(item.Key);
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException("array");
            }
            if (arrayIndex < 0)
            {
                // A negative index is reported with IndexOutOfRangeException rather than
                // ArgumentOutOfRangeException.
                throw new IndexOutOfRangeException("arrayIndex");
            }
            string[] keys = root.GetValueNames();
            // Example: with 3 values, an array of length 4 and arrayIndex 2 leaves room for only
            // 2, so this throws.
            if (array.Length - arrayIndex < keys.Length)
                throw new ArgumentException("array too small");
            for (int i = 0; i < keys.Length; i++)
            {
                array[i + arrayIndex] = new KeyValuePair<string, object>(keys[i], this[keys[i]]);
            }
        }

        public bool Contains(KeyValuePair<string, object> item)
        {
            try
            {
                // As in Remove, a missing key throws inside the try and ends as false.
                if (this[item.Key].Equals(item.Value))
                {
                    return true;
                }
            }
            catch
            { }
            return false;
        }

        public bool ContainsKey(string key)
        {
            try
            {
                // A read never yields null for a value that exists, so null here means the name is
                // absent.
                if (this[key] == null)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        public System.Collections.Generic.ICollection<object> Values
        {
            get
            {
                // Uses the same GetValueNames call as Keys, so the two collections list in
                // matching order while the key is unchanged.
                string[] valueNames = root.GetValueNames();
                object[] values = new object[valueNames.Length];
                for (int i = 0; i < values.Length; i++)
                {
                    values[i] = this[valueNames[i]];
                }
                return values;
            }
        }

        /// <summary>
        /// Deletes values only; subkeys of the key are kept.
        /// </summary>
        public void Clear()
        {
            string[] valueNames = root.GetValueNames();
            for (int i = 0; i < valueNames.Length; i++)
            {
                root.DeleteValue(valueNames[i]);
            }
        }

        public ICollection<string> Keys
        {
            get { return root.GetValueNames(); }
        }

        public void Add(KeyValuePair<string, object> item)
        {
            // Existence is checked on the open key and the write then goes through the indexer, so
            // Add on an existing name throws instead of overwriting.
            if (root.GetValue(item.Key) != null)
                throw new InvalidOperationException("key exist");

            this[item.Key] = item.Value;
        }

        public void Add(string key, object value)
        {
            if (root.GetValue(key) != null)
                throw new InvalidOperationException("key exist");

            this[key] = value;
        }

        /// <summary>
        /// Reports false for a missing key, leaving value null, since the indexer gives null
        /// for that.
        /// </summary>
        public bool TryGetValue(string key, out object value)
        {
            value = null;

            try
            {
                value = this[key];
                return value != null;
            }
            catch
            {
                return false;
            }
        }
    }
}
