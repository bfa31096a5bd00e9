/*
 * Defines the slab entity, which adds a slab type to the shared slab behaviour of McSlabBase.
 * CreateAndPlace constructs an instance and starts placement. InitDefaultParameters takes scale
 * from the current style and takes colour, line weight, layer and line type from the parameter
 * manager, using the PropertyIds keys. CreateDynamicProperties appends a type property that reads
 * and writes Type through TypeDynamicProperty. On save, the base state is written first, then the
 * version, then the type, and loading reads them back in that same order.
 */
using Pelvira;
using Pelvira.Architecture.Tools;
using Pelvira.Architecture.ViewModels;
using Pelvira.Constants;
using Pelvira.CustomObjectBase;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using System;
using System.Collections.Generic;
using AppServices = Pelvira.AplicationServices.McParamManager;
using Resources = Pelvira.Architecture.Properties.Resources;

namespace Pelvira.Architecture
{
    [CustomEntity(
        "B03BAB08-646B-4A8E-9D8F-6D1AFD315570",
        "Slab",
        "Pelvira.Architecture.Properties.Resources.resources/SlabClassName")]
    public class McSlab : McSlabBase
    {
        // Текущая версия типа для правильной сериализации/десериализации
        private const int MajorVersion = 1;
        /// <summary>
        /// Only the major number affects loading: OnMcDeserialization returns e_MakeMeProxy for a
        /// major above 1 and reads the type only for major 1. The minor number is written but never
        /// checked.
        /// </summary>
        private const int MinorVersion = 0;

        /// <summary>
        /// Saved under the key "SlabType" after the base state; until it is set or loaded it holds
        /// the enum's zero value.
        /// </summary>
        private SlabType _type; // Тип плиты

        /// <summary>
        /// Passes flags 0, so no CreateObjectFlags bits are set on the base constructor.
        /// </summary>
        public McSlab() : this(0)
        {
        }

        public McSlab(CreateObjectFlags flags) : base(flags)
        {
        }

        /// <summary>
        /// Looked up on every access through McCustomBase.GetTypeID for this exact type.
        /// </summary>
        public static Guid TypeID => McCustomBase.GetTypeID(typeof(McSlab)); // Уникальный идентификатор типа

        /// <summary> Тип плиты перекрытия. </summary>
        [System.ComponentModel.Browsable(false)] // Скрывает в стандартном окне свойств объекта
        public SlabType Type
        {
            get => _type;
            set
            {
                // An unchanged value returns without calling TryModify, so assigning the current
                // type opens no modification.
                if (_type != value)
                {
                    // If TryModify returns false, the old type is kept and the setter gives no
                    // sign of it.
                    if (!TryModify())
                        return;

                    _type = value;
                }
            }
        }

        protected override bool IsSloping => false;
        protected override string LocalizedDesignation => Resources.Slab; // Локализованное наименование для спецификаций
        /// <summary>
        /// The doubled backslash is a C# escape, so the path holds a single backslash.
        /// </summary>
        protected override string MarksDbPath => "Architecture\\Slab_Marks"; // Путь в БД маркировок

        /// <summary> Создает и размещает объект в чертеже. </summary>
        public static void CreateAndPlace()
        {
            // Создание экземпляра и вызов стандартного метода размещения PelviRa
            ((McEntity)new McSlab()).PlaceObject();
        }

        // Собственные динамические свойства
        protected override List<McDynamicProperty> CreateDynamicProperties()
        {
            List<McDynamicProperty> base_list = base.CreateDynamicProperties();

            // When the base returns null, no type property is added and null is passed on to the
            // caller.
            if (base_list != null)
            {
                // Добавляем специфическое свойство "Тип плиты"
                base_list.Add(new TypeDynamicProperty(this));
            }

            return base_list;
        }

        // Инициализация параметров по умолчанию
        protected override void InitDefaultParameters()
        {
            McDbEntity dbEntity = DbEntity;

            // Масштаб параметров
            dbEntity.Scale = McObjectManager.CurrentStyle.Scale;
            // DScale comes from the style's MeasureScale, while Scale comes from its Scale.
            dbEntity.DScale = McObjectManager.CurrentStyle.MeasureScale;

            // Параметры из менеджера параметров
            dbEntity.Color = AppServices.GetColorParam(PropertyIds.Color);
            // Each parameter is fetched by its PropertyIds key, for example LineWeight uses key
            // 28233.
            dbEntity.LineWeight = AppServices.GetInt32Param(PropertyIds.LineWeight);
            dbEntity.Layer = AppServices.GetStringParam(PropertyIds.Layer);

            string strParam = AppServices.GetStringParam(PropertyIds.LineType);
            // An empty line-type name falls back to LineTypes.ByObject instead of being stored as
            // an empty name.
            if (Util.IsEmpty(strParam))
                dbEntity.LineType = LineTypes.ByObject;
            else
                dbEntity.LineTypeName = strParam;            
        }

        // Метод редактирования параметров
        public override hresult OnEdit(
            Point3d pnt,
            McEntity.EditFlags editFlags)
        {
            // The view model is bound to this slab, and the base OnEditCore runs the editing with
            // it.
            SlabEditDialogViewModel vm = new SlabEditDialogViewModel(this);
            return OnEditCore(vm, pnt, editFlags);
        }

        // Сериализация и десериализация
        public override hresult OnMcDeserialization(McSerializationInfo info)
        {
            // Base state is read before the version because OnMcSerialization adds "McSlabBase"
            // before AddVersion.
            info.GetObject("McSlabBase", this, typeof(McSlabBase));

            if (!info.GetVersion(out int major, out int minor))
                return hresult.e_Fail;

            // For example, major 2 gives e_MakeMeProxy, major 1 reads the type, and major 0
            // reaches the default branch and gives e_Fail.
            if (major > 1)
                return hresult.e_MakeMeProxy; // Ошибка версии

            switch (major)
            {
                case 1:
                    {
                        if (!info.GetValue("SlabType", out object oType))
                            return hresult.e_Fail;
                        // Assigns the field directly, so loading skips the Type setter and its
                        // TryModify call.
                        _type = (SlabType)oType;
                        break;
                    }

                default:
                    return hresult.e_Fail;
            }

            return hresult.s_Ok;
        }

        public override hresult OnMcSerialization(McSerializationInfo info)
        {
            // The write order (base, version, "SlabType") must stay in line with the read order in
            // OnMcDeserialization.
            info.Add("McSlabBase", this, typeof(McSlabBase));

            info.AddVersion(MajorVersion, MinorVersion);

            info.Add("SlabType", Type);
            return hresult.s_Ok;
        }

        #region Выделенные типы (DynamicPropertyNames, PropertyIds, Type) 

        /// <summary> Динамическое свойство для Типа плиты. </summary>
        internal class TypeDynamicProperty : Architecture.DynamicProperties.EnumDynamicProperty<McSlab, SlabType>
        {
            /// <summary>
            /// This is the same string as DynamicPropertyNames.Type and the serialization key for
            /// the type.
            /// </summary>
            public const string PropertyName = "SlabType";

            public TypeDynamicProperty(McSlab owner)
                : base(owner, PropertyName, Resources.TypeProperty_DisplayName, null, string.Empty)
            {
            }

            public override ExAttributesProperties ExtendedAtributes => ExAttributesProperties.EA_ACCEPTS_STD_DESIGNATION;

            protected override SlabType GetValueBase() => Owner.Type;

            /// <summary>
            /// Returns true even when Owner.Type kept its old value because TryModify refused.
            /// </summary>
            protected override bool SetValueBase(SlabType value)
            {
                Owner.Type = value;
                return true;
            }
        }

        /// <summary> Имена динамических свойств. </summary>
        public static class DynamicPropertyNames
        {
            /// <summary>
            /// Must stay equal to TypeDynamicProperty.PropertyName so that lookups by name find the
            /// type property.
            /// </summary>
            public const string Type = "SlabType";
        }

        /// <summary> Константы ID для параметров. </summary>
        public static class PropertyIds
        {
            /// <summary>
            /// These are the keys InitDefaultParameters passes to the parameter manager getters.
            /// </summary>
            public const int Layer = 28231;
            public const int Color = 28232;
            public const int LineWeight = 28233;
            public const int LineType = 28234;
        }
        #endregion
    }
}
