/*
 * Wraps a PredefinedValueModel for data binding. It exposes the model's Value with validation,
 * plus flags for whether a text box is enabled and focused. Accepted Value writes go straight into
 * the wrapped model and announce both Value and the add-button flag. EndEditCommand clears both
 * text-box flags at once. A model must be passed to the constructor, because Value reads through
 * it.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common.Annotations;
using Common.Helpers;
using Common.Models.Settings;
using GalaSoft.MvvmLight.Command;

namespace GUI.Models
{
    public class PredefinedValueViewModel : INotifyPropertyChanged
    {
        private bool _isTextBoxEnabled;
        private bool _isFocused;

        public ICommand EndEditCommand { get; set; }

        public PredefinedValueViewModel(PredefinedValueModel predefinedValue)
        {
            EndEditCommand = new RelayCommand(EndEdit);
            PredefinedValue = predefinedValue;
        }

        private void EndEdit()
        {
            // Each setter raises its own notification, so ending an edit sends two PropertyChanged
            // events.
            IsTextBoxEnabled = false;
            IsFocused = false;
        }
        public PredefinedValueModel PredefinedValue { get; set; }

        public string Value
        {
            get { return PredefinedValue.Value; }
            set
            {
                // Non-empty input is kept only when it is under 31 characters and passes the phone
                // check; a failing value is dropped, leaving the stored number unchanged and raising
                // no notification.
                if (!string.IsNullOrEmpty(value))
                {
                    // The length test runs first, so a 31-character string never reaches
                    // PhoneNumberValidator.
                    if (value.Length < 31 && PhoneNumberValidator.Validate(value))
                    {
                        PredefinedValue.Value = value;
                        OnPropertyChanged();
                        // The button flag is computed from Value, so it must be announced by name
                        // whenever Value changes.
                        OnPropertyChanged("IsAddPredefinedValueButtonEnabled");
                        return;
                    }
                }
                else
                {
                    // Null or empty input is always accepted and replaces the stored number.
                    PredefinedValue.Value = value;
                    OnPropertyChanged();
                    OnPropertyChanged("IsAddPredefinedValueButtonEnabled");
                }
            }
        }

        public bool IsAddPredefinedValueButtonEnabled
        {
            // Only null disables the button; an empty string, which the setter accepts, still
            // counts as enabled.
            get { return Value != null; }
        }

        public bool IsTextBoxEnabled
        {
            get { return _isTextBoxEnabled; }
            set
            {
                _isTextBoxEnabled = value;
                OnPropertyChanged();
            }
        }

        public bool IsFocused
        {
            get { return _isFocused; }
            set
            {
                _isFocused = value;
                OnPropertyChanged();
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // With no subscribers this does nothing; CallerMemberName supplies the calling
            // property's name.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
