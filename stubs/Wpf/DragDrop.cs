// Stand-in for GongSolutions.Wpf.DragDrop, which no package registry serves. It is written from this project's
// callers (ControlPanelViewModel and the control panel XAML), not from the library itself: only the members they
// use. Drags are in-process only, and adorners are recorded but not drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// Routes mouse and drag events from elements marked with the attached properties to the
    /// handlers set on them. A left press records a pending drag, and a move past the system drag
    /// distance asks the drag handler, then runs WPF's blocking DoDragDrop. Drop targets get a
    /// DropInfo built from the drag in flight, and afterwards the source gets Dropped or
    /// DragCancelled. Drag state lives in static fields, so only one drag is tracked at a time.
    /// </summary>
    public interface IDragSource
    {
        bool CanStartDrag(IDragInfo dragInfo);
        void StartDrag(IDragInfo dragInfo);
        void Dropped(IDropInfo dropInfo);
        void DragCancelled();
        bool TryCatchOccurredException(Exception exception);
    }

    public interface IDropTarget
    {
        void DragOver(IDropInfo dropInfo);
        void Drop(IDropInfo dropInfo);
    }

    public interface IDragInfo
    {
        object Data { get; set; }
        object SourceItem { get; }
        IEnumerable SourceItems { get; }
        DragDropEffects Effects { get; set; }
        UIElement VisualSourceItem { get; }
    }

    public interface IDropInfo
    {
        object Data { get; }
        object TargetItem { get; }
        UIElement VisualTarget { get; }
        IDragInfo DragInfo { get; }
        Type DropTargetAdorner { get; set; }
        DragDropEffects Effects { get; set; }
    }

    /// <summary>
    /// Adorner kinds a drop target can ask for. This stand-in draws none of them.
    /// </summary>
    public static class DropTargetAdorners
    {
        public static Type Highlight => typeof(HighlightAdorner);
        public static Type Insert => typeof(InsertAdorner);

        private sealed class HighlightAdorner
        {
        }

        private sealed class InsertAdorner
        {
        }
    }

    internal sealed class DragInfo : IDragInfo
    {
        public object Data { get; set; }
        public object SourceItem { get; set; }
        public IEnumerable SourceItems { get; set; }
        public DragDropEffects Effects { get; set; }
        public UIElement VisualSourceItem { get; set; }
        public UIElement VisualSource;
        public IDragSource Handler;
        public Point Start;
    }

    internal sealed class DropInfo : IDropInfo
    {
        public object Data { get; set; }
        public object TargetItem { get; set; }
        public UIElement VisualTarget { get; set; }
        public IDragInfo DragInfo { get; set; }
        public Type DropTargetAdorner { get; set; }
        public DragDropEffects Effects { get; set; }
        public IDropTarget Handler;
    }

    /// <summary>
    /// Attached properties that turn an element into a drag source or drop target and route a real WPF drag and
    /// drop to its DragHandler and DropHandler. On an ItemsControl the item under the mouse is the source or
    /// target item; on any other element it is the element's DataContext.
    /// </summary>
    public static class DragDrop
    {
        private static DragInfo _pending;
        private static DragInfo _current;
        private static DropInfo _dropped;
        private static DragDropEffects _lastEffects;
        private static MouseButtonEventArgs _lastDown;
        private static DragEventArgs _lastDrag;

        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDragSourceChanged));
        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDropTargetChanged));
        public static readonly DependencyProperty DragHandlerProperty = DependencyProperty.RegisterAttached(
            "DragHandler", typeof(IDragSource), typeof(DragDrop));
        public static readonly DependencyProperty DropHandlerProperty = DependencyProperty.RegisterAttached(
            "DropHandler", typeof(IDropTarget), typeof(DragDrop));

        public static bool GetIsDragSource(DependencyObject d) => (bool)d.GetValue(IsDragSourceProperty);
        public static void SetIsDragSource(DependencyObject d, bool value) => d.SetValue(IsDragSourceProperty, value);
        public static bool GetIsDropTarget(DependencyObject d) => (bool)d.GetValue(IsDropTargetProperty);
        public static void SetIsDropTarget(DependencyObject d, bool value) => d.SetValue(IsDropTargetProperty, value);
        public static IDragSource GetDragHandler(DependencyObject d) => (IDragSource)d.GetValue(DragHandlerProperty);
        public static void SetDragHandler(DependencyObject d, IDragSource value) => d.SetValue(DragHandlerProperty, value);
        public static IDropTarget GetDropHandler(DependencyObject d) => (IDropTarget)d.GetValue(DropHandlerProperty);
        public static void SetDropHandler(DependencyObject d, IDropTarget value) => d.SetValue(DropHandlerProperty, value);

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            if (element == null) return;
            MouseButtonEventHandler down = OnMouseDown;
            element.RemoveHandler(UIElement.MouseDownEvent, down);
            element.PreviewMouseMove -= OnMouseMove;
            element.PreviewMouseLeftButtonUp -= OnMouseUp;
            if (!(bool)e.NewValue) return;
            // Handled events too, because list items handle the press to select themselves.
            element.AddHandler(UIElement.MouseDownEvent, down, true);
            element.PreviewMouseMove += OnMouseMove;
            element.PreviewMouseLeftButtonUp += OnMouseUp;
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            if (element == null) return;
            DragEventHandler over = OnDragOver, drop = OnDrop;
            element.RemoveHandler(UIElement.DragEnterEvent, over);
            element.RemoveHandler(UIElement.DragOverEvent, over);
            element.RemoveHandler(UIElement.DropEvent, drop);
            if (!(bool)e.NewValue) return;
            element.AllowDrop = true;
            // Handled events too, because a TextBox inside the target handles drags itself.
            element.AddHandler(UIElement.DragEnterEvent, over, true);
            element.AddHandler(UIElement.DragOverEvent, over, true);
            element.AddHandler(UIElement.DropEvent, drop, true);
        }

        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The press bubbles, so the innermost drag source that has a handler takes it.
            var handler = GetDragHandler((DependencyObject)sender);
            if (e.ChangedButton != MouseButton.Left || e == _lastDown || handler == null) return;
            var element = (UIElement)sender;
            var item = ItemAt(element, e.OriginalSource, out var container);
            if (item == null) return;
            _lastDown = e;
            var selected = (element as ListBox)?.SelectedItems;
            _pending = new DragInfo
            {
                SourceItem = item,
                SourceItems = selected != null && selected.Count > 1 && selected.Contains(item) ? selected.Cast<object>().ToList() : new List<object> { item },
                VisualSourceItem = container,
                VisualSource = element,
                Handler = handler,
                Start = e.GetPosition(element)
            };
        }

        private static void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            _pending = null;
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var info = _pending;
            if (info == null || info.VisualSource != sender || e.LeftButton != MouseButtonState.Pressed) return;
            var delta = e.GetPosition(info.VisualSource) - info.Start;
            if (Math.Abs(delta.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(delta.Y) < SystemParameters.MinimumVerticalDragDistance) return;
            _pending = null;
            if (!info.Handler.CanStartDrag(info)) return;
            info.Handler.StartDrag(info);
            if (info.Data == null || info.Effects == DragDropEffects.None) return;
            _current = info;
            _dropped = null;
            try
            {
                System.Windows.DragDrop.DoDragDrop(info.VisualSource, new DataObject(typeof(DragDrop).FullName, info.Data), info.Effects);
                if (_dropped != null) info.Handler.Dropped(_dropped);
                else info.Handler.DragCancelled();
            }
            catch (Exception ex) when (info.Handler.TryCatchOccurredException(ex))
            {
            }
            finally
            {
                _current = null;
                _dropped = null;
            }
            e.Handled = true;
        }

        private static void OnDragOver(object sender, DragEventArgs e)
        {
            var info = CreateDropInfo(sender, e);
            if (info == null) return;
            info.Handler.DragOver(info);
            e.Effects = _lastEffects = info.Effects & e.AllowedEffects;
            e.Handled = true;
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            var info = CreateDropInfo(sender, e);
            if (info == null) return;
            e.Handled = true;
            info.Effects = _lastEffects;
            if (info.Effects == DragDropEffects.None) return;
            _dropped = info;
            info.Handler.Drop(info);
            e.Effects = info.Effects;
        }

        /// <summary>
        /// Null unless the drag started from a DragDrop source in this process and the element has a DropHandler,
        /// so the event goes on to an outer drop target; null too once an inner drop target has taken the event.
        /// </summary>
        private static DropInfo CreateDropInfo(object sender, DragEventArgs e)
        {
            var handler = GetDropHandler((DependencyObject)sender);
            // An element without a DropHandler is skipped here, so the event goes on to an outer
            // target, unlike the library, which falls back to its DefaultDropHandler.
            if (_current == null || handler == null || e == _lastDrag) return null;
            _lastDrag = e;
            var element = (UIElement)sender;
            return new DropInfo
            {
                Data = _current.Data,
                TargetItem = ItemAt(element, e.OriginalSource, out _),
                VisualTarget = element,
                DragInfo = _current,
                Handler = handler
            };
        }

        private static object ItemAt(UIElement element, object originalSource, out UIElement container)
        {
            var itemsControl = element as ItemsControl;
            if (itemsControl == null)
            {
                container = element;
                return (element as FrameworkElement)?.DataContext;
            }
            var source = originalSource as DependencyObject;
            while (source != null && !(source is Visual)) source = LogicalTreeHelper.GetParent(source);
            container = source == null ? null : ItemsControl.ContainerFromElement(itemsControl, source) as UIElement;
            var item = container == null ? null : itemsControl.ItemContainerGenerator.ItemFromContainer(container);
            return item == DependencyProperty.UnsetValue ? null : item;
        }
    }
}

namespace GongSolutions.Wpf.DragDrop.Utilities
{
    public static class TypeUtilities
    {
        /// <summary>
        /// Copies the items into a List&lt;T&gt; of the nearest type that all of them share.
        /// </summary>
        public static IEnumerable CreateDynamicallyTypedList(IEnumerable source)
        {
            var items = source.Cast<object>().ToList();
            var type = items.FirstOrDefault(i => i != null)?.GetType() ?? typeof(object);
            while (!items.All(i => i == null || type.IsInstanceOfType(i))) type = type.BaseType;
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type));
            foreach (var item in items) list.Add(item);
            return list;
        }
    }
}
