/*
 * Reveals a linked TextBox when the user double-clicks this TextBlock with the left button. It
 * works as the entry half of an inline-edit pair: TextboxBehavior, if attached to that box,
 * focuses it when it appears and hides it again on focus loss.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace GUI.Behaviours
{
    public class TextBlockBehavior : Behavior<TextBlock>
    {
        #region DependencyProperty
        /// <summary>
        /// Holds the editor to reveal, usually set by binding to a named element. The default is
        /// null.
        /// </summary>
        public static readonly DependencyProperty TextBoxProperty =
            DependencyProperty.Register("TextBox", typeof(TextBox), typeof(TextBlockBehavior), new PropertyMetadata(null));
        #endregion DependencyProperty

        #region Properties
        public TextBox TextBox
        {
            get { return (TextBox)GetValue(TextBoxProperty); }
            set { SetValue(TextBoxProperty, value); }
        }
        #endregion Properties

        #region Override
        protected override void OnAttached()
        {
            AssociatedObject.MouseDown += AssociatedObjectOnMouseDown;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.MouseDown -= AssociatedObjectOnMouseDown;
        }
        #endregion Override

        #region Methods
        private void AssociatedObjectOnMouseDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            // MouseDown is raised once per click with a rising ClickCount. Only the second click
            // of a left-button double-click acts; a third click has a ClickCount of 3 and is
            // ignored.
            if (mouseButtonEventArgs.LeftButton == MouseButtonState.Pressed && mouseButtonEventArgs.ClickCount == 2)
            {
                TextBox.Visibility = Visibility.Visible;
            }
        }
        #endregion Methods
    }
}
