/*
 * Wraps one user-defined group of phone lines, held in a LayoutModel, as a panel that can be
 * edited and deleted. The constructor copies the model's name, colour, size, pin state and
 * visibility into the view model. Each change hook writes its new value straight back into that
 * same model, so Model stays the stored form of the panel. Line entries carry only their ids in
 * both directions.
 */
using System.Linq;
using System.Windows;
using Common.Enums;
using Common.Extensions;
using BLL.Abstract;
using BLL.Concrete;
using Common.Concrete;
using Common.Models.PhoneLine;
using Common.Models.Settings;
using GUI.Windows;

namespace GUI.ViewModel.ContainerViewModel
{
    public class PhoneLinesGroupContainerViewModel: BaseContainerViewModel<PhoneLineModel>
    {
        public PhoneLinesGroupContainerViewModel(LayoutModel model)
        {
            // Assigned before the other properties because the change hooks below dereference
            // Model.
            Model = model;
            Text = model.Name;
            IconBrush = model.Color.ToBrush();
            // A missing width, as a new group has, becomes the default panel width.
            Width = model.Width ?? LayoutSettingsModel.DefaultWidth;
            IsPin = model.IsPin;
            // A group keeps a stored height even when unpinned; "Auto" is used only when none was
            // stored.
            Height = !string.IsNullOrEmpty(model.Height) ? model.Height : "Auto";
            IsVisible = model.IsVisible;
            CanEdit = true;
            CanDelete = true;

            // When Lines is null, List is not assigned here. Otherwise each saved line id becomes
            // a closable entry.
            if (model.Lines != null)
            {
                List = new System.Collections.ObjectModel.ObservableCollection<PhoneLineModel>(model.Lines.Select(x => new PhoneLineModel
                {
                    Id = x.Id,
                    IsCloseAvailable = true
                }));
            }
        }

        public LayoutModel Model { get; }

        public override ControlPanelElement ElementType => ControlPanelElement.PhoneLinesGroup;
        protected override void OnHeightChanged(string value)
        {
            Model.Height = value;
        }

        protected override void OnWidthChanged(int value)
        {
            Model.Width = value;
        }

        protected override void OnIconBrushChanged(System.Windows.Media.Brush value)
        {
            // Only a solid colour can be stored as hex; any other brush leaves Model.Color
            // unchanged.
            if (!(value is System.Windows.Media.SolidColorBrush color))
            {
                return;
            }

            Model.Color = color.Color.ToHex();
        }

        protected override void OnIsPinChanged(bool value)
        {
            Model.IsPin = value;
        }

        protected override void OnIsVisibleChanged(bool value)
        {
            Model.IsVisible = value;
        }

        protected override void OnCollectionChanged()
        {
            // Rebuilds the saved lines from the current list order, keeping ids only; for example,
            // a list of three entries becomes a three-element array.
            Model.Lines = List.Select(x => new LayoutModel.Line
            {
                Id = x.Id
            }).ToArray();
        }

        protected override void OnEditCommand()
        {
            // The dialog edits a copy that holds only the name, so cancelling leaves Model
            // untouched.
            var layoutModel = new LayoutModel
            {
                Name = Model.Name
            };

            var viewModel = new GroupDetailsWindowViewModel(layoutModel) { ApplyContent = "Update" };
            // ShowDialog blocks until the window closes. The owner is the first open MainWindow,
            // or null when none is open.
            var window = new GroupDetailsWindow
            {
                DataContext = viewModel,
                Owner = Application.Current.Windows.OfType<MainWindow>().FirstOrDefault()
            };

            window.ShowDialog();

            if (viewModel.IsApplied)
            {
                Text = Model.Name = viewModel.Name;
            }
        }
    }
}
