/*
 * Sets up the Mailboxes panel view model. The header comes from the enum member's description, and
 * the colour, width, pin state, height and visibility are each looked up in saved LayoutSettings
 * by ElementType.
 */
using Common.Concrete;
using Common.Enums;
using Common.Models.Mailbox;

namespace GUI.ViewModel.ContainerViewModel
{
    public class MailboxesContainerViewModel: BaseContainerViewModel<MailboxModel>
    {
        public MailboxesContainerViewModel()
        {
            Text = EnumHelper.GetDescription(ControlPanelElement.Mailboxes);
            IconBrush = SettingsHelper.Settings.LayoutSettings.GetColor(ElementType);
            Width = SettingsHelper.Settings.LayoutSettings.GetWidth(ElementType);
            IsPin = SettingsHelper.Settings.LayoutSettings.GetIsPin(ElementType);
            Height = SettingsHelper.Settings.LayoutSettings.GetHeight(ElementType);
            IsVisible = SettingsHelper.Settings.LayoutSettings.GetVisible(ElementType);
        }
        /// <summary>
        /// Constant settings key, readable while the constructor runs.
        /// </summary>
        public override ControlPanelElement ElementType => ControlPanelElement.Mailboxes;
    }
}
