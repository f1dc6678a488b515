/*
 * Exercises the monitor, log download, firmware version-up and test console requests of
 * WX_CX200ServiceModel against the fixture's CUDeviceServer. Each test subscribes handlers that
 * push results into a TaskCompletionSource or BlockingCollection, sends the request, then waits
 * through ServiceFixture.Result or TryTake with a timeout. Handlers are removed in finally because
 * the service and its events outlive the test. Device switches such as StallLog and
 * CorruptNextChunk are set only around the step that needs them and cleared in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WX_CX200.Models;
using Xunit;

namespace WX_CX200.Tests
{
    /// <summary>
    /// The Maintenance and Developer screens' requests: monitors, the CU log, version-up and the
    /// test console, answered by the CU stand-in.
    /// </summary>
    [Collection("Service")]
    public class ServiceMaintenanceTests
    {
        private readonly ServiceFixture _F;
        private WX_CX200ServiceModel S => _F.Service;

        public ServiceMaintenanceTests(ServiceFixture fixture)
        {
            _F = fixture;
        }

        /// <summary>
        /// Writes size bytes in a fixed pattern (byte i is i*31+7 modulo 256, so 7, 38, 69, …)
        /// under a unique GUID-based name ending with the given suffix. Callers delete the file in
        /// finally.
        /// </summary>
        private static string TempFile(string name, int size)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + name);
            File.WriteAllBytes(path, Enumerable.Range(0, size).Select(i => (byte)(i * 31 + 7)).ToArray());
            return path;
        }

        [Fact]
        public void MonitorsFollowTheCUAndDeliverTheirData()
        {
            // Two monitor starts are expected, so start results go into a BlockingCollection; stop
            // and each data notification are taken once with TrySetResult, which ignores later
            // repeats.
            var started = new System.Collections.Concurrent.BlockingCollection<ResponseResult>();
            var stopped = new TaskCompletionSource<ResponseResult>();
            var slots = new TaskCompletionSource<(byte, List<ushort>)>();
            var rssi = new TaskCompletionSource<(byte, List<byte>)>();
            Action<ResponseResult> onStart = r => started.Add(r);
            Action<ResponseResult> onStop = r => stopped.TrySetResult(r);
            Action<byte, List<ushort>> onSlots = (cs, d) => slots.TrySetResult((cs, d));
            Action<byte, List<byte>> onRssi = (cs, d) => rssi.TrySetResult((cs, d));
            S.MonitorStartResult += onStart;
            S.MonitorStopResult += onStop;
            S.SlotDataNotification += onSlots;
            S.RSSIDataNotification += onRssi;
            try
            {
                // The argument is the CS number; MonitoringState has to show SlotStatus once the
                // start succeeds.
                S.SlotStatusMonitorStart(1);
                Assert.True(started.TryTake(out var r1, 15000));
                Assert.Equal(ResponseResult.Success, r1);
                Assert.Equal(MonitorType.SlotStatus, S.MonitoringState);
                var (cs, words) = ServiceFixture.Result(slots);
                // Handsets 1 and 2 are on CS 1.
                Assert.Equal(1, cs);
                // 0x0003 has bits 0 and 1 set in the first of five words, matching the two
                // handsets on CS 1.
                Assert.Equal(new ushort[] { 0x0003, 0, 0, 0, 0 }, words);
                S.SlotStatusMonitorStop(1);
                // A successful stop returns MonitoringState to None before the RSSI monitor is
                // started.
                Assert.Equal(ResponseResult.Success, ServiceFixture.Result(stopped));
                Assert.Equal(MonitorType.None, S.MonitoringState);

                S.IncomRSSIMonitorStart(1);
                Assert.True(started.TryTake(out var r2, 15000));
                Assert.Equal(ResponseResult.Success, r2);
                var (rcs, levels) = ServiceFixture.Result(rssi);
                Assert.Equal(1, rcs);
                // Ten RSSI levels arrive, and the first has to equal the model's RSSI for handset
                // 1, so the notification and the model agree.
                Assert.Equal(10, levels.Count);
                Assert.Equal(ManagementDataModel.Instance.IncomInfoLst[0].RSSI, levels[0]);

                // The CU ends the monitor by itself: the update comes while the state still says
                // which monitor it was.
                MonitorType stateAtUpdate = MonitorType.Spectrum;
                Action<UpdateType, object> onUpdate = (t, o) => { if (t == UpdateType.AbortMonitorNtf) stateAtUpdate = S.MonitoringState; };
                S.UpdateDataEvent += onUpdate;
                _F.Mark();
                _F.Device.AbortMonitor(1);
                _F.WaitForLog("Update:AbortMonitorNtf:1");
                // Unsubscribed before the asserts so a failure cannot leave the handler on the
                // shared service.
                S.UpdateDataEvent -= onUpdate;
                Assert.Equal(MonitorType.IncomRSSI, stateAtUpdate);
                // MonitoringState drops to None only after the update, so it is waited for instead
                // of asserted at once.
                ServiceFixture.WaitFor(() => S.MonitoringState == MonitorType.None);
            }
            finally
            {
                S.MonitorStartResult -= onStart;
                S.MonitorStopResult -= onStop;
                S.SlotDataNotification -= onSlots;
                S.RSSIDataNotification -= onRssi;
            }
        }

        [Fact]
        public void LogIsFetchedIntoTheModelOrEndsInTimeout()
        {
            var result = new TaskCompletionSource<ResponseResult>();
            Action<ResponseResult> onResult = r => result.TrySetResult(r);
            S.UpdateLogResult += onResult;
            try
            {
                _F.Mark();
                S.UpdateLog();
                // The result event comes first, then a SyncData update signals that the downloaded
                // log is in the model.
                Assert.Equal(ResponseResult.Success, ServiceFixture.Result(result));
                _F.WaitForLog("Update:SyncData:");
                var log = LogDataModel.Instance;
                // 70 records, a boot counter of 1300 and a current counter of 5200 are what the
                // device server hands out; the last record's 5140 is 5200 - 60, one minute before
                // now.
                Assert.Equal(70, log.DebugLog.Count);
                Assert.Equal(1300u, log.BootTimeCounter);
                Assert.Equal(5200u, ManagementDataModel.Instance.CUInfo.LogCounter);
                // The CU's counter now is the base time; a record 60 s older reads a minute earlier.
                var last = log.DebugLog[69];
                Assert.Equal(5140u, last.Counter);
                Assert.Equal(log.LogBaseTime.AddSeconds(-60).ToString("yyyy/MM/dd HH:mm:ss"),
                    log.CounterToDateTimeString(last.Counter, "yyyy/MM/dd HH:mm:ss", last.IsCurrentLog));

                // With the log stalled, the service raises ReceiveLogTimeOut; the model then holds
                // 63 records, not the 70 of a full download, and no SyncData update follows.
                _F.Device.StallLog = true;
                _F.Mark();
                S.UpdateLog();
                _F.WaitForLog("Update:ReceiveLogTimeOut:");
                Assert.Equal(63, LogDataModel.Instance.DebugLog.Count);
                Assert.DoesNotContain("Update:SyncData:", _F.Log);
            }
            finally
            {
                _F.Device.StallLog = false;
                S.UpdateLogResult -= onResult;
            }
        }

        [Fact]
        public void VersionupSendsTheFileAndTheCUComesBackAfterItsReboot()
        {
            var ended = new TaskCompletionSource<bool>();
            Action onEnd = () => ended.TrySetResult(true);
            S.EndVersionupResult += onEnd;
            var cm = TempFile("fw.mot", 2500);
            var cu = TempFile("fw.hex", 1100);
            try
            {
                // 0 means the request was accepted; EndVersionupResult then marks the end of the
                // transfer.
                Assert.Equal(0, S.StartVersionup(cm, VersionupTargetUnit.CM, VersionupTarget.APL));
                Assert.True(ended.Task.Wait(20000));
                lock (_F.Device.State)
                {
                    // Read under the device lock: the device got exactly the file's bytes, and
                    // VupUnit 3 is the unit value it recorded for this CM request.
                    Assert.Equal(File.ReadAllBytes(cm), _F.Device.State.VupData.ToArray());
                    Assert.Equal(3, _F.Device.State.VupUnit);
                }

                // A completed TaskCompletionSource cannot be set again, so the second transfer
                // gets a new one and a cleared log.
                ended = new TaskCompletionSource<bool>();
                _F.Mark();
                Assert.Equal(0, S.StartVersionup(cu, VersionupTargetUnit.CU, VersionupTarget.CPU));
                Assert.True(ended.Task.Wait(20000));
                // As the Maintenance screen does after a CU or CS update.
                if (S.CurrentServiceStatus == WX_CX200ServiceStatus.SyncComplete)
                {
                    S.CurrentServiceStatus = WX_CX200ServiceStatus.WaitReboot;
                }
                var seen = _F.WaitForLog("SyncComplete", 30000);
                // Distinct keeps the first of any repeated entries, so only the order of first
                // appearances is checked while the device reboots and the service reconnects.
                Assert.Equal(new[] { "WaitReboot", "Recovery", "Synchronization", "Update:SyncData:", "SyncComplete" },
                    seen.Where(e => e == "Update:SyncData:" || !e.StartsWith("Update:")).Distinct().ToArray());
            }
            finally
            {
                S.EndVersionupResult -= onEnd;
                File.Delete(cm);
                File.Delete(cu);
            }
        }

        [Fact]
        public void VersionupRefusesUnreadableOrWrongFilesAndReportsAFailedTransfer()
        {
            var bin = TempFile("fw.bin", 1500);
            try
            {
                // Checked before any transfer starts: -3 for a file that cannot be read, -2 for a
                // readable file refused for the CU CPU target.
                Assert.Equal(-3, S.StartVersionup(bin + ".missing", VersionupTargetUnit.CS, VersionupTarget.CPU));
                Assert.Equal(-2, S.StartVersionup(bin, VersionupTargetUnit.CU, VersionupTarget.CPU));

                // With one chunk corrupted, the service reports VersionUpSequenceFailured and
                // stays in SyncComplete instead of waiting for a reboot.
                _F.Device.CorruptNextChunk = true;
                _F.Mark();
                Assert.Equal(0, S.StartVersionup(bin, VersionupTargetUnit.CS, VersionupTarget.FPGA));
                _F.WaitForLog("Update:VersionUpSequenceFailured:", 20000);
                Assert.Equal(WX_CX200ServiceStatus.SyncComplete, S.CurrentServiceStatus);
            }
            finally
            {
                _F.Device.CorruptNextChunk = false;
                File.Delete(bin);
            }
        }

        [Fact]
        public void TestCommandIsAnsweredAsAConsoleLine()
        {
            var answer = new TaskCompletionSource<string>();
            Action<string> onAnswer = a => answer.TrySetResult(a);
            S.TestCommandSendResult += onAnswer;
            try
            {
                S.TestCommandSend("ver 1");
                // The answer comes back as one console line: the device's reply text followed by
                // Environment.NewLine.
                Assert.Equal("OK ver 1" + Environment.NewLine, ServiceFixture.Result(answer));
            }
            finally
            {
                S.TestCommandSendResult -= onAnswer;
            }
        }
    }
}
