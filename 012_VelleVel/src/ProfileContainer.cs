/*
 * Tracks one sketch profile by object id and reports whether its geometry has changed since the
 * last check. SetProfileID hands the id swap to the feature, which rewrites m_id and m_isLost by
 * reference, and then marks the feature's data as changed. Both UpdateGeometry overloads compare
 * the profile's GeomChangesLevel with the stored cookie and store the new level. Because of this,
 * each change level is reported once and a repeat call returns false. read and write persist the
 * id, the lost flag and the cookie in a version block.
 */
using Pelvira;
using Pelvira.Mc3D;
using System;
using System.Collections.Generic;

namespace VelleVel
{
    public class ProfileContainer : IMcStreamSerializable, IGeometryContainer
    {
        private McObjectId m_id;
        private bool m_isLost;
        /// <summary>
        /// The GeomChangesLevel seen at the last check; it starts at 0 and is persisted, so after
        /// loading, comparisons use the saved level.
        /// </summary>
        private uint m_cookie;

        public SketchProfile GetProfile()
        {
            return m_id.GetObjectOfType<SketchProfile>();
        }

        public McObjectId ID
        {
            get => m_id;
            set => m_id = value;
        }

        public McObjectId HostFeatureOrParentId => m_id.HostFeatureOrParentId;

        public hresult SetProfileID(McObjectId newProfileID, SmSheetMetalFeature feature)
        {
            try
            {
                SketchProfile profile = m_id.GetObjectOfType<SketchProfile>();
                // The current profile and both fields go to the feature by ref so that it can
                // replace them. On failure the error is logged and the failing result is returned
                // without setting the data-change flag.
                hresult result = feature._SetBaseProfileID_ForProfileBaseedFeature(newProfileID, profile, ref m_id, ref m_isLost);
                if (result.IsFailure())
                {
                    Logger.LogError("{0}. Невозможно задать профиль с id: {1}", feature._SystemName, newProfileID);
                    return result;
                }
            }
            catch (Exception e)
            {
                // Any exception becomes E_FAIL after logging, and the data-change flag is not set.
                Logger.LogError(e, feature._SystemName);
                return hresult.E_FAIL;
            }
            
            feature.SetDataChangeFlag();

            return hresult.S_OK;
        }

        public bool UpdateGeometry(McObjectId idFeatureFromReactor)
        {
            // Ignores notifications from other features: the result is false when either id is
            // null or the notifying feature is not the profile's host or parent.
            if (m_id.IsNull || idFeatureFromReactor.IsNull || idFeatureFromReactor != m_id.HostFeatureOrParentId)
                return false;

            var profile = GetProfile();
            // A profile that can no longer be resolved counts as changed. Otherwise, for example,
            // a stored cookie of 3 and a current level of 4 store 4 and return true, and the next
            // call returns false.
            if (profile == null)
                return true;

            if (profile.GeomChangesLevel != m_cookie)
            {
                m_cookie = profile.GeomChangesLevel;
                return true;
            }

            return false;
        }

        public bool UpdateGeometry()
        {
            var profile = GetProfile();
            if (profile == null)
            {
                // Without a reactor id, an unresolved profile counts as a change only if an id is
                // set; with a null id, the result is false.
                if (!m_id.IsNull)
                    return true;

                return false;
            }

            if (profile.GeomChangesLevel != m_cookie)
            {
                m_cookie = profile.GeomChangesLevel;
                return true;
            }

            return false;
        }

        public void AddIDTo(ICollection<McObjectId> collection)
        {
            GeometryContainerHelpers.AddDistinctID(m_id, collection);
        }

        public void AddParentIDTo(ICollection<McObjectId> collection)
        {
            GeometryContainerHelpers.AddDistinctParentID(m_id, collection);
        }

        #region IMcStreamSerializable

        public hresult read(McStream stream)
        {
            if (!stream.GetVersion(out short major, out short minor))
                return hresult.e_Fail;

            if (major != 1)
                return hresult.e_Fail;

            // Fields are read in the same order write puts them: id, lost flag, cookie.
            if (!stream.GetId(ref m_id))
                return hresult.E_FAIL;

            if (!stream.GetBool(out m_isLost))
                return hresult.E_FAIL;

            if (!stream.GetUInt32(ref m_cookie))
                return hresult.E_FAIL;

            if (!stream.ReadVersionBlockEnd())
                return hresult.E_FAIL;

            return hresult.S_OK;
        }

        public hresult write(McStream stream)
        {
            if (!stream.PutVersion(1, 0))
                return hresult.E_FAIL;

            if (!stream.PutId(m_id))
                return hresult.E_FAIL;

            if (!stream.PutBool(m_isLost))
                return hresult.E_FAIL;

            if (!stream.PutUInt32(m_cookie))
                return hresult.E_FAIL;

            if (!stream.WriteVersionBlockEnd())
                return hresult.E_FAIL;

            return hresult.S_OK;
        }

        public bool SupportMcStreamSerialization()
        {
            return true;
        }
        #endregion IMcStreamSerializable
    }
}
