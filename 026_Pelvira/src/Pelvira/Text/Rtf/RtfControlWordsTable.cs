/*
 * Maps RTF control words to their metadata and can chain to a base table. Lookups through
 * TryGetMetadata and Contains(word, out table) try this table first and then walk the base chain,
 * so an entry here hides one of the same name further down. The indexer, the plain Contains, the
 * enumerator and all edits work only on this table's own entries. Seal makes this table refuse
 * further edits, with no way back.
 */
using System;
using System.Collections.Generic;

namespace Pelvira.Text.Rtf
{
    public class RtfControlWordsTable : IEnumerable<KeyValuePair<string, RtfControlWordMetadata>>
    {
        /// <summary>
        /// Set only by the constructor. Entries of the base table are found through the chained
        /// lookups but are never copied into this table.
        /// </summary>
        RtfControlWordsTable _baseTable;
        bool _readonly = false;
        readonly Dictionary<string, RtfControlWordMetadata> _table;

        public RtfControlWordsTable()
        {
            _table = new Dictionary<string, RtfControlWordMetadata>();
        }

        public RtfControlWordsTable(RtfControlWordsTable baseTable)
            : this()
        {
            _baseTable = baseTable;
        }

        public RtfControlWordMetadata this[string controlWord]
        {
            get
            {
                // Looks only in this table and not in the base chain; a missing word gives null. A
                // null key makes Dictionary throw ArgumentNullException.
                RtfControlWordMetadata controlWordMetadata = null;
                if (!_table.TryGetValue(controlWord, out controlWordMetadata))
                    return null;

                return controlWordMetadata;
            }
            set
            {
                // Once the table is sealed, or when the key is empty or the value is null, the
                // assignment is silently ignored. Otherwise it adds the word or overwrites it.
                if (!this.IsReadonly)
                    if (!String.IsNullOrEmpty(controlWord) && value != null)
                        _table[controlWord] = value;
            }
        }

        public RtfControlWordsTable BaseTable { get => _baseTable; }

        public bool IsReadonly { get => _readonly; }

        public bool Add(string controlWord, RtfControlWordType type)
        {
            return Add(controlWord, new RtfControlWordMetadata(type));
        }

        /// <summary>
        /// Exceptionless analog to Dictionary.Add
        /// </summary>
        public bool Add(string controlWord, RtfControlWordMetadata controlWordMetadata)
        {
            // Returns false when the table is sealed, the key is empty, the metadata is null or
            // the word already exists. Dictionary.Add's exception for a duplicate key is caught
            // here. Unlike the indexer, Add never overwrites.
            if (!this.IsReadonly)
                if (!string.IsNullOrEmpty(controlWord) && controlWordMetadata != null)
                {
                    try
                    {
                        _table.Add(controlWord, controlWordMetadata);
                        return true;
                    }
                    catch { }
                }
            return false;
        }

        /// <summary>
        /// Checks only this table's own entries; use the two-argument overload to include the base
        /// chain.
        /// </summary>
        public bool Contains(string controlWord)
        {
            return _table.ContainsKey(controlWord);
        }

        public bool Contains(string controlWord, out RtfControlWordsTable table)
        {
            // Reports the nearest table in the chain that holds the word. For example, with a word
            // defined only in the base, it returns true and sets table to the base.
            if (_table.ContainsKey(controlWord))
            {
                table = this;
                return true;
            }
            else if (_baseTable != null)
                return _baseTable.Contains(controlWord, out table);

            table = null;
            return false;
        }

        public IEnumerator<KeyValuePair<string, RtfControlWordMetadata>> GetEnumerator()
        {
            return _table.GetEnumerator();
        }

        /// <summary>
        /// Exceptionless analog to Dictionary.Remove
        /// </summary>
        public bool Remove(string controlWord)
        {
            // Removes only from this table: a matching entry in a base table stays visible through
            // the chained lookups.
            return !this.IsReadonly && (null!= controlWord && _table.Remove(controlWord));
        }

        public void Seal()
        {
            // Blocks Add, Remove and indexer writes on this table only. Base tables stay editable,
            // and their changes still show through the lookups.
            _readonly = true;
        }

        public bool TryGetMetadata(string controlWord, out RtfControlWordMetadata controlWordMetadata)
        {
            if (_table.TryGetValue(controlWord, out controlWordMetadata))
                return true;

            // Recurses down the base chain; controlWordMetadata is null when no table holds the
            // word.
            return _baseTable != null && _baseTable.TryGetMetadata(controlWord, out controlWordMetadata);
        }

        #region IEnumerable

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _table.GetEnumerator();
        }

        #endregion

    }
}
