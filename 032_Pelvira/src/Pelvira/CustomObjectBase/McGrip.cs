using System;
using Pelvira.Geometry;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Pelvira.ReactorsWrappers;
using System.IO;
using Pelvira.CustomObjectBase;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.ConnectionPoints;
using Pelvira.ObjectPointReference;
using Pelvira.DataServices;
using Pelvira.Netlsp;
using Pelvira.CustomObjectBase.PropertyData;
using Pelvira.CustomObjectBase.LispInvoke;
using Pelvira.CustomObjectBase.SymbolNumber;
using Pelvira.CustomObjectBase.Serialization;
using Pelvira.Runtime;
using Pelvira.Symbols.Style;
using Pelvira.Symbols.SpecificationStyle;
using Pelvira.DrawingServices.RevisionTable;
using System.Windows.Media.Media3D;

namespace Pelvira.CustomObjectBase
{
    /// <summary>
    /// Класс захватов
    /// </summary>
    public partial class McBaseGrip
    {
        ///<summary>
        /// Типы внешнего вида захвата
        ///</summary>
        public enum GripAppearance
        {
            ///<summary>
            /// Вершина маркера захвата будет выделена квадратом
            ///</summary>
            Standard = 0,
            ///<summary>
            /// Маркер захвата будет нарисован в виде квадрата
            ///</summary>
            Square = 1,
            ///<summary>
            /// Маркер захвата будет нарисован в виде окружности
            ///</summary>
            Circle = 2,
            ///<summary>
            /// Маркер захвата будет нарисован в виде окружности
            ///</summary>
            Rotate = 2,
            ///<summary>
            /// Маркер захвата будет нарисован в виде окружности со стрелочкой внутри
            ///</summary>
            PopupMenu = 3,
            ///<summary>
            /// Маркер захвата будет отрисован в виде треугольника
            ///</summary>
            Triangle = 4,
            ///<summary>
            /// Маркер захвата будет отрисован в виде треугольника
            ///</summary>
            SpinTriangle = 4,
            ///<summary>
            /// Маркер захвата будет отрисован в виде трех треугольников, соединенных в точке
            ///</summary>
            Mirror = 6,
            ///<summary>
            /// Маркер захвата будет отрисован в виде крестика
            ///</summary>
            Plus = 7,
            ///<summary>
            /// Маркер захвата будет отрисован в виде линии выравнивания. Используется для изминения выравнивания
            ///</summary>
            TextAlign = 8,
            ///<summary>
            /// Маркер захвата будет отрисован в виде прямоугольника
            ///</summary>
            Rectangle = 9,
            ///<summary>
            /// Больше не используется.
            ///</summary>
            InsertVertex = 9,
            ///<summary>
            /// Маркер захвата будет отрисован в виде ромба 
            ///</summary>
            Rhombus = 10,
            ///<summary>
            /// Больше не используется.
            ///</summary>
            Move = 10,
            ///<summary>
            /// Маркер захвата будет отрисован в виде линии выравнивая относительно другого объекта
            ///</summary>
            AlignTo = 11,
            ///<summary>
            /// Маркер захвата будет отрисован в виде квадрата повернитого на 45 градусов
            ///</summary>
            BigSquare = 12,
            ///<summary>
            /// Маркер захвата будет отрисован в виде квадрата с горизонтальной линией по середине
            ///</summary>
            Minus = 13,
            ///<summary>
            /// Маркер захвата будет отрисован в виде квадрата с вертикальной линией внутри, соотвествует состоянию Включено
            ///</summary>
            SwitchOn = 14,
            ///<summary>
            /// Маркер захвата будет отрисован в виде квадрата с горизонтальной линией внутри, соотвествует состоянию Выключено
            ///</summary>
            SwitchOff = 15,
            ///<summary>
            /// Маркер захвата будет нарисован в виде ромба с рисочкой в центре (признак конрулируемого элемента). Внутри квадрата может быть любая вершина и вершину можно двигать.
            ///</summary>
            Congruence = 16,
            ///<summary>
            /// Больше не используется.
            ///</summary>
            Arrow = 17,
            ///<summary>
            /// Маркер захвата будет отрисован в виде квадрата с знаком '+' внутри
            ///</summary>
            Edit = 18,
            ///<summary>
            /// Маркер захвата будет отрисован в виде квадрата с ввинченной влево бестолковушкой 
            ///</summary>
            Enter = 19
,
Normal = Standard,
SimpleGrip = Standard,
ImageLarge = 20,
ImageLarge2 = 21,
IntelligentGrip = 22,
Invisible = 0x100,
Rubber = 0x200
, VectorAlwaysBlue = Arrow // names 012 uses
, WarmGrip = 23, WarmGoldGrip = 24
}

        ///<summary>
        ///Тип захвата
        ///</summary>
        [FlagsAttribute]
        public enum GripType
        {
            ///<summary>
            ///Обычный захват
            ///</summary>
            Simple = 0x0,
            ///<summary>
            ///Показывает захват Popup
            ///</summary>
            PopupMenu = 0x1, 
            ///<summary>
            ///Кнопка
            ///</summary>
            Button = 0x2,   
            ///<summary>
            ///Была модификация при помощи мыши
            ///</summary>
            Interactive = 0x4,
            ///<summary>
            ///Без резинок
            ///</summary>
            NoRubber = 0x8,
            ///<summary>
            ///Альтернативная база
            ///</summary>
            AltBase = 0x10,
            ///<summary>
            ///Допускается перетащить захват в другое место
            ///</summary>
            Movable = 0x20,
            ///<summary>
            ///Вызывает ось вертикали для вида 3D параллельного проецирования
            ///</summary>
            AlignCamera = 0x40,
            /// <summary>
            /// Для захвата вызывается геометрия внутри захвата
            /// </summary>
            UserGraphics = 0x80,
            Command = 0x100,
Stretch = 0x200,
Square = 0x400,
Diamond = 0x800
};

        /// <summary>
        /// Внутренняя ссылка на заказчика
        /// </summary>
        internal McCustomBase m_base;
        /// <summary>
        /// Передача пользовательской информации связаной с захватом
        /// </summary>
        public object Tag;

        /// <summary>
        /// Позволяет добавить дополнительный функционал к событию FireMouseMove, т.е. переопределить/добавить реакцию объекта на событие MoveGripPoints
        /// </summary>
        /// <param name="Context">Контекст проекта</param>
        /// <param name="args">Аргументы для события</param>
        /// <param name="offset">смещение захватов</param>
        public virtual void FireMouseMove(object obj, InputEventArgs entInfo, Vector3d offset)
        {
        }

        /// <summary>
        /// Обработка ексты команды. Нативная команда
        /// </summary>
        internal virtual void FireCommandEvent(uint cmd)
        {
            // The native command id arrives unsigned and is cast to int before dispatch, so ids
            // above int.MaxValue reach FireOnCommand as negative values; m_base is passed as the
            // sender, so the handler sees the owning entity.
            FireOnCommand(m_base, (int)cmd);
        }

        /// <summary>
        /// Обработка ексты команды McSmartGrip
        /// </summary>
        public virtual void FireOnCommand(object obj, int cmd)
        {
        }

        /// <summary>
        /// Обработка события сдвига захвата McSmartGrip
        /// </summary>
        /// <param name="Context">Контекст проекта</param>
        /// <param name="offset">смещение захватов</param>
        public virtual void FireMoveGrip(object obj, Vector3d offset)
        {
        }

        /// <summary>
        /// Обработка события вызова контекстного меню для захвата
        /// </summary>
        /// <param name="Context">Контекст проекта</param>
        /// <param name="MenuItems">Массив пунктов меню</param>
        public virtual void FireGetContextMenu(object obj, List<ContextMenuItem> MenuItems)
        {
        }

        /// <summary>
        /// Deprecated. Не рекомендуется к использованию
        /// </summary>
        /// <param name="Context"></param>
        /// <param name="gripModes"></param>
        public virtual void FireGetCycleModes(object obj, out List<McCycleGripMode> gripModes)
        {
            // The base grip offers no cycle modes; null tells the caller there is nothing to cycle
            // through.
            gripModes = null;
        }

        /// <summary>
        /// Deprecated. Не рекомендуется к использованию
        /// </summary>
        /// <param name="Context"></param>
        /// <param name="id"></param>
        public virtual void FireGetCurrentCycleModeId(object obj, out uint id)
        {
            // Zero is the default mode id when a grip does not override mode handling.
            id = 0;
        }

        /// <summary>
        /// Deprecated. Не рекомендуется к использованию
        /// </summary>
        /// <param name="Context"></param>
        /// <param name="id"></param>
        /// <param name="gripMode"></param>
        public virtual void FireGetCycleMode(object obj, uint id, out McCycleGripMode gripMode)
        {
            // With no override, any requested mode id yields null.
            gripMode = null;
        }

        /// <summary>
        /// Deprecated. Не рекомендуется к использованию
        /// </summary>
        /// <param name="Context"></param>
        /// <param name="id"></param>
        public virtual void FireSetCurrentCycleModeId(object obj, uint id)
        {
        }

        /// <summary>
        /// Данные классов управляемой модели. Необходимо вызывать в конструкторе производного класса.
        /// </summary>
        public unsafe McBaseGrip()
        {
            // The native grip data is created in the base constructor, so every derived
            // constructor, including the extension one, can rely on m_pGripData being set before
            // its own body runs.
            m_pGripData = McNetGripData.Create(this);
        }

        internal unsafe McNetGripData* m_pGripData;

        internal MoveGripsDelegate MoveGrips;
    }

    

    /// <summary>
    /// Захват
    /// </summary>
    /// <typeparam name="T">Тип обекта</typeparam>
    public partial class McSmartGrip<T> : McBaseGrip
    {
        /// <summary>
        /// Переопределение геттера, необходимо проверять null
        /// </summary>
        internal T getEnt(object obj)
        {
            // default(T) is what handlers receive when the sender is not a T, so every delegate
            // must check for null when T is a reference type.
            T x = default(T);

            try
            {
                // A failed cast is swallowed rather than thrown, so a handler registered for the
                // wrong entity type gets default(T) instead of an exception.
                x = (T)obj;
            }
            catch (System.InvalidCastException)
            {
            }

            return x;
        }

        /// <summary>
        /// Конструктор захвата из расширения
        /// </summary>
        internal unsafe McSmartGrip(McGripData* pExtGripData)
        {
            // A null extension pointer leaves the grip data as the base constructor created it.
            if (pExtGripData != null)
                m_pGripData->InitFromExt(pExtGripData);
        }

        ///<summary>
        /// Конструктор захвата
        ///</summary>
        ///<param name="position">
        /// Координата захвата который нужно создать
        ///</param>
        public McSmartGrip(Point3d position)
            : base(position)
        {
        }

        ///<summary>
        /// Конструктор захвата, с сохранением обработчика MoveGrip захвата
        ///</summary>
        ///<param name="position">
        /// Координата захвата который нужно создать
        ///</param>
        ///<param name="move">
        /// Метод, который будет переопределять захвату анонимный обработчик при создании.
        ///</param>
        public McSmartGrip(Point3d position, MoveGripDelegate move) : base(position) { MoveGrip = move; }

        ///<summary>
        /// Конструктор захвата, с установкой порядка добавления, сохранением обработчика MoveGrip захвата
        ///</summary>
        ///<param name="id">
        /// Id захвата в котором будет задавать его порядок во время вызова McEntity.GetGripPoints
        ///</param>
        ///<param name="position">
        /// Координата захвата который нужно создать
        ///</param>
        ///<param name="move">
        /// Метод, который будет переопределять захвату анонимный обработчик при создании.
        ///</param>
        public McSmartGrip(int id, Point3d position, MoveGripDelegate move) : base(id, position) { MoveGrip = move; }

        #region Делегаты

        /// <summary>
        /// Обработка события сдвига захвата
        /// </summary>
        public delegate void MoveGripDelegate(T obj, McBaseGrip grip, Vector3d offset);
        /// <summary>
        /// Обработка события сдвига захвата
        /// </summary>
        public MoveGripDelegate MoveGrip;

        /// <summary>
        /// Обработка события задания горячей клавиши
        /// </summary>
        public delegate void OnCommandDelegate(T obj, int commandId, McBaseGrip grip);
        /// <summary>
        /// Обработка события задания горячей клавиши
        /// </summary>
        public OnCommandDelegate OnCommand;

        /// <summary>
        /// Обработка события вызова контекстного меню для захвата
        /// </summary>
        public delegate void GetContextMenuDelegate(T obj, McBaseGrip grip, List<ContextMenuItem> MenuItems);
        /// <summary>
        /// Обработка события вызова контекстного меню для захвата
        /// </summary>
        public GetContextMenuDelegate GetContextMenu;

        /// <summary>
        /// Обработка события передвижения мыши
        /// </summary>
        public delegate void MouseMoveDelegate(T obj, InputEventArgs entInfo, McBaseGrip grip, Vector3d offset);
        /// <summary>
        /// Обработка события передвижения мыши
        /// </summary>
        public MouseMoveDelegate MouseMove;

        /// <summary>
        /// Устаревшие
        /// </summary>
        public delegate void GetCycleModesDelegate(T obj, McBaseGrip grip, out List<McCycleGripMode> gripModes);
        /// <summary>
        /// Устаревшие
        /// </summary>
        public GetCycleModesDelegate GetCycleModes;
        /// <summary>
        /// Устаревшие
        /// </summary>
        public delegate void GetCurrentCycleModeIdDelegate(T obj, McBaseGrip grip, out uint id);
        /// <summary>
        /// Устаревшие
        /// </summary>
        public GetCurrentCycleModeIdDelegate GetCurrentCycleModeId;
        /// <summary>
        /// Устаревшие
        /// </summary>
        public delegate void GetCycleModeDelegate(T obj, McBaseGrip grip, uint id, out McCycleGripMode gripMode);
        /// <summary>
        /// Устаревшие
        /// </summary>
        public GetCycleModeDelegate GetCycleMode;
        /// <summary>
        /// Устаревшие
        /// </summary>
        public delegate void SetCurrentCycleModeIdDelegate(T obj, McBaseGrip grip, uint id);
        /// <summary>
        /// Устаревшие
        /// </summary>
        public SetCurrentCycleModeIdDelegate SetCurrentCycleModeId;

        #endregion

        #region Переопределение

        #region Обработка событий
        /// <summary>
        /// См. описание в McBaseGrip
        /// </summary>
        public override void FireMoveGrip(object Context, Vector3d offset)
        {
            // Each Fire method does nothing when its delegate is unset, so a grip only reacts to
            // the events it was given handlers for.
            if (null != MoveGrip)
                MoveGrip(getEnt(Context), this, offset);
        }

        /// <summary>
        /// См. описание в McBaseGrip
        /// </summary>
        public override void FireMouseMove(object Context, InputEventArgs entInfo, Vector3d offset)
        {
            if (null != MouseMove)
                MouseMove(getEnt(Context), entInfo, this, offset);
        }

        /// <summary>
        /// См. описание в McBaseGrip
        /// </summary>
        public override void FireOnCommand(object obj, int cmd)
        {
            if (null != OnCommand)
                OnCommand(getEnt(obj), cmd, this);
        }

        /// <summary>
        /// См. описание в McBaseGrip
        /// </summary>
        public override void FireGetContextMenu(object obj, List<ContextMenuItem> items)
        {
            if (GetContextMenu != null)
                GetContextMenu(getEnt(obj), this, items);
        }

        #endregion

        #region Управление захватом

        /// <summary>
        /// См. описание в McBaseGrip
        /// </summary>
        public override void FireGetCycleModes(object obj, out List<McCycleGripMode> gripModes)
        {
            // The out value is reset first so that it holds null when no handler is attached,
            // since C# requires it to be assigned on every path.
            gripModes = null;
            if (GetCycleModes != null)
                GetCycleModes(getEnt(obj), this, out gripModes);
        }

        /// <summary>
        /// См. описание в McBaseGrip
        /// </summary>
        public override void FireGetCurrentCycleModeId(System.Object obj, out uint id)
        {
            // Zero is reported when no handler supplies a current mode id.
            id = 0;
            if (GetCurrentCycleModeId != null)
                GetCurrentCycleModeId(getEnt(obj), this, out id);
        }

        /// <summary>
        /// См. описание в McBaseGrip
        /// </summary>
        public override void FireGetCycleMode(object obj, uint id, out McCycleGripMode gripMode)
        {
            // Null is reported when no handler resolves the requested mode.
            gripMode = null;
            if (GetCycleMode != null)
                GetCycleMode(getEnt(obj), this, id, out gripMode);
        }

        /// <summary>
        /// См. описание в McBaseGrip
        /// </summary>
        public override void FireSetCurrentCycleModeId(object obj, uint id)
        {
            if (SetCurrentCycleModeId != null)
                SetCurrentCycleModeId(getEnt(obj), this, id);
        }
        #endregion

        #endregion
    }

    ///<summary>
    /// Информация о класте захватов
    ///</summary>
    public class GripPointsInfo
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        internal GripPointsInfo()
        {
            // A fresh info object describes a normal grip request; the stretch flag is set
            // internally only for stretch requests.
            isStretch = false;
        }
        
        /// <summary>
        /// Добавляет захват в объект.
        /// </summary>
        /// <param name="grip">Захват</param>
        public void AppendGrip(McBaseGrip grip)
        {
            // The list is created lazily, so an info object that never receives grips allocates
            // nothing until Grips or AppendGrip is used.
            if (list == null)
            {
                list = new List<McBaseGrip>();
            }

            list.Add(grip);
        }

        /// <summary>
        /// Шаг сетки.
        /// </summary>
        public double GripGridStep 
        { 
            get 
            { 
                return gripGridStep; 
            } 
        }
        /// <summary>
        /// Направление взгляда.
        /// </summary>
        public Vector3d ViewDirection
        {
            get 
            { 
                return viewDir; 
            }
        }

        /// <summary>
        /// True если это сатнция растяннем
        /// </summary>
        public bool IsGetStretchPoints
        {
            // U1 marshals the bool as a single byte for the native caller.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return isStretch;
            }
        }

        /// <summary>
        /// Вернет список грипов
        /// </summary>
        public List<McBaseGrip> Grips
        {
            get
            {
                // Grips never returns null; the same list that AppendGrip fills is returned, so
                // additions through either path share one collection.
                if(list == null)
                {
                    list = new List<McBaseGrip>();
                }
                return list;
            }
        }

        internal List<McBaseGrip> list;
        internal double gripGridStep;
        internal Vector3d viewDir;
        internal bool isStretch;
        public MoveGripsDelegate MoveGrips;
    };

    ///<summary>
    /// Класс захвата для контуров элементов
    ///</summary>
    public partial class McContourSmartGrip<T> : McSmartGrip<T>
    {
        /// <summary>
        /// Типы захватов
        /// </summary>
        public enum ContourGripModeId
        {
            /// <summary>
            /// Стандартный захват
            /// </summary>
            kNormalStretch,
            /// <summary>
            /// Добавить вершину, нажатием CTRL
            /// </summary>
            kAddVertex,
            /// <summary>
            /// Убрать вершину, нажатием CTRL
            /// </summary>
            kRemoveVertex,
            /// <summary>
            /// Захват для замены отрезка на дугу, нажатием CTRL
            /// </summary>
            kLine2Arc,
            /// <summary>
            /// Захват для замены дуги на отрезок, нажатием CTRL
            /// </summary>
            kArc2Line
        };

        /// <summary>
        /// Текущий тип захвата
        /// </summary>
        public ContourGripModeId m_ModeId;
        /// <summary>
        /// Номер контура
        /// </summary>
        public int m_idxContour;
        /// <summary>
        /// Можно ли убрать точку из данного захвата
        /// </summary>
        public bool m_bEnableRemoveMode;
        /// <summary>
        /// Номер отрезка
        /// </summary>
        public int m_idxSegment;
        /// <summary>
        /// Номер вершины
        /// </summary>
        public int m_idxVertex;
        /// <summary>
        /// Захват для отрезка (true) или для вершины (false)
        /// </summary>
        public bool m_bMiddleGrip;
        /// <summary>
        /// Вид отрезка
        /// </summary>
        public SegPlType m_segType;

        /// <summary>
        /// Номер контура к которому относится захват
        /// </summary>
        public int IndexContour { get { return m_idxContour; } }
        /// <summary>
        /// Номер вершины если захват для вершины (m_bMiddleGrip = false) 
        /// </summary>
        public int IndexVertex { get { return m_idxVertex; } }
        /// <summary>
        /// Номер отрезка если захват для отрезка (m_bMiddleGrip = true)
        /// </summary>
        public int IndexSegment { get { return m_idxSegment; } }
        /// <summary>
        /// Режим
        /// </summary>
        public ContourGripModeId ModeId { get { return m_ModeId; } }

        /// <summary>
        /// Конструктор захвата
        /// </summary>
        /// <param name="idxContour">Номер контура</param>
        /// <param name="idxSeg">Номер отрезка</param>
        /// <param name="st">Вид отрезка</param>
        /// <param name="id">Номер захвата</param>
        /// <param name="position">Позиция захвата</param>
        /// <param name="appearance">Отображение захвата</param>
        /// <param name="move">Обработчик сдвига захвата</param>
        public McContourSmartGrip(int idxContour, int idxSeg, SegPlType st,int id, Point3d position, GripAppearance appearance, MoveGripDelegate move)
            : base(id, position, appearance, 0.0, "", move)
        {
            // This constructor always builds a segment grip: the vertex index is -1 and
            // m_bMiddleGrip is true, so IndexVertex is meaningless here.
            m_idxContour = idxContour;
            m_idxVertex = -1;
            m_idxSegment = idxSeg;
            m_segType = st;
            m_bMiddleGrip = true;
            // onCreate resets m_bEnableRemoveMode to true, so callers must set the remove flag
            // after construction, as GetGrips4Contour does.
            onCreate();
        }

        /// <summary>
        /// Конструктор захвата вершины
        /// </summary>
        public McContourSmartGrip(int idxContour, int idxVertex, int id, Point3d position, MoveGripDelegate move)
            : base(id, position, move)
        {
            m_idxContour = idxContour;
            m_idxVertex = idxVertex;
            m_idxSegment = -1;
            m_bMiddleGrip = false;
            onCreate();
        }

        /// <summary>
        /// Возвращает захваты контура
        /// </summary>
        /// <param name="contour">Контур</param>
        /// <param name="idxContour">Номер контура</param>
        /// <param name="idStartGrip">Стартовый номер захвата</param>
        /// <param name="move">Обработчик сдвига захвата</param>
        /// <returns></returns>
        public static List<McContourSmartGrip<T>> GetGrips4Contour(Polyline3d contour, int idxContour, int idStartGrip, MoveGripDelegate move)
        {
            List<McContourSmartGrip<T>> grips = new List<McContourSmartGrip<T>>();

            // A null contour yields an empty list rather than an exception.
            if (null == contour)
                return grips;

            int cntSegments = contour.Segments.Count;

            // Vertex removal is allowed only while enough segments remain: a closed contour needs
            // more than 3 segments, an open one more than 2. For example, a closed square has 4
            // segments and allows removal, while a closed triangle has 3 and does not.
            bool bEnableRemove = cntSegments > 3;
            if (!contour.IsClosed())
                bEnableRemove = cntSegments > 2;
            // Grip ids run consecutively from idStartGrip, first over all vertices and then over
            // the segments that receive a grip, so the next free id is idStartGrip plus the
            // returned count.
            int gripId = idStartGrip;

            // The tolerance of 0.0001 is used only to find the start and end parameters on arcs.
            Tolerance tol = new Tolerance(0.0001);
            List<Point3d> points = new List<Point3d>(0);
            contour.Points.GetGripPoints(out points);

            int cntVertexes = contour.Points.Count;
            // Vertex grips come first in the list, one per point, so the index k matches
            // contour.Points.
            for (int k = 0; k < cntVertexes; k++)
            {
                McContourSmartGrip<T> vertexGrip = new McContourSmartGrip<T>(idxContour, k, gripId++, contour.Points[k], move);
                vertexGrip.m_bEnableRemoveMode = bEnableRemove;
                grips.Add(vertexGrip);
            }

            for (int i = 0; i < cntSegments; i++)
            {
                SegPlType tseg = contour.Segments.SegType((uint)i);
                // Only line and arc segments get middle grips; any other segment type is skipped
                // without using up an id.
                if (tseg == SegPlType.sgLine)
                {
                    LineSeg3d line = contour.Segments[i] as LineSeg3d;
                    if (!(null == line))
                    {
                        Point3d start = line.StartPoint;
                        Point3d end = line.EndPoint;
                        // For example, a segment from (0,0,0) to (4,2,0) gets its middle grip at
                        // (2,1,0).
                        Point3d middle = start + (end - start) * 0.5;

                        McContourSmartGrip<T> middleGrip = new McContourSmartGrip<T>(idxContour, i, SegPlType.sgLine, gripId++, middle, GripAppearance.Rectangle, move);
                        Vector3d direction = end - start;
                        // The grip direction is the unit tangent along the segment; a zero-length
                        // segment gives a zero vector here.
                        middleGrip.Direction = direction.GetNormal();
                        middleGrip.m_bEnableRemoveMode = bEnableRemove;
                        grips.Add(middleGrip);
                    }
                }
                else if (tseg == SegPlType.sgArc)
                {
                    CircArc3d arc = contour.Segments[i] as CircArc3d;
                    if (!(null == arc))
                    {
                        double pStart = arc.ParamOf(arc.StartPoint, tol);
                        double pEnd = arc.ParamOf(arc.EndPoint, tol);

                        List<Vector3d> derivatives = null;
                        // The grip sits at the middle parameter of the arc; one derivative is
                        // requested so that the tangent there can become the grip direction.
                        Point3d middle = arc.EvalPoint((pStart + pEnd) * 0.5, 1, ref derivatives);
                        // Without a derivative no direction can be set, so no grip is added for
                        // this arc and no id is spent.
                        if (null != derivatives && derivatives.Count != 0)
                        {
                            McContourSmartGrip<T> middleGrip = new McContourSmartGrip<T>(idxContour, i, SegPlType.sgArc, gripId++, middle, GripAppearance.Rectangle, move);
                            Vector3d direction = derivatives[0];
                            middleGrip.Direction = direction.GetNormal();
                            middleGrip.m_bEnableRemoveMode = bEnableRemove;
                            grips.Add(middleGrip);
                        }
                    }
                }
            }

            return grips;
        }

        #region Технические вспомогательные функции
        void onCreate()
        {
            m_ModeId = ContourGripModeId.kNormalStretch;

            m_bEnableRemoveMode = true;

            // Cycle-mode handlers are bound to this instance, so each contour grip tracks its own
            // mode.
            GetCycleModes = OnGetCycleModes;
            GetCurrentCycleModeId = OnGetCurrentCycleModeId;
            GetCycleMode = OnGetCycleMode;
            SetCurrentCycleModeId = OnSetCurrentCycleModeId;
        }
        private void OnGetCurrentCycleModeId(T obj, McBaseGrip grip, out uint id)
        {
            // The mode id is the enum's ordinal, from kNormalStretch 0 to kArc2Line 4.
            id = (uint)m_ModeId;
        }
        private void OnSetCurrentCycleModeId(T obj, McBaseGrip grip, uint id)
        {
            // Segment grips accept stretch, add-vertex and line/arc conversion; vertex grips
            // accept stretch, add-vertex and remove. Any other id is ignored and the current mode
            // stays.
            if (m_bMiddleGrip)
            {
                switch (id)
                {
                    case (uint)ContourGripModeId.kNormalStretch:
                    case (uint)ContourGripModeId.kAddVertex:
                    case (uint)ContourGripModeId.kLine2Arc:
                    case (uint)ContourGripModeId.kArc2Line:
                        {
                            m_ModeId = (ContourGripModeId)id;
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                switch (id)
                {
                    case (uint)ContourGripModeId.kNormalStretch:
                    case (uint)ContourGripModeId.kAddVertex:
                    case (uint)ContourGripModeId.kRemoveVertex:
                        {
                            m_ModeId = (ContourGripModeId)id;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Расширение класса McEntity для использования с .Net сборками
    /// </summary>
    [Serializable()]
    public partial class McCustomBase : McEntity,  IDeserializationCallback
    {
        internal McDbEntity m_NetDBE;
        internal bool m_bInTryModify;
        protected DBInfoSaver m_saver;
        [NonSerialized()]internal unsafe IMcNetMcEntity* m_pClass;
        
        /// <summary>
        /// Будет вызвана при десериализации объекта
        /// </summary>
        /// <param name="sender"></param>
        public virtual void OnDeserialization(object sender)
        {
            // Deserialization callbacks run only when a saver holds a stored "context" entry;
            // without one, OnDeserializedInternalMethod and the serialize event are skipped.
            if (m_saver != null && m_saver.m_loaded != null && m_saver.m_loaded.ContainsKey("context"))
            {
                //Запись в поле контекста - последовательность вызова аннотированных функций не гарантируется, поэтому используем словарь
                StreamingContext streamContext = (StreamingContext)m_saver.m_loaded["context"];
                // The internal handler runs before user methods marked OnDeserialized are fired,
                // so those methods see state it restores.
                OnDeserializedInternalMethod(streamContext);

                McRealObjectHelper.FireSerializeEvent(this, streamContext, typeof(OnDeserializedAttribute));
            }
        }

        /// <summary>
        /// Сброс указателя на COM объект
        /// </summary>
        /// <param name="bFromDispose"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override unsafe void mcs_reset([MarshalAsAttribute(UnmanagedType.U1)] bool bFromDispose)
        {
            // The cached native pointer is cleared before base reset so that GetImpObj fetches a
            // new one after any reuse; the cached DbEntity is dropped last.
            m_pClass = null;

            base.mcs_reset(bFromDispose);
            m_NetDBE = null;
        }

        /// <summary>
        /// CreateSaver keeps an existing saver, while SetRealObject always replaces it with one
        /// built without an owner.
        /// </summary>
        internal void CreateSaver() { if (m_saver == null) m_saver = new DBInfoSaver(this); }
        internal void ClearSaver() { m_saver = null; }

        internal void SetRealObject(object obj)
        {
            m_saver = new DBInfoSaver(null);
            m_saver.SetRealObject(obj);
        }

        [OnSerializing]
        internal void OnSerializingInternalMethod(StreamingContext context)
        {
            // For DWG serialization the saver is neither created nor cleared; other serializations
            // get a saver only while serializing.
            if (!McSerializationContext.IsDwgSerialize(context))
                CreateSaver();
        }

        [OnSerialized]
        internal void OnSerializedInternalMethod(StreamingContext context)
        {
            if (!McSerializationContext.IsDwgSerialize(context))
                ClearSaver();
        }

        internal unsafe IMcNetMcEntity* GetImpObj() {
            // The native pointer is looked up once and cached; the temporary reference is disposed
            // right after its pointer is taken.
            if (m_pClass == null)
            {
                NativeEntityRef icc = new NativeEntityRef((IUnknown*)this.GetIntPtr());
                m_pClass = icc.EntityPointer;
                icc.Dispose();
            }
            return m_pClass;
        }

        /// <summary>
        /// Resеrved
        /// </summary>
        [Browsable(false)]
        public bool IsTempObject
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // An object without a saver counts as temporary.
                if (m_saver == null)
                    return true;

                return m_saver.IsTempObject();
            }
        }

        /// <summary>
        /// Получить класс объекта по имени класса реализующего объект
        /// </summary>
        /// <param name="type">Имя класса реализующего объект</param>
        /// <returns>Класс объекта</returns>
        public static Guid GetTypeID(Type type)
        {
            object[] userDefineMaster = type.GetCustomAttributes(typeof(McImplementationAttribute), false);
            // A ClassID is returned only when the type carries exactly one
            // McImplementationAttribute, inherited attributes not counted; otherwise
            // McObjectId.Null is returned.
            if (userDefineMaster.Length == 1)
            {
                return ((McImplementationAttribute)userDefineMaster[0]).ClassID;
            }
            return (Guid)McObjectId.Null;
        }

        /// <summary>
        /// Полный класс объекта
        /// </summary>
        public override Guid ClassID
        {
            get
            {
                return McCustomBase.GetTypeID(GetType());
            }
        }

        /// <summary>
        /// Получить примитив объекта
        /// </summary>
        public override McDbEntity DbEntity
        {
            get
            {
                // The field is read once into a local so that the check and the return use the
                // same value; when it is null the base value is fetched and cached.
                var localDBEntity = m_NetDBE;
                if (localDBEntity != null)
                {
                    return localDBEntity;
                }
                McDbEntity temp = base.DbEntity;
                m_NetDBE = temp;
                return temp;
            }
        }

        /// <summary>
        /// Получить примитив объекта, совпадает с DbEntity
        /// </summary>
        public override McDbObject DbObject
        {
            get
            {
                return DbEntity;
            }
        }

        /// <summary>
        /// Поддержка оптимизации потока идентификаторов
        /// </summary>
        public virtual bool _SupportIdStreamOptimization
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Поддержка кэширования 3D модели
        /// </summary>
        public override bool Support3dModelCaching
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Обработка отрисовки объекта
        /// </summary>
        /// <param name="dc">Буфер отрисовки</param>
        public override void OnDraw(GeometryBuilder dc)
        {
        }

        /// <summary>
        /// Обработка обновления объекта
        /// </summary>
        public override hresult OnUpdate()
        {
            // eNotImpl from the default handlers tells the caller the entity does not handle the
            // event itself.
            return (hresult.eNotImpl);
        }

        /// <summary>
        /// Обработка трансформации объекта
        /// </summary>
        public virtual void OnTransform(Matrix3d tfm)
        {
        }

        /// <summary>
        /// Будет вызвана при событии объекта
        /// </summary>
        public override hresult OnEvent(McEntity.Events ev, object param)
        {
            return (hresult.eNotImpl);
        }

        /// <summary>
        /// Будет вызвана при расширенной разных событиях
        /// </summary>
        public override hresult OnEventEx(McEntity.EventsEx evEx, object param1, object param2)
        {
            return (hresult.eNotImpl);
        }

        /// <summary>
        /// Событие окончания редактирования
        /// </summary>
        /// <param name="pnt">Точка вставки</param>
        /// <param name="lFlag">
        /// EditFlags.EditStart - начало редактирования
        /// EditFlags.EditFinish - редактирование завершилось
        /// EditFlags.EditCancel - редактирование отменилось
        /// </param>
        public override hresult OnEdit(Point3d pnt, McEntity.EditFlags lFlag)
        {
            return (hresult.eNotImpl);
        }

        /// <summary>
        /// Стадии установки объекта
        /// </summary>
        /// <param name="lInsertType">
        /// PlaceStart - Начинаем установку
        /// PlaceModify - В процессе установки
        /// PlaceFinish - установка закончена
        /// </param>
        public override hresult PlaceObject(McEntity.PlaceFlags lInsertType)
        {
            return (hresult.eNotImpl);
        }

        /// <summary>
        /// Будет вызвана при уничтожении объекта
        /// </summary>
        public virtual void OnErase()
        {
        }

        /// <summary>
        /// Событие вызова команды взрыв
        /// </summary>
        /// <returns>возвращает нативные объекты посоянной модели</returns>
        public virtual List<McDbEntity> OnExplode()
        {
            return null;
        }

        /// <summary>
        /// Событие вызова команды МультиCAD взрыв
        /// </summary>
        /// <returns>возвращает геометрид посоянной модели</returns>
        public virtual List<EntityGeometry> OnGetExplodedGeometry()
        {
            return null;
        }

        /// <summary>
        /// Обработка события реактора постоянного объекта
        /// </summary>
        public virtual void OnPersistentReactor(McDbObject ent, [MarshalAs(UnmanagedType.U1)] bool Erased)
        {
        }

        /// <summary>
        /// Обработка расширенного события реактора постоянного объекта
        /// </summary>
        public virtual void OnPersistentReactorEx(McDbObject ent, ReactorsType RectionType)
        {
            // Only ObjErased maps to true; every other reactor type reaches OnPersistentReactor as
            // not erased.
            bool erased = RectionType == ReactorsType.ObjErased;
            OnPersistentReactor( ent, erased);
        }

        /// <summary>
        /// Возвращает трансформационную матрицу для объекта
        /// </summary>
        /// <param name="tfm">трансформационная матрицу</param>
        /// <returns>TRUE если объект независимый, иначе ZERO</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool GetECS(out Matrix3d tfm)
        {
            // False means the entity supplies no coordinate system of its own, and tfm is then the
            // default matrix.
            tfm = default(Matrix3d);
            return false;
        }

        /// <summary>
        /// Возвращает название свойства для данного идентификатора
        /// </summary>
        /// <param name="iGSMarker">Идентификатор геометрического состояния</param>
        /// <returns>Название свойства</returns>
        public virtual String GetProperyNameByGSMarker(Int32 iGSMarker)
        {
            return null;
        }

        /// <summary>
        /// Получает габаритный параллелепипед объекта
        /// </summary>
        /// <returns>габаритный параллелепипед</returns>
        public virtual BoundBlock GetBound()
        {
            return null;
        }
        /// <summary>
        /// Включает/выключает режим представления объекта в виде набора примитивов
        /// </summary>
        /// <param name="ent">Геометрия примитива</param>
        /// <param name="idsOnPrimitive">Свойства объекта в виде примитива</param>
        /// <returns>TRUE  - если объект переведен в режим примитива, иначе - FALSE
        /// FALSE - если объект был в режиме примитива и его состяние стерты</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SetAsPrimitive(EntityGeometry ent, List<McObjectId> idsOnPrimitive)
        {
            return false;
        }
        /// <summary>
        /// Позволяет переопределить поведение стандартных точек осмотра для созданного объекта 
        /// </summary>
        /// <param name="osnapMode">Точка вызова Osnap</param>
        /// <param name="pickPoint">Точка где был запущен Osnap</param>
        /// <param name="lastPoint">Последняя точка при запуске Osnap</param>
        /// <param name="objinfo">Массив точек осмотра</param>
        /// <returns>True если нужно использовать стандартные точки осмотра для объекта</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool OnGetOsnapPoints(OsnapMode osnapMode, Point3d pickPoint, Point3d lastPoint, List<Point3d> osnapPoints)
        {
            return false;
        }

        /// <summary>
        /// Возвращает представление объекта в виде примитива
        /// </summary>
        /// <returns>Геометрия</returns>
        public virtual EntityGeometry GetAsPrimitive()
        {
            return null;
        }

        /// <summary>
        /// Возвращает свойства объекта в виде примитива
        /// </summary>
        /// <returns>Свойства элементы</returns>
        public virtual List<McObjectId> GetObjectsOnPrimitive()
        {
            return null;
        }
        /// <summary>
        /// Прорисовка захватов, альтернативный метод (Более быстрый, лучше юзать его для захватов). Faster variant of OnGripPointsGet.
        /// </summary>
        /// <param name="info">Класс для заполнения информации</param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool GetGripPoints(GripPointsInfo info)
        {
            // False from the base tells the caller that this faster grip path is not implemented.
            return false;
        }

        /// <summary>
        /// Прорисовка захватов
        /// </summary>
        /// <returns>Возвращает список точек</returns>
        public override List<Point3d> OnGetGripPoints()
        {
            return null;
        }

        /// <summary>
        /// Обработка события минации захвата
        /// </summary>
        public override void OnMoveGripPoints(List<int> indices, Vector3d offset,[MarshalAs(UnmanagedType.U1)]bool IsStretchMode)
        {
        }

        /// <summary>
        /// Получить список элементов контекстного меню
        /// </summary>
        /// <returns>Список элементов контекстного меню</returns>
        public override System.Collections.Generic.List<ContextMenuItem> GetContextMenu()
        {
            return null;
        }

        /// <summary>
        /// Получить параметр по точки на объекте
        /// </summary>
        /// <param name="pnt">Точка</param>
        /// <returns>Параметр</returns>
        public virtual McGeomParam OnGetParamAtPoint(Point3d pnt)
        {
            return null;
        }

        /// <summary>
        /// Получает координату и геометрию точки по её параметру
        /// </summary>
        /// <param name="pnt">Координаты найденной точки</param>
        /// <param name="param">Параметр</param>
        /// <param name="geom">Локальная геометрия для найденного параметра</param>
        /// <returns></returns>
        public virtual hresult OnGetPointAtParam(ref Point3d pnt, McGeomParam param, ref EntityGeometry geom)
        {
            return (hresult.eNotImpl);
        }

        /// <summary>
        /// Получает уровень, необходимый для обновления
        /// </summary>
        /// <returns></returns>
        public virtual UpdateLevel OnQueryUpdateLevel()
        {
            return UpdateLevel.kNormal;
        }

        /// <summary>
        /// Удолить кэшированную графику
        /// </summary>
        public virtual void Invalidate()
        {
        }

        /// <summary>
        /// Переопределенный метод счейт геометрии(обновление при счейте)
        /// </summary>
        /// <param name="EntFrom">объект с которгого читаем геометрию</param>
        /// <param name="matchPropFlags">тип свойств который возмоно передать</param>
        /// <returns>true  - если успешно</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool OnMatchProperties(McEntity EntFrom, McEntity.MatchPropEnum matchPropFlags)
        {
            return false;
        }
    }
}

internal partial class NativeEntityRef : IDisposable {
    public unsafe IMcNetMcEntity* EntityPointer;

    /// <summary>
    /// The pointer is released both on explicit disposal and on finalization.
    /// </summary>
    private void FinalizePointer() {
        ReleasePointer();
    }

    public static unsafe implicit operator IMcNetMcEntity*(NativeEntityRef n) {
        return n.EntityPointer;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing) {
            ReleasePointer();
        }
        else {
            ReleasePointer();
        }

    }

    public void Dispose() {
        this.Dispose(true);
        // Finalization is suppressed because the pointer has already been released.
        System.GC.SuppressFinalize(this);
    }
}
