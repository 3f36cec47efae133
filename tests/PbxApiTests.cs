/*
 * Runs the client's PBX jobs end to end through the BLL helpers against a local PbxServer. Each
 * test gets its own server on a free port, a freshly initialised container, and an ApiClient
 * pointed at that server. The tests then log in, read the control panel, act on calls, list phones
 * and numbers, work with voicemail and query call history, and check what comes back or changes on
 * the server. CurrentUser is static state shared by all tests, so the constructor clears it and a
 * successful login sets it again; tests that need a user log in first.
 */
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
        /// <summary>
        /// Owned by this test instance: started in the constructor and disposed in Dispose, so no
        /// two tests share a server.
        /// </summary>
        private readonly PbxServer _server;

        public PbxApiTests()
        {
            _server = new PbxServer(PbxServer.GetFreePort());
            _server.Start();
            // The order matters: the container is rebuilt before ApiClient is resolved, and
            // ApiClient resolves to a single instance, so Init configures the same client that
            // later resolves return.
            IoC.Initialize(new Bll_IoCModule());
            Resolve<ApiClient>().Init("101", "secret", _server.Url);
            // CurrentUser outlives the test class instance, so any user left behind by an earlier
            // test is cleared here.
            CurrentUser.UserModel = null;
            CurrentUser.IsLoggedIn = false;
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        private static T Resolve<T>() => IoC.Instance.Resolve<T>();

        /// <summary>
        /// ApiClient is re-initialised with the same password that goes into the LoginModel, so a
        /// wrong password reaches the server on both paths.
        /// </summary>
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
            // A refused login must leave CurrentUser logged out; the correct password then logs in
            // user 101 as administrator.
            Assert.False(await Login("wrong"));
            Assert.False(CurrentUser.IsLoggedIn);

            Assert.True(await Login("secret"));
            Assert.True(CurrentUser.IsLoggedIn);
            Assert.Equal("101", CurrentUser.UserModel.AuthUserName);
            Assert.Equal(Role.Administrator, CurrentUser.Role);
        }

        [Fact]
        public async Task ACancelledRequestIsReportedAsCancelled()
        {
            await Login("secret");

            // The client's token source is cancelled before the request, so the next call must
            // throw OperationCanceledException instead of returning a result.
            Resolve<ApiClient>().CancellationTokenSource.Cancel();

            await Assert.ThrowsAsync<OperationCanceledException>(() => Resolve<ApiClient>().GetPhonesListAsync());
        }

        [Fact]
        public void ServiceListAndSipDomainComeFromTheServer()
        {
            // The service list's address is fixed by configuration, so a server is started there.
            using (var server = new PbxServer(new Uri(ConfigurationManager.AppSettings["ClientSettingsProvider.ServiceUri"]).Port))
            {
                server.Start();
                // Exactly one service is listed, and its URL is the URL of the server started
                // above.
                Assert.Equal(server.Url, Resolve<ISettingsHelper>().GetServiceSettings().Services.Single().URL);
            }

            // A user with Plan 1 is set directly before the SIP domain is requested; this part
            // makes no login.
            CurrentUser.UserModel = new UserModel { Plan = 1 };
            Assert.Equal("sip.example.com", Resolve<ISettingsHelper>().GetSIPDomain());
        }

        [Fact]
        public async Task ControlPanelJoinsCallLegsAndShowsPanelItems()
        {
            await Login("secret");
            var controlPanel = Resolve<IControlPanelHelper>();

            // The previous calls and lines are empty, so all data comes from the server.
            // PhoneCalls maps a line name to a call id, and GetPhoneLineListAsync uses both
            // results to fill each line's call party.
            var data = await controlPanel.GetCallData(Enumerable.Empty<CallModel>(), Enumerable.Empty<PhoneLineModel>());
            var lines = await controlPanel.GetPhoneLineListAsync(data.Calls, data.PhoneCalls);
            var features = await controlPanel.GetControlPanelFeaturesAsync();

            var calls = data.Calls.OrderBy(x => x.CallId).ToArray();
            Assert.Equal(new[] { "c1", "c2", "c3" }, calls.Select(x => x.CallId));
            Assert.Equal(new[] { Direction.Internal, Direction.Outgoing, Direction.Internal }, calls.Select(x => x.Direction).ToArray());
            Assert.Equal("5551234", calls[0].Caller);
            Assert.Equal("Ringing", calls[1].Duration);
            Assert.Equal("c1", data.PhoneCalls["1001"]);
            var desk = lines.Single(x => x.Name == "1001");
            Assert.Equal(calls[0].Caller, desk.CallParty);
            Assert.Equal(new[] { "30" }, features.IvrList.Select(x => x.Id));
            Assert.Equal(new[] { "201" }, features.MailboxList.Select(x => x.Mailbox));
            Assert.Equal(new[] { "*97" }, features.FeatureCodeList.Select(x => x.Code));
        }

        [Fact]
        public async Task ControlPanelKeepsTheNamesShownAtTheLastRefresh()
        {
            await Login("secret");
            // This is the call as shown at the last refresh, with Called set to Front desk.
            // Passing it in as a previous call must keep that text in place of what the server now
            // returns.
            var shown = new CallModel { CallId = "c1", CType = "phone", CNumber = "1001", Called = "Front desk" };

            var data = await Resolve<IControlPanelHelper>().GetCallData(new[] { shown }, Enumerable.Empty<PhoneLineModel>());

            Assert.Equal("Front desk", data.Calls.Single(x => x.CallId == "c1").Called);
        }

        [Fact]
        public async Task HangUpRedirectAndMakeCallShowInTheNextCallList()
        {
            await Login("secret");
            var callHelper = Resolve<ICallHelper>();
            // The legs are listed first so the hang-up receives a real CallModel for c1.
            var legs = (await callHelper.GetCallsActiveListPanelAsync()).ToList();

            Assert.Equal(200, await callHelper.HangUpCallAsync(legs.First(x => x.CallId == "c1")));
            Assert.Equal(200, await callHelper.RedirectCallAsync("1700000000.0004", "55", Tags.PatternMenu.GetDisplayName()));
            Assert.Equal(200, await callHelper.CallsMakeAsync(new MakeCallModel
            {
                Snumber = "1001", Cnumber = "800", Stype = Tags.Phoneline.GetDisplayName(), Ctype = Tags.Conference.GetDisplayName()
            }));
            Assert.Equal(404, await callHelper.HangUpCallAsync(new CallModel { CallId = "c9", UniqueId = "9.9" }));

            // The second list shows the effects: c1 is gone, the redirected leg now has CNumber
            // 55, and a leg from 1001 to 800 exists.
            legs = (await callHelper.GetCallsActiveListPanelAsync()).ToList();
            Assert.DoesNotContain(legs, x => x.CallId == "c1");
            Assert.Equal("55", legs.Single(x => x.UniqueId == "1700000000.0004").CNumber);
            Assert.Contains(legs, x => x.SNumber == "1001" && x.CNumber == "800");
        }

        [Fact]
        public async Task ClickToCallListsTheUsersLinesAndNumbers()
        {
            await Login("secret");

            var phones = await Resolve<IPhoneHelper>().GetPhonesListAsync();
            var numbers = await Resolve<INumberHelper>().GetNumberPanelListAsync();

            Assert.Contains(phones, x => x.Name == "1001" && x.Owner == CurrentUser.UserModel.Id);
            Assert.Equal(new[] { "5550100", "5550199" }, numbers.Select(x => x.Number));
            Assert.Equal("1002", (await Resolve<IPhoneHelper>().GetPhonesGetAsync("1002")).Name);
        }

        [Fact]
        public async Task VoicemailListsFetchesMarksReadCopiesAndDeletes()
        {
            await Login("secret");
            var messageHelper = Resolve<IMessageHelper>();
            var mailboxes = (await Resolve<IMailboxHelper>().GetMailboxesListAsync()).ToList();
            // Mailbox 201 is the source of the messages and 202 is the target of the copy.
            var ann = mailboxes.Single(x => x.Mailbox == "201");
            var support = mailboxes.Single(x => x.Mailbox == "202");

            // The INBOX of 201 holds one voicemail and one fax. The voicemail's duration is
            // formatted as hh:mm:ss, and the fax's duration is empty.
            var inbox = (await messageHelper.GetMessagesListAsync(null, null, ann, MessageFolders.INBOX)).ToList();
            var voicemail = inbox.Single(x => !x.IsFax);
            var fax = inbox.Single(x => x.IsFax);
            Assert.Equal(new[] { "00:00:04", "" }, new[] { voicemail.Duration, fax.Duration });
            Assert.False(voicemail.IsRead);
            // GetMessageAsync returns the path of a local file: a .wav for the voicemail, and for
            // the fax a file whose text starts with %PDF.
            Assert.Equal(".wav", Path.GetExtension(await messageHelper.GetMessageAsync(ann, MessageFolders.INBOX, voicemail)));
            var faxFile = await messageHelper.GetMessageAsync(ann, MessageFolders.INBOX, fax);
            Assert.StartsWith("%PDF", File.ReadAllText(faxFile));

            // Recording the voicemail through IStoredDataHelper is enough for the next list to
            // report it as read.
            Resolve<IStoredDataHelper>().AddUniqueToReadMessages(voicemail);
            Assert.True((await messageHelper.GetMessagesListAsync(null, null, ann, MessageFolders.INBOX)).Single(x => !x.IsFax).IsRead);

            // The copy lands in the Work folder of 202. The delete then removes only the voicemail
            // from the INBOX of 201 and leaves the fax there.
            Assert.True(await messageHelper.CopyMessageAsync(voicemail, support, MessageFolders.Work));
            Assert.True(await messageHelper.DeleteMessageAsync(voicemail));
            Assert.Single(await messageHelper.GetMessagesListAsync(null, null, support, MessageFolders.Work));
            Assert.Equal(new[] { fax.Name }, (await messageHelper.GetMessagesListAsync(null, null, ann, MessageFolders.INBOX)).Select(x => x.Name));
        }

        [Fact]
        public async Task CallHistoryFiltersReachTheServer()
        {
            await Login("secret");
            var cdrsHelper = Resolve<ICdrsHelper>();

            // Every query covers the last 30 days through tomorrow, so records from today fall
            // inside the range.
            var all = (await cdrsHelper.GetCdrsListAsync(DateTime.Today.AddDays(-30), DateTime.Today.AddDays(1))).ToList();
            var answeredInbound = (await cdrsHelper.GetCdrsListAsync(DateTime.Today.AddDays(-30), DateTime.Today.AddDays(1),
                status: CdrsStatus.Answered, direction: CdrsDirection.Inbound)).ToList();
            var notAnsweredOutbound = await cdrsHelper.GetCdrsListAsync(DateTime.Today.AddDays(-30), DateTime.Today.AddDays(1),
                status: CdrsStatus.NotAnswered, direction: CdrsDirection.Outbound);
            var internalFrom1001 = await cdrsHelper.GetCdrsListAsync(DateTime.Today.AddDays(-30), DateTime.Today.AddDays(1),
                "1001", direction: CdrsDirection.Internal);

            // Of the 9 records, each filter set matches exactly one: answered inbound, not
            // answered outbound, and internal calls from 1001. This shows the filters change the
            // result.
            Assert.Equal(9, all.Count);
            Assert.Equal(new[] { "1699990000.0001" }, answeredInbound.Select(x => x.UniqueId));
            Assert.Equal(new[] { "1699990000.0006" }, notAnsweredOutbound.Select(x => x.UniqueId));
            Assert.Equal(new[] { "1699990000.0003" }, internalFrom1001.Select(x => x.UniqueId));
            Assert.True(await cdrsHelper.CheckCdrsListPermissions());
        }

        [Fact]
        public async Task CallHistoryPermissionProbeFailsWithoutAccess()
        {
            var data = Path.Combine(Path.GetTempPath(), "pbx-no-cdr.json");
            // A temp copy of data.json has cdr_access switched to false and is served by a second
            // server, so the permission flag is the only difference.
            File.WriteAllText(data, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json")).Replace("\"cdr_access\": true", "\"cdr_access\": false"));
            using (var server = new PbxServer(PbxServer.GetFreePort(), data))
            {
                server.Start();
                // The client is pointed at this server without a login, and the permission probe
                // must then return false.
                Resolve<ApiClient>().Init("101", "secret", server.Url);

                Assert.False(await Resolve<ICdrsHelper>().CheckCdrsListPermissions());
            }
        }
    }
}
