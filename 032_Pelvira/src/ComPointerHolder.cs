using System;

/// <summary>
/// Держатель указателя на интерфейс таблицы, освобождаемый при удалении.
/// </summary>
internal partial class ComPointerHolder : IDisposable
{
	/// <summary>
	/// The field is public and is read directly by GetImpObj before this holder is disposed.
	/// </summary>
	public unsafe IMcTable2 *NativePointer;

	public static unsafe implicit operator IMcTable2 *(ComPointerHolder holder)
	{
		return holder.NativePointer;
	}

	///<summary>
	/// Деструктор.
	///</summary>
	~ComPointerHolder()
	{
		// The finalizer releases the pointer when Dispose was never called.
		Dispose(false);
	}

	protected virtual void Dispose(bool disposing)
	{
		// Both the explicit and the finalizer paths release the pointer. Dispose suppresses
		// finalization, so a holder that was disposed explicitly does not release again from the
		// finalizer.
		ReleasePointer();
	}

	/// <summary>
	/// Implementation of <see cref="System.IDisposable.Dispose"/> method
	/// </summary>
	public void Dispose()
	{
		Dispose(true);
		// Needed so the finalizer does not call ReleasePointer a second time after an explicit
		// Dispose.
		GC.SuppressFinalize(this);
	}
}
