/*
 * Makes a TextBox behave as a temporary editor. When it becomes visible, it takes keyboard focus;
 * when it loses focus, it collapses itself. Something else, such as TextBlockBehavior, is expected
 * to make it visible.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace GUI.Behaviours
{
    public class TextboxBehavior : Behavior<TextBox>
    {
        #region Override
        protected override void OnAttached()
        {
            AssociatedObject.LostFocus += AssociatedObjectOnLostFocus;
            AssociatedObject.IsVisibleChanged += AssociatedObjectOnIsVisibleChanged;
        }

        private void AssociatedObjectOnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            if (AssociatedObject.Visibility == Visibility.Visible)
            {
                // Focus is queued at Render priority so it is applied after the visibility change
                // has been processed, not during the notification.
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    Keyboard.Focus(AssociatedObject);
                }), DispatcherPriority.Render);
            }
        }

        private void AssociatedObjectOnLostFocus(object sender, RoutedEventArgs routedEventArgs)
        {
            // Collapsing raises IsVisibleChanged again, but the handler ignores any change other
            // than to Visible, so this does not loop.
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
