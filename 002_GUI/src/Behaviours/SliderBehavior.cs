/*
 * Gives a Slider keyboard focus whenever it becomes visible, so it can be used with the keyboard
 * at once. Focusing is deferred to the dispatcher. The lost-focus handler is only ever
 * unsubscribed here.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace GUI.Behaviours
{
    public class SliderBehavior : Behavior<Slider>
    {
        #region Override
        protected override void OnAttached()
        {
            AssociatedObject.IsVisibleChanged += AssociatedObjectOnIsVisibleChanged;
        }

        private void AssociatedObjectOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            // IsVisibleChanged is raised both when the slider shows and when it hides; only the
            // change to Visible acts.
            if (AssociatedObject.Visibility == Visibility.Visible)
            {
                // The Keyboard.Focus call is queued at Render priority, so it runs after the
                // visibility change has been processed rather than inside the change notification.
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    Keyboard.Focus(AssociatedObject);
                }), DispatcherPriority.Render);
            }
        }

        private void AssociatedObjectOnLostFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            AssociatedObject.Visibility = Visibility.Collapsed;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.LostFocus -= AssociatedObjectOnLostFocus;
            AssociatedObject.IsVisibleChanged -= AssociatedObjectOnIsVisibleChanged;
        }
        #endregion Override
    }
}
