/*
 * Sets up the Calls panel view model from saved layout settings. The header text is the enum
 * member's description, and colour, width, pin state, height and visibility are each read from
 * LayoutSettings by ElementType.
 */
using Common.Concrete;
using Common.Enums;
using Common.Models.Call;

namespace GUI.ViewModel.ContainerViewModel
{
    public class CallsContainerViewModel: BaseContainerViewModel<CallModel>
    {
        public CallsContainerViewModel()
        {
            Text = EnumHelper.GetDescription(ControlPanelElement.Calls);
            IconBrush = SettingsHelper.Settings.LayoutSettings.GetColor(ElementType);
            Width = SettingsHelper.Settings.LayoutSettings.GetWidth(ElementType);
            IsPin = SettingsHelper.Settings.LayoutSettings.GetIsPin(ElementType);
            Height = SettingsHelper.Settings.LayoutSettings.GetHeight(ElementType);
            IsVisible = SettingsHelper.Settings.LayoutSettings.GetVisible(ElementType);
        }

        /// <summary>
        /// Key for every settings lookup in the constructor above.
        /// </summary>
        public override ControlPanelElement ElementType => ControlPanelElement.Calls;
    }
}
