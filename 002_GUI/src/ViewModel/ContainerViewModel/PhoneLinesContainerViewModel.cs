/*
 * Sets up the panel view model for all phone lines. The header is the enum member's description,
 * and the colour, width, pin state, height and visibility are each read from saved LayoutSettings
 * by ElementType.
 */
using Common.Concrete;
using Common.Enums;
using Common.Models.PhoneLine;

namespace GUI.ViewModel.ContainerViewModel
{
    public class PhoneLinesContainerViewModel: BaseContainerViewModel<PhoneLineModel>
    {
        public PhoneLinesContainerViewModel()
        {
            Text = EnumHelper.GetDescription(ControlPanelElement.PhoneLines);
            IconBrush = SettingsHelper.Settings.LayoutSettings.GetColor(ElementType);
            Width = SettingsHelper.Settings.LayoutSettings.GetWidth(ElementType);
            IsPin = SettingsHelper.Settings.LayoutSettings.GetIsPin(ElementType);
            Height = SettingsHelper.Settings.LayoutSettings.GetHeight(ElementType);
            IsVisible = SettingsHelper.Settings.LayoutSettings.GetVisible(ElementType);
        }
        /// <summary>
        /// Constant key used by the constructor's settings lookups.
        /// </summary>
        public override ControlPanelElement ElementType => ControlPanelElement.PhoneLines;
    }
}
