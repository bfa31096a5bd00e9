/*
 * Shows the StyleMLineUI multiline-style dialog modally within the host application when
 * ShowStyleMLineDialog is called.
 */
using HostMgd.ApplicationServices;
using HostMgd.EditorInput;
namespace HostMgd
{
	public class StyleMLineCmd
	{
		public StyleMLineCmd()
		{
		}
		///------Открываю выбор типа операции
		public void ShowStyleMLineDialog()
		{
			StyleMLineUI f = new StyleMLineUI();
			HostMgd.ApplicationServices.Application.ShowModalDialog(f);
		}
	}
}
