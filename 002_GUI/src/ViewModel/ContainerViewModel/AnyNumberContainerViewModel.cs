/*
 * Builds the panel view model for a single free-form number. Its header text and layout come from
 * the saved settings for the AnyNumber element. Its list holds exactly one draggable entry, seeded
 * from the layout model's first saved line.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Common.Concrete;
using Common.Enums;
using Common.Models.AnyNumber;
using Common.Models.Settings;

namespace GUI.ViewModel.ContainerViewModel
{
    public class AnyNumberContainerViewModel: BaseContainerViewModel<AnyNumberModel>
    {
        public AnyNumberContainerViewModel(LayoutModel layoutModel)
        {
            Text = EnumHelper.GetDescription(ControlPanelElement.AnyNumber);
            IconBrush = SettingsHelper.Settings.LayoutSettings.GetColor(ElementType);
            Width = SettingsHelper.Settings.LayoutSettings.GetWidth(ElementType);
            IsPin = SettingsHelper.Settings.LayoutSettings.GetIsPin(ElementType);
            Height = SettingsHelper.Settings.LayoutSettings.GetHeight(ElementType);
            IsVisible = SettingsHelper.Settings.LayoutSettings.GetVisible(ElementType);
            // The collection is filled before it is assigned, so List is set once, with its single
            // item already in it.
            var list = new ObservableCollection<AnyNumberModel>();
            // Only the first saved line is used. With no lines, or an empty array, the number is
            // null.
            list.Add(new AnyNumberModel {IsCanDrag = true, Number = layoutModel.Lines?.FirstOrDefault()?.Value});
            List = list;
        }
        public override ControlPanelElement ElementType => ControlPanelElement.AnyNumber;
    }
}
