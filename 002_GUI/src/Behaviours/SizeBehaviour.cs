/*
 * Lets XAML drive a window's size and position through four int dependency properties. Each
 * property's change callback copies the new value onto the attached window. Values flow one way
 * only: nothing here listens to the window, so resizing or moving it by hand does not update these
 * properties. A change that arrives while the behaviour is not attached is dropped, because the
 * callback returns early and OnAttached is not overridden.
 */
using System.Windows;
using System.Windows.Interactivity;

namespace GUI.Behaviours
{
    public class SizeBehaviour : Behavior<Window>
    {
        #region DependencyProperty
        /// <summary>
        /// The default is 0, and callbacks fire only when a value changes. Setting a property to 0
        /// at first therefore never touches the window.
        /// </summary>
        public static readonly DependencyProperty HeightProperty =
            DependencyProperty.Register("Height", typeof(int), typeof(SizeBehaviour), new PropertyMetadata(0, HeightChangedCallback));

        public static readonly DependencyProperty WidthProperty =
            DependencyProperty.Register("Width", typeof(int), typeof(SizeBehaviour), new PropertyMetadata(0, WidthChangedCallback));

        public static readonly DependencyProperty TopProperty =
            DependencyProperty.Register("Top", typeof(int), typeof(SizeBehaviour), new PropertyMetadata(0, TopChangedCallback));

        public static readonly DependencyProperty LeftProperty =
            DependencyProperty.Register("Left", typeof(int), typeof(SizeBehaviour), new PropertyMetadata(0, LeftChangedCallback));

        private static void HeightChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var beh = dependencyObject as SizeBehaviour;

            if (beh == null || beh.AssociatedObject == null)
            {
                return;
            }

            // The property is registered as int, so NewValue always boxes an int and the cast
            // succeeds. The int then widens to the window's double Height; for example, 600
            // becomes 600.0.
            var value = dependencyPropertyChangedEventArgs.NewValue as int?;

            beh.AssociatedObject.Height = value.Value;
        }

        private static void WidthChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var beh = dependencyObject as SizeBehaviour;

            if (beh == null || beh.AssociatedObject == null)
            {
                return;
            }

            var value = dependencyPropertyChangedEventArgs.NewValue as int?;

            // The same pattern as Height is used here: the int value is widened to double and
            // assigned to the window's Width.
            beh.AssociatedObject.Width = value.Value;
        }

        private static void TopChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var beh = dependencyObject as SizeBehaviour;

            if (beh == null || beh.AssociatedObject == null)
            {
                return;
            }

            var value = dependencyPropertyChangedEventArgs.NewValue as int?;

            beh.AssociatedObject.Top = value.Value;
        }

        private static void LeftChangedCallback(DependencyObject dependencyObject,
            DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var beh = dependencyObject as SizeBehaviour;

            if (beh == null || beh.AssociatedObject == null)
            {
                return;
            }

            var value = dependencyPropertyChangedEventArgs.NewValue as int?;

            beh.AssociatedObject.Left = value.Value;
        }
        #endregion DependencyProperty

        #region Properties
        /// <summary>
        /// These are plain CLR wrappers over the dependency properties. Bindings set the values
        /// through SetValue directly, so the change callbacks, not these setters, do the work.
        /// </summary>
        public int Height
        {
            get { return (int)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public int Width
        {
            get { return (int)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public int Top
        {
            get { return (int)GetValue(TopProperty); }
            set { SetValue(TopProperty, value); }
        }

        public int Left
        {
            get { return (int)GetValue(LeftProperty); }
            set { SetValue(LeftProperty, value); }
        }
        #endregion Properties
    }
}
