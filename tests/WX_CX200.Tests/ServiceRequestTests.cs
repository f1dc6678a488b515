/*
 * Sends settings and unit requests through WX_CX200ServiceModel to the fixture's CUDeviceServer.
 * Most tests check three things: the result event, the service's models (SettingDataModel,
 * ManagementDataModel), and the device state read inside lock (Cu), the same lock ResetDevice
 * takes. Handlers go into TaskCompletionSources or BlockingCollections and are removed in finally.
 * Several tests reconnect with ReconnectLog to show that a change is stored on the device and
 * comes back in a new sync. The reset test ends with ResetDevice so later tests start from the
 * device's initial units and settings.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CUDevice;
using WX_CX200.Models;
using WX_CX200.ViewModels;
using Xunit;

namespace WX_CX200.Tests
{
    /// <summary>
    /// The settings and unit requests of the Device settings, System settings, Status and
    /// Maintenance screens, answered by the CU stand-in.
    /// </summary>
    [Collection("Service")]
    public class ServiceRequestTests
    {
        private readonly ServiceFixture _F;
        private WX_CX200ServiceModel S => _F.Service;
        /// <summary>
        /// The device server's state, shared with its own threads; every read and write here is
        /// wrapped in lock (Cu).
        /// </summary>
        private CUState Cu => _F.Device.State;

        public ServiceRequestTests(ServiceFixture fixture)
        {
            _F = fixture;
        }

        [Fact]
        public void NamesChangeOnTheCUAndStayAfterANewSync()
        {
            var incom = new TaskCompletionSource<(ResponseResult, byte)>();
            var cs = new TaskCompletionSource<(ResponseResult, byte)>();
            Action<ResponseResult, byte> onIncom = (r, n) => incom.TrySetResult((r, n));
            Action<ResponseResult, byte> onCS = (r, n) => cs.TrySetResult((r, n));
            S.ChangeIncomNameResult += onIncom;
            S.ChangeCSNameResult += onCS;
            try
            {
                _F.Mark();
                // Both requests are sent before either result is awaited. Handset 3 and CS 2 are
                // 1-based numbers, read back from the models at 0-based indexes 2 and 1.
                S.ChangeIncomName(3, "受付３");
                S.ChangeCSName(2, "STAGE");
                Assert.Equal((ResponseResult.Success, (byte)3), ServiceFixture.Result(incom));
                Assert.Equal((ResponseResult.Success, (byte)2), ServiceFixture.Result(cs));
                // The update's payload is the handset number.
                Assert.Contains("Update:ChangeIncomNameResultRsp:3", _F.Log);
                Assert.Equal("受付３", SettingDataModel.Instance.IncomInfoLst[2].IncomNameStr);
                Assert.Equal("STAGE", SettingDataModel.Instance.CSInfoLst[1].CSNameStr);
            }
            finally
            {
                S.ChangeIncomNameResult -= onIncom;
                S.ChangeCSNameResult -= onCS;
            }
            // A reconnect reloads the settings from the device, so names that survive it were
            // stored on the device and not only in the models.
            _F.ReconnectLog();
            Assert.Equal("受付３", SettingDataModel.Instance.IncomInfoLst[2].IncomNameStr);
            Assert.Equal("STAGE", SettingDataModel.Instance.CSInfoLst[1].CSNameStr);
        }

        [Fact]
        public void SystemSettingsChangeOnTheCUAndInTheModels()
        {
            var mode = new TaskCompletionSource<ResponseResult>();
            var tone = new TaskCompletionSource<ResponseResult>();
            var dnr = new TaskCompletionSource<ResponseResult>();
            var tx = new TaskCompletionSource<(ResponseResult, int)>();
            var group = new TaskCompletionSource<ResponseResult>();
            var line = new TaskCompletionSource<(int, ResponseResult)>();
            // Each of these events is expected once, so TrySetResult keeps the first result.
            Action<ResponseResult> onMode = r => mode.TrySetResult(r), onTone = r => tone.TrySetResult(r),
                onDnr = r => dnr.TrySetResult(r), onGroup = r => group.TrySetResult(r);
            Action<ResponseResult, int> onTx = (r, n) => tx.TrySetResult((r, n));
            Action<int, ResponseResult> onLine = (c, r) => line.TrySetResult((c, r));
            S.OperationModeSettingResult += onMode;
            S.ChangeToneVolumeResult += onTone;
            S.DNRSettingResult += onDnr;
            S.CSTxPowerSettingResult += onTx;
            S.IncomGroupSettingResult += onGroup;
            S.LineInOutSettingResult += onLine;
            try
            {
                _F.Mark();
                S.OperationModeSetting(GroupOperationMode.Hierarchy);
                S.ChangeToneVolume(ToneVolume.HIGH, BeepOffOn.OFF);
                S.DNRSetting(2);
                S.CSTxPowerSetting(3, 7);
                // As the System settings screen packs it: handset 1 to group 2, handset 2 to group 1.
                var groups = new byte[100];
                for (int i = 0; i < 6; i++) groups[i] = (byte)(SettingDataModel.Instance.IncomInfoLst[i].Group == 2 ? 1 : 0);
                groups[0] = 1;
                groups[1] = 0;
                S.IncomGroupSetting(groups);
                // Three line inputs and outputs. The noise gate 0xFF for the second input leaves
                // the device's value unchanged, which the later assert against
                // CUState.DefaultNoise[1] checks.
                S.LineInOutSetting(new byte[] { 2, 4, 8 }, new byte[] { 3, 0xFF, 5 }, new byte[] { 9, 1, 8 }, CommonSelectFunctionViewModel.ViewFunction.SysSetting);

                // Results are awaited only after all six requests are sent, so the requests queue
                // in the service. The tone volume request answers with its own SetToneVolSuccess
                // value.
                Assert.Equal(ResponseResult.Success, ServiceFixture.Result(mode));
                Assert.Equal(ResponseResult.SetToneVolSuccess, ServiceFixture.Result(tone));
                Assert.Equal(ResponseResult.Success, ServiceFixture.Result(dnr));
                // CSTxPowerSetting(3, 7) reports CS 3, and the power 7 is stored at 0-based index
                // 2 in the model and on the device.
                Assert.Equal((ResponseResult.Success, 3), ServiceFixture.Result(tx));
                Assert.Equal(ResponseResult.Success, ServiceFixture.Result(group));
                // The line result carries the requesting screen as an int, so each screen can pick
                // out its own answer.
                Assert.Equal(((int)CommonSelectFunctionViewModel.ViewFunction.SysSetting, ResponseResult.Success), ServiceFixture.Result(line));
            }
            finally
            {
                S.OperationModeSettingResult -= onMode;
                S.ChangeToneVolumeResult -= onTone;
                S.DNRSettingResult -= onDnr;
                S.CSTxPowerSettingResult -= onTx;
                S.IncomGroupSettingResult -= onGroup;
                S.LineInOutSettingResult -= onLine;
            }
            // Read after the handlers are removed: the models have to hold the new values, and so
            // does the device state checked below.
            var set = SettingDataModel.Instance;
            Assert.Equal((byte)GroupOperationMode.Hierarchy, set.SystemSetting.Mode);
            Assert.Equal((byte)ToneVolume.HIGH, set.SystemSetting.ToneVolume);
            // BeepOffOn.OFF is stored as 0.
            Assert.Equal(0, set.SystemSetting.BeepOffOn);
            Assert.Equal(2, set.SystemSetting.DNR);
            Assert.Equal(7, set.CSInfoLst[2].TxPower);
            Assert.Equal(2, set.IncomInfoLst[0].Group);
            Assert.Equal(1, set.IncomInfoLst[1].Group);
            Assert.Contains("Update:IncomGroupSettingResultRsp:1", _F.Log);
            Assert.Equal(new byte[] { 2, 4, 8 }, set.LineInInfoLst.Select(l => l.DistributionTarget));
            Assert.Equal(5, set.LineInInfoLst[2].NoiseGate);
            Assert.Equal(new byte[] { 9, 1, 8 }, set.LineOutInfoLst.Select(l => l.VoiceSource));
            lock (Cu)
            {
                Assert.Equal(2, Cu.Mode);
                Assert.Equal(3, Cu.ToneVolume);
                Assert.Equal(0, Cu.Beep);
                Assert.Equal(2, Cu.DNR);
                Assert.Equal(7, Cu.CS[2].TxPower);
                Assert.Equal(2, Cu.Incom[0].Group);
                Assert.Equal(1, Cu.Incom[1].Group);
                // The second entry keeps the device's default noise gate because 0xFF was sent for
                // it.
                Assert.Equal(new byte[] { 3, CUState.DefaultNoise[1], 5 }, Cu.LineInNoise);
            }
        }

        [Fact]
        public void RegistrationBringsANewHandsetThatCanBeDeleted()
        {
            var start = new TaskCompletionSource<ResponseResult>();
            var stop = new TaskCompletionSource<ResponseResult>();
            var delete = new TaskCompletionSource<(ResponseResult, int)>();
            Action<ResponseResult> onStart = r => start.TrySetResult(r), onStop = r => stop.TrySetResult(r);
            Action<ResponseResult, int> onDelete = (r, n) => delete.TrySetResult((r, n));
            S.IncomRegistrationStartResult += onStart;
            S.IncomRegistrationStopResult += onStop;
            S.IncomDeleteResult += onDelete;
            try
            {
                _F.Mark();
                // After a successful start the device announces handset 7 by itself. The test
                // waits for that notification before checking that slot 6 now holds a DECT ID on
                // CS 1.
                S.IncomRegistrationStart();
                Assert.Equal(ResponseResult.Success, ServiceFixture.Result(start));
                _F.WaitForLog("Update:IncomRegistrationNtf:7");
                Assert.Equal(Define.RegisteredStatus.RegistrationReception, ManagementDataModel.Instance.SystemInfo.RegisteredStatus);
                Assert.False(SettingDataModel.Instance.IncomInfoLst[6].IsDectIdEmpty);
                Assert.Equal(1, ManagementDataModel.Instance.IncomInfoLst[6].CSNo);

                S.IncomRegistrationStop();
                Assert.Equal(ResponseResult.Success, ServiceFixture.Result(stop));
                // Stopping registration puts RegisteredStatus back to 0.
                Assert.Equal(0, ManagementDataModel.Instance.SystemInfo.RegisteredStatus);

                // Deleting handset 7 empties slot 6 both in the models and on the device.
                S.IncomDelete(7);
                Assert.Equal((ResponseResult.Success, 7), ServiceFixture.Result(delete));
                Assert.True(SettingDataModel.Instance.IncomInfoLst[6].IsDectIdEmpty);
                lock (Cu) Assert.False(Cu.Incom[6].Registered);
            }
            finally
            {
                S.IncomRegistrationStartResult -= onStart;
                S.IncomRegistrationStopResult -= onStop;
                S.IncomDeleteResult -= onDelete;
            }
        }

        [Fact]
        public void CallsAreReleasedAndLivingChecksRunOneAtATime()
        {
            var release = new TaskCompletionSource<(ResponseResult, byte)>();
            var incomStarts = new System.Collections.Concurrent.BlockingCollection<(ResponseResult, byte)>();
            var csStart = new TaskCompletionSource<(ResponseResult, byte)>();
            Action<ResponseResult, byte> onRelease = (r, n) => release.TrySetResult((r, n));
            Action<ResponseResult, byte> onIncom = (r, n) => incomStarts.Add((r, n));
            Action<ResponseResult, byte> onCS = (r, n) => csStart.TrySetResult((r, n));
            S.IncomReleaseTalkingResult += onRelease;
            S.IncomLivingCheckStartResult += onIncom;
            S.CSLivingCheckStartResult += onCS;
            try
            {
                _F.Mark();
                // Adds a call for handset 2 on the device only if it has none, then reconnects so
                // the service's call list includes it before the release.
                lock (Cu) if (!Cu.VoiceCalls.Any(c => c.UnitNo == 2)) Cu.VoiceCalls.Add(new VoiceCall { UnitNo = 2, Type = 1 });
                _F.ReconnectLog();
                S.IncomAllReleaseTalking();
                // The first release result has to be handset 2's. Afterwards the call is gone from
                // the model's list and the device has no calls left.
                Assert.Equal((ResponseResult.Success, (byte)2), ServiceFixture.Result(release));
                Assert.DoesNotContain(ManagementDataModel.Instance.VoiceCallInfoLst, c => c.UnitNo == 2);
                lock (Cu) Assert.Empty(Cu.VoiceCalls);

                _F.Mark();
                // Two starts are sent back to back; their results can arrive in either order, so
                // each is matched by value.
                S.IncomLivingCheckStart(1);
                S.IncomLivingCheckStart(2);
                Assert.True(incomStarts.TryTake(out var first, 15000));
                Assert.True(incomStarts.TryTake(out var second, 15000));
                // The second start is refused while the first check runs, without reaching the CU.
                Assert.Contains((ResponseResult.Success, (byte)1), new[] { first, second });
                Assert.Contains((ResponseResult.Failure, (byte)2), new[] { first, second });
                // LivingCheckInfo.IncomNo holds the handset whose check is running and drops to 0
                // when the end notification arrives, after which handset 2 can start.
                Assert.Equal(1, ManagementDataModel.Instance.LivingCheckInfo.IncomNo);
                _F.WaitForLog("Update:IncomEndLivingCheckNtf:");
                Assert.Equal(0, ManagementDataModel.Instance.LivingCheckInfo.IncomNo);
                S.IncomLivingCheckStart(2);
                Assert.True(incomStarts.TryTake(out var third, 15000));
                Assert.Equal((ResponseResult.Success, (byte)2), third);

                S.CSLivingCheckStart(1);
                Assert.Equal((ResponseResult.Success, (byte)1), ServiceFixture.Result(csStart));
                _F.WaitForLog("Update:CSEndLivingCheckNtf:");
            }
            finally
            {
                S.IncomReleaseTalkingResult -= onRelease;
                S.IncomLivingCheckStartResult -= onIncom;
                S.CSLivingCheckStartResult -= onCS;
            }
        }

        [Fact]
        public void InitializeAndFactoryResetAreReadBackWithANewSync()
        {
            var reset = new TaskCompletionSource<ResponseResult>();
            var factory = new TaskCompletionSource<ResponseResult>();
            Action<ResponseResult> onReset = r => reset.TrySetResult(r), onFactory = r => factory.TrySetResult(r);
            S.ResetSettingResult += onReset;
            S.FactoryResetResult += onFactory;
            try
            {
                // DNR is set to 0 on the device and synced, so the reset bringing back
                // CUState.DefaultDNR shows as a change.
                lock (Cu) Cu.DNR = 0;
                _F.ReconnectLog();
                Assert.Equal(0, SettingDataModel.Instance.SystemSetting.DNR);

                _F.Mark();
                // A reset result is followed by a SyncData update, so the models are re-read from
                // the device; registered handsets stay registered after a plain reset.
                S.ResetSetting();
                Assert.Equal(ResponseResult.Success, ServiceFixture.Result(reset));
                _F.WaitForLog("Update:SyncData:");
                Assert.Contains("Update:ResetSettingResultRsp:", _F.Log);
                Assert.Equal(CUState.DefaultDNR, SettingDataModel.Instance.SystemSetting.DNR);
                Assert.False(SettingDataModel.Instance.IncomInfoLst[0].IsDectIdEmpty);

                _F.Mark();
                // A factory reset clears every handset registration and the CS names, as read back
                // through the new sync.
                S.FactoryReset();
                Assert.Equal(ResponseResult.Success, ServiceFixture.Result(factory));
                _F.WaitForLog("Update:SyncData:");
                Assert.True(SettingDataModel.Instance.IncomInfoLst.All(i => i.IsDectIdEmpty));
                Assert.Equal("", SettingDataModel.Instance.CSInfoLst[0].CSNameStr);
            }
            finally
            {
                S.ResetSettingResult -= onReset;
                S.FactoryResetResult -= onFactory;
                // Runs even when an assert fails: it restores the device's units, calls and
                // settings and syncs again, so later tests never see a factory-reset device.
                _F.ResetDevice();
            }
        }

        [Fact]
        public void RefusedOrUnansweredRequestsFailAndChangeNoModel()
        {
            // Two name results are expected, so they go into a BlockingCollection in arrival
            // order; CS 9's request is sent first.
            var names = new System.Collections.Concurrent.BlockingCollection<(ResponseResult, byte)>();
            var dnr = new TaskCompletionSource<ResponseResult>();
            Action<ResponseResult, byte> onName = (r, n) => names.Add((r, n));
            Action<ResponseResult> onDnr = r => dnr.TrySetResult(r);
            S.ChangeCSNameResult += onName;
            S.DNRSettingResult += onDnr;
            try
            {
                string before9 = SettingDataModel.Instance.CSInfoLst[8].CSNameStr;
                string before1 = SettingDataModel.Instance.CSInfoLst[0].CSNameStr;
                // CS 9 is not connected; a name of more than 32 bytes does not fit.
                S.ChangeCSName(9, "NINE");
                S.ChangeCSName(1, new string('N', 33));
                Assert.True(names.TryTake(out var r9, 15000));
                Assert.True(names.TryTake(out var r1, 15000));
                Assert.Equal((ResponseResult.Failure, (byte)9), r9);
                Assert.Equal((ResponseResult.Failure, (byte)1), r1);
                // Both refused requests leave the model names exactly as they were.
                Assert.Equal(before9, SettingDataModel.Instance.CSInfoLst[8].CSNameStr);
                Assert.Equal(before1, SettingDataModel.Instance.CSInfoLst[0].CSNameStr);

                // No link check while the CU stays silent: the request alone times out.
                AppConfigModel.Instance.ConnectionCheckInterval = 15000;
                System.Threading.Thread.Sleep(1000);
                byte dnrBefore = SettingDataModel.Instance.SystemSetting.DNR;
                _F.Device.Answer = false;
                // Asks for a value different from the current one (0 becomes 1, anything else
                // becomes 0), so an applied change would show in the model.
                S.DNRSetting((byte)(dnrBefore == 0 ? 1 : 0));
                Assert.Equal(ResponseResult.Failure, ServiceFixture.Result(dnr, 14000));
                Assert.Equal(dnrBefore, SettingDataModel.Instance.SystemSetting.DNR);
            }
            finally
            {
                _F.Device.Answer = true;
                // Reloads the settings file and sets the device host, port and 300 ms link check
                // again, undoing the longer interval above.
                _F.ApplySettings();
                S.ChangeCSNameResult -= onName;
                S.DNRSettingResult -= onDnr;
            }
        }
    }
}
