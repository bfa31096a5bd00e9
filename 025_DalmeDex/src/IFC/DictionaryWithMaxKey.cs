using System.Collections.Generic;
namespace DalmeDex.IFC
{
    public class DictionaryWithMaxKey : Dictionary<int, string>
    {
        /// <summary>
        /// max key of the dictionary
        /// </summary>
        int m_maxKey;

        /// <summary>
        /// add the key, value into the dictionary if the key doesn't exist
        /// if the key is greater than the max key, it will update the max key
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool TryAddOverrided(int key, string value)
        {
            bool bAdd = false;

            // A duplicate key leaves the existing value and returns false instead of throwing.
            if (!this.ContainsKey(key))
            {
                this.Add(key, value);

                // m_maxKey starts at 0, so negative keys never raise it and an empty table reports
                // 0; entries added through the base Add or indexer bypass this check.
                if (this.m_maxKey < key)
                    this.m_maxKey = key;

                bAdd = true;
            }

            return bAdd;

        }//end of the method

        /// <summary>
        /// get the max key of the dictionary
        /// </summary>
        /// <returns></returns>
        public int GetMaxKey()
        {
            // Removing entries never lowers this value, so it may name a key no longer present.
            return this.m_maxKey;

        }//end of the method

    }//end of the DictionaryWithMaxKey class
}//end of the namespace
