using System;

namespace Pelvira.Text.RTF
{
 	/// <summary>
	/// Представляет тег, который содержится или может содержаться в документе RTF
	/// </summary>
	public sealed class Tag : Fragment , ICloneable
	{
		#region Private members
		private string name;
		private int parameter;
		private string strprm;
		#endregion

		#region Properties

		/// <summary>
		/// Имя тега
		/// </summary>
		public string Name
		{
			get { return name; }
			private set { name = value; }
		}

		/// <summary>
		/// Возвращает, либо изменяет значание параметра тега в виде числа. 0 если не установлен. 
		/// При установке изменяется также строковое значение.
		/// </summary>
		public int Parameter
		{
			get { return parameter; }
			set
			{
				parameter = value;
				strprm = value.ToString();
			}
		}

		/// <summary>
		/// Возвращает, либо изменяет само значение параметра тега в виде строки.
		/// При установке изменяется также значание Parameter так, что оно равно конвертированному значению ему сввойства.
		/// </summary>
		public string StringParameter
		{
			get { return strprm; }
			set
			{
				// Only digits and '-' are allowed; a malformed value such as "1-2" passes this
				// check, fails TryParse and leaves Parameter at 0.
				for (int i = value.Length - 1; i >= 0; i-- )
				{
					if (!Char.IsDigit(value[i]) && value[i] != '-')
                        throw new ArgumentException("Value must be number");
				}

				int tmp = 0;
				int.TryParse(value, out tmp);
				parameter = tmp;
			
				strprm = value;

			}
		}
		#endregion

		#region ctor
		private Tag() : base() { }
		#endregion

		#region Static Methods
		/// <summary>
		/// Конвертирует строку RTF в объект типа Tag
		/// </summary>
		/// <param name="s">Строка RTF</param>
		/// <returns></returns>
        public  static Tag  Parse(string s)
		{
			if (String.IsNullOrEmpty(s)) throw new ArgumentException("s");
			if (s[0] != '\\') throw new FormatException("First symbol must be \\");
			int off = s.Length;
			// Trailing digits and an optional minus form the parameter, e.g. "\fs-24" gives name
			// "fs" and "-24".
			for (; char.IsDigit(s[off - 1]); off--) ;
			// For a tag that is only digits, such as "\123", off reaches 1 and the name is empty.
			if (s[off - 1] == '-') off--;

			Tag t = new Tag() { Name = s.Substring(1, off - 1) };

			s = s.Substring(off);

			t.StringParameter = s;
			
			return t;
		}

		#endregion

		#region Overriden Methods
		public override string ToString()
		{
            return @"\" + Name + strprm;
		}

		public override object Clone()
		{
			return new Tag()
			{
				name = name,
				StringParameter = strprm,
				Parent = Parent
			};
		}
      
		/// <summary>
		/// Hash uses only the name, while equality stays reference-based.
		/// </summary>
		public override int GetHashCode()
		{
			return name.GetHashCode();
		}
 		#endregion
	}
}
