using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using BLL.Abstract;
using BLL.Concrete;
using Common.Concrete;
using Common.Enums;
using Common.Models.Call;
using Common.Models.Mailbox;
using Common.Models.PhoneLine;
using Common.Models.Settings;
using Common.Models.User;
using PbxApi;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs the view models run against the PBX, through the BLL helpers, against the stand-in server.
    /// </summary>
    public class PbxApiTests : IDisposable
    {
        private readonly PbxServer _server;

        public PbxApiTests()
        {
            _server = new PbxServer(PbxServer.GetFreePort());
            _server.Start();
            IoC.Initialize(new Bll_IoCModule());
            Resolve<ApiClient>().Init("101", "secret", _server.Url);
            CurrentUser.UserModel = null;
            CurrentUser.IsLoggedIn = false;
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        private static T Resolve<T>() => IoC.Instance.Resolve<T>();

        private Task<bool> Login(string password)
        {
            Resolve<ApiClient>().Init("101", password, _server.Url);
            return Resolve<IUserHelper>().LoginAsync(new LoginModel
            {
                Login = "101", Password = password, Service = new ServiceSettings { Name = "Stand-in PBX", URL = _server.Url }
            });
        }

        [Fact]
        public async Task LoginSetsTheCurrentUserAndAWrongPasswordIsRefused()
        {
            Assert.False(await Login("wrong"));
            Assert.False(CurrentUser.IsLoggedIn);

            Assert.True(await Login("secret"));
            Assert.True(CurrentUser.IsLoggedIn);
            Assert.Equal("101", CurrentUser.UserModel.AuthUserName);
            Assert.Equal(Role.Administrator, CurrentUser.Role);
        }

        [Fact]
        public void ServiceListAndSipDomainComeFromTheServer()
        {
            // The service list's address is fixed by configuration, so a server is started there.
            ServiceSettingsModel services;
            using (var server = new PbxServer(new Uri(ConfigurationManager.AppSettings["ClientSettingsProvider.ServiceUri"]).Port))
            {
                server.Start();
                services = Resolve<ISettingsHelper>().GetServiceSettings();
                Assert.Equal(server.Url, services.Services.Single().URL);
            }

            CurrentUser.UserModel = new UserModel { Plan = 1 };
            Assert.Equal("sip.example.com", Resolve<ISettingsHelper>().GetSIPDomain());
        }

        [Fact]
        public async Task ControlPanelJoinsCallLegsAndShowsPanelItems()
        {
            await Login("secret");
            var controlPanel = Resolve<IControlPanelHelper>();

            var data = await controlPanel.GetCallData(Enumerable.Empty<CallModel>(), Enumerable.Empty<PhoneLineModel>());
            var lines = await controlPanel.GetPhoneLineListAsync(data.Calls, data.PhoneCalls);
            var features = await controlPanel.GetControlPanelFeaturesAsync();

            var calls = data.Calls.OrderBy(x => x.CallId).ToArray();
            Assert.Equal(new[] { "c1", "c2" }, calls.Select(x => x.CallId));
            Assert.Equal(new[] { Direction.Internal, Direction.Outgoing }, calls.Select(x => x.Direction).ToArray());
            Assert.Equal("5551234", calls[0].Caller);
            Assert.Equal("Ringing", calls[1].Duration);
            Assert.Equal("c1", data.PhoneCalls["1001"]);
            var desk = lines.Single(x => x.Name == "1001");
            Assert.Equal(calls[0].Caller, desk.CallParty);
            Assert.Equal(new[] { "30" }, features.IvrList.Select(x => x.Id));
            Assert.Equal(new[] { "201" }, features.MailboxList.Select(x => x.Mailbox));
            Assert.Equal(new[] { "*97" }, features.FeatureCodeList.Select(x => x.Code));
        }
    }
}
