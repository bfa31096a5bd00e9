using System.Runtime.InteropServices;
namespace Pelvira
{

/// <summary>
 /// Каждая система сериализации, использующая потоки, должна
 /// реализовать данный интерфейс и использовать его сервисные функции
 /// как часть процедуры сериализации
 /// </summary>
public interface IMcStreamSerializable
{
	/// <summary>
	 /// Внутренняя процедура сериализации стрима. Оба метода ниже
	 /// вызываются PelviRa автоматически. Используйте их, чтобы объект
	 /// мог определить, что сериализовать.
	 /// </summary>
		hresult ///< Статус выполнения операции.
	write 
		(
		McStream stream ///< IN,OUT <br> Поток для записи в него информации - OUT,<br> Поток для чтения информации из потока- IN.
		);
		/// <summary>
		/// Both calls use one stream type; read must consume items in the order write produced
		/// them.
		/// </summary>
		hresult ///< Статус выполнения операции.
	read 
		(
		McStream stream ///< IN,OUT <br> Поток для записи в него информации - OUT,<br> Поток для чтения информации из потока- IN.
		);
	/// <summary>
	/// U1 marshals the bool as one byte, not a four-byte Win32 BOOL.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	bool ///< true если поддерживается сериализация стрима.
	SupportMcStreamSerialization 
		();
	}
}
