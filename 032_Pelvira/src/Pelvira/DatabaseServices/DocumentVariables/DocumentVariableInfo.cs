using System;
using System.Runtime.CompilerServices;

namespace Pelvira.DatabaseServices.DocumentVariables
{
	/// <summary>
	/// Представляет информацию об объекте-величине
	/// </summary>
	public sealed class DocumentVariableInfo
	{
		/// <summary>
		/// Immutable snapshot: every field is set once in the constructor and has no setter.
		/// </summary>
		private DocumentVariableType _type;

		private string _name;

		/// <summary>
		/// May differ from Value: Value holds the result as computed when this snapshot was
		/// created.
		/// </summary>
		private string _expression;

		private double _value;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="type">Тип объекта-величины</param>
		/// <param name="name">Имя объекта-величины</param>
		/// <param name="expression">Выражение, по которому рассчитывается объект-величина</param>
		/// <param name="value">Значение объекта-величины</param>
		public DocumentVariableInfo(DocumentVariableType type, string name, string expression, double value)
		{
			this._type = type;
			this._name = name;
			this._expression = expression;
			this._value = value;
		}

		/// <summary>
		/// Получает тип объекта-величины
		/// </summary>
		public DocumentVariableType Type { get { return _type; } }

		/// <summary>
		/// Получает имя объекта-величины
		/// </summary>
		public string Name { get { return _name; } }

		/// <summary>
		/// Получает выражение, по которому рассчитывается объект-величина
		/// </summary>
		public string Expression { 
			get
			{
				return _expression;
			} 
		}

		/// <summary>
		/// Получает значение объекта-величины
		/// </summary>
		public double Value { get { return _value; } }

	}
}
