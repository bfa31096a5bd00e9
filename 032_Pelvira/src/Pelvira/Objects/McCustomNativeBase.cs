/*
 * Custom object that hands nearly all behaviour to an McEntityExtension, which is created for the
 * class GUID given to the constructor. If building the extension throws, the constructor disposes
 * the base before the exception leaves. Stream writing records a 1.0 version, the GUID and the
 * extension's own data. Reading restores the GUID first and creates the extension when the
 * constructor was bypassed. The dynamic property, drawing, editing, grip, menu and parametric
 * overrides each forward directly to the extension.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.ComponentModel;
using Pelvira.DatabaseServices;
using Pelvira.DynamicMemory;
using Pelvira.Geometry;
using Pelvira.Runtime;

namespace Pelvira.Objects
{
    public partial class McCustomNativeBase : Pelvira.CustomObjectBase.McCustomBase, IMcStreamSerializable
    {
        /// <summary>
        /// Identifies the extension class. It is set in the constructor and replaced by read.
        /// </summary>
        internal Guid m_ExtClassTypeID;
        public McEntityExtension m_NativeExtEnt;

        public McCustomNativeBase(Guid extClassTypeID)
        {
            m_ExtClassTypeID = extClassTypeID;

            // Only an exception skips the assignment below, so the finally block disposes the base
            // just in that case and leaves a successful construction alone.
            bool succeeded = false;

            try
            {
                m_NativeExtEnt = new McEntityExtension(this, extClassTypeID);
                succeeded = true;
            }
            finally
            {
                if (!succeeded)
                {
                    base.Dispose(true);
                }
            }
        }
    }

    public partial class McCustomNativeBase : IMcDynamicProperties
    {
        /// <summary>
        /// Both branches drop the extension reference and then call the base Dispose with the same
        /// flag. The finally blocks make the base run even if that step throws.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeExtension();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    ReleaseExtension();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

        void ReleaseExtension()
        {
            m_NativeExtEnt = null;
        }

        /// <summary>
        /// Does the same as ReleaseExtension: it only clears the reference.
        /// </summary>
        void DisposeExtension()
        {
            ReleaseExtension();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool SupportMcStreamSerialization()
        {
            return true;
        }

        /// <summary>
        /// Writes, in order: version 1.0, the GUID, the extension data and the block end. read
        /// consumes them in the same order. A null stream gives InvalidArg and writes nothing.
        /// </summary>
        public override hresult write(McStream stream)
        {
            if (stream == null)
                return hresult.e_InvalidArg;

            stream.PutVersion(1, 0);
            stream.PutGUID(m_ExtClassTypeID);
            m_NativeExtEnt.write(stream);
            stream.WriteVersionBlockEnd();

            return hresult.s_Ok;
        }

        public override hresult read(McStream stream)
        {
            if (stream == null)
                return hresult.e_InvalidArg;

            short nMajor = 0;
            short nMinor = 0;

            // When the version header cannot be read, the object asks to become a proxy. The major
            // and minor values read here are not used afterwards.
            if (!stream.GetVersion(out nMajor, out nMinor))
                return hresult.e_MakeMeProxy;


            // The GUID is read before the extension is created, so a new extension gets the stored
            // class ID.
            stream.GetGUID(ref m_ExtClassTypeID);
            //Если создали объект через рефлексию, то конструктор не будет вызван

            if (m_NativeExtEnt == null)
                m_NativeExtEnt = new McEntityExtension(this, m_ExtClassTypeID);

            // If the extension data fails to read, this returns Fail and the version block end is
            // left unread.
            if (!m_NativeExtEnt.read(stream).IsSuccess())
                return hresult.e_Fail;

            stream.ReadVersionBlockEnd();
            return hresult.s_Ok;
        }

        public virtual ICollection<McDynamicProperty> GetProperties(out bool exclusive)
        {
            // exclusive is always false. When the extension has no property set, the result is
            // null rather than an empty list.
            exclusive = false;
            McProperties siDict = m_NativeExtEnt.ObjectProperties;
            if (siDict == null)
                return null;

            PropertyDescriptorCollection pdColl = siDict.GetProperties();
            // The list is sized to the descriptor count. Each descriptor becomes one McPDProperty
            // tied to the extension, in collection order.
            ICollection<McDynamicProperty> res = new List<McDynamicProperty>(pdColl.Count);
            foreach (PropertyDescriptor pd in pdColl)
            {
                McDynamicProperty prop = new McPDProperty(pd, m_NativeExtEnt);
                res.Add(prop);
            }

            return res;
        }

        public virtual McDynamicProperty GetProperty(string name)
        {
            // Returns null when the extension finds no property of that name.
            McProperty pd = m_NativeExtEnt.GetProperty(name);
            if (pd == null)
                return null;

            return new McPDProperty(pd, m_NativeExtEnt);
        }
    }

    //GRAPHIC
    public partial class McCustomNativeBase : Pelvira.CustomObjectBase.McCustomBase, IMcStreamSerializable
    {
        /// <summary>
        /// These forwards make no null check, so they need an extension, set by the constructor or
        /// by read. After Dispose has cleared it they throw NullReferenceException.
        /// </summary>
        public override void OnDraw(CustomObjectBase.GeometryBuilder dc)
        {
            m_NativeExtEnt.OnDraw(dc);
        }

        public override hresult OnUpdate()
        {
            return m_NativeExtEnt.OnUpdate();
        }

        public override void OnTransform(Matrix3d tfm)
        {
            m_NativeExtEnt.OnTransform(tfm);
        }

        public override hresult OnEvent(McEntity.Events ev, object param)
        {
            return m_NativeExtEnt.OnEvent(ev, param);
        }

        public override hresult OnEventEx(McEntity.EventsEx evEx, object param1, object param2)
        {
            return m_NativeExtEnt.OnEventEx(evEx, param1, param2);
        }

        public override hresult OnEdit(Point3d pnt, McEntity.EditFlags lFlag)
        {
            return m_NativeExtEnt.OnEdit(pnt, lFlag);
        }

        public override hresult PlaceObject(McEntity.PlaceFlags lInsertType)
        {
            return m_NativeExtEnt.PlaceObject(lInsertType);
        }

        public override void OnErase()
        {
            m_NativeExtEnt.OnErase();
        }

        public override List<McDbEntity> OnExplode()
        {
            return m_NativeExtEnt.OnExplode();
        }

        public override List<EntityGeometry> OnGetExplodedGeometry()
        {
            return m_NativeExtEnt.OnGetExplodedGeometry();
        }

        public override void OnPersistentReactor(McDbObject ent,
          [MarshalAs(UnmanagedType.U1)] bool Erased)
        {
            m_NativeExtEnt.OnPersistentReactor(ent, Erased);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool GetECS(out Matrix3d tfm)
        {
            return m_NativeExtEnt.GetECS(out tfm);
        }

        public override string GetProperyNameByGSMarker(int iGSMarker)
        {
            return m_NativeExtEnt.GetProperyNameByGSMarker(iGSMarker);
        }

        #region Primitive
        public override BoundBlock GetBound()
        {
            return m_NativeExtEnt.GetBound();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool SetAsPrimitive(EntityGeometry ent, List<McObjectId> idsOnPrimitive)
        {
            return m_NativeExtEnt.SetAsPrimitive(ent, idsOnPrimitive);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool OnGetOsnapPoints(OsnapMode osnapMode, Point3d pickPoint, Point3d lastPoint, List<Point3d> osnapPoints)
        {
            return m_NativeExtEnt.OnGetOsnapPoints(osnapMode, pickPoint, lastPoint, osnapPoints);
        }

        public override EntityGeometry GetAsPrimitive()
        {
            return m_NativeExtEnt.GetAsPrimitive();
        }

        public override List<McObjectId> GetObjectsOnPrimitive()
        {
            return m_NativeExtEnt.GetObjectsOnPrimitive();
        }
        #endregion

        #region GripPoints
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool GetGripPoints(CustomObjectBase.GripPointsInfo info)
        {
            return m_NativeExtEnt.GetGripPoints(info);
        }

        public override List<Point3d> OnGetGripPoints()
        {
            return m_NativeExtEnt.OnGetGripPoints();
        }

        public override void OnMoveGripPoints(List<int> indices, Vector3d offset, [MarshalAs(UnmanagedType.U1)] bool IsStretchMode)
        {
            m_NativeExtEnt.OnMoveGripPoints(indices, offset, IsStretchMode);
        }
        #endregion

        #region ContextMenu
        public override List<ContextMenuItem> GetContextMenu()
        {
            return m_NativeExtEnt.GetContextMenu();
        }
        #endregion

        //PARAMETRIC
        public override McGeomParam OnGetParamAtPoint(Point3d pnt)
        {
            return m_NativeExtEnt.OnGetParamAtPoint(pnt);
        }

        public override hresult OnGetPointAtParam(ref Point3d pnt, McGeomParam param, ref EntityGeometry geom)
        {
            return m_NativeExtEnt.OnGetPointAtParam(ref pnt, param, ref geom);
        }

        public override CustomObjectBase.UpdateLevel OnQueryUpdateLevel()
        {
            // This forward goes to QueryUpdateLevel, which has a different name from the override.
            return m_NativeExtEnt.QueryUpdateLevel();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool OnMatchProperties(McEntity EntFrom, MatchPropEnum matchPropFlags)
        {
            return m_NativeExtEnt.OnMatchProperties(EntFrom, matchPropFlags);
        }
    }
}
