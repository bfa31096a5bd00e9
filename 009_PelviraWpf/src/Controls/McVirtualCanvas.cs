/*
 * Places item visuals on a Canvas, each at its item's Bound. A change of ItemsSource, a
 * collection-change notification from the source, or clearing DelayUpdate rebuilds the whole child
 * list. While DelayUpdate is true, collection changes are ignored until it is set back to false.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls
{
    /// <summary>An item of a McVirtualCanvas: it creates its visual and says where it lies.</summary>
    public interface IMcVirtualCanvasChild
    {
        event EventHandler BoundChanged;
        Rect Bound { get; }
        UIElement Visual { get; }
        /// <summary>
        /// Called only when Visual is null; a null result leaves the item out of the canvas.
        /// </summary>
        UIElement CreateVisual(McVirtualCanvas parent);
        void DisposeVisual();
    }

    /// <summary>
    /// A canvas that shows the visuals of its items at their bounds. While DelayUpdate is set,
    /// changes of the items wait and are applied when it is cleared.
    /// </summary>
    public class McVirtualCanvas : Canvas
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable<IMcVirtualCanvasChild>), typeof(McVirtualCanvas),
            new PropertyMetadata(null, (d, e) => ((McVirtualCanvas)d).OnItemsSourceChanged(e)));

        bool _delayUpdate;

        public IEnumerable<IMcVirtualCanvasChild> ItemsSource
        {
            get { return (IEnumerable<IMcVirtualCanvasChild>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public bool DelayUpdate
        {
            get { return _delayUpdate; }
            set
            {
                // Setting false always rebuilds, even if no change arrived while delayed; setting
                // true only stops rebuilds on collection changes.
                _delayUpdate = value;
                if (!value)
                    Rebuild();
            }
        }

        void OnItemsSourceChanged(DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing from the old source keeps a replaced collection from still rebuilding
            // this canvas.
            if (e.OldValue is INotifyCollectionChanged oldItems)
                oldItems.CollectionChanged -= ItemsChanged;
            if (e.NewValue is INotifyCollectionChanged newItems)
                newItems.CollectionChanged += ItemsChanged;
            Rebuild();
        }

        void ItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!_delayUpdate)
                Rebuild();
        }

        void Rebuild()
        {
            // Every rebuild starts from an empty canvas, so the visuals of removed items
            // disappear.
            Children.Clear();
            if (ItemsSource == null)
                return;
            foreach (var child in ItemsSource)
            {
                // An existing visual is reused, so a rebuild moves it rather than creating a new
                // one.
                var visual = child.Visual ?? child.CreateVisual(this);
                if (visual == null)
                    continue;
                SetLeft(visual, child.Bound.Left);
                SetTop(visual, child.Bound.Top);
                // Only FrameworkElement visuals take the bound's size; other visuals keep their
                // own.
                if (visual is FrameworkElement element)
                {
                    element.Width = child.Bound.Width;
                    element.Height = child.Bound.Height;
                }
                Children.Add(visual);
            }
        }
    }
}
