/*
 * Picks the value editor template for a property row. A PropertyTreeItemViewModel gets the
 * resource keyed "TextBox", "TextBoxSlide" or "CheckBox" from its PropertyValueControl; any other
 * control type, or a missing resource, gives null. Other items or containers fall back to the base
 * selector.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
	public class PropertyItemTemplateSelector : DataTemplateSelector
	{
		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if(item is PropertyTreeItemViewModel propItem && container is FrameworkElement elemnCont)
			{
				object result = null;
				switch(propItem.PropertyValueControl)
				{
					case PropertyControlType.TextBox:		result = elemnCont.TryFindResource("TextBox");		break;
					case PropertyControlType.TextBoxSlide:	result = elemnCont.TryFindResource("TextBoxSlide");	break;
					case PropertyControlType.CheckBox:		result = elemnCont.TryFindResource("CheckBox");		break;
				}

				return result as DataTemplate;
			}

			return base.SelectTemplate(item, container);
		}
	}
}
