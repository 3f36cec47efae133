/*
 * Backs a colour-picking dialog whose view binds SelectedColor. Both commands close the Window
 * passed as their parameter and differ only in the IsCloseDown value they leave: false after
 * ApplyWindowCommand and true after CloseWindowCommand. This lets the two ways of closing be told
 * apart once the dialog is gone.
 */
using System.Windows;

using System.Windows.Input;

using System.Windows.Media;



using Common.Models.Settings;



using GalaSoft.MvvmLight;

using GalaSoft.MvvmLight.Command;



namespace GUI.ViewModel

{
    public class ChangeColorViewModel : ViewModelBase

    {

        #region Private Variables



        private SolidColorBrush _selectedColor;



        #endregion



        #region Properties

        public bool IsCloseDown { get; set; }

        public ICommand ApplyWindowCommand { get; private set; }
        public ICommand CloseWindowCommand { get; private set; }

        public SolidColorBrush SelectedColor
        {
            get
            {
                return _selectedColor;
            }
            set
            {
                _selectedColor = value;

                RaisePropertyChanged(() => SelectedColor);
            }
        }
        #endregion



        public ChangeColorViewModel()

        {

            ApplyWindowCommand = new RelayCommand<object>(Apply);
            CloseWindowCommand = new RelayCommand<object>(o =>
            {
                Close(o, true);

            });

        }

        private void Apply(object obj)
        {
            Close(obj);
        }

        /// <summary>
        /// The flag is written before the window closes, so it is already set when the close
        /// completes. A parameter that is not a Window only sets the flag.
        /// </summary>
        private void Close(object windowObj, bool isCloseDown = false)
        {
            IsCloseDown = isCloseDown;

            if (windowObj is Window window)
            {
                window.Close();

            }
        }

    }

}
