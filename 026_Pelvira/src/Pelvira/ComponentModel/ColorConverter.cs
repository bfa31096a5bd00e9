using System;
using System.ComponentModel;
using System.Globalization;
using System.Drawing;

namespace Pelvira.ComponentModel
{
	/// <summary>
	/// Конвертирует тип ColorValue в стандартный строковый цвет.
	/// </summary>
	public sealed class ColorConverter : McTypeConverter
	{
		/// <summary>
		/// Оветряет свойства UI.
		/// </summary>
		public override int NativeControlType
		{
			get
			{
				// Tells the host property grid to show its colour control for this property.
				return (int)Pelvira.ComponentModel.McTypeConverter.McBaseControlType.ColorControl;
			}
		}
		

		/// <summary>
		/// Определяет, может ли конвертер конвертировать          
		/// определенный тип из заданного типа.                    
		/// </summary>
		/// <param name="context"> Контекст форматированного вывода</param>
		/// <param name="sourceType">Тип, который нужно конвертировать</param>
		/// <returns>True, если sourceType - строка или целое число</returns>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Only string and int sources are accepted; other types go to ConvertFrom as they are.
			return sourceType == typeof(string) || sourceType == typeof(int);
		}

		/// <summary>
		/// Конвертирует данный объект в другой тип.               
		/// </summary>
		/// <param name="context">Контекст форматированного вывода</param>
		/// <param name="culture">Текущая культура</param>
		/// <param name="value">Объект для преобразования</param>
		/// <returns>			   
		/// An <see cref="object"/> that represents the converted value.
		/// </returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
		{
			if ((value)is string)
			{
				// Color.FromName never throws; an unknown name gives a colour with zero
				// components.
				return System.Drawing.Color.FromName(value.ToString());
			}
			else if((value) is int)
			{
				int sum = (int)value;
				// The int is read as bytes AABBGGRR: e.g. 0x00FF0000 gives alpha 0, red 0, green
				// 0, blue 255.
				return System.Drawing.Color.FromArgb( (sum >> (8*3)) & 255, sum & 255, (sum >> 8) & 255, (sum >> (8* 2)) & 255);
			}else
			{
				// Unsupported values are returned unchanged instead of raising
				// NotSupportedException.
				return value;
			}
		}
	}
}
