using System.Linq;
using System.Text;

namespace Pelvira.Text.RTF
{
	/// <summary>
	/// Содержит или описывает явный текст, добавляемый в документ RTF
	/// </summary>
	public class Plain : Fragment
	{

		#region Private members

		private string _text;
		private bool _keepSourceText;

		#endregion

		#region Properties

		/// <summary>
		/// Текст, содержащийся в данном объекте
		/// </summary>
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				_text = value;
			}
		}

		#endregion

		#region .ctor

		/// <summary>
		/// Создает экземпляр класса <c>Plain</c>. Текст пуст.
		/// </summary>
		public Plain()
			: base()
		{
			_text = "";
		}

		/// <summary>
		/// Создает экземпляр класса <c>Plain</c> с указанным текстом.
		/// <param name="text">Текст фрагмента.</param>
		/// <param name="keepSourceText">Точно копировать свойство <c>Text</c> при преобразовании в RTF строку.</param>
		/// </summary>
		public Plain(string text, bool keepSourceText)
			: base()
		{
			_text = text;
			_keepSourceText = keepSourceText;
		}

		/// <summary>
		/// Создает экземпляр класса <c>Plain</c> с указанным текстом.
		/// <param name="text">Текст фрагмента.</param>
		/// </summary>
		public Plain(string text)
			: base()
		{
			_text = text;
		}

		#endregion

		#region Overriden

		public override string ToString()
		{
			return toString(false, false);
		}

		public string ToString(bool processWhiteSpaces)
		{
			return toString(false, processWhiteSpaces);
		}

		string toString(bool dontProtect, bool processWhiteSpaces)
		{
			if (_text == null) return "";
			// keepSourceText writes the text out verbatim; the escaping below is skipped.
			if (_keepSourceText) return _text;
			StringBuilder s = new StringBuilder();
			bool spc = false;
			for (int i = 0; i < _text.Length; i++)
			{
				switch (_text[i])
				{
					case '\u00A0':
					{
						if (processWhiteSpaces) {s.Append(@"\~"); spc = false; continue;}
						else break;
					}
					case '\r':
					{
						// CRLF or LFCR pairs become one \par; spc makes the next ASCII character
						// get a delimiter space.
						if (processWhiteSpaces){s.Append(@"\par"); if( _text.Length > i+1 && _text[i+1]=='\n') i++;spc = true; continue; } else break;
					}
                    case '\n':
                        {
                            if (processWhiteSpaces) { s.Append(@"\par"); if (_text.Length > i + 1 && _text[i + 1] == '\r') i++; spc = true; continue; }
                            else break;
                        }
					case '\t':
					{
						if (processWhiteSpaces){s.Append(@"\tab"); spc = true; continue; } else break;
					}
					case '\\':
					case '{':
					case '}':
					{
						// After escaping, the switch falls through so the character itself is
						// still written.
						if (!dontProtect) { s.Append('\\'); spc = false; }
                        break;
					}
				}
				if (_text[i] > 127 || _text[i]<' ')
				{
					s.Append(@"\u"); s.Append(((ushort)_text[i]).ToString(System.Globalization.CultureInfo.InvariantCulture));
					s.Append('?');
				}
				else
				{
					if (spc) s.Append(" ");
					s.Append(_text[i]);
				}
				spc = false;
			}
			return s.ToString();
		}


        public override object Clone()
        {
            // The copy shares the parent and keeps keepSourceText.
            Plain p = new Plain(this._text, this._keepSourceText);
            p.Parent = this.Parent;
            return p;
        }
		#endregion
	}
}
