/*
 * Custom entity wrapping a native table and adding a list of weld ids plus an "update" grip.
 * KmWeldSpecification fills a template table and passes it to CloneOtherTableEntity, which writes
 * it to a stream and reads it into the wrapped table. write and read persist the grip flag, grip
 * color and weld ids behind a version header. The grip command refills the table from the stored
 * ids through a new KmWeldSpecification and then moves the entity.
 */
namespace McNet3dCmnObjects
{
    /// <summary>
    /// Расширение объекта таблицы
    /// </summary>
    [CustomEntity("{12345678-0000-1111-2222-70AB12DEB556}", "WeldSpecTable","WeldSpecTable")]
    public class WeldSpecTableExt : McCustomNativeBase
    {
        /// <summary>
        /// Both constructors wrap the native table type; onCreate only resets the grip settings and
        /// does not use the flags.
        /// </summary>
        public WeldSpecTableExt() : base(Pelvira.Symbols.Tables.McTable.TypeID)
        {
            onCreate(0);
        }

        public WeldSpecTableExt(Pelvira.DatabaseServices.CreateObjectFlags flags) : base(Pelvira.Symbols.Tables.McTable.TypeID)
        {
            onCreate(flags);
        }

        /// <summary>
        /// Typed access to the wrapped native table.
        /// </summary>
        public Pelvira.Symbols.Tables.McTable Table 
        { 
            get
            {
                return m_NativeExtEnt.Cast<Pelvira.Symbols.Tables.McTable>();
            }
        }
        #region data

        /// <summary>
        /// Returned for each failed read step except the closing block check.
        /// </summary>
        private const hresult e_readFailed = unchecked((hresult)0x8004BA10);

        /// <summary>
        /// Weld ids saved with the entity; the update grip rebuilds the table from them.
        /// </summary>
        public List<McObjectId> weldIds = new List<McObjectId>();

        public bool m_ShowSampleGrip = true;
        public Color m_SampleGripColor = Color.Red;

        #endregion

        #region cons
        private void onCreate(Pelvira.DatabaseServices.CreateObjectFlags flags)
        {
            m_ShowSampleGrip = true;
            m_SampleGripColor = Color.Red;
        }

        #endregion

        #region methods

        #region customwork
        /// <summary>
        /// Calls the base TryModify and reports true whatever it did.
        /// </summary>
        public bool TryModify()
        {
            base.TryModify();
            return true;
        }

        #endregion

        #region McObject

        /////////////////////////////////
        // io

        // Write object fields.
        public override hresult write(Pelvira.McStream stream)
        {
            if (stream == null)
                return hresult.e_InvalidArg;

            // Version 1.1: the minor number tells read that the id array follows. The field order
            // bool, color int, id array must match read.
            stream.PutVersion((short)1, (short)1);
            base.write(stream);

            stream.PutBool(
                    m_ShowSampleGrip);

            // Color
            stream.PutInt(
                    m_SampleGripColor.ToArgb());
            // weldIds starts as an empty list, so an entity with no welds saves an empty array.
            stream.PutIdArr(
                    weldIds.ToArray());

            stream.WriteVersionBlockEnd();

            return 0;
        }

        // Read object fields.
        public override hresult read(Pelvira.McStream stream)
        {
            if (stream == null)
                return hresult.e_InvalidArg;

            short mainVer;
            short minorVer;

            if (!stream.GetVersion(out mainVer, out minorVer))
            {
                return e_readFailed;
            }

            // Only major version 1 is accepted; minor version 0 data is still read and keeps the
            // existing weldIds.
            if (mainVer != 1)
            {
                return e_readFailed;
            }
            if ((base.read(stream)).IsFailure())
            {
                return e_readFailed;
            }


            if (!stream.GetBool(out m_ShowSampleGrip))
                return e_readFailed;
            m_SampleGripColor = Color.Red;

            int iColor;

            if (!stream.GetInt(out iColor))
                return e_readFailed;

            m_SampleGripColor = Color.FromArgb(iColor);

            // The id array is present only from minor version 1 on.
            if (minorVer > 0)
            {
                McObjectId[] idarr;

                if (!stream.GetIdArr(out idarr))
                {
                    return e_readFailed;
                }

                weldIds = new List<McObjectId>(idarr.ToList());
            }

            // A failed block end returns e_Fail rather than e_readFailed.
            if (!stream.ReadVersionBlockEnd())
            {
                return hresult.e_Fail;
            }

            return hresult.s_Ok;
        }
        #endregion

        #region NativeReading

        /// <summary>
        /// Копирует данные объекта из нативного потока
        /// </summary>
        public void CloneOtherTableEntity(Pelvira.Symbols.Tables.McTable table)
        {
            // Round-trips the table through a memory stream; SeekStart rewinds so reading begins
            // at the data just written. The read result is not used.
            Pelvira.McStream s = new Pelvira.McStream();
            table.write(s);
            s.SeekStart();
            ReadTableFromStream(s);
        }
        /// <summary>
        /// Reading runs only while the "onRead" lock is held. Exceptions become e_Fail and the lock
        /// is released afterwards; without the lock the result is e_Fail.
        /// </summary>
        private Pelvira.hresult ReadTableFromStream(Pelvira.McStream s)
        {
            Pelvira.hresult res = hresult.e_Fail;
            if (m_NativeExtEnt.LockMethodInExtention("onRead"))
            {
                try
                {
                    res = Table.read(s);
                }
                catch
                {
                    res = hresult.e_Fail;
                }
                m_NativeExtEnt.UnlockMethodInExtention("onRead");
            }
            return res;
        }
        #endregion




        /// <summary>
        /// Returns s_False when the entity already belongs to a document, otherwise 0.
        /// </summary>
        public override hresult PlaceObject()
        {
            if (!DbEntity.DocumentID.IsNull)
            {
                return hresult.s_False;
            }
            return 0;
        }

        #region Grips
        /// <summary>
        /// Переопределение захватов.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public override bool GetGripPoints(GripPointsInfo info)
        {
            // Native grips come first, then the update grip when m_ShowSampleGrip is set.
            m_NativeExtEnt.GetGripPoints(info);

            Pelvira.Geometry.Point3d point = GetPointForGrip();
            if (m_ShowSampleGrip)
            {
                Pelvira.CustomObjectBase.McSmartGrip<WeldSpecTableExt> sample = new Pelvira.CustomObjectBase.McSmartGrip<WeldSpecTableExt>(
                    Pelvira.CustomObjectBase.McGripPoint.GripType.Execute, 1,
                        point,
                        Pelvira.CustomObjectBase.McGripPoint.GripAppearance.SquareDown |
                        Pelvira.CustomObjectBase.McGripPoint.GripAppearance.HighlightCrosshair,
                        0.0, "Обновить", m_SampleGripColor);

                // Reads the ECS, refills this entity through the constructor's side effect, then
                // displaces the entity by the vector from the world origin to the ECS origin.
                sample.OnCommand = (obj, id, grip) =>
                {
                    Pelvira.Geometry.Matrix3d mcs = new Matrix3d();
                    m_NativeExtEnt.GetECS(out mcs);

                    new KmWeldSpecification(weldIds, this);
                    Pelvira.Geometry.Point3d zero = Pelvira.Geometry.Point3d.Origin.TransformBy(mcs);

                    DbEntity.Transform(Pelvira.Geometry.Matrix3d.Displacement(zero.GetAsVector()));

                };
                info.AppendGrip(sample);
            }
            return true;
        }

        /// <summary>
        /// Places the grip left of the table at the minimum corner of the merged geometry bounds,
        /// moved to the ECS and shifted by 10 times the ECS scale in X. With a corner at (100, 50)
        /// and scale 1 the grip lands at (90, 50).
        /// </summary>
        private Pelvira.Geometry.Point3d GetPointForGrip()
        {
            List<Pelvira.Geometry.EntityGeometry> geometries = Table.GeometryCache;
            Pelvira.Geometry.BoundBlock bnd = new Pelvira.Geometry.BoundBlock();
            Pelvira.Geometry.Matrix3d ecs = new Pelvira.Geometry.Matrix3d();

            foreach (var geom in geometries)
            {
                bnd.MergeWith(geom.BndBlock);
            }
            m_NativeExtEnt.GetECS(out ecs);

            Pelvira.Geometry.Point3d gripPoint = bnd.MinPoint.TransformBy(ecs);

            gripPoint.X -= 10 * ecs.GetScale();

            return gripPoint;
        }

        #endregion
        #endregion
    }
}
