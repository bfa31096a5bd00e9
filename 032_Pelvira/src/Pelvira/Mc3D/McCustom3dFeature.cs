/*
 * Abstract base for custom 3D features. A derived class supplies the model-building call, a system
 * name and a class name, and may override the hooks, whose defaults return not-implemented, false,
 * null or an empty result. The native feature pointer and the DbEntity are each cached on first
 * use. ClassID comes from the McImplementation attribute on the runtime type. GetProfiles narrows
 * the object's dependencies down to sketch profiles.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using Pelvira.Runtime;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.Geometry;

namespace Pelvira.Mc3D
{
    public abstract partial class McCustom3dFeature : FeatureEntity, IMcStreamSerializable
    {
        /// <summary>
        /// Each concrete feature implements this to produce its model from the pointer it is given.
        /// </summary>
        public abstract IntPtr BuildFeature3dModel(IntPtr TargetModel3d_lcs);

        public abstract string _SystemName { get; }

        /// <summary>
        /// Values 0 to 7 are explicit, and 8 is not used. Created is 9001, and every later member
        /// counts up by one: MEMORY is 9002 and SOURCE_OPEN_CHANGE is 9012.
        /// </summary>
        public enum ReactorType
        {
            Unknown = 0,
            ObjChanged = 1,
            ObjErased = 2,
            ObjAdded = 3,
            ObjRemoved = 4,
            ObjModelChanged = 5,
            PartModelChanged = 6,
            NativeObjChanged = 7,
            Created = 9001, MEMORY, McDbObject, Modified, ModifyObject, ObjReplaced, ObjectChanged, ObjectUpdate, RT_GEOMETRY_CHANGED, RT_VAR_CHANGED, RT_VAR_DELETED, SOURCE_OPEN_CHANGE // names 012 uses
        }

        /// <summary>
        /// Each constant's value is the same string as its name.
        /// </summary>
        public const string SmBead = "SmBead";
        public const string SmBend = "SmBend";
        public const string SmBendOverSegment = "SmBendOverSegment";
        public const string SmCorner = "SmCorner";
        public const string SmEdge = "SmEdge";
        public const string SmHole = "SmHole";
        public const string SmJalousie = "SmJalousie";
        public const string SmJog = "SmJog";
        public const string SmJointBend = "SmJointBend";
        public const string SmPlate = "SmPlate";
        public const string SmReamer = "SmReamer";
        public const string SmRib = "SmRib";
        public const string SmRuledSolid = "SmRuledSolid";
        public const string SmRuledLine = "SmRuledLine";
        public const string SmSheetSolid = "SmSheetSolid";
        public const string SmStamp = "SmStamp";
        public const string SmUnbend = "SmUnbend";
        public const string SmBendByEdges = "SmBendByEdges";
        public const string SmCurling = "SmCurling";
        public const string SmJumper = "SmJumper";

        /// <summary>
        /// Cached result of the base DbEntity, filled on first access.
        /// </summary>
        internal McDbEntity m_NetDBE;
    }

    unsafe public abstract partial class McCustom3dFeature : FeatureEntity, IMcStreamSerializable
    {
        internal unsafe IMcNet3dFeatureEntity* m_pClass;

        internal unsafe IMcNet3dFeatureEntity* GetImpObj()
        {
            if (m_pClass == null)
            {
                using (NativeFeatureHandle pUnk = new NativeFeatureHandle((IUnknown*)GetIntPtr()))
                {
                    m_pClass = pUnk.Pointer;
                }
            }

            return m_pClass;
        }

        /// <summary>
        /// Returns the cache as it stands without filling it, so it gives null until GetImpObj has
        /// run.
        /// </summary>
        internal unsafe IMcNet3dFeatureEntity* getNativeClassPtr()
        {
            return m_pClass;
        }

        public abstract string GetClassName();

        public static Guid GetTypeID(Type type)
        {
            // Passing false means only attributes declared directly on the type are found, not
            // inherited ones.
            object[] attribs = type.GetCustomAttributes(typeof(McImplementationAttribute), false);
            if (attribs.Length == 1)
                return ((McImplementationAttribute)attribs[0]).ClassID;

            // When there are no attributes, or more than one, this returns McObjectId.Null
            // converted to a Guid.
            return (Guid)McObjectId.Null;
        }

        /// <summary>
        /// Uses GetType(), so the attribute on the most derived class decides the result.
        /// </summary>
        public override Guid ClassID => GetTypeID(GetType());

        public override McDbEntity DbEntity
        {
            get
            {
                // Only a non-null value ends the lookup here. If the base returns null, the next
                // read asks the base again.
                if (m_NetDBE != null)
                    return m_NetDBE;

                McDbEntity dbEnt = base.DbEntity;
                m_NetDBE = dbEnt;
                return dbEnt;
            }
        }

        /// <summary>
        /// Shares the DbEntity cache, so both properties return the same object.
        /// </summary>
        public override McDbObject DbObject => DbEntity;

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool SupportMcStreamSerialization()
        {
            return true;
        }

        public virtual bool _SupportIdStreamOptimization
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
        }

        public virtual void Invalidate()
        {
        }

        public virtual EntityGeometry OnQueryStoredGeometryOfFevDependency(McObjectId idFEV)
        {
            return null;
        }

        public override hresult OnEdit(Point3d pnt, McEntity.EditFlags lFlag)
        {
            // While the entity's Editing status flag is set, this reports not-implemented without
            // calling the base.
            if ((DbEntity.StatusFlags & McDbObjectStateFlags.Editing) != 0)
                return hresult.e_NotImplemented;

            return base.OnEdit(pnt, lFlag);
        }

        public virtual void OnReactor(McDbObject ObjFrom, ReactorType EventType)
        {
        }

        public override PartFeatureOperation PartOperation
        {
            get
            {
                // Always Inplace, and the setter discards any value.
                return PartFeatureOperation.Inplace;
            }
            set { }
        }

        public virtual bool IsBuildInGCS
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return true; }
        }

        public virtual hresult OnSetProfileID(McObjectId idProfile)
        {
            return hresult.e_NotImplemented;
        }

        public virtual McObjectId OnGetProfileID()
        {
            return McObjectId.Null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool OnGetReactorsToThis(List<McObjectId> idsFrom)
        {
            return false;
        }

        public virtual List<McObjectId> GetProfiles()
        {
            List<McObjectId> profileIds = new List<McObjectId>();
            // Null from GetDependsOn gives an empty list. The dependency order is kept: [profile
            // A, variable B, profile C] yields [A, C].
            List<McObjectId> idsFrom = GetDependsOn(true, false);

            if (idsFrom == null)
                return profileIds;

            for (int i = 0; i < idsFrom.Count; i++)
            {
                McObjectId profileId = idsFrom[i];
                if (profileId.IdentifiesObjectOfTypeID(SketchProfile.TypeID))
                    profileIds.Add(profileId);

            }

            return profileIds;
        }

        public virtual bool _IsRefKeyGeneratorAlgoChanged
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return false; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool NeedAddVarsToDependsOnList(
          [MarshalAs(UnmanagedType.U1)] bool RigidGeomDependsOnly)
        {
            // GetImpObj fills the pointer cache if it is empty. KeepAlive then holds this object
            // until the native call returns.
            bool result = NativeModule.needAddVarsToDependsOnList(GetImpObj(), RigidGeomDependsOnly);
            GC.KeepAlive(this);

            return result;
        }
    }
}

internal unsafe partial class NativeFeatureHandle : IDisposable
{
    /// <summary>
    /// Public so the pointer can be copied before Dispose calls Release.
    /// </summary>
    public IMcNet3dFeatureEntity* Pointer;
    public static implicit operator IMcNet3dFeatureEntity*(NativeFeatureHandle n)
    {
        return n.Pointer;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        Release();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
