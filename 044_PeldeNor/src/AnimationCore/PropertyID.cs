/*
 * Identifies an animatable property by owner kind and system name, with value equality so that
 * instances can serve as dictionary or set keys, and writes itself to and reads itself from an
 * McStream.
 */
using System;
using Pelvira;

namespace PeldeNor.AnimationCore
{
    public class PropertyID : IEquatable<PropertyID>
    {
        public PropertyID(ePropertyOwnerType propOwnerType, string strPropSysName)
        {
            m_PropertyOwnerType = propOwnerType;
            m_PropertySystemName = strPropSysName;
        }
        /// <summary>
        /// The default instance has owner Undef and an empty name.
        /// </summary>
        public PropertyID() : this(ePropertyOwnerType.Undef, string.Empty)
        {
        }
        public enum ePropertyOwnerType
        {
            Undef = 0,
            McEntity = 1,
            HistoryItem = 2,
            Mc3dConstraint = 3,
            DocumentVariable = 4,
            Camera = 5
        }
        // private fields
        private ePropertyOwnerType m_PropertyOwnerType;
        public ePropertyOwnerType PropertyOwnerType { get { return m_PropertyOwnerType; } }
        private string m_PropertySystemName = string.Empty;
        public string PropertySystemName { get { return m_PropertySystemName; } }
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            // Any object that is not a PropertyID becomes null through 'as' and compares unequal.
            return this.Equals(obj as PropertyID);
        }
        public bool Equals(PropertyID other)
        {
            if (other == null)
                return false;
            if (!m_PropertyOwnerType.Equals(other.m_PropertyOwnerType))
                return false;
            // Names compare with string.Equals, which is ordinal and case-sensitive.
            if (!m_PropertySystemName.Equals(other.m_PropertySystemName))
                return false;
            return true;
        }
        public override int GetHashCode()
        {
            // The hash adds the two parts' hashes, which agrees with Equals because equal IDs have
            // equal parts.
            return m_PropertyOwnerType.GetHashCode() + m_PropertySystemName.GetHashCode();
        }

        // Stream layout 1.0: version header, owner type enum, system name string, block end.
        public hresult write(McStream stream)
        {
            // Stops at the first failed write and reports e_InvalidArg, so the stream may then
            // hold a partial block.
            if (stream == null || !stream.PutVersion((short)1, (short)0) ||
                !stream.PutEnumerable(m_PropertyOwnerType) || !stream.PutString(m_PropertySystemName) ||
                !stream.WriteVersionBlockEnd())
                return hresult.e_InvalidArg;
            return hresult.s_Ok;
        }
        public static hresult CreateInstance(McStream stream, out PropertyID propID)
        {
            propID = null;
            string strName = string.Empty;
            // Any minor version with major version 1 is accepted; on failure propID stays null and
            // the result is e_Fail.
            if (stream == null || !stream.ReadVersionBlockStart(out short wMajorVersion, out short wMinorVersion) || wMajorVersion != 1 ||
                !stream.GetEnumerable(out ePropertyOwnerType ownerType) || !stream.GetString(ref strName) ||
                !stream.ReadVersionBlockEnd())
                return hresult.e_Fail;
            propID = new PropertyID(ownerType, strName);
            return hresult.s_Ok;
        }
    }
}
