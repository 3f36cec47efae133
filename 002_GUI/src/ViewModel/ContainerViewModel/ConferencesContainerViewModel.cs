/*
 * Sets up the Conferences panel view model. Its header is the enum member's description, and its
 * colour, width, pin state, height and visibility are each looked up in the saved LayoutSettings
 * by ElementType.
 */
using Common.Concrete;
using Common.Enums;
using Common.Models.Conference;

namespace GUI.ViewModel.ContainerViewModel
{
    public class ConferencesContainerViewModel: BaseContainerViewModel<ConferenceModel>
    {
        public ConferencesContainerViewModel()
        {
            Text = EnumHelper.GetDescription(ControlPanelElement.Conferences);
            IconBrush = SettingsHelper.Settings.LayoutSettings.GetColor(ElementType);
            Width = SettingsHelper.Settings.LayoutSettings.GetWidth(ElementType);
            IsPin = SettingsHelper.Settings.LayoutSettings.GetIsPin(ElementType);
            Height = SettingsHelper.Settings.LayoutSettings.GetHeight(ElementType);
            IsVisible = SettingsHelper.Settings.LayoutSettings.GetVisible(ElementType);
        }

        /// <summary>
        /// Returns a constant, so it gives the right key even though the constructor reads it.
        /// </summary>
        public override ControlPanelElement ElementType => ControlPanelElement.Conferences;
    }
}
