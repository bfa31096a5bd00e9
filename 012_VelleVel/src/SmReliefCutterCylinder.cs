using System;
using BelneNor;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using VelleVel.Resources;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using static Pelvira.Util;
using Pelvira.Mc3D;

namespace VelleVel
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// ЭК вырез на ребре или торце
    /// </summary>
    [CustomEntity(
        Strings.SmReliefCutterCylinder_guid,
        Strings.SmReliefCutterCylinder,
        Strings.SmReliefCutterCylinder_name)]
    public partial class SmReliefCutterCylinder : SmSheetMetalFeature, IReliefCutterCylinder
    {

        #region Поля и автосвойства

        //бег
        public bool isReverseDesign;
        //отгиб на торце
        public bool isBendOnEnd = false;
        /// <summary>
        /// Defaults for a new cutter: radius 3, cut type TERMINATED_IN_THICKNESS, and zero for both
        /// depths, the diameter and the width until they are set.
        /// </summary>
        public double m_radius = 3;

        public ReliefCutterType m_cutterType = ReliefCutterType.TERMINATED_IN_THICKNESS;
        public double m_depth1 = 0;
        public double m_depth2 = 0;
        public double m_diameter = 0;
        public double m_width = 0;

        /// <summary>
        /// ID параметров документа
        /// </summary>
        public McObjectId m_idVarDiameter;
        /// <summary>
        /// Ids of the document variables for width and the two depths, alongside the diameter id
        /// above.
        /// </summary>
        public McObjectId m_idVarWidth;
        public McObjectId m_idVarDepth1;
        public McObjectId m_idVarDepth2;


        //важно при изменении изменить версию
        ProfileContainer m_profileContainer;

        #endregion Поля и автосвойства

        #region Конструкторы

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public SmReliefCutterCylinder() : this(CreateObjectFlags.Default) { }

        /// <summary>
        /// Конструктор с флагами создания
        /// </summary>
        /// <param name="flags">Флаги создания</param>
        public SmReliefCutterCylinder(CreateObjectFlags flags) : base(6) //тип опорный компонент
        {
            OnCreate(flags);
        }

        #endregion Конструкторы

        #region Интерфейсы

        /// <summary>
        /// Статическое поле - уникальный идентификатор
        /// </summary>
        /// <remarks>Меняется только в этом файле!!!</remarks>
        public new static Guid TypeID { get { return McCustom3dFeature.GetTypeID(typeof(SmReliefCutterCylinder)); } }

        /// <summary>
        /// Системное название класса.
        /// </summary>
        /// <remarks>Будет использоваться для поиска ресурсов объекта,
        /// и для отображения в диалоге создания нового объекта "Пример 1".
        /// Может быль переопределено в каждом классе.</remarks>
        /// <remarks>В момент использования в const string добавлена к ней буква 'S'</remarks>
        public override string _SystemName { get { return nameof(SmReliefCutterCylinder); } }

        #endregion Интерфейсы

        #region Методы

        /// <summary>
        /// Алгоритм действий при создании экземпляра
        /// </summary>
        /// <param name="createObjectFlags">Флаги уже созданного объекта </param>
        void OnCreate(CreateObjectFlags createObjectFlags)
        {
            Name = Strings.SmReliefCutterCylinder;

            // The container must be registered with the base collection before the profile id is
            // set or read.
            m_profileContainer = new ProfileContainer();
            AddToGeometryContainerCollection(m_profileContainer);

            // Objects restored from an external reference keep the layer they were stored with;
            // only other objects are moved to the layer from parameter 22619.
            if (createObjectFlags != CreateObjectFlags.RestoredFromXref)
            {
                DbEntity.Layer = McParamManager.GetStringParam(22619); // выношу объекты на внешний слой
            }
            // Runs last, once the name, container and layer are in place.
            UpdateVariables();
        }
        #endregion Методы

    }

}
