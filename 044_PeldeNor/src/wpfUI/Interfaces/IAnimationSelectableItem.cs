using System;
using System.Collections.Generic;

namespace PeldeNor.wpfUI.Interfaces
{
    /// <summary>
    /// A timeline item that can be selected, hovered, snapped to and dragged.
    /// </summary>
    public interface IAnimationSelectableItem : IAnimationPropertySource
    {
        /// <summary>
        /// Raised so the control redraws the item after its state changes.
        /// </summary>
        event EventHandler OnNeedRedraw;
        void NeedRedraw();

        bool IsSelected { get; set; }
        bool IsMouseHover { get; set; }
        bool IsUsedForSnap { get; set; }

        /// <summary>
        /// BeginDrag, Drag and Drop or DragDrop_Cancel should only be called when this is true.
        /// </summary>
        bool IsItPossibleToDragDrop { get; }
        /// <summary>Метод начала перетаскивания свойства треков</summary>
        /// <param name="beginDragPosition">Позиция с которой начато перетаскивание</param>
        void BeginDrag(TimeSpan beginDragPosition);
        /// <summary>
        /// Метод перетаскивания свойства треков
        /// </summary>
        /// <param name="dragPosition"> Новая позиция для КС на треке</param>
        void Drag(TimeSpan dragPosition, ref IAnimationSelectableItem snapKeyFrame);
        /// <summary> Метод перетаскивания свойства треков </summary>
        /// Подтвердить перетаскивание КС на трек
        void Drop(TimeSpan dropPosition);
        /// <summary> Метод перетаскивания свойства треков </summary>
        /// Метод для отмены перетаскивания свойства треков КС.
        void DragDrop_Cancel();
        /// <summary>
        /// Times that other dragged items can snap to.
        /// </summary>
        List<TimeSpan> GetSnapPositions();
    }
}
