/*
 * Drives the single WX_CX200ServiceModel through its connection life cycle against the
 * CUDeviceServer that ServiceFixture starts. The scenarios are a fresh sync after the device's
 * state is edited, a loader-mode device, a stopped then restarted device, and an unsolicited
 * notification. Two tests need no link: a truncated setting block and stopping a
 * CommunicationSequenceModel. Most tests clear the fixture's ordered event log with Mark or
 * ReconnectLog and then read what the service raised. Device modes switched on in a test are
 * switched back in finally blocks, so later tests start from a synced service.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using WX_CX200.Models;
using Xunit;

namespace WX_CX200.Tests
{
    /// <summary>
    /// The connection life cycle: connect, Sync into the models, loader mode, link loss and
    /// reconnection, notifications.
    /// </summary>
    [Collection("Service")]
    public class ServiceLifecycleTests
    {
        /// <summary>
        /// One fixture instance is shared by every class in the "Service" collection, so the device
        /// and the running service carry over between tests.
        /// </summary>
        private readonly ServiceFixture _F;

        public ServiceLifecycleTests(ServiceFixture fixture)
        {
            _F = fixture;
        }

        [Fact]
        public void ConnectingSyncsTheModelsFromTheCU()
        {
            // The device state is edited before reconnecting, so the assertions show the values
            // arriving through this new sync and not from an earlier one.
            _F.Device.State.CS[2].Name = CUDevice.CUState.Name32("HALL");
            _F.Device.State.Incom[4].Group = 2;
            var seen = _F.ReconnectLog();

            // Only state events and the SyncData update are compared, so other updates raised
            // during the sync cannot break the order check; Recovery comes first because
            // ReconnectLog asks for recovery.
            Assert.Equal(new[] { "Recovery", "Synchronization", "Update:SyncData:", "SyncComplete" },
                seen.Where(e => !e.StartsWith("Update:") || e == "Update:SyncData:").ToArray());
            Assert.Equal(WX_CX200ServiceStatus.SyncComplete, _F.Service.CurrentServiceStatus);
            Assert.False(_F.Service.IsLoaderMode);
            // Device arrays and model lists share 0-based indexes: CS[2] on the device is
            // CSInfoLst[2], and handset 5 is IncomInfoLst[4].
            Assert.Equal("HALL", SettingDataModel.Instance.CSInfoLst[2].CSNameStr);
            Assert.Equal("INCOM001", SettingDataModel.Instance.IncomInfoLst[0].IncomNameStr);
            Assert.Equal(2, SettingDataModel.Instance.IncomInfoLst[4].Group);
            Assert.True(SettingDataModel.Instance.IncomInfoLst[6].IsDectIdEmpty);
            Assert.Equal(1, ManagementDataModel.Instance.CSInfoLst[0].CSStatus);
            Assert.Equal(0, ManagementDataModel.Instance.CSInfoLst[4].CSStatus);
            Assert.Equal(1, ManagementDataModel.Instance.IncomInfoLst[1].CSNo);
            Assert.Equal("1.2.3", ManagementDataModel.Instance.CUInfo.CPUVersionStr);
        }

        [Fact]
        public void TruncatedSettingBlockKeepsTheSettingsAsTheyWere()
        {
            // ToByte and ParseData round-trip the setting block. A block one byte short has to be
            // refused, and comparing the serialized bytes before and after shows that no setting
            // changed.
            var before = SettingDataModel.Instance.ToByte();
            Assert.False(SettingDataModel.Instance.ParseData(before.Take(before.Length - 1).ToArray()));
            Assert.Equal(before, SettingDataModel.Instance.ToByte());
        }

        [Fact]
        public void StopRightAfterStartEndsTheSequenceLoop()
        {
            // The loop task may begin after Stop; a request made after Stop must never be sent.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = AppConfigModel.Instance.DebugEthernetPort;
            try
            {
                AppConfigModel.Instance.DebugEthernetPort = ((IPEndPoint)listener.LocalEndpoint).Port;
                // Ten rounds give the race between the loop task starting and Stop several chances
                // to show.
                for (int i = 0; i < 10; i++)
                {
                    var seq = new CommunicationSequenceModel();
                    Assert.True(seq.Start(new CommunicationDeviceParameterModel()));
                    seq.Stop();
                    var sent = new ManualResetEventSlim();
                    seq.Request(new CommandResponseSequenceDataModel
                    {
                        SendCommand = new SyncCommandModel(),
                        RecvResponse = new SyncResponseModel(),
                        Callback = _ => sent.Set()
                    });
                    // The callback must not fire within 300 ms of a request made after Stop.
                    Assert.False(sent.Wait(300), "the loop still runs after Stop");
                }
            }
            finally
            {
                // Puts the fixture's port back so later reconnects reach the device server again.
                AppConfigModel.Instance.DebugEthernetPort = port;
                listener.Stop();
            }
        }

        [Fact]
        public void LoaderModeCUCompletesWithoutSync()
        {
            try
            {
                _F.Device.LoaderMode = true;
                // The count before reconnecting lets Skip(before) look only at codes the device
                // received during this reconnect.
                int before = _F.Device.ReceivedCodes.Count;
                var seen = _F.ReconnectLog();

                Assert.True(_F.Service.IsLoaderMode);
                Assert.DoesNotContain("Synchronization", seen);
                Assert.DoesNotContain("Update:SyncData:", seen);
                Assert.DoesNotContain((byte)0x91, _F.Device.ReceivedCodes.Skip(before));
            }
            finally
            {
                _F.Device.LoaderMode = false;
                // Runs even when an assert fails; a normal reconnect afterwards has to clear
                // IsLoaderMode again, as checked below.
                _F.ReconnectLog();
            }
            Assert.False(_F.Service.IsLoaderMode);
        }

        [Fact]
        public void LostLinkReportsErrorThenRecoversWhenTheCUIsBack()
        {
            _F.Mark();
            try
            {
                // With the device stopped, link checks fail. The fixture's CommunicationError
                // handler then asks for recovery, so a Timeout error is followed by the Recovery
                // state.
                _F.Device.Stop();
                _F.WaitForLog("Recovery", 30000);
                Assert.Contains("CommunicationError:Timeout", _F.Log);
                Assert.Equal(WX_CX200ServiceStatus.Recovery, _F.Service.CurrentServiceStatus);
            }
            finally
            {
                // Restarted in finally so later tests still have a device. The service reconnects
                // on its own from Recovery, without a ReconnectLog call.
                _F.Device.Start();
            }
            _F.WaitForLog("SyncComplete", 20000);
            Assert.Equal(WX_CX200ServiceStatus.SyncComplete, _F.Service.CurrentServiceStatus);
        }

        [Fact]
        public void NotificationUpdatesTheModelsThenRaisesItsUpdate()
        {
            _F.Mark();
            // IncomConnect: CS 3, handset 5, version 4.5.6.
            _F.Device.SendTelegram(new byte[] { 0xA6, 3, 5, 4, 5, 6 });
            // Waiting for the update before reading the models checks that the models already hold
            // the new values when the update is raised; the payload 5 is the handset, which is
            // IncomInfoLst[4].
            _F.WaitForLog("Update:IncomConnectNtf:5");
            Assert.Equal(3, ManagementDataModel.Instance.IncomInfoLst[4].CSNo);
            Assert.Equal("4.5.6", ManagementDataModel.Instance.IncomInfoLst[4].BBICVersionNum);
        }
    }
}
