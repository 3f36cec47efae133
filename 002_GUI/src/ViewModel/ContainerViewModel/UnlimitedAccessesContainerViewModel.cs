using Common.Concrete;
using Common.Enums;
using Common.Models.UnlimitedList;

namespace GUI.ViewModel.ContainerViewModel
{
    /// <summary>
    /// Unlimited access panel, whose title and settings come from the UnlimitedAccess element type.
    /// </summary>
    public class UnlimitedAccessesContainerViewModel: BaseContainerViewModel<UnlimitedAccessModel>
    {
        public UnlimitedAccessesContainerViewModel()
        {
            Text = EnumHelper.GetDescription(ControlPanelElement.UnlimitedAccess);
            IconBrush =  SettingsHelper.Settings.LayoutSettings.GetColor(ElementType);
            Width = SettingsHelper.Settings.LayoutSettings.GetWidth(ElementType);
            IsPin = SettingsHelper.Settings.LayoutSettings.GetIsPin(ElementType);
            // The stored height applies only when pinned; otherwise "Auto" lets the panel fit its
            // content.
            Height = SettingsHelper.Settings.LayoutSettings.GetHeight(ElementType);
            IsVisible = SettingsHelper.Settings.LayoutSettings.GetVisible(ElementType);
        }

        public override ControlPanelElement ElementType => ControlPanelElement.UnlimitedAccess;
    }
}
