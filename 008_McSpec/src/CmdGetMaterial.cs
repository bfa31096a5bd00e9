/*
 * Fills a view model's Denomination with the name of the material entity returned by
 * NativeMethods.McCreateMaterial, passing the dialog's window handle.
 */
using Pelvira.AplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.Wpf.ViewModels.Commands;
using Pelvira.Wpf.Media;
using Pelvira.Runtime;
using Pelvira.Objects;
using Pelvira;
using McSpec.ViewModels;
using McSpec.Resources;

namespace McSpec
{
	public class CmdGetMaterial : CommandItem
	{
		/// <summary>
		/// конструктор
		/// </summary>
		public CmdGetMaterial() : base(Strings.MaterialDataBase, 220)
		{
		}
		/// <summary>
		/// Выполнение команды
		/// </summary>
		/// <param name="parameter"></param>
		public override void Execute(object parameter)
		{
			// Only a CreateEntryWindow_ViewModel parameter is handled; anything else makes the
			// command do nothing.
			CreateEntryWindow_ViewModel obj = parameter as CreateEntryWindow_ViewModel;
			if (obj == null) return;
			//ищем объект данных с таблицей материалов
			McEntity t_entity = null;

			hresult res = NativeMethods.McCreateMaterial(ref t_entity, obj.WindowHandle);
			// On any result other than s_Ok, Denomination is left unchanged.
			if(res != hresult.s_Ok) return;

			// If no entity comes back or it is not a parametric object, Denomination is set to an
			// empty string, clearing earlier text.
			string strAnsverName = string.Empty;
			if(t_entity != null)
			{
				var parObj = t_entity.Cast<McParametricObject>();
				if (parObj != null)
					strAnsverName = parObj.Name;
			}
			//заполняем наименование
			obj.Denomination = strAnsverName;
		}
	}
}
