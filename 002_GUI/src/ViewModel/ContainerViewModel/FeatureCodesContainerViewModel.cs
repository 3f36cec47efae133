/*
 * Sets up the Feature Codes panel view model. The header text comes from the enum description, and
 * the five layout values (colour, width, pin, height, visibility) are read from saved
 * LayoutSettings by ElementType.
 */
using Common.Concrete;
using Common.Enums;
using Common.Models.Feature;

namespace GUI.ViewModel.ContainerViewModel
{
    public class FeatureCodesContainerViewModel: BaseContainerViewModel<FeatureCodeModel>
    {
        public FeatureCodesContainerViewModel()
        {
            Text = EnumHelper.GetDescription(ControlPanelElement.FeatureCodes);
            IconBrush = SettingsHelper.Settings.LayoutSettings.GetColor(ElementType);
            Width = SettingsHelper.Settings.LayoutSettings.GetWidth(ElementType);
            IsPin = SettingsHelper.Settings.LayoutSettings.GetIsPin(ElementType);
            Height = SettingsHelper.Settings.LayoutSettings.GetHeight(ElementType);
            IsVisible = SettingsHelper.Settings.LayoutSettings.GetVisible(ElementType);
        }
        /// <summary>
        /// Settings key shared by all five lookups in the constructor.
        /// </summary>
        public override ControlPanelElement ElementType => ControlPanelElement.FeatureCodes;
    }
}
