/*
 * Small holders for values of simple types. McSimpleTypeBox keeps one String, Double, Int32 or
 * Boolean and rejects anything else. McTakeSourceData adds source and client names to such a
 * value, McTakeClientData adds a set of client names, and McTableColumnSyncData groups a table
 * name, a sync index and a list of column names.
 */
using System;
using System.Collections.Generic;
namespace McConnection
{
    public class McSimpleTypeBox
    {
        private Object m_value;

        public McSimpleTypeBox() { }

        public McSimpleTypeBox(Object value)
        {
            SetBoxValue(value);
        }

        /// <summary>
        /// Only these four exact types match; the test compares Type objects, so a nullable form
        /// such as Int32? is not accepted.
        /// </summary>
        public static Boolean IsSupportedType(Type t)
        {
            if (t == typeof(String)
                || t == typeof(Double)
                || t == typeof(Int32)
                || t == typeof(Boolean))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Null and unsupported types return false and keep the previous value. For example, a
        /// Single 1.5f is rejected rather than widened to Double.
        /// </summary>
        public Boolean SetBoxValue(object value)
        {
            if (value == null)
                return false;

            Type t = value.GetType();
            if (t == typeof(String))
                m_value = (String)value;
            else if (t == typeof(Double))
                m_value = (Double)value;
            else if (t == typeof(Int32))
                m_value = (Int32)value;
            else if (t == typeof(Boolean))
                m_value = (Boolean)value;
            else
                return false;

            return true;
        }

        /// <summary>
        /// Returns null when nothing has been stored yet.
        /// </summary>
        public Object GetBoxValue()
        {
            if (m_value == null)
                return null;
            Type t = m_value.GetType();
            if (t == typeof(String))
                return (String)m_value;
            else if (t == typeof(Double))
                return (Double)m_value;
            else if (t == typeof(Int32))
                return (Int32)m_value;
            else if (t == typeof(Boolean))
                return (Boolean)m_value;
            return null;
        }
    }


    public class McTakeSourceData : McSimpleTypeBox
    {
        private String m_sNameSource;
        private String m_sNameClient;

        public String NameSource
        {
            get { return m_sNameSource; }
            set { m_sNameSource = value; }
        }

        public String NameClient
        {
            get { return m_sNameClient; }
            set { m_sNameClient = value; }
        }

        /// <summary>
        /// A source value of an unsupported type is dropped, leaving the box empty.
        /// </summary>
        public McTakeSourceData(String nameSource, String nameClient, Object valueSource)
            : base()
        {
            m_sNameSource = nameSource;
            m_sNameClient = nameClient;
            SetBoxValue(valueSource);
        }
    }

    public class McTakeClientData : McSimpleTypeBox
    {
        private HashSet<String> m_hsetClientNames;

        public HashSet<String> ClientNames
        {
            get { return m_hsetClientNames; }
            set { m_hsetClientNames = value; }
        }

        /// <summary>
        /// Starts with an empty set of client names.
        /// </summary>
        public McTakeClientData(Object valueFrom)
            : base()
        {
            SetBoxValue(valueFrom);
            m_hsetClientNames = new HashSet<String>();
        }
    }


    public class McTableColumnSyncData
    {
        private String m_sNameTable;
        private Int32 m_nSyncIndex;
        private List<String> m_listColumnNames;

        public String NameTable
        {
            get { return m_sNameTable; }
            set { m_sNameTable = value; }
        }

        public Int32 SyncIndex
        {
            get { return m_nSyncIndex; }
            set { m_nSyncIndex = value; }
        }

        public List<String> ColumnNames
        {
            get { return m_listColumnNames; }
            set { m_listColumnNames = value; }
        }

        /// <summary>
        /// Starts with an empty table name, sync index 0 and no columns.
        /// </summary>
        public McTableColumnSyncData()
        {
            m_sNameTable = String.Empty;
            m_nSyncIndex = 0;
            m_listColumnNames = new List<String>();
        }
    }

}
