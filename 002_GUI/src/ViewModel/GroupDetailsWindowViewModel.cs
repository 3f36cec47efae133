/*
 * Drives a dialog that edits a LayoutModel's name in place and reports whether the user confirmed.
 * Name reads and writes the wrapped model directly, so edits reach the model as they are typed,
 * not on Apply. Apply and Cancel each close the Window passed as the command parameter, and only
 * Apply sets IsApplied.
 */
using Common.Models.Settings;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;
using System.Windows.Input;

namespace GUI.ViewModel
{
    public class GroupDetailsWindowViewModel : ViewModelBase
    {
        public GroupDetailsWindowViewModel(LayoutModel model)
        {
            this.Model = model;
            this.ApplyCommand = new RelayCommand<Window>(this.OnApplyCommand);
            this.CancelCommand = new RelayCommand<Window>(this.OnCancelCommand);
        }

        /// <summary>
        /// Held for the view model's lifetime; a null model makes Name throw on access.
        /// </summary>
        public LayoutModel Model { get; }

        public string Name
        {
            get
            {
                return this.Model.Name;
            }

            set
            {
                this.Model.Name = value;
                this.RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Free-standing bindable text that stays null until assigned; this class never sets it.
        /// </summary>
        private string _applyContent;
        public string ApplyContent
        {
            get
            {
                return _applyContent;
            }

            set
            {
                _applyContent = value;
                this.RaisePropertyChanged(nameof(ApplyContent));
            }
        }

        public bool IsApplied
        {
            get; protected set;
        }

        public ICommand ApplyCommand { get; }

        public ICommand CancelCommand { get; }

        protected virtual void OnCancelCommand(Window window)
        {
            // Cancel leaves IsApplied false but does not undo Name edits, because Name writes
            // straight into the shared LayoutModel.
            window.Close();
        }

        protected virtual void OnApplyCommand(Window window)
        {
            // Set before closing so the flag is already true while the window's closing handlers
            // run; nothing here resets it afterwards.
            IsApplied = true;
            window.Close();
        }
    }
}
