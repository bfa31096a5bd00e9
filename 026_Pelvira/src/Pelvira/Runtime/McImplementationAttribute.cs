using System;

namespace Pelvira.Runtime
{
	/// <summary>
	/// Атрибут для связи между объектом и данными по его регистрации в базе класов.
	/// Применяетя в .NET объектах, которые зарегистрированны в модуле регистрации класов.
	/// Работает аналогично Visual C++ макросу <c>IMPLEMENT_MCDBOBJECT</c>
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple=false, Inherited=false)]
	public class McImplementationAttribute : Attribute
	{
		/// <summary>
		/// Уникальный идентификатор класса
		/// </summary>
		protected Guid  _guid;
		/// <summary>
		/// Имя базы класса
		/// </summary>
		protected string    _databaseName;
		/// <summary>
		/// Локальное имя класса
		/// </summary>
		protected string    _localName;
		/// <summary>
		/// Главная версия класса
		/// </summary>
		protected int   _MajorVersion;
		/// <summary>
		/// Тип класса
		/// </summary>
		protected Type  _type;

		/// <summary>
		/// Индекс иконки
		/// </summary>
		protected int _imageIndex;

		/// <summary>
		/// Индекс в массиве ObjectFeature структуры _McImplementationData
		/// </summary>
		protected int _featureIndex;

		/// <summary>
		/// Уникальный идентификатор класса
		/// </summary>
		public Guid ClassID { get { return _guid; } }

		/// <summary>
		/// Имя базы класса
		/// </summary>
		public string DatabaseName { get { return _databaseName; } }

		/// <summary>
		/// Локальное имя класса
		/// </summary>
		public string LocalName { get { return _localName; } }
		
		/// <summary>
		/// Версия класса
		/// </summary>
		public int MajorVersion { get { return _MajorVersion; } }

		/// <summary>
		/// Индекс в иконке
		/// </summary>
		public int ImageIndex { get { return _imageIndex; } }

		/// <summary>
		/// Индекс в массиве ObjectFeature структуры _McImplementationData
		/// </summary>
		public int FeatureIndex { get { return _featureIndex; } }

		/// <summary>
		/// Олицетворяет связь между <c>.NET</c> объектом и базой классов
		/// Версиия класса 1 ImageIndex = -1. FeaturesIndex = -1
		/// </summary>
		/// <param name="guid">Уникальный идентификатор класса</param>
		/// <param name="factoryName">Имя базы классов</param>
		/// <param name="localName">Локальное имя класса</param>
		public McImplementationAttribute(string guid, string factoryName, string localName) :
			this(guid, 1, factoryName, localName, -1)
		{
		}

		/// <summary>
		/// Олицетворяет связь между <c>.NET</c> объектом и базой классов
		///  ImageIndex = -1. FeaturesIndex = -1
		/// </summary>
		/// <param name="guid">Уникальный идентификатор класса</param>
		/// <param name="majorVersion">Главная версия класса</param>
		/// <param name="factoryName">Имя базы классов</param>
		/// <param name="localName">Локальное имя класса</param>
		public McImplementationAttribute(string guid, int majorVersion, string factoryName, string localName) :
			this(-1, guid, majorVersion, factoryName, localName, -1)
		{
		}

		/// <summary>
		/// Олицетворяет связь между <c>.NET</c> объектом и базой классов
		/// Версиия класса 1 FeaturesIndex = -1
		/// </summary>
		/// <param name="iconIndex">Индекс в иконке объекта</param>
		/// <param name="guid">Уникальный идентификатор класса</param>
		/// <param name="factoryName">Имя базы классов</param>
		/// <param name="localName">Локальное имя класса</param>
		public McImplementationAttribute(int iconIndex, string guid, string factoryName, string localName) :
			this(iconIndex, guid, 1, factoryName, localName, -1)
		{
		}

		/// <summary>
		/// Олицетворяет связь между <c>.NET</c> объектом и базой классов
		/// Версиия класса 1 ImageIndex = -1. 
		/// </summary>
		/// <param name="guid">Уникальный идентификатор класса</param>
		/// <param name="factoryName">Имя базы классов</param>
		/// <param name="localName">Локальное имя класса</param>
		/// <param name="featureIndex">Индекс в массиве ObjectFeature структуры _McImplementationData</param>
		public McImplementationAttribute(string guid, string factoryName, string localName, int featureIndex) :
			this(guid, 1, factoryName, localName, featureIndex)
		{
		}

		/// <summary>
		/// Олицетворяет связь между <c>.NET</c> объектом и базой классов
		/// ImageIndex = -1. 
		/// </summary>
		/// <param name="guid">Уникальный идентификатор класса</param>
		/// <param name="majorVersion">Главная версия класса</param>
		/// <param name="factoryName">Имя базы классов</param>
		/// <param name="localName">Локальное имя класса</param>
		/// <param name="featureIndex">Индекс в массиве ObjectFeature структуры _McImplementationData</param>
		public McImplementationAttribute(string guid, int majorVersion, string factoryName, string localName, int featureIndex) :
			this(-1, guid, majorVersion, factoryName, localName, featureIndex)
		{
		}

		/// <summary>
		/// Олицетворяет связь между <c>.NET</c> объектом и базой классов
		/// Версиия класса 1 
		/// </summary>
		/// <param name="iconIndex">Индекс в иконке объекта</param>
		/// <param name="guid">Уникальный идентификатор класса</param>
		/// <param name="factoryName">Имя базы классов</param>
		/// <param name="localName">Локальное имя класса</param>
		/// <param name="featureIndex">Индекс в массиве ObjectFeature структуры _McImplementationData</param>
		public McImplementationAttribute(int iconIndex, string guid, string factoryName, string localName, int featureIndex) :
			this(iconIndex, guid, 1, factoryName, localName, featureIndex)
		{
		}

		/// <summary>
		/// Олицетворяет связь между <c>.NET</c> объектом и базой классов
		/// </summary>
		/// <param name="imageIndex">Индекс в иконке объекта</param>
		/// <param name="guid">Уникальный идентификатор класса</param>
		/// <param name="majorVersion">Главная версия класса</param>
		/// <param name="factoryName">Имя базы классов</param>
		/// <param name="localName">Локальное имя класса</param>
		/// <param name="featureIndex">Индекс в массиве ObjectFeature структуры _McImplementationData</param>
		public McImplementationAttribute(int imageIndex, string guid, int majorVersion, string factoryName, string localName, int featureIndex)
		{
			// Every shorter constructor ends here; the defaults they pass are version 1 and -1 for
			// the image and feature indices, with -1 marking no icon or no feature entry.
			_imageIndex = imageIndex;
			// new Guid(string) throws FormatException when the text is not a GUID, so a bad
			// identifier fails when the attribute is read by reflection, not when the class is
			// compiled.
			_guid = new Guid(guid);
			_databaseName = factoryName;
			_localName = localName;
			// The version is stored as given, with no range check, so zero or a negative value
			// passes through.
			_MajorVersion = majorVersion;
			_featureIndex = featureIndex;
		}
	}
}
