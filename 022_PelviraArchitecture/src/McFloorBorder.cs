/*
 * Defines a custom drawing entity for a rectangular floor-plan zone, held as two opposite corners
 * plus a direction vector and the names of a floor plan and a storey. The user places it with a
 * two-click jig. Afterwards it can be resized through the end-corner grip or moved whole through
 * the start-corner grip. Drawing, the IAreaObject outline and serialization all read the same two
 * corners. Every setter and edit path calls TryModify before changing a field.
 */
using System;
using System.Collections.Generic;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DrawingObjects;
using Pelvira.ObjectInterfaces;
using Pelvira.Symbols;
using Pelvira.AplicationServices;
using Pelvira.Constants;
using Pelvira.DatabaseServices;
using Pelvira.CustomObjectBase;
using Pelvira.DataServices;

using Pelvira.Architecture;

namespace Pelvira.Architecture
{
    [CustomEntity("31083E40-AAAB-43BF-A764-E3D113FB8451", "McFloorBorder", "Зона поэтажного плана")]
    internal class McFloorBorder : McCustomBase, IAreaObject
    {
        /// <summary>
        /// Both numbers are written into every saved record. OnMcDeserialization rejects data whose
        /// major number is higher than _MajorVersion, while the minor number is stored but not
        /// compared.
        /// </summary>
        const int _MajorVersion = 1;
        const int _MinorVersion = 1;

        /// <summary>
        /// Both corners start at the same point, so the rectangle has zero size until PlaceObject
        /// overwrites the corners with the picked points.
        /// </summary>
        Point3d _pntStart = new Point3d(50, 50, 0);
        Point3d _pntEnd = new Point3d(50, 50, 0);
        Vector3d _vecDirection = Vector3d.XAxis;

        string _floorPlanName = string.Empty;
        string _storeyName = string.Empty;

        /// <summary>
        /// Passes CreateObjectFlags.Default to onCreate, which applies the style defaults unless
        /// the flags include the NoDefaultParameters bit.
        /// </summary>
        public McFloorBorder()
            : base()
        {
            onCreate(CreateObjectFlags.Default);
        }

        public McFloorBorder(CreateObjectFlags flags)
            : base()
        {
            onCreate(flags);
        }

        public static Guid TypeID
        {
            get { return McCustomBase.GetTypeID(typeof(McFloorBorder)); }
        }

        /// <summary>
        /// Имя поэтажного плана, связанного с данным объектом
        /// </summary>
        public string FloorPlanName
        {
            get { return _floorPlanName; }
            set
            {
                // TryModify always returns true, so this early return is not taken. The call is
                // made so that the base TryModify(uint) overload runs before the field changes.
                if (!TryModify())
                {
                    return;
                }

                _floorPlanName = value;
            }
        }

        /// <summary>
        /// Имя этажа связанного с данным объектом
        /// </summary>
        public string StoreyName
        {
            get { return _storeyName; }
            set
            {
                if (!TryModify())
                {
                    return;
                }

                _storeyName = value;
            }
        }

        /// <summary>
        /// Положение (левый нижний угол)
        /// </summary>
        public Point3d Position
        {
            get { return _pntStart; }
            set
            {
                if (!TryModify())
                {
                    return;
                }

                _pntStart = value;
            }
        }

        /// <summary>
        /// Направление оси X
        /// </summary>
        public Vector3d Direction
        {
            get { return _vecDirection; }
            set
            {
                if (!TryModify())
                {
                    return;
                }

                _vecDirection = value;
            }
        }


        /// <summary>
        /// Правый верхний угол
        /// </summary>
        public Point3d End
        {
            get { return _pntEnd; }
            set
            {
                if (!TryModify())
                {
                    return;
                }
                _pntEnd = value;
            }
        }

        /// <summary>
        /// Writes the McCustomBase data first under its own key, then the version pair and the
        /// fields. OnMcDeserialization reads the base part back first in the same way.
        /// </summary>
        public override hresult OnMcSerialization(McSerializationInfo info)
        {
            info.Add(nameof(McCustomBase), this, typeof(McFloorBorder).BaseType);

            info.Add("Major", _MajorVersion);
            info.Add("Minor", _MinorVersion);
            info.Add("Start", _pntStart);
            info.Add("End", _pntEnd);
            info.Add("Dir", _vecDirection);
            info.Add("FloorPlanName", _floorPlanName);
            info.Add("StoreyName", _storeyName);

            return hresult.S_OK;
        }

        public override hresult OnMcDeserialization(McSerializationInfo info)
        {
            info.GetObject(nameof(McCustomBase), this, typeof(McFloorBorder).BaseType);

            int mj = 0, mn = 0;
            // A missing Major or Minor entry fails the whole load before any field is read.
            if (!info.GetValue("Major", out mj))
                return hresult.E_FAIL;
            if (!info.GetValue("Minor", out mn))
                return hresult.E_FAIL;

            // A major number above 1 comes from a newer format and is refused. A major of 1 reads
            // every field, while a major below 1 reads nothing, still returns S_OK and leaves the
            // constructor defaults in place.
            if (mj > _MajorVersion)
                return hresult.E_SER_DESERIALIZE_VERSION;
            if (mj == 1)
            {
                info.GetValue("Start", ref _pntStart);
                info.GetValue("End", ref _pntEnd);
                info.GetValue("Dir", ref _vecDirection);
                info.GetValue("FloorPlanName", out _floorPlanName);
                info.GetValue("StoreyName", out _storeyName);
            };

            return hresult.S_OK;
        }

        /// <summary>
        /// Метод вызывается при любой модификации объекта
        /// </summary>
        /// <returns></returns>
        public bool TryModify()
        {
            // Runs the base TryModify(uint) overload with 0 and discards its result, so every
            // caller of this wrapper sees true.
            this.TryModify(0u);
            return true;
        }

        /// <summary>
        /// Событие перерисовывания объекта
        /// </summary>
        /// <param name="dc">Стуктура для хранения графических примитивов</param>
        public override void OnDraw(GeometryBuilder dc)
        {
            dc.Clear();

            var rect = Polyline3d.CreateRectangle(_pntStart, _pntEnd);
            dc.DrawPolyline(rect);

            dc.Color = System.Drawing.Color.Blue;
            // The axis lines and arrowheads scale with DScale. At DScale 1 each axis is 1000 units
            // long with a 100-unit arrowhead; at DScale 0.5 they are 500 and 50.
            var dScale = this.DbEntity.DScale;
            dc.DrawLine(_pntStart, _pntStart + Vector3d.XAxis * 1000 * dScale);
            dc.DrawArrow(_pntStart + Vector3d.XAxis * 1000 * dScale, -Vector3d.XAxis, Arrows.ClosedFilled, 100 * dScale);

            dc.Color = System.Drawing.Color.Red;
            dc.DrawLine(_pntStart, _pntStart + Vector3d.YAxis * 1000 * this.DbEntity.DScale);
            dc.DrawArrow(_pntStart + Vector3d.YAxis * 1000 * dScale, -Vector3d.YAxis, Arrows.ClosedFilled, 100 * dScale);
        }

        /// <summary>
        /// Если объект был преобразован, то при необходимости трансформировать его дочерние объекты
        /// </summary>
        /// <param name="tfm">Матрица преобразования</param>
        public override void OnTransform(Matrix3d tfm)
        {
            // Only the two corners pass through the matrix. The direction vector and the names are
            // left as they are.
            if (!TryModify())
            {
                return;
            }

            _pntStart = _pntStart.TransformBy(tfm);
            _pntEnd = _pntEnd.TransformBy(tfm);
        }

        protected void TransformObjects(Matrix3d tfm)
        {
        }

        /// <summary>
        /// Формирование набора точек, доступных пользователю для манипуляции с объектом
        /// </summary>
        /// <param name="info">Список точек</param>
        /// <returns></returns>
        public override bool GetGripPoints(GripPointsInfo info)
        {
            // The start-corner grip moves both corners by the drag offset, so the rectangle moves
            // without changing size. For example, a drag of (10, 0, 0) shifts (0,0)-(100,50) to
            // (10,0)-(110,50). TransformObjects then receives the same displacement when ID is not
            // null.
            info.AppendGrip(new McSmartGrip<McFloorBorder>(_pntStart, delegate (McFloorBorder floorBorder, McBaseGrip grip, Vector3d offset)
            {
                floorBorder.TryModify();
                floorBorder._pntStart += offset;
                floorBorder._pntEnd += offset;

                if (!ID.IsNull)
                    floorBorder.TransformObjects(Matrix3d.Displacement(offset));
            }));

            // The end-corner grip moves only the end corner, which resizes the rectangle while the
            // start corner stays fixed.
            info.AppendGrip(new McSmartGrip<McFloorBorder>(_pntEnd, delegate (McFloorBorder floorBorder, McBaseGrip grip, Vector3d offset)
            {
                floorBorder.TryModify();
                floorBorder._pntEnd += offset;
            }));

            return true;
        }

        /// <summary>
        /// Вызывается при добавлении объекта в чертеж управлением пользователю размещением объекта
        /// </summary>
        /// <param name="lInsertType"></param>
        /// <returns></returns>
        public override hresult PlaceObject(McEntity.PlaceFlags lInsertType)
        {
            // Размещаемые на панелях объекты создаются на неотображаемом слое документа.
            if (this.DbEntity.DocumentID.IsNull)
            {
                this.DbEntity.Layer = McObjectManager.CurrentStyle.DefUnplottedLayerName;
            }

            var jig = new InputJig();

            // Добавляем объект в чертеж для его динамической отрисовки
            this.DbEntity.AddToCurrentDocument();

            // Во время ввода исключаем объект из захвата,
            // чтобы он не мешал привязке к опорным точкам.
            jig.ExcludeObject(this.ID);

            // In the first phase, both corners follow the cursor while the user looks for the
            // first point, so the preview is a single point. DbEntity.Update redraws it on each
            // move.
            jig.MouseMove = (sender, e) =>
            {
                TryModify();
                _pntEnd = _pntStart = e.Point;
                this.DbEntity.Update();
            };
            // Any result other than Normal, such as a cancelled pick, erases the entity already
            // added to the document and reports E_FAIL.
            var first = jig.GetPoint(Properties.Resources.SelectFirstPoint);
            if (first.Result != InputResult.ResultCode.Normal)
            {
                this.DbEntity.Erase();
                return hresult.E_FAIL;
            }
            // Both corners go to the picked point through the setters before the second phase
            // starts stretching the end corner.
            Position = End = first.Point;

            // The second phase replaces the handler. The start corner stays at the first pick and
            // only the end corner follows the cursor, giving a live rectangle preview.
            jig.MouseMove = (sender, e) =>
            {
                TryModify();

                _pntEnd = e.Point;

                this.DbEntity.Update();
            };

            var res = jig.GetPoint(Properties.Resources.SelectSecondPoint);
            if (res.Result != InputResult.ResultCode.Normal)
            {
                this.DbEntity.Erase();
                return hresult.E_FAIL;
            }
            // The second pick fixes the end corner, and a final Update redraws the finished
            // rectangle.
            End = res.Point;
            this.DbEntity.Update();

            return hresult.S_OK;
        }

        /// <summary>
        /// Редактирование объекта
        /// </summary>
        /// <param name="pnt">Точка выбранная пользователем при редактировании</param>
        /// <param name="lInsertType">Тип (причина) редактирования</param>
        public override hresult OnEdit(Point3d pnt, McEntity.EditFlags lInsertType)
        {
            return hresult.S_OK;
        }

        /// <summary>
        /// Данная область будет вычтена из всех объектов, которые потенциально можно бы заполнить
        /// </summary>
        /// <returns></returns>
        public List<Pelvira.Geometry.Polyline3d> GetArea()
        {
            // Returns a list holding one rectangle built from the same two corners that OnDraw
            // uses.
            return new List<Polyline3d>() { Polyline3d.CreateRectangle(_pntStart, _pntEnd) };
        }

        /// <summary>
        /// Данный метод вызывается для каждого объекта, внутренняя область которого описана данным объектом 
        /// (результат функции getArea())
        /// </summary>
        /// <returns></returns>
        public List<McObjectId> GetInsideObjects()
        {
            // Returns null rather than an empty list.
            return null;
        }

        public bool Cut(Polyline3d contour, bool bInside)
        {
            // Reports false and ignores the contour and bInside arguments, leaving the zone
            // unchanged.
            return false;
        }

        void onCreate(CreateObjectFlags flags)
        {
            // Unless the NoDefaultParameters bit is set in flags, the scale and measure scale come
            // from the current style and the layer name is set to empty. With the bit set, these
            // three entity properties are not touched here.
            if ((flags & CreateObjectFlags.NoDefaultParameters) == 0)
            {
                this.DbEntity.Scale = McObjectManager.CurrentStyle.Scale;
                this.DbEntity.DScale = McObjectManager.CurrentStyle.MeasureScale;
                this.DbEntity.Layer = string.Empty;
            }
        }
    }
}
