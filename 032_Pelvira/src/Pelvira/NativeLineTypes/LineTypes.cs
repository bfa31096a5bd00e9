namespace Pelvira.NativeLineTypes
{
	public enum LineTypes
	{
		/// <summary>
		/// The -1 starts the list so name lookup works; 0 is the first real line type and is not
		/// the same as the undefined or hidden marker.
		/// </summary>
		SYSTEM_BYOBJECT = -1, //вначале "-1", чтоб NAMEtoLT срабатывало. Но константа уже для себя. (т.е. "0" будет первым реальным ЛТ). Отличается от MC_UNDEFINED_LINETYPE & LINETYPE_HIDDEN
		BYOBJECT = 0,

		// ГРАНИЦЫ
		BORDER_NO_BARRIER = 1, // Граница без ограждения
		BORDER_ROCK_LESS_ONE_METER = 2, // Граница ограждения высотой до 1м. Из скального грунта
		BORDER_ROCK_MORE_ONE_METER = 3, // Граница ограждения высотой выше 1м. Из скального грунта
		BORDER_BRICK_MORE_ONE_METER = 4, // Граница ограждения выше 1м кирпичная
		BORDER_METAL_FULL = 5, // Граница постоянного ограждения из металлической сетки сплошной
		BORDER_METAL_ON_ROCK_FOUNDATION = 6, // Граница постоянного ограждения из металлической сетки на скальном основании
		BORDER_METAL_ON_BRICK_FOUNDATION = 7, // Граница постоянного ограждения из металлической сетки на кирпичном основании
		BORDER_METAL_ON_ROCK_COLUMN = 8, // Граница постоянного ограждения из металлической сетки на скальных столбах
		BORDER_METAL_ON_BRICK_COLUMN = 9, // Граница постоянного ограждения из металлической сетки на кирпичных столбах
		BORDER_WOOD_FULL = 10, // Граница постоянного деревянного ограждения сплошного
		BORDER_WOOD_ON_ROCK_FOUNDATION = 11, // Ранее была граница постоянного деревянного ограждения на скальном основании
		BORDER_WOOD_ON_BRICK_FOUNDATION = 12, // Граница постоянного деревянного ограждения на кирпичном основании
		BORDER_WOOD_ON_ROCK_COLUMN = 13, // Граница постоянного деревянного ограждения на скальных столбах
		BORDER_WOOD_ON_BRICK_COLUMN = 14, // Граница постоянного деревянного ограждения на кирпичных столбах
		BORDER_WICKER_FENCE = 15, // Граница плетенного ограждения автомобильных дорог и площадок для стоянки автомобилей
		BORDER_WICKER_FENCE_BARBED_WIRE = 16, // Граница плетенного ограждения автомобильных дорог и площадок для стоянки автомобилей с колючей проволокой
		BORDER_WICKER_FENCE_WIRE_FABRIC = 17, // Граница плетенного ограждения автомобильных дорог и площадок для стоянки автомобилей сеткой рабицей

		// линейные объекты
		LINEOBJECT_CABLE_ELINE_HIGH_VOLTAGE = 18, // Трассы подземной ЛЭП высокого напряжения
		LINEOBJECT_CABLE_ELINE_LOW_VOLTAGE = 19, // Трассы подземной ЛЭП низкого напряжения
		LINEOBJECT_AIR_ELINE_HIGH_VOLTAGE = 20, // Трассы воздушной ЛЭП высокого напряжения нанесенные по данным, полностью нанесенных по присутствию на местности
		LINEOBJECT_AIR_ELINE_LOW_VOLTAGE = 21, // Трассы воздушной ЛЭП низкого напряжения, нанесенные по данным, полностью нанесенных по присутствию на местности
		LINEOBJECT_WATER_PIPELINE_GROUND = 22, // Надземная трасса подземного водопровода
		LINEOBJECT_WATER_PIPELINE_UNDERGROUND = 23, // Трасса подземного водопровода
		LINEOBJECT_GAS_PIPELINE_GROUND = 24, // Надземная трасса подземного газопровода
		LINEOBJECT_GAS_PIPELINE_UNDERGROUND = 25, // Трасса подземного газопровода
		LINEOBJECT_DRAINAGE_GROUND = 26, // Надземная трасса подземного водостока
		LINEOBJECT_DRAINAGE_UNDERGROUND = 27, // Трасса подземного водостока
		LINEOBJECT_DRAINAGE_GULLEY = 28, // Трасса подземного водостока закрытой канализации
		LINEOBJECT_HOT_WATER_PIPELINE = 29, // Трасса подземного горячего водопровода
		LINEOBJECT_OIL_PIPELINE = 30, // Трасса подземного нефтепровода
		LINEOBJECT_BOX = 31, // Трасса подземной сточной галереи или тоннеля
		LINEOBJECT_CHANNEL = 32, // Трасса канала, ручья, проложенного в открытом русле
		LINEOBJECT_TRESTLEWORK_ON_PAIR_CONCRETES = 33, // Трассы эстакады, с опорами на парные железобетонные стойки
		LINEOBJECT_AIR_COMMUNICATION_LINE = 34, // Трасса воздушной линии связи
		LINEOBJECT_DOUBLE_LINE = 35, // Двухрядная трасса
		LINEOBJECT_TWO_DOUBLE_LINES = 36, // Четырех-рядная трасса
		LINEOBJECT_CASING = 37, // Трасса футляра
		LINEOBJECT_DRAIN_PIPE = 38, // Трасса дренажной трубы
		LINEOBJECT_DRAIN_NETWORK = 39, // Трасса дренажной сети
		LINEOBJECT_DRAIN_BOOT = 40, // Трасса дренажного ящика
		LINEOBJECT_SLOPE = 41, // Трасса откоса

		LINEOBJECT_WATER_PIPELINE_DRINKABLE = 42, // Трасса водопровода питьевого
		LINEOBJECT_WATER_PIPELINE_TECHNICAL = 43, // Трасса водопровода технического
		LINEOBJECT_WATER_PIPELINE_ECONOMIC = 44, // Трасса водопровода хозяйственного
		LINEOBJECT_DRAINAGE_DOMESTIC = 45, // Трасса бытовой канализации
		LINEOBJECT_DRAINAGE_PRESSURE = 46, // Трасса напорной канализации

		// PROJECTPREPARATION
		PPR_IRON_ROAD_CONSTANT = 47, // Постоянная трасса железной дороги
		PPR_IRON_ROAD_RAISED = 48, // Трасса железной дороги повышенной грузонапряженности
		PPR_IRON_ROAD_TEMPORAL = 49, // Трасса временной железной дороги
		PPR_IRON_ROAD_REMOVED = 50, // Разбираемая трасса железной дороги
		PPR_ELINE_TEMPORAL_AIR_HIGH_TOWER = 51, // Трассы временной воздушной ЛЭП высоковольтной с опорами тройной конструкции
		PPR_ELINE_TEMPORAL_GROUND = 52, // Трассы временной воздушной ЛЭП низковольтной
		PPR_ELINE_TEMPORAL_UNDERGROUND = 53, // Трассы подземной ЛЭП временной
		PPR_ELINE_GROUND_CONTOUR = 54, // Контур наземного заземления
		PPR_ELINE_CONNECT_CONDUCTOR = 55, // Трассы соединительных проводов передвижного устройства для присоединения к сети 10 кВ
		PPR_WATER_PIPELINE_TEMPORAL_ECONOMIC = 56, // Трасса временного хозяйственного водопровода
		PPR_WATER_PIPELINE_INDUSTRIAL = 57, // Трасса временного технического водопровода
		PPR_WATER_PIPELINE_CONSTANT = 58, // Трасса постоянного питьевого водопровода
		PPR_WATER_PIPELINE_HOT_CONSTANT = 59, // Трасса постоянного горячего водопровода
		PPR_WATER_PIPELINE_HOT_INDUSTRIAL = 60, // Трасса горячего технического водопровода
		PPR_DRAINAGE_TEMPORAL = 61, // Трасса временного водостока (бытовой канализации)
		PPR_DRAINAGE_INDUSTRIAL = 62, // Трасса временного технического водостока
		PPR_DRAINAGE_CONSTANT = 63, // Трасса постоянного водостока (канализации)
		PPR_DRAINAGE_GULLEY = 64, // Трасса закрытой канализации
		PPR_FIRE_CONTROL_TEMPORAL_NETWORK = 65, // Трассы противопожарного временного трубопровода
		PPR_BORDER_CONSTANT = 66, // Граница площадки постоянного ограждения
		PPR_BORDER_RAISED = 67, // Граница повышенной прочности тротуара
		PPR_BORDER_TEMPORAL = 68, // Граница временного ограждения
		PPR_BORDER_INVENTORY = 69, // Граница площадки существующих зданий подлежащих вырубке древесно-кустарник растительности
		PPR_BORDER_REMOVED = 70, // Граница демонтируемого ограждения
		PPR_BORDER_GROOVED = 71, // Граница бортового камня с прорезами для отвода воды
		PPR_TECHNICS_CRANE_ZONE_WARNING_LINE = 72,
		PPR_TECHNICS_CRANE_ZONE_LIMITING_LINE = 73,
		PPR_TECHNICS_MACHINE_WORKING_TRAVEL = 74, // Граница движения машины в рабочем положении
		PPR_TECHNICS_MACHINE_IDLING_TRAVEL = 75, // Граница движения машины в нерабочем положении
		PPR_TECHNICS_UNDERCRANE_LINES = 76, // Линии безопасного расстояния при работе кранов вблизи воздушных линий ВЛ

		// CHARTING SERVICE
		ENGINEER_TEXT_LINE = 77, // НГС Строка
		ENGINEER_WIDTH_LINE = 78, // НГС Ширина
		ENGINEER_WIDTH_ROUND_LINE = 79, // НГС Ширина скругленная

		// PROJECTPREPARATION
		PPR_DRAINAGE_DITCH = 80, // Трасса временного канала, ручья
		PPR_NEEDLE_FILTER = 81, // Игольчатый фильтр
		PPR_CONCRETE_BREEDER = 82, // Железобетонная площадка
		PPR_SIGNAL_FENCE = 83, // Сигнального ограждения
		PPR_DISMANTLING_OBJECT = 84, // Удаляемый объект

		/// <summary>
		/// MAX_INDEX comes after the last type; new types go just before it so it stays an upper
		/// bound.
		/// </summary>
		MAX_INDEX
,
Undefined = -2,
McLinetypeByLayer = -3,
External4Native = -4,
McCableMeasure = -5,
McCableShortdash = -6,
McMeasureSemiArrowSimple = -7,
McMeasureSemiArrowComplex = -8
}
}
