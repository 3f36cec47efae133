using Autofac;
using GUI.Helpers;
using GUI.Models.SIP;

namespace GUI.AppStart
{
    /// <summary>
    /// Wires the GUI helpers and the softphone into the container, each as a single instance: the
    /// notification list, the resize flag and the softphone are shared by every view model that
    /// resolves them.
    /// </summary>
    public sealed class GUI_IoCModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // As in Bll_IoCModule: the "real" helper is wrapped by its log decorator.
            builder.RegisterType<NotificationHelper>().Named<INotificationHelper>("real").SingleInstance();
            builder.RegisterDecorator<INotificationHelper>(
                x => new NotificationHelperLogDecorator(x), "real");

            builder.RegisterType<ProcessResponseHelper>().As<IProcessResponseHelper>().SingleInstance();

            builder.RegisterType<ResizeHelper>().As<IResizeHelper>().SingleInstance();

            // Resolved by its concrete type (SettingsViewModel, SIPViewModel, VideoBehaviour).
            builder.RegisterType<SoftphoneEngine>().AsSelf().SingleInstance();
        }
    }
}
