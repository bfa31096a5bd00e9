using System;

using Pelvira.AplicationServices;
using Pelvira.Architecture.Properties;
using Pelvira.Architecture.Tools;
using Pelvira.Architecture.ViewModels;
using Pelvira.Constants;
using Pelvira.DatabaseServices;
using Pelvira.DataServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.Symbols;

namespace Pelvira.Architecture
{
    /// <summary>
    /// Объект Кровля
    /// </summary>
    [CustomEntity("C8F759B2-4DF4-4441-ACF7-98EE8410D9A2", "Roof", "Pelvira.Architecture.Properties.Resources.resources/RoofClassName")]
    public class McRoof : McSlabBase
    {
        #region Identification

        /// <summary>
        /// Старшая версия формата сериализации
        /// </summary>
        const int MajorVersion = 1;

        /// <summary>
        /// Младшая версия формата сериализации
        /// </summary>
        const int MinorVersion = 0;

        /// <summary>
        /// Получить уникальный идентификатор типа объекта
        /// </summary>
        public new static Guid TypeID
        {
            get { return GetTypeID(typeof(McRoof)); }
        }

        /// <summary>
        /// Является ли наклонным
        /// </summary>
        protected override bool IsSloping
        {
            get { return true; }
        }

        /// <summary>
        /// Возвращает локализованное назначение
        /// </summary>
        protected override string LocalizedDesignation
        {
            get { return Resources.Roof; }
        }

        /// <summary>
        /// Путь к файлу меток по умолчанию
        /// </summary>
        protected override string MarksDbPath
        {
            get { return "Architecture\\Roof_Marks"; }
        }

        #endregion

        /// <summary>
        /// Создать предмет кровли и запросить место размещения
        /// </summary>
        public static void CreateAndPlace()
        {
            new McRoof().PlaceObject();
        }

        #region constructors
        /// <summary>
        /// Конструктор объекта
        /// </summary>
        public McRoof() : this(CreateObjectFlags.Default)
        {
        }

        /// <summary>
        /// Конструктор объекта
        /// </summary>
        /// <param name="flags">Параметры создания объекта</param>
        public McRoof(CreateObjectFlags flags)
            : base(flags)
        {
        }
        #endregion

        #region Default Parameters

        /// <summary>
        /// Layer, colour, line weight and line type come from the classifier parameters listed in
        /// PropertyIds; the slope is set to 30.
        /// </summary>
        protected override void InitDefaultParameters()
        {
            McDbEntity entity = DbEntity;
            entity.Scale = McObjectManager.CurrentStyle.Scale;
            entity.DScale = McObjectManager.CurrentStyle.MeasureScale;
            entity.Layer = McParamManager.GetStringParam(PropertyIds.Layer);
            entity.Color = McParamManager.GetColorParam(PropertyIds.Color);
            entity.LineWeight = McParamManager.GetInt32Param(PropertyIds.LineWeight);
            string lineTypeName = McParamManager.GetStringParam(PropertyIds.LineType);
            // An empty line type name means the line type is taken from the object rather than set
            // by name.
            if (Util.IsEmpty(lineTypeName))
            {
                entity.LineType = LineTypes.ByObject;
            }
            else
            {
                entity.LineTypeName = lineTypeName;
            }

            SlopeAngle = 30;
        }
        #endregion

        #region Edit and Serialization
        /// <summary>
        /// Редактировать объект
        /// </summary>
        /// <param name="pnt">Точка выбранная пользователем при редактировании</param>
        /// <param name="editFlags">Причина вызова редактирования</param>
        public override hresult OnEdit(Point3d pnt, McEntity.EditFlags editFlags)
        {
            var editDialogViewModel = new RoofEditDialogViewModel(this);
            return OnEditCore(editDialogViewModel, pnt, editFlags);
        }

        /// <summary>
        /// Сериализация объекта Крыша
        /// </summary>
        /// <param name="info">Cтруктура данных</param>
        public override hresult OnMcSerialization(McSerializationInfo info)
        {
            // All slab data is written through the base part; the roof adds only a version stamp.
            info.Add(nameof(McSlabBase), this, typeof(McSlabBase));

            // This must agree with MajorVersion and MinorVersion, which the deserializer compares
            // against.
            info.AddVersion(1, 0);
            return hresult.S_OK;
        }

        /// <summary>
        /// Десериализация объекта Крыша
        /// </summary>
        /// <param name="info">Cтруктура данных</param>
        public override hresult OnMcDeserialization(McSerializationInfo info)
        {
            info.GetObject(nameof(McSlabBase), this, typeof(McSlabBase));

            // The base part is read before the version check, so a version failure leaves base
            // fields already loaded.
            if (!info.GetVersion(out var majorVersion, out var minorVersion))
            {
                return hresult.E_FAIL;
            }

            if (majorVersion > MajorVersion)
            {
                return hresult.E_SER_DESERIALIZE_VERSION;
            }

            // Only major version 1 is accepted; any lower major version fails with E_FAIL instead
            // of being read.
            if (majorVersion == 1)
            {
                return hresult.S_OK;
            }

            return hresult.E_FAIL;
        }
        #endregion

        /// <summary>
        /// Идентификаторы свойств по умолчанию
        /// </summary>
        public static class PropertyIds
        {
            /// <summary>
            /// Id параметра слоя в классификаторе
            /// </summary>
            public const int Layer = 28400;

            /// <summary>
            /// Id параметра цвета в классификаторе
            /// </summary>
            public const int Color = 28401;

            /// <summary>
            /// Id параметра толщины линии в классификаторе
            /// </summary>
            public const int LineWeight = 28402;

            /// <summary>
            /// Id параметра типа линии в классификаторе
            /// </summary>
            public const int LineType = 28403;
        }
    }
}
