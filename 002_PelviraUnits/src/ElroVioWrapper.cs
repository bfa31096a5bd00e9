using System;

namespace Pelvira.Units
{
	/// <summary>
	/// The reader maps "linear", "angle", "area" and "volume" onto these values and never produces
	/// AngularDif. Value 4 is not used.
	/// </summary>
	public enum MeasureCategory
	{
		Undefined = -1,
        /// <summary>
        /// Длина
        /// </summary>
        Linear = 0,
        /// <summary>
        /// Площадь
        /// </summary>
        Areal,
        /// <summary>
        /// Объём
        /// </summary>
		Volumetric,
        /// <summary>
        /// Углы (абсолютные)
        /// </summary>
		Angular = 3,
        /// <summary>
        /// Относительные углы
        /// </summary>
		AngularDif = 5,
General = 10,
Unitless = 11,
NofM = 12,
Currency = 13,
        // A perimeter and an angular acceleration, categories of their own (009's property list formats them).
        Perimeter = 14,
        AngularAcceleration = 15
};

    /// <summary>
    /// Unit ids in the file are cast straight to this enum, so the numeric values are part of the
    /// file format. Lengths run from 1 to 20 (Inches 1, Parsecs 20). Angles run from 30 to 34, with
    /// Radians at 30, declared after Degrees at 31. Values 252 to 254 stand for the small, middle
    /// and large length defaults. 255 is also the fallback the reader uses for those defaults.
    /// </summary>
    public enum Name
    {
        /// <summary>
        /// По умолчанию
        /// </summary>
        Default = 255,

        /// <summary>
        /// Неопределённая
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// Дюйм
        /// </summary>
        Inches = 1,
        /// <summary>
        /// Фут
        /// </summary>
        Feet,
        /// <summary>
        /// Миля
        /// </summary>
        Miles,

        /// <summary>
        /// Миллиметр
        /// </summary>
        Millimeters,       
        /// <summary>
        /// Сантиметр
        /// </summary>
        Centimeters,
        /// <summary>
        /// Метр
        /// </summary>
        Meters,
        /// <summary>
        /// Километр
        /// </summary>
        Kilometers,

        /// <summary>
        /// Микродюйм
        /// </summary>
        Microinches,
        /// <summary>
        /// Мил
        /// </summary>
        Mils,     
        
        /// <summary>
        /// Ярд
        /// </summary>
        Yards,

        /// <summary>
        /// Ангстрём
        /// </summary>
        Angstroms,

        /// <summary>
        /// Нанометр
        /// </summary>
        Nanometers,
        /// <summary>
        /// Микрон
        /// </summary>
        Microns,

        /// <summary>
        /// Дециметр
        /// </summary>
        Decimeters,
        /// <summary>
        /// Декаметр
        /// </summary>
        Dekameters,
        /// <summary>
        /// Гектометр
        /// </summary>
        Hectometers,
        /// <summary>
        /// Гигаметр
        /// </summary>
        Gigameters,
        /// <summary>
        /// Астрономическая единица
        /// </summary>
        Astronomical,
        /// <summary>
        /// Световой год
        /// </summary>
        LightYears,
        /// <summary>
        /// Парсек
        /// </summary>
        Parsecs,

        /// <summary>
        /// Градусы
        /// </summary>
        Degrees = 31,
        /// <summary>
        /// Минуты
        /// </summary>
        Minutes,
        /// <summary>
        /// Секунды
        /// </summary>
        Seconds,

        /// <summary>
        /// Радианы
        /// </summary>
        Radians = 30,
        /// <summary>
        /// Градианы
        /// </summary>
        Gradians = 34,

        /// <summary>
        /// Для длин - маленькие
        /// </summary>
        LinearSmall = 254,
        /// <summary>
        /// Для длин - средние
        /// </summary>
        LinearMiddle = 253,
        /// <summary>
        /// Для длин - большие
        /// </summary>
        LinearLarge = 252,
RussianRuble = 240,
RussianCopeck = 241,
        General = 242, // 033's general (not the drawing's) measure
        // Names other parts use. A Name is a length unit whose power the category gives (area "m2" is
        // Meters), so the square metre is Meters; DegreeM is the degree; the Russian names are the same units.
        MeterSq = Meters,
        DegreeM = Degrees,
        RussianCentimeter = Centimeters,
        RussianKilometer = Kilometers,
        RussianMicrometer = Microns,
        // Not units: the dimension styles whose units a value is formatted in (UnitUtils.Lin2Str's dim).
        MC_STANDARD = 256,
        MC_LAST = 257,
        MC_KOMPAS_DIM = 258
};

    public enum LinearSuppressZero
    {
        /// <summary>
        /// Default -1 in these enums means no value was given.
        /// </summary>
        Default = -1,
        SuppFeetSuppInch = 0,
        InclFeetInclInch = 1,
        InclFeetSuppInch = 2,
        SuppFeetInclInch = 3,
        /// <summary>
        /// NoSuppress shares the value 0 with SuppFeetSuppInch. Values 0 to 3 occupy the low two
        /// bits, while 4 and 8 are separate bits, so 12 is SuppLead | SuppTrail.
        /// </summary>
        NoSuppress = 0,
        SuppLead = 4,
        SuppTrail = 8,
        SuppLeadAndTrail = 12
    };

    public enum AngularSuppressZero
    {
        Default = -1,
        DisplayAll = 0,
        SuppLead = 1,
        SuppTrail = 2,
        /// <summary>
        /// 3 is SuppLead | SuppTrail.
        /// </summary>
        SuppLeadAndTrail = 3
    };

    public enum DisplayFormat
    {
        Default = -1,
        UsingSpaces = 0,
        WithoutSpaces
    };

    public enum LinearMode
    {
        Default = -1,

        /// <summary>
        /// Numbering starts at 1 here, unlike AngularMode, which starts at 0.
        /// </summary>
        Scientific = 1,
        Decimal = 2,
        Engineering = 3,
        Architectural = 4,
        Fractional = 5,
    };

    public enum AngularMode
    {
        Default = -1,

        DecimalDegrees = 0,
        DegMinSec = 1,
        Gradians = 2,
        Radians = 3,
        Surveyors = 4
    };



}
