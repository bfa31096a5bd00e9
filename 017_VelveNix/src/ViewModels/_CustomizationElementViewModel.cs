/*
 * Abstract base that wraps one CustomizationElement, shows its Uid read-only as the first
 * property-grid entry, and hands the same element back through GetModel.
 */
using System.ComponentModel;
using GalaSoft.MvvmLight;
using VelveNix.Models;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels;

abstract class _CustomizationElementViewModel : ViewModelBase
{
	#region Fields

	private readonly CustomizationElement _element;

	#endregion

	#region Constructor

	protected _CustomizationElementViewModel(CustomizationElement element)
	{
		_element = element;
	}

	#endregion

	#region Properties

	[PropertyOrder(0)]
	[ReadOnly(true)]
	public virtual string Uid
	{
		get
		{
			// A null element reads as an empty Uid.
			if (_element != null)
			{
				return _element.Uid;
			}
			return "";
		}

		set
		{
			// Writes straight to the wrapped element and raises the change only when the value
			// differs.
			if (_element.Uid != value)
			{
				_element.Uid = value;
				RaisePropertyChanged("Uid");
			}
		}
	}

	public virtual string Hint => string.Empty;

	#endregion

	#region Methodes

	public CustomizationElement GetModel()
	{
		return _element;
	}

	#endregion
}
