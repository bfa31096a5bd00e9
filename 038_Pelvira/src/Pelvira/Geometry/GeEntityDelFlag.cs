namespace Pelvira.Geometry
{
	/// <summary>
	/// Класс указателя кривой.
	/// </summary>
	internal enum GeEntityDelFlag
	{
		/// <summary>
		/// используется для указателей
		/// на объекты, реализованные как ссылки.
		/// </summary>
		kReference,
		/// <summary>
		/// указывает на кривую, которая будет уничтожена при выполнении (через delete) предыдущего объекта, владеющего геометрии.
		/// </summary>
		kOwnIt
	}
}
