/*
 * Shared base for the status bar tree view models, wrapping a StatusbarItemBase model and exposing
 * the fields common to every status bar entry. Setters forward to the model and raise a
 * notification only on change. The Style setter also announces DisplayStyle, which is derived from
 * Style. The three bool flags read and write bits 0x01, 0x02 and 0x08 of Style through that
 * setter, so every flag edit refreshes DisplayStyle as well. The model is also passed on to
 * SectionElementViewModel.
 */
using System.ComponentModel;
using System.Text;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using VelveNix.ViewModels.General;
using VelveNix.Models.Statusbar;
using GalaSoft.MvvmLight;
using VelveNix.Models;

namespace VelveNix.ViewModels.Statusbar;

internal abstract class StatusbarItemBaseViewModel : SectionElementViewModel
{
    /// <summary>
    /// All properties in this class read and write this model; GetModel returns it.
    /// </summary>
    private readonly StatusbarItemBase _item;

    protected StatusbarItemBaseViewModel(StatusbarItemBase item, TreeItemViewModel parent)
        : base(item, parent)
    {
        _item = item;
    }

    [PropertyOrder(1)]
    public string DisplayName
    {
        get => _item.DisplayName;
        set
        {
            if (_item.DisplayName != value)
            {
                _item.DisplayName = value;
                RaisePropertyChanged();
            }
        }
    }

    [PropertyOrder(2)]
    public string Description
    {
        get => _item.Description;
        set
        {
            if (_item.Description != value)
            {
                _item.Description = value;
                RaisePropertyChanged();
            }
        }
    }

    public int Style
    {
        get => _item.Style;
        set
        {
            if (_item.Style != value)
            {
                _item.Style = value;
                RaisePropertyChanged();
                // DisplayStyle has no setter of its own, so this notification is its only refresh.
                RaisePropertyChanged(nameof(DisplayStyle));
            }
        }
    }

    public bool StyleBorderless
    {
        // Bit 0x01; writing goes through Style, so DisplayStyle is refreshed too.
        get => (Style & 1) != 0;
        set
        {
            if (value)
            {
                Style |= 1;
            }
            else
            {
                Style &= ~1;
            }
        }
    }

    public bool StyleStandardButton
    {
        // Bit 0x02; for example, setting it on Style 1 gives 3.
        get => (Style & 2) != 0;
        set
        {
            if (value)
            {
                Style |= 2;
            }
            else
            {
                Style &= ~2;
            }
        }
    }

    public bool StyleResizeable
    {
        // Bit 0x08; bit 0x04 is not exposed and is left untouched by these masks.
        get => (Style & 8) != 0;
        set
        {
            if (value)
            {
                Style |= 8;
            }
            else
            {
                Style &= ~8;
            }
        }
    }

    [PropertyOrder(3)]
    public string DisplayStyle
    {
        get
        {
            // Joins the labels of the set bits with " + ". For example, Style 3 gives "Без рамки +
            // Стандартная кнопка", while Style 0 or 4 has no known bit set and gets the fallback
            // label.
            StringBuilder result = new StringBuilder();
            //Без рамки -> 0x01
            if (StyleBorderless)
            {
                result.Append(@"Без рамки + ");
            }
            //Стандартная кнопка -> 0x02
            if (StyleStandardButton)
            {
                result.Append(@"Стандартная кнопка + ");
            }
            //Кнопка с изменяемым размером -> 0x08
            if (StyleResizeable)
            {
                result.Append(@"Кнопка с изменяемым размером + ");
            }
            //По умолчанию "Текстовое поле"
            if (result.Length > 0)
            {
                // Removes the three characters of the final " + " left after the last label.
                result.Length -= 3;
            }
            else
            {
                result.Append(@"Текстовое поле");
            }
            return result.ToString();
        }
    }

    [PropertyOrder(4)]
    public bool RSide
    {
        get => _item.RSide;
        set
        {
            if (_item.RSide != value)
            {
                _item.RSide = value;
                RaisePropertyChanged();
            }
        }
    }

    [PropertyOrder(5)]
    public bool Icon
    {
        get => _item.Icon;
        set
        {
            if (_item.Icon != value)
            {
                _item.Icon = value;
                RaisePropertyChanged();
            }
        }
    }

    /// <summary>
    /// Returns the wrapped model typed as StatusbarItemBase, so callers can reach it without
    /// knowing the derived type.
    /// </summary>
    public StatusbarItemBase GetModel() => _item;
}
