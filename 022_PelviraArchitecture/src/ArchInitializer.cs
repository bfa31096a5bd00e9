/*
 * Sets up the architecture module when it loads. Initialize applies the host culture to the
 * module's resource classes, subscribes to the global object-appended and object-edit events,
 * registers slab and roof types as storable containers, and registers the module's commands. When
 * an object of an embeddable type is appended, it is looked up, and if a slab surrounds the centre
 * of its bounding box, its id is added to that slab's embedded elements. Terminate removes both
 * event handlers and releases room form state, so it must follow Initialize on the same instance.
 */
namespace Pelvira.Architecture
{
    /// <summary>
    /// Выполняет операции, необходимые для работы
    /// с объектами, принадлежащими данному модулю.
    /// </summary>
    public class ArchInitializer : Runtime.IUIExtensionApplication
    {
        #region IUIExtensionApplication

        /// <summary>
        /// Выполняет операции, необходимые для работы
        /// с объектами, принадлежащими данному модулю.
        /// </summary>
        public void Initialize()
        {
            // The culture is read once and then given to every resource class, so their lookups
            // use the same language instead of each falling back to the thread UI culture.
            var developerLanguage = AplicationServices.McContext.GetCulture();

            Properties.Resources.Culture = developerLanguage;
            FloorsExplicationResources.Culture = developerLanguage;
            Controls.OpeningsSpecificationResources.Culture = developerLanguage;
            Controls.RoomDialogResources.Culture = developerLanguage;
            RoomsExplicationResources.Culture = developerLanguage;
            Controls.RoomsTableResources.Culture = developerLanguage;

            #region Встраивать добавленные объекты в окружающую плиту
            // The handler is bound to this instance, so only Terminate on this same instance
            // detaches it.
            AplicationServices.GlobalEvents.ObjectAppended
                += OnObjectAppended;
            #endregion
            #region Зарегистрировать редактирование помещений
            AplicationServices.GlobalEvents.EditObjects += Controls.RoomForm.RoomsEdit;
            #endregion
            #region Зарегистрировать тип McSlab в доступных контейнерах объектов, чтобы его можно было сохранить в локальную базу данных
            // Registration ties the slab type id to its database manager id, so slabs can be saved
            // to the local database.
            NativeMethods.RegisterEntityObjectContainer(McSlab.TypeID, McSlabDataBaseObjectManager.TypeID, "DB\\Architecture\\Slabs", "Slab");
            #endregion
            #region Зарегистрировать тип McRoof в доступных контейнерах объектов, чтобы его можно было сохранить в локальную базу данных
            NativeMethods.RegisterEntityObjectContainer(McRoof.TypeID, McRoofDataBaseObjectManager.TypeID, "DB\\Architecture\\Roofs", "Roof");
            #endregion
            #region Зарегистрировать команды
            AplicationServices.McContext.RegisterCommand(CommandNames.CreateSlab, McSlab.CreateAndPlace, Runtime.CommandFlags.Interruptible);
            AplicationServices.McContext.RegisterCommand(CommandNames.CreateRoof, McRoof.CreateAndPlace, Runtime.CommandFlags.Interruptible);
            AplicationServices.McContext.RegisterCommand("convertToRooms", Commands.OldRoomsToNewRoomsCommand.OldRoomsToNewRooms, Runtime.CommandFlags.Redraw);
            AplicationServices.McContext.RegisterCommand("EquipmentList", Commands.ListOfEquipmentCommand.EquipmentList, Runtime.CommandFlags.Redraw);

            AplicationServices.McContext.RegisterCommand(CommandNames.ImportIfcPlans, FloorPlans.FloorPlansMethods.IfcImportPlans, Runtime.CommandFlags.Embed);
            #endregion
        }

        /// <summary>
        /// Выполняет операции, необходимые для работы с интерфейсом.
        /// </summary>
        public void InitializeUI()
        { }

        /// <summary>
        /// Освобождает ресурсы объектов, принадлежащих данному модулю.
        /// </summary>
        public void Terminate()
        {
            #region Отключить встраивание добавленных объектов в окружающую плиту
            AplicationServices.GlobalEvents.ObjectAppended
                -= OnObjectAppended;
            #endregion
            #region Освободить ресурсы класса RoomForm
            // The edit handler is detached before RoomUninit releases the room form's state.
            AplicationServices.GlobalEvents.EditObjects -= Controls.RoomForm.RoomsEdit;
            Controls.RoomForm.RoomUninit();
            #endregion
        }

        /// <summary>
        /// Event adapter only; all filtering and embedding happen in TryEmbedInSurroundingSlab.
        /// </summary>
        private void OnObjectAppended(object sender, AplicationServices.ObjectEventArgs arg)
        {
            TryEmbedInSurroundingSlab(sender, arg);
        }

        /// <summary>
        /// Пытается вложить добавленный элемент в окружающую плиту.
        /// Работает только для типов элементов, указанных в <see cref="SlabEmbeddableObjectTypes"/>
        /// </summary>
        private void TryEmbedInSurroundingSlab(object sender, AplicationServices.ObjectEventArgs arg)
        {
            // The cheap type check runs first, so objects of other types, such as walls, never
            // reach the database lookup.
            if (!arg.IsObjectType(SlabEmbeddableObjectTypes))
                return;

            McObject obj = arg.ObjectId.GetObject();
            if (obj == null) return;

            DatabaseServices.McDbEntity dbObj = obj.Cast<DatabaseServices.McDbEntity>();
            if (dbObj == null) return;

            // Only the bounding box centre is tested. An element whose centre lies outside every
            // slab is not embedded, even when it partly overlaps one.
            McObjectId surroundingSlabId = DatabaseServices.InputJig.AreaManager.GetAreaObjectAround(dbObj.BoundingBox.Center, McSlab.TypeID);
            McSlab surroundingSlabObj = surroundingSlabId.GetObjectOfType<McSlab>();
            if (surroundingSlabObj == null)
                return;

            // The slab keeps the element's id rather than the object itself.
            surroundingSlabObj.EmbeddedElements.Add(arg.ObjectId);
        }

        /// <summary>
        /// CreateSlab, CreateRoof and ImportIfcPlans are the names used when Initialize registers
        /// commands.
        /// </summary>
        public static class CommandNames
        {
            public static string IfcImport = "IfcImportSb";
            public static string IfcExport = "IfcExportSb";
            public static string CreateSlab = "Slab";
            public static string CreateRoof = "Roof";
            public static string ArchPlaceStyle = "arch_place_style";
            public static string FloorPlanOccurence = "archObjectOcurrence";

            /// <summary>
            /// This name is taken from BimAccess.CommandNames instead of a local literal.
            /// </summary>
            public static string ImportIfcPlans = BimAccess.CommandNames.ImportIfcPlans;
        }
        /// <summary>
        /// Типы объектов, которые могут быть встроены в окружающую плиту, если они будут созданы над этой плитой.
        /// </summary>
        static readonly System.Guid[] SlabEmbeddableObjectTypes = { McPTStair.TypeID, Objects.McParametricObject.TypeID };
        #endregion
    }
}
