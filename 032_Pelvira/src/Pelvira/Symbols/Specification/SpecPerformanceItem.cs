/*
 * Defines the plain data carriers used by specification code, for a performance item, stamp text,
 * objects, leaders, partitions and table export, plus four disposable wrappers around native
 * specification interfaces. SpecRecord, SpecLinkedFileManager, SpecStyle and McSpecification share
 * one disposal scheme: Dispose() calls Dispose(true), which releases through a private helper
 * guarded by m_bIsDisposed, then suppresses finalization. Their short public overloads only add
 * fixed trailing arguments and forward to fuller overloads.
 */
using Pelvira.CPrototypes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace Pelvira.Symbols.Specification
{
    /// <summary>
    /// Plain holder of a number and a character; the properties read and write the fields with no
    /// checks, so any int or char is kept as given.
    /// </summary>
    public class SpecPerformanceItem
    {
        // Fields
        internal int performanceNumber;
        internal char literalChar;

        // Properties
        public int iPerfomanceNumber
        {
            get
            {
                return performanceNumber;
            }
            set
            {
                performanceNumber = value;
            }
        }

        /// <summary>
        /// The MarshalAs U2 attributes describe the char as a two-byte unsigned value when the
        /// accessors cross an interop boundary.
        /// </summary>
        public char chLit
        { [return: MarshalAs(UnmanagedType.U2)]
            get
            {
                return literalChar;
            }
            [param: MarshalAs(UnmanagedType.U2), In]
            set
            {
                literalChar = value;
            }
        }
    }

    /// <summary>
    /// Four independent strings, all null until set; nothing ties one to another.
    /// </summary>
    public class SpecStampInfo
    {
        // Fields
        internal string m_strSysName;

        internal string m_strLocName;

        internal string m_strDesc;

        internal string m_strCont;

        // Properties
        public string SysName
        {
            get
            {
                return m_strSysName;
            }
            set
            {
                m_strSysName = value;
            }
        }

        public string LocName
        {
            get
            {
                return m_strLocName;
            }
            set
            {
                m_strLocName = value;
            }
        }

        public string Description
        {
            get
            {
                return m_strDesc;
            }
            set
            {
                m_strDesc = value;
            }
        }

        public string Content
        {
            get
            {
                return m_strCont;
            }
            set
            {
                m_strCont = value;
            }
        }
    }

    public partial class SpecRecord : IDisposable
    {
        // Fields
        internal unsafe IRecord* m_pRec;

        /// <summary>
        /// Starts false and is set by ReleaseIfNotDisposed after ajqf, so a repeated Dispose()
        /// skips the release.
        /// </summary>
        internal bool m_bIsDisposed;

        // Methods
        private void ReleaseIfNotDisposed()
        {
            // First call: the flag is false, ajqf runs and the flag becomes true; any later call
            // finds it true and does nothing.
            if (!this.m_bIsDisposed)
            {
                this.ajqf();
                this.m_bIsDisposed = true;
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseIfNotDisposed();
            }
            else
            {
                // This path calls ajqf directly, neither checking nor setting m_bIsDisposed.
                this.ajqf();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Tells the runtime not to finalize this object once it has been disposed explicitly.
            GC.SuppressFinalize(this);
        }
    }

    public class SpecObjectInfo
    {
        // Fields
        internal McObjectId m_idObject;

        internal int m_iRecordId;

        internal List<int> m_iAttrIds;

        internal List<object> m_varAttrValues;

        // Constructors
        public SpecObjectInfo()
        {
            // A new instance starts with record id -1, while the id list and the value list stay
            // null until assigned.
            this.m_iRecordId = -1;
        }

        // Properties
        public McObjectId idObject
        {
            get
            {
                return this.m_idObject;
            }
            set
            {
                this.m_idObject = value;
            }
        }

        public int iRecordId
        {
            get
            {
                return this.m_iRecordId;
            }
            set
            {
                this.m_iRecordId = value;
            }
        }

        public List<int> iAttrIds
        {
            get
            {
                return this.m_iAttrIds;
            }
            set
            {
                this.m_iAttrIds = value;
            }
        }

        public List<object> varAttrValues
        {
            get
            {
                return this.m_varAttrValues;
            }
            set
            {
                this.m_varAttrValues = value;
            }
        }
    }

    /// <summary>
    /// Plain public fields; the constructor gives non-default starting values only to iPosition,
    /// iRecordId and bVisible.
    /// </summary>
    public class SpecLeaderItemInfo
    {
        // Fields
        public int iPosition;

        public int iRecordId;

        public McObjectId idObject;

        public string strOutInfo;

        public string strName;

        public bool bVisible;

        public int iOldOffset;

        public int iCountForLeader;

        // Constructors
        public SpecLeaderItemInfo()
        {
            this.iPosition = -1;
            this.iRecordId = -1;
            // bVisible starts true, so a new item is visible unless cleared; the two zero
            // assignments below match the fields' defaults.
            this.bVisible = true;
            this.iOldOffset = 0;
            this.iCountForLeader = 0;
        }
    }

    public class SpecLeaderInfo
    {
        // Fields
        public string strFormat;

        public McObjectId idLeader;

        /// <summary>
        /// Maps record ids to strings; Dictionary rejects a repeated key on Add, but the indexer
        /// overwrites it.
        /// </summary>
        public Dictionary<int, string> RecordIDToZone;

        public List<SpecLeaderItemInfo> items;

        // Constructors
        public SpecLeaderInfo()
        {
            // Both fields are null when the constructor starts, so both collections are created,
            // and a freshly built instance holds them empty rather than null.
            if (this.items == null)
            {
                this.items = new List<SpecLeaderItemInfo>();
            }
            if (this.RecordIDToZone == null)
            {
                this.RecordIDToZone = new Dictionary<int, string>();
            }
        }
    }

    public partial class SpecLinkedFileManager : IDisposable
    {
        // Fields
        internal unsafe ILinkedFileManager* m_pFM;

        internal bool m_bIsDisposed;

        // Methods
        private void ReleaseIfNotDisposed()
        {
            // Releases through ajqg at most once per instance on the Dispose() path.
            if (!this.m_bIsDisposed)
            {
                this.ajqg();
                this.m_bIsDisposed = true;
            }
        }

        /// <summary>
        /// Forwards fmtID and bSearchMainFormatInDoc, with false as the last argument.
        /// </summary>
        public int Open(string filename, DateTime dt, McObjectId fmtID, [MarshalAs(UnmanagedType.U1)] bool bSearchMainFormatInDoc)
        {
            return this.Open(filename, dt, fmtID, bSearchMainFormatInDoc, false);
        }

        /// <summary>
        /// Fills the rest with McObjectId.Null, true and false, so Open(f, dt) equals Open(f, dt,
        /// McObjectId.Null, true, false).
        /// </summary>
        public int Open(string filename, DateTime dt)
        {
            McObjectId id = McObjectId.Null;
            return this.Open(filename, dt, id, true, false);
        }


        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseIfNotDisposed();
            }
            else
            {
                // As in SpecRecord, the false branch calls ajqg directly, without the flag.
                this.ajqg();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Three integers with no constructor, so all start at 0.
    /// </summary>
    public class SpecPartPosNumInfo
    {
            public int iContinPosition;
            public int iPositionIncrease;
            public int iPartitionSkip;
    }

    /// <summary>
    /// iPartNumber starts at 0 and strEditableHeader at null.
    /// </summary>
    public class SpecWiringPartitionInfo
    {
            public int iPartNumber;
            public string strEditableHeader;
    }

    /// <summary>
    /// The sheet ids are doubles here; the three bools start false and the ids at 0 unless set.
    /// </summary>
    public class SpecTableExportParams
    {
            public double idFirstSheet;
            public double idNextSheet;
            public bool bUpdateSheets;
            public bool bSelectByRect;
            public bool bExportOnClose;
    }

    public partial class SpecStyle : IDisposable
    {
        // Fields
        internal unsafe ISpecificationStyle* m_pSS;

        internal bool m_bIsDisposed;

        // Methods
        private void ReleaseIfNotDisposed()
        {
            // The same once-only release as in SpecRecord, through ajqi.
            if (!this.m_bIsDisposed)
            {
                this.ajqi();
                this.m_bIsDisposed = true;
            }
        }

        /// <summary>
        /// Each short overload in this class appends true as its last argument and returns the full
        /// overload's result unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsFieldVisible(int fieldId)
        {
            return this.IsFieldVisible(fieldId, true);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetFieldVisible(int fieldId, [MarshalAs(UnmanagedType.U1)] bool bShownAsSpc)
        {
            return this.SetFieldVisible(fieldId, bShownAsSpc, true);
        }

        public int GetFieldWidth(int fieldId)
        {
            return this.GetFieldWidth(fieldId, true);
        }

        public int InsertPartition(int index, int iPartId, string szName)
        {
            return this.InsertPartition(index, iPartId, szName, true);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SetPartitionHasPositions(int iPartId)
        {
            return this.SetPartitionHasPositions(iPartId, true);
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseIfNotDisposed();
            }
            else
            {
                this.ajqi();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    public partial class McSpecification : IDisposable
    {
        // Fields
        internal unsafe ISpcBase* m_pSpec;

        internal bool m_bIsDisposed;

        // Methods
        private void ReleaseIfNotDisposed()
        {
            // A second Dispose() finds m_bIsDisposed true and skips ajql.
            if (!this.m_bIsDisposed)
            {
                this.ajql();
                this.m_bIsDisposed = true;
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Copy(SpecRecord pRecordTo, int iRecordFrom)
        {
            // Passes null as the third argument to the full Copy.
            return this.Copy(pRecordTo, iRecordFrom, null);
        }

        public List<int> Select(SpecSelectionType type)
        {
            // 0U is passed as the second, unsigned argument.
            return this.Select(type, 0U);
        }

        public void SortPartition(int iPartition)
        {
            // Forwards -1 as the second argument.
            this.SortPartition(iPartition, -1);
        }

        /// <summary>
        /// Both FindRecord shorthands and FindObjectLinkedRecord pass -2 last; they differ only in
        /// bObjectLink, which is false for the three-argument form and true for
        /// FindObjectLinkedRecord.
        /// </summary>
        public int FindRecord(string szName, string szMark, int iPerfNum, [MarshalAs(UnmanagedType.U1)] bool bObjectLink)
        {
            return this.FindRecord(szName, szMark, iPerfNum, bObjectLink, -2);
        }

        public int FindRecord(string szName, string szMark, int iPerfNum)
        {
            return this.FindRecord(szName, szMark, iPerfNum, false, -2);
        }

        public int FindObjectLinkedRecord(string szName, string szMark, int iPerfNum)
        {
            return this.FindRecord(szName, szMark, iPerfNum, true, -2);
        }
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseIfNotDisposed();
            }
            else
            {
                // ajql here runs without the m_bIsDisposed check used on the Dispose(true) path.
                this.ajql();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
