namespace Pelvira.Text.RTF
{
	/// <summary>
	/// Представляет отдельный <see cref="Plain"/>, но с заменой добавляемых в формат RTF строк.
	/// </summary>
	public sealed class MaskedPlain:Plain
	{
		/// <summary>
		/// Оригинальный узел.
		/// </summary>
		public Fragment Original
		{
			get;
			private set;
		}

		/// <summary>
		/// Создает экземпляр класса <see cref="MaskedPlain"/> с заданной маской.
		/// </summary>
		/// <param name="rtfText">Маска, которая будет вставлена при обработке.</param>
		/// <param name="original">Оригинальный узел. К нему будут применены все получаемые действия.</param>
		public MaskedPlain(string rtfText, Fragment original) : base(rtfText) 
		{
			 Original = original;
		}
	}
}
