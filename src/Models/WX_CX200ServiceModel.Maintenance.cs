/*
 * Runs the CU maintenance functions: the slot and handset RSSI monitors, reading the CU log, the
 * program update and raw test commands. Monitor, log and test requests go through request with a
 * callback that turns the reply into a result and raises the matching event. The update runs on a
 * worker task that exchanges its commands one after another and waits for a standby notification
 * between the start command and the data. The handlers registered in addMaintenanceNotifications
 * feed results back: slot and RSSI data pass only while MonitoringState names that monitor, log
 * records count down _LogRemaining, and the standby notification releases the waiting update
 * worker.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace WX_CX200.Models
{
    /// <summary>
    /// WX-CX200サービス: モニタ、CUログ、バージョンアップ、テストコマンド
    /// </summary>
    public partial class WX_CX200ServiceModel
    {
        #region 定数
        /// <summary>ログ通知の受信待ち [msec]</summary>
        private const int LOG_WAIT = 5000;
        /// <summary>バージョンアップデータ 1回の送信長</summary>
        private const int VUP_DATA_LENGTH = 1018;
        #endregion

        #region 内部変数
        /// <summary>
        /// Records still expected from the CU. It is set from the reply's LogCount, reduced by each
        /// batch and forced to 0 on timeout. Zero or below means the log is complete, so a CU that
        /// sends more records than it announced also ends the log.
        /// </summary>
        private int _LogRemaining;
        /// <summary>
        /// One-shot timer for the current wait. Each new batch replaces it, so the LOG_WAIT window
        /// always runs from the latest records.
        /// </summary>
        private Timer _LogTimer;
        /// <summary>
        /// Set on the caller's thread before the worker starts and cleared by the worker, so it is
        /// volatile and each thread sees the other's write.
        /// </summary>
        private volatile bool _IsVersionupRunning;
        /// <summary>
        /// Signalled by the standby notification handler and reset at the start of each update, so
        /// a signal left over from an earlier run does not count for this one.
        /// </summary>
        private readonly ManualResetEventSlim _VersionupStandby = new ManualResetEventSlim(false);
        /// <summary>
        /// Result byte of the standby notification. It is written before _VersionupStandby is set,
        /// and the update goes on only when it is 0.
        /// </summary>
        private byte _VersionupStandbyResult;
        #endregion

        #region イベント
        public event Action<ResponseResult> MonitorStartResult;
        public event Action<ResponseResult> MonitorStopResult;
        public event Action<byte, List<ushort>> SlotDataNotification;
        public event Action<byte, List<byte>> RSSIDataNotification;
        /// <summary>ログ取得要求の応答</summary>
        public event Action<ResponseResult> UpdateLogResult;
        public event Action EndVersionupResult;
        public event Action<string> TestCommandSendResult;
        #endregion

        #region モニタ
        public void SlotStatusMonitorStart(byte csNo)
        {
            monitor(csNo, MonitorType.SlotStatus, true);
        }

        public void SlotStatusMonitorStop(byte csNo)
        {
            monitor(csNo, MonitorType.SlotStatus, false);
        }

        public void IncomRSSIMonitorStart(byte csNo)
        {
            monitor(csNo, MonitorType.IncomRSSI, true);
        }

        public void IncomRSSIMonitorStop(byte csNo)
        {
            monitor(csNo, MonitorType.IncomRSSI, false);
        }

        /// <summary>
        /// MonitoringState follows what the CU confirms.
        /// </summary>
        private void monitor(byte csNo, MonitorType type, bool start)
        {
            var rsp = new MonitorResponseModel();
            request(new MonitorCommandModel { CSNo = csNo, Status = (byte)(start ? 1 : 0), Target = (byte)type }, rsp, r =>
            {
                var result = toResult(r, rsp.Result);
                // MonitoringState changes only on success, so a failed stop leaves the monitor
                // state as it was. The start or stop event is raised for every outcome.
                if (result == ResponseResult.Success)
                {
                    MonitoringState = start ? type : MonitorType.None;
                }
                (start ? MonitorStartResult : MonitorStopResult)?.Invoke(result);
            });
        }
        #endregion

        #region ログ
        /// <summary>
        /// CUログ取得: the reply announces the count, then log notifications bring the records
        /// into LogDataModel. SyncData is raised when all have come, ReceiveLogTimeOut when they
        /// stop coming.
        /// </summary>
        public void UpdateLog()
        {
            var rsp = new SendLogResponseModel();
            // As many packs as the CU has.
            request(new SendLogCommandModel { PackCount = byte.MaxValue }, rsp, r =>
            {
                var result = toResult(r, rsp.Status);
                // The log model is reset even when the request fails, so a failed request leaves
                // an empty log rather than old records.
                LogDataModel.Instance.Initialize();
                // A reply with LogCount 10 sets 10. A failure sets 0, so stray log notifications
                // still add records but do not restart the wait.
                _LogRemaining = result == ResponseResult.Success ? rsp.LogCount : 0;
                UpdateLogResult?.Invoke(result);
                if (result == ResponseResult.Success)
                {
                    waitLog();
                }
            });
        }

        private void addLogRecords(List<byte[]> records)
        {
            foreach (var record in records)
            {
                var log = new LogDebugLogDataModel();
                log.ParseData(record);
                log.IsCurrentLog = true;
                LogDataModel.Instance.DebugLog.Add(log);
            }
            // Records that arrive when none are expected are still added and announced. No wait is
            // restarted for them and no SyncData follows.
            notify(UpdateType.LogNtf, null);
            if (_LogRemaining > 0)
            {
                // With 10 expected, a batch of 4 leaves 6 and restarts the wait. A following batch
                // of 6 reaches 0, and waitLog then raises SyncData.
                _LogRemaining -= records.Count;
                waitLog();
            }
        }

        /// <summary>
        /// (Event thread) Ends the log when all records are in, else waits for the next ones.
        /// </summary>
        private void waitLog()
        {
            // Any earlier timer is dropped first, so only the wait for the latest batch can time
            // out.
            _LogTimer?.Dispose();
            _LogTimer = null;
            if (_LogRemaining <= 0)
            {
                notify(UpdateType.SyncData, null);
                return;
            }
            // The count at arm time is captured. The timeout acts only if no batch has lowered the
            // count since, so a late callback from a timer that was already replaced does nothing.
            int remaining = _LogRemaining;
            // The timer callback runs on a pool thread, so the check is posted to the event thread
            // instead of touching _LogRemaining directly.
            _LogTimer = new Timer(_ => post(() =>
            {
                if (_LogRemaining > 0 && _LogRemaining == remaining)
                {
                    _LogRemaining = 0;
                    notify(UpdateType.ReceiveLogTimeOut, null);
                }
            }), null, LOG_WAIT, Timeout.Infinite);
        }
        #endregion

        #region バージョンアップ
        /// <summary>
        /// バージョンアップ開始. Returns 0 when the update has started (it ends with
        /// EndVersionupResult or UpdateType.VersionUpSequenceFailured), 1 while one is already
        /// running, -3 when the file cannot be read, -2 when it is not the unit's and target's
        /// kind of file.
        /// </summary>
        public int StartVersionup(string filePath, VersionupTargetUnit unit, VersionupTarget target)
        {
            // Checked before the file is read, so a second call during an update returns 1 without
            // opening the file.
            if (_IsVersionupRunning)
            {
                return 1;
            }
            byte[] data;
            try
            {
                data = File.ReadAllBytes(filePath);
            }
            catch (Exception)
            {
                // Any read failure, such as a missing file, gives -3. The kind check comes after
                // the read, so an unreadable file of the wrong kind still returns -3.
                return -3;
            }
            // The extension is lowercased first, so .HEX and .hex both pass.
            if (!isVersionupFile(Path.GetExtension(filePath).ToLowerInvariant(), unit, target))
            {
                return -2;
            }
            // Marked running before the task starts, so a call made before the task's first step
            // already gets 1.
            _IsVersionupRunning = true;
            Task.Run(() =>
            {
                bool ok = versionup(data, unit, target);
                // Cleared before the result is posted, so a handler of EndVersionupResult can
                // start another update.
                _IsVersionupRunning = false;
                post(() =>
                {
                    if (ok)
                    {
                        EndVersionupResult?.Invoke();
                    }
                    else
                    {
                        notify(UpdateType.VersionUpSequenceFailured, null);
                    }
                });
            });
            return 0;
        }

        /// <summary>
        /// The kinds of file the Maintenance screen offers: CU CPU hex, CU FPGA bin, CU DSP ldr,
        /// CS bin, CM mot.
        /// </summary>
        private static bool isVersionupFile(string ext, VersionupTargetUnit unit, VersionupTarget target)
        {
            switch (unit)
            {
                case VersionupTargetUnit.CU:
                    // Only these unit, target and extension pairs pass. For example, CU with FPGA
                    // needs .bin, while CS with DSP or CM with CPU is refused whatever the file.
                    return (target == VersionupTarget.CPU && ext == ".hex")
                        || (target == VersionupTarget.FPGA && ext == ".bin")
                        || (target == VersionupTarget.DSP && ext == ".ldr");
                case VersionupTargetUnit.CS:
                    return (target == VersionupTarget.CPU || target == VersionupTarget.FPGA) && ext == ".bin";
                case VersionupTargetUnit.CM:
                    return target == VersionupTarget.APL && ext == ".mot";
                default:
                    return false;
            }
        }

        /// <summary>
        /// Start (size and checksum of the file), standby notification, the data in chunks, end.
        /// </summary>
        private bool versionup(byte[] data, VersionupTargetUnit unit, VersionupTarget target)
        {
            int rspTimer = AppConfigModel.Instance.VerupWaitResponseTimer;
            int ntfTimer = AppConfigModel.Instance.VerupWaitNotificationTimer;
            // A response timer of 0 means no limit and becomes int.MaxValue. A notification timer
            // of 0 becomes Timeout.Infinite in the wait below.
            rspTimer = rspTimer == 0 ? int.MaxValue : rspTimer;

            _VersionupStandby.Reset();
            // CheckSum is the sum of all bytes cut to 16 bits. For example, bytes FF FF 03 sum to
            // 513, which is sent as 0x0201.
            var start = new StartVersionUpCommandModel
            {
                UnitNo = (byte)unit,
                Target = (byte)target,
                ProgramSize = (uint)data.Length,
                CheckSum = (ushort)data.Sum(b => b)
            };
            var startRsp = new StartVersionUpResponseModel();
            // Any of these ends the update at once: a failed start reply, no standby notification
            // within the timer, or a standby result other than 0. No end command is sent in that
            // case.
            if (toResult(exchange(start, startRsp, rspTimer), startRsp.Result) != ResponseResult.Success
                || !_VersionupStandby.Wait(ntfTimer == 0 ? Timeout.Infinite : ntfTimer)
                || _VersionupStandbyResult != 0)
            {
                return false;
            }
            // A file of 2500 bytes goes as chunks of 1018, 1018 and 464 bytes. An empty file sends
            // no chunk and goes straight to the end command.
            for (int pos = 0; pos < data.Length; pos += VUP_DATA_LENGTH)
            {
                var chunk = new VersionUpDataSendCommandModel { VupData = data.Skip(pos).Take(VUP_DATA_LENGTH).ToArray() };
                var chunkRsp = new VersionUpDataSendResponseModel();
                if (toResult(exchange(chunk, chunkRsp, rspTimer), chunkRsp.Result) != ResponseResult.Success)
                {
                    return false;
                }
            }
            var endRsp = new EndVersionUpResponseModel();
            // The update counts as done only when the end reply also succeeds.
            return toResult(exchange(new EndVersionUpCommandModel(), endRsp, rspTimer), endRsp.Result) == ResponseResult.Success;
        }
        #endregion

        #region テストコマンド
        /// <summary>
        /// テストコマンド送信: the CU's answer comes back as a console line.
        /// </summary>
        public void TestCommandSend(string command)
        {
            var cmd = new TestCommandModel();
            // A null command is sent as empty. The ASCII bytes are copied into the fixed
            // TESTCommand field and cut at its length; the rest of the field keeps its initial
            // bytes.
            byte[] commandBytes = Encoding.ASCII.GetBytes(command ?? string.Empty);
            Array.Copy(commandBytes, cmd.TESTCommand, Math.Min(commandBytes.Length, cmd.TESTCommand.Length));
            var rsp = new TestResponseModel();
            request(cmd, rsp, r =>
            {
                // On a communication failure, the result's name is shown instead of a reply.
                // Trailing NUL padding of the reply is trimmed.
                string answer = r == CommunicationResult.Success ? Encoding.ASCII.GetString(rsp.ASCResponse).TrimEnd('\0') : r.ToString();
                TestCommandSendResult?.Invoke(answer + Environment.NewLine);
            });
        }
        #endregion

        #region 通知
        private void addMaintenanceNotifications(List<NotificationSequenceDataModel> list)
        {
            // Each handler copies the notification's data into locals and returns an action that
            // uses those copies, so the action never reads the notification model again.
            on(list, new SlotInfoNotificationModel(), m =>
            {
                byte cs = m.CSNo;
                var slots = m.SlotStatus.ToList();
                return () =>
                {
                    // The state is checked when the action runs, so data for a monitor that is not
                    // currently confirmed is dropped.
                    if (MonitoringState == MonitorType.SlotStatus)
                    {
                        SlotDataNotification?.Invoke(cs, slots);
                    }
                };
            });
            on(list, new IncomRSSIInfoNotificationModel(), m =>
            {
                byte cs = m.CSNo;
                var rssi = m.IncomRSSI.ToList();
                return () =>
                {
                    if (MonitoringState == MonitorType.IncomRSSI)
                    {
                        RSSIDataNotification?.Invoke(cs, rssi);
                    }
                };
            });
            on(list, new AbortMonitorNotificationModel(), m =>
            {
                byte cs = m.CSNo;
                return () =>
                {
                    // The Developer screen reads MonitoringState while it handles the update.
                    notify(UpdateType.AbortMonitorNtf, cs);
                    MonitoringState = MonitorType.None;
                };
            });
            on(list, new LogNotificationModel(), m =>
            {
                var records = m.LogDatas.ToList();
                return () => addLogRecords(records);
            });
            on(list, new VersionupStandbyNotification(), m =>
            {
                // Set inside the handler itself rather than in the returned action, which does
                // nothing. This releases the update worker waiting in versionup.
                _VersionupStandbyResult = m.Result;
                _VersionupStandby.Set();
                return () => { };
            });
        }
        #endregion
    }
}
