/*
 * Wires the business-layer helpers into an Autofac container so that asking for a helper interface
 * returns a tracing decorator around one shared real implementation. Most helpers are registered
 * in two steps: the concrete type becomes a singleton under the key "real", then a decorator
 * registration for the same interface takes that keyed instance and wraps it. A few storage and
 * migration helpers are registered directly and get no logging layer. ApiClient is a singleton of
 * its own and is handed to every helper constructor that asks for it. Loading the module also
 * changes a process-wide TLS setting.
 */
using System.Net;
using Autofac;
using BLL.Abstract;

namespace BLL.Concrete
{
    public sealed class Bll_IoCModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // The key "real" links the two registrations. The decorator receives the instance
            // registered under that key, and the decorator registration itself has no key, so
            // resolving IUserHelper returns UserHelperLogDecorator. If the two key strings
            // differed, resolving the interface would fail. The same pattern repeats for each
            // helper below.
            builder.RegisterType<UserHelper>().Named<IUserHelper>("real").SingleInstance();
            // This decorator registration sets no lifetime, so Autofac's default applies: each
            // resolve builds a new decorator around the same singleton helper. That costs little,
            // because the decorator holds only a reference.
            builder.RegisterDecorator<IUserHelper>(
                x => new UserHelperLogDecorator(x), "real");

            builder.RegisterType<PhoneHelper>().Named<IPhoneHelper>("real").SingleInstance();
            builder.RegisterDecorator<IPhoneHelper>(
                x => new PhoneHelperLogDecorator(x), "real");

            builder.RegisterType<CallHelper>().Named<ICallHelper>("real").SingleInstance();
            builder.RegisterDecorator<ICallHelper>(
                x => new CallHelperLogDecorator(x), "real");
            
            builder.RegisterType<IvrHelper>().Named<IIvrHelper>("real").SingleInstance();
            builder.RegisterDecorator<IIvrHelper>(
                x => new IvrHelperLogDecorator(x), "real");

            builder.RegisterType<HuntgroupHelper>().Named<IHuntgroupHelper>("real").SingleInstance();
            builder.RegisterDecorator<IHuntgroupHelper>(
                x => new HuntgroupHelperLogDecorator(x), "real");

            builder.RegisterType<FeatureHelper>().Named<IFeatureHelper>("real").SingleInstance();
            builder.RegisterDecorator<IFeatureHelper>(
                x => new FeatureHelperLogDecorator(x), "real");

            builder.RegisterType<MailboxHelper>().Named<IMailboxHelper>("real").SingleInstance();
            builder.RegisterDecorator<IMailboxHelper>(
                x => new MailboxHelperLogDecorator(x), "real");

            builder.RegisterType<NumberHelper>().Named<INumberHelper>("real").SingleInstance();
            builder.RegisterDecorator<INumberHelper>(
                x => new NumberHelperLogDecorator(x), "real");
            
            builder.RegisterType<PageGroupHelper>().Named<IPageGroupHelper>("real").SingleInstance();
            builder.RegisterDecorator<IPageGroupHelper>(
                x => new PageGroupHelperLogDecorator(x), "real");

            builder.RegisterType<PatternMenuHelper>().Named<IPatternMenuHelper>("real").SingleInstance();
            builder.RegisterDecorator<IPatternMenuHelper>(
                x => new PatternMenuHelperLogDecorator(x), "real");

            builder.RegisterType<QueueHelper>().Named<IQueueHelper>("real").SingleInstance();
            builder.RegisterDecorator<IQueueHelper>(
                x => new QueueHelperLogDecorator(x), "real");

            builder.RegisterType<SipAddressHelper>().Named<ISipAddressHelper>("real").SingleInstance();
            builder.RegisterDecorator<ISipAddressHelper>(
                x => new SipAddressHelperLogDecorator(x), "real");

            builder.RegisterType<ConferenceHelper>().Named<IConferenceHelper>("real").SingleInstance();
            builder.RegisterDecorator<IConferenceHelper>(
                x => new ConferenceHelperLogDecorator(x), "real");

            builder.RegisterType<UnlimitedAccessHelper>().Named<IUnlimitedAccessHelper>("real").SingleInstance();
            builder.RegisterDecorator<IUnlimitedAccessHelper>(
                x => new UnlimitedAccessHelperLogDecorator(x), "real");

            builder.RegisterType<PluginHelper>().Named<IPluginHelper>("real").SingleInstance();
            builder.RegisterDecorator<IPluginHelper>(
                x => new PluginHelperLogDecorator(x), "real");

            builder.RegisterType<MessageHelper>().Named<IMessageHelper>("real").SingleInstance();
            builder.RegisterDecorator<IMessageHelper>(
                x => new MessageHelperLogDecorator(x), "real");

            builder.RegisterType<FileHelper>().Named<IFileHelper>("real").SingleInstance();
            builder.RegisterDecorator<IFileHelper>(
                x => new FileHelperLogDecorator(x), "real");

            builder.RegisterType<RegistryHelper>().Named<IRegistryHelper>("real").SingleInstance();
            builder.RegisterDecorator<IRegistryHelper>(
                x => new RegistryHelperLogDecorator(x), "real");

            // Registered straight against its interface, with no "real" key and no decorator, so
            // calls to it skip trace logging. FileStorageHelper, MessageStorageHelper and
            // SettingsMigrationHelper below are registered the same way.
            builder.RegisterType<IsolatedStorageHelper>().As<IIsolatedStorageHelper>().SingleInstance();

            builder.RegisterType<ControlPanelHelper>().Named<IControlPanelHelper>("real").SingleInstance();
            builder.RegisterDecorator<IControlPanelHelper>(
                x => new ControlPanelHelperLogDecorator(x), "real");

            builder.RegisterType<SettingsHelper>().Named<ISettingsHelper>("real").SingleInstance();
            // Unlike most decorators above, this one is marked SingleInstance, so every resolve
            // returns the same decorator object. The StoredData, Cdrs and Customs decorators below
            // do the same.
            builder.RegisterDecorator<ISettingsHelper>(
                x => new SettingsHelperLogDecorator(x), "real").SingleInstance();

            builder.RegisterType<StoredDataHelper>().Named<IStoredDataHelper>("real").SingleInstance();
            builder.RegisterDecorator<IStoredDataHelper>(
                x => new StoredDataHelperLogDecorator(x), "real").SingleInstance();

            // Registered as its concrete type rather than an interface, and as a single instance,
            // so every helper built here that takes ApiClient shares one client.
            builder.RegisterType<ApiClient>().SingleInstance();

            builder.RegisterType<CdrsHelper>().Named<ICdrsHelper>("real").SingleInstance();
            builder.RegisterDecorator<ICdrsHelper>(
                x => new CdrsHelperLogDecorator(x), "real").SingleInstance();

            builder.RegisterType<CustomsHelper>().Named<ICustomsHelper>("real").SingleInstance();
            builder.RegisterDecorator<ICustomsHelper>(
                x => new CustomsHelperLogDecorator(x), "real").SingleInstance();

            builder.RegisterType<FileStorageHelper>().As<IFileStorageHelper>().SingleInstance();

            builder.RegisterType<MessageStorageHelper>().As<IMessageStorageHelper>().SingleInstance();

            builder.RegisterType<SettingsMigrationHelper>().As<ISettingsMigrationHelper>().SingleInstance();
                 
            // The assignment replaces the whole protocol set instead of adding to it, so
            // connections governed by ServicePointManager offer only TLS 1.2. The setting is
            // static and process-wide, and it is applied whenever this module loads.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;      
        }
    }
}
