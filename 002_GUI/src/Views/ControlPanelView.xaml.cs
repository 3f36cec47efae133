using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using Autofac;
using Common.Concrete;
using GUI.Helpers;
using GUI.ViewModel.ContainerViewModel;

namespace GUI.Views
{
    /// <summary>
    /// The control panel tab: the panels of ControlPanelViewModel with their items, and the call
    /// filter.
    /// </summary>
    public partial class ControlPanelView
    {
        private const int MinPanelSize = 60;

        public ControlPanelView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// While a panel's grip is dragged, IResizeHelper.IsResize holds the view model's refresh
        /// loops and keeps the press from starting a drag of the panel.
        /// </summary>
        private void ResizeGrip_DragStarted(object sender, DragStartedEventArgs e)
        {
            IoC.Instance.Resolve<IResizeHelper>().IsResize = true;
        }

        private void ResizeGrip_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            IoC.Instance.Resolve<IResizeHelper>().IsResize = false;
        }

        /// <summary>
        /// The grip sits at the panel's corner and moves with it, so each change is the step since
        /// the last one. An unpinned panel fits its items, so only a pinned one takes the height.
        /// </summary>
        private void ResizeGrip_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var grip = (Thumb)sender;
            var panel = (BaseContainerViewModel)grip.DataContext;
            panel.Width = Math.Max(MinPanelSize, panel.Width + (int)e.HorizontalChange);
            if (!panel.IsPin) return;
            var list = (FrameworkElement)grip.Tag;
            panel.Height = ((int)Math.Max(MinPanelSize, list.ActualHeight + e.VerticalChange)).ToString();
        }
    }
}
