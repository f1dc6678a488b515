using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    /// <summary>
    /// WX-CX200サービス
    /// Joins the view models to the CU: it owns the CommunicationSequenceModel, walks the
    /// connection life cycle (connect, Sync, link check, recovery), keeps ManagementDataModel and
    /// SettingDataModel up to date from replies and notifications, and raises its events on one
    /// background thread of its own, in order, after the request call has returned.
    /// </summary>
    public partial class WX_CX200ServiceModel : INotifyPropertyChanged
    {
        #region 定数
        /// <summary>Syncデータ: 管理情報ブロック長 (残りが設定情報ブロック)</summary>
        private const int MNGDATA_LENGTH = 1085;
        /// <summary>レスポンス待ち [msec] (CommandResponseSequenceDataModelの既定値)</summary>
        private const int RESPONSE_TIMEOUT = 10000;
        #endregion

        #region 内部変数
        private static readonly WX_CX200ServiceModel instance = new WX_CX200ServiceModel();
        private readonly BlockingCollection<Action> _Events = new BlockingCollection<Action>();
        private readonly AutoResetEvent _Wake = new AutoResetEvent(false);
        private readonly ManualResetEventSlim _SyncDataReceived = new ManualResetEventSlim(false);
        private CommunicationSequenceModel _Seq;
        private volatile WX_CX200ServiceStatus _Status = WX_CX200ServiceStatus.Initial;
        private volatile bool _RecoveryRequested;
        private volatile bool _SyncRequested;
        private byte[] _SyncData;
        private bool _IsLockStatus;
        #endregion

        #region プロパティ
        /// <summary>唯一のインスタンス</summary>
        public static WX_CX200ServiceModel Instance
        {
            get { return instance; }
        }

        /// <summary>要求中の画面ロック</summary>
        public bool IsLockStatus
        {
            get { return _IsLockStatus; }
            set
            {
                _IsLockStatus = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsLockStatus"));
            }
        }

        /// <summary>CUがローダー(Boot)モードで応答した</summary>
        public bool IsLoaderMode { get; private set; }

        /// <summary>実行中のモニタ (CUが確認したもの)</summary>
        public MonitorType MonitoringState { get; private set; } = MonitorType.None;

        /// <summary>グループ設定要求中のインカム番号とグループ</summary>
        public Dictionary<int, int> SettingGrps { get; } = new Dictionary<int, int>();

        /// <summary>
        /// サービス状態. The Maintenance screen sets WaitReboot after a CU or CS version-up;
        /// Finalize ends the main loop.
        /// </summary>
        public WX_CX200ServiceStatus CurrentServiceStatus
        {
            get { return _Status; }
            set
            {
                _Status = value;
                _Wake.Set();
            }
        }
        #endregion

        #region イベント
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>モデル更新通知 (個別ユニットの番号は byte で渡す)</summary>
        public event Action<UpdateType, object> UpdateDataEvent;

        public event Action ChangeSynchronizationStateEvent;
        public event Action ChangeSyncCompleteStateEvent;
        public event Action ChangeRecoveryStateEvent;
        public event Action ChangeWaitRebootStateEvent;
        public event Action<CommunicationResult> CommunicationErrorEvent;
        #endregion

        #region コンストラクタ
        private WX_CX200ServiceModel()
        {
            var thread = new Thread(() =>
            {
                foreach (var action in _Events.GetConsumingEnumerable())
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        DebugLogger.Instance.WriteErrorLog(ex.ToString());
                    }
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }
        #endregion

        #region 接続シーケンス
        /// <summary>
        /// メインループ: connect and sync, then check the link every ConnectionCheckInterval
        /// until CurrentServiceStatus becomes Finalize. A lost link leads to Recovery, which
        /// reconnects until the CU answers.
        /// </summary>
        public void StartCommunication()
        {
            _Seq = new CommunicationSequenceModel();
            _Seq.SetNotification(createNotifications());
            setStatus(WX_CX200ServiceStatus.ConnectChecking);
            bool connected = _Seq.Start(new CommunicationDeviceParameterModel()) && connectAndSync();
            while (_Status != WX_CX200ServiceStatus.Finalize)
            {
                if (!connected)
                {
                    recover();
                }
                connected = superviseLink();
            }
            _Seq.Stop();
        }

        /// <summary>
        /// 通信エラー後の復旧要求 (CommunicationErrorEvent の応答). Does not block.
        /// </summary>
        public void ReqServiceStatusRecovery()
        {
            _RecoveryRequested = true;
            _Wake.Set();
        }

        /// <summary>
        /// 接続確認と同期. Returns false when the CU does not answer or the Sync fails.
        /// </summary>
        private bool connectAndSync()
        {
            var rsp = new ConnectionRequestExResponseModel();
            if (exchange(createConnectionRequest(), rsp) != CommunicationResult.Success)
            {
                return false;
            }
            IsLoaderMode = rsp.Mode == (byte)CUMode.Boot;
            if (!IsLoaderMode)
            {
                if (AppConfigModel.Instance.SkipInitSequence)
                {
                    // The dummy data set at start stays; the view models rebuild from it.
                    post(() => notify(UpdateType.SyncData, null));
                }
                else
                {
                    setStatus(WX_CX200ServiceStatus.Synchronization);
                    post(() => ChangeSynchronizationStateEvent?.Invoke());
                    if (!sync())
                    {
                        return false;
                    }
                }
            }
            setStatus(WX_CX200ServiceStatus.SyncComplete);
            IsLockStatus = false;
            post(() => ChangeSyncCompleteStateEvent?.Invoke());
            return true;
        }

        /// <summary>
        /// Sync: the reply, then the SyncData notification (management block, then setting
        /// block) parsed into the models.
        /// </summary>
        private bool sync()
        {
            _SyncDataReceived.Reset();
            if (exchange(new SyncCommandModel(), new SyncResponseModel()) != CommunicationResult.Success
                || !_SyncDataReceived.Wait(RESPONSE_TIMEOUT))
            {
                return false;
            }
            byte[] data = _SyncData;
            if (!ManagementDataModel.Instance.ParseData(data.Take(MNGDATA_LENGTH).ToArray())
                || !SettingDataModel.Instance.ParseData(data.Skip(MNGDATA_LENGTH).ToArray()))
            {
                ManagementDataModel.Instance.Initialize();
                return false;
            }
            post(() => notify(UpdateType.SyncData, null));
            return true;
        }

        /// <summary>
        /// 回線監視 (SyncComplete / WaitReboot). Returns true when the loop is to end
        /// (Finalize), false when the link is lost.
        /// </summary>
        private bool superviseLink()
        {
            while (true)
            {
                _Wake.WaitOne(AppConfigModel.Instance.ConnectionCheckInterval);
                if (_Status == WX_CX200ServiceStatus.Finalize)
                {
                    return true;
                }
                if (_RecoveryRequested)
                {
                    _RecoveryRequested = false;
                    return false;
                }
                if (_Status == WX_CX200ServiceStatus.WaitReboot)
                {
                    post(() => ChangeWaitRebootStateEvent?.Invoke());
                }
                if (_SyncRequested)
                {
                    // After an initialize or a factory reset the CU's settings are read anew.
                    _SyncRequested = false;
                    sync();
                }
                var result = exchange(createConnectionRequest(), new ConnectionRequestExResponseModel());
                if (result != CommunicationResult.Success && _Status != WX_CX200ServiceStatus.Finalize)
                {
                    if (_Status == WX_CX200ServiceStatus.WaitReboot)
                    {
                        // The CU has gone to reboot: reconnect without an error box.
                        return false;
                    }
                    // The tool window shows the error, then calls ReqServiceStatusRecovery:
                    // nothing more is sent until it has.
                    post(() => CommunicationErrorEvent?.Invoke(result));
                    while (!_RecoveryRequested && _Status != WX_CX200ServiceStatus.Finalize)
                    {
                        _Wake.WaitOne();
                    }
                }
            }
        }

        /// <summary>
        /// 復旧: reconnect (a fresh start of the sequence) until the CU answers and is synced.
        /// </summary>
        private void recover()
        {
            while (_Status != WX_CX200ServiceStatus.Finalize)
            {
                if (_Status != WX_CX200ServiceStatus.Recovery)
                {
                    setStatus(WX_CX200ServiceStatus.Recovery);
                    IsLockStatus = false;
                    resetRunningStates();
                    post(() => ChangeRecoveryStateEvent?.Invoke());
                }
                _Seq.Stop();
                _Wake.WaitOne(AppConfigModel.Instance.ConnectionCheckInterval);
                if (_Status != WX_CX200ServiceStatus.Finalize
                    && _Seq.Start(new CommunicationDeviceParameterModel()) && connectAndSync())
                {
                    _RecoveryRequested = false;
                    return;
                }
            }
        }

        /// <summary>
        /// What runs on the CU does not survive a reconnection: monitors and living checks.
        /// </summary>
        private void resetRunningStates()
        {
            MonitoringState = MonitorType.None;
            _IsIncomLivingRunning = false;
            _IsCSLivingRunning = false;
        }

        private void setStatus(WX_CX200ServiceStatus status)
        {
            if (_Status != WX_CX200ServiceStatus.Finalize)
            {
                _Status = status;
            }
        }

        /// <summary>
        /// 接続要求 (バージョンはPCソフトのバージョン)
        /// </summary>
        private ConnectionRequestExCommandModel createConnectionRequest()
        {
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            var cmd = new ConnectionRequestExCommandModel();
            cmd.Version = new byte[] { (byte)ver.Major, (byte)ver.Minor, (byte)ver.Build, (byte)ver.Revision };
            return cmd;
        }
        #endregion

        #region 通信サポート
        /// <summary>
        /// Sends a command and waits for its reply (main loop only).
        /// </summary>
        private CommunicationResult exchange(ICommandModel cmd, IResponseModel rsp, int timeout = RESPONSE_TIMEOUT)
        {
            var done = new ManualResetEventSlim(false);
            var seq = new CommandResponseSequenceDataModel { SendCommand = cmd, RecvResponse = rsp, Timeout = timeout, Callback = s => done.Set() };
            seq.Result = CommunicationResult.Timeout;
            _Seq.Request(seq);
            // A stopped sequence never answers, so the wait has a limit of its own.
            done.Wait(timeout == int.MaxValue ? Timeout.Infinite : timeout + RESPONSE_TIMEOUT);
            return seq.Result;
        }

        /// <summary>
        /// Queues a command; done runs on the event thread with the result once the reply (or a
        /// timeout or send failure) is in.
        /// </summary>
        private void request(ICommandModel cmd, IResponseModel rsp, Action<CommunicationResult> done, int timeout = RESPONSE_TIMEOUT)
        {
            var seq = new CommandResponseSequenceDataModel { SendCommand = cmd, RecvResponse = rsp, Timeout = timeout };
            seq.Callback = s => post(() => done(s.Result));
            if (_Seq == null || !_Seq.Request(seq))
            {
                post(() => done(CommunicationResult.SendFailure));
            }
        }

        /// <summary>
        /// Success only when the reply came and its result byte is 0.
        /// </summary>
        private static ResponseResult toResult(CommunicationResult r, byte result)
        {
            return (r == CommunicationResult.Success && result == 0) ? ResponseResult.Success : ResponseResult.Failure;
        }

        /// <summary>Runs an action on the event thread, after what is already queued.</summary>
        private void post(Action action)
        {
            _Events.Add(action);
        }

        /// <summary>Raises the model-update broadcast (event thread).</summary>
        private void notify(UpdateType type, object obj)
        {
            UpdateDataEvent?.Invoke(type, obj);
        }
        #endregion

        #region 通知
        /// <summary>
        /// Registers a notification model. The model instance is parsed again for every telegram,
        /// so apply copies what it needs on the receive thread, and returns what runs next on the
        /// event thread.
        /// </summary>
        private void on<T>(List<NotificationSequenceDataModel> list, T model, Func<T, Action> apply) where T : INotificationModel
        {
            list.Add(new NotificationSequenceDataModel
            {
                RecvNotification = model,
                Callback = n =>
                {
                    if (n.Result == CommunicationResult.Success)
                    {
                        post(apply(model));
                    }
                }
            });
        }

        private List<NotificationSequenceDataModel> createNotifications()
        {
            var list = new List<NotificationSequenceDataModel>();
            on(list, new SyncDataNotificationModel(), m =>
            {
                _SyncData = (byte[])m.Data.Clone();
                _SyncDataReceived.Set();
                return () => { };
            });
            on(list, new IncomManagementInfoNotificationModel(), m =>
            {
                byte no = m.IncomNo, cs = m.CSNo, rssi = m.RSSI, battery = m.RemainingBattery;
                byte[] ver = (byte[])m.BBICVersion.Clone();
                return () =>
                {
                    var incom = ManagementDataModel.Instance.IncomInfoLst[no - 1];
                    incom.CSNo = cs;
                    incom.RSSI = rssi;
                    incom.RemainingBattery = battery;
                    incom.BBICVersion = ver;
                    notify(UpdateType.IncomManagementInfoNtf, no);
                };
            });
            on(list, new CSManagementInfoNotificationModel(), m =>
            {
                byte cs = m.CSNo, phs = m.PHSDetectionStatus;
                return () =>
                {
                    ManagementDataModel.Instance.CSInfoLst[cs - 1].PHSDetectionStatus = phs;
                    notify(UpdateType.CSManagementInfoNtf, cs);
                };
            });
            on(list, new IncomRegistrationNotificationModel(), m =>
            {
                byte no = m.IncomNo, cs = m.CSNo;
                byte[] dectId = (byte[])m.IncomeDectId.Clone();
                return () =>
                {
                    SettingDataModel.Instance.IncomInfoLst[no - 1].DectId = dectId;
                    ManagementDataModel.Instance.IncomInfoLst[no - 1].CSNo = cs;
                    notify(UpdateType.IncomRegistrationNtf, no);
                };
            });
            on(list, new IncomConnectNotificationModel(), m =>
            {
                byte no = m.IncomNo, cs = m.CSNo;
                byte[] ver = (byte[])m.IncomVersion.Clone();
                return () =>
                {
                    var incom = ManagementDataModel.Instance.IncomInfoLst[no - 1];
                    incom.CSNo = cs;
                    incom.BBICVersion = ver;
                    notify(UpdateType.IncomConnectNtf, no);
                };
            });
            on(list, new IncomChangeGroupNotificationModel(), m =>
            {
                byte no = m.IncomNo, cs = m.CSNo, group = m.Group;
                return () =>
                {
                    SettingDataModel.Instance.IncomInfoLst[no - 1].Group = group;
                    ManagementDataModel.Instance.IncomInfoLst[no - 1].CSNo = cs;
                    notify(UpdateType.IncomChangeGroupNtf, no);
                };
            });
            on(list, new VoiceCallStatusNotificationModel(), m =>
            {
                byte no = m.IncomNo, status = m.VoiceCallStatus;
                return () =>
                {
                    var calls = ManagementDataModel.Instance.VoiceCallInfoLst;
                    calls.RemoveAll(c => c.UnitNo == no);
                    if (status != 0)
                    {
                        calls.Add(new MngVoiceCallInfoDataModel { UnitNo = no, VoiceCallType = status });
                    }
                    notify(UpdateType.VoiceCallStatusNtf, no);
                };
            });
            on(list, new CSConnectNotificationModel(), m =>
            {
                byte cs = m.CSNo, status = m.Status, phs = m.PHSDetectionStatus;
                byte[] dectId = (byte[])m.CSDectId.Clone(), bbic = (byte[])m.BBICVersion.Clone(), fpga = (byte[])m.FPGAVersion.Clone();
                return () =>
                {
                    var info = ManagementDataModel.Instance.CSInfoLst[cs - 1];
                    info.CSStatus = status;
                    info.DectId = dectId;
                    info.BBICVersion = bbic;
                    info.FPGAVersion = fpga;
                    info.PHSDetectionStatus = phs;
                    if (status == (byte)CSConnect.Unconnected)
                    {
                        // The handsets of a CS that went away are no longer connected.
                        foreach (var incom in ManagementDataModel.Instance.IncomInfoLst.Where(i => i.CSNo == cs))
                        {
                            incom.CSNo = 0;
                        }
                    }
                    notify(UpdateType.CSConnectNtf, cs);
                };
            });
            on(list, new ErrorNotificationModel(), m =>
            {
                var error = new MngErrorInfoDataModel { Counter = m.Counter, ErrorID = m.ID, Param = (byte[])m.Error.Clone() };
                return () =>
                {
                    if (error.ErrorID != MngErrorInfoDataModel.INVALID_ERRID && LogConverterDataModel.CheckErrorInfo(error.ErrorID))
                    {
                        ManagementDataModel.Instance.ErrorInfoLst.Add(error);
                    }
                    notify(UpdateType.ErrorNtf, null);
                };
            });
            on(list, new SelectMonitorGroupNotificationModel(), m =>
            {
                byte monitoring = m.Monitoring;
                return () =>
                {
                    ManagementDataModel.Instance.CMInfo.SelectMonitor = monitoring;
                    notify(UpdateType.SelectMonitorGroupNtf, null);
                };
            });
            on(list, new IncomDisconnectNotificationModel(), m =>
            {
                byte no = m.IncomNo;
                return () =>
                {
                    ManagementDataModel.Instance.IncomInfoLst[no - 1].CSNo = 0;
                    notify(UpdateType.IncomDisconnectNtf, no);
                };
            });
            on(list, new RegistrationModeNotificationModel(), m =>
            {
                byte status = m.RegStatus;
                return () =>
                {
                    ManagementDataModel.Instance.SystemInfo.RegisteredStatus = status;
                    notify(UpdateType.RegistrationModeNtf, null);
                };
            });
            on(list, new CMConnectNotificationModel(), m =>
            {
                byte status = m.Status;
                byte[] apl = (byte[])m.APLVersion.Clone(), ipl = (byte[])m.IPLVersion.Clone();
                return () =>
                {
                    var cm = ManagementDataModel.Instance.CMInfo;
                    cm.CMStatus = status;
                    cm.APLVersion = apl;
                    cm.IPLVersion = ipl;
                    notify(UpdateType.CMConnectNtf, null);
                };
            });
            on(list, new CSEndLivingCheckNotificationModel(), m => () =>
            {
                _IsCSLivingRunning = false;
                ManagementDataModel.Instance.LivingCheckInfo.CSNo = 0;
                notify(UpdateType.CSEndLivingCheckNtf, null);
            });
            on(list, new IncomEndLivingCheckNotificationModel(), m => () =>
            {
                _IsIncomLivingRunning = false;
                ManagementDataModel.Instance.LivingCheckInfo.IncomNo = 0;
                notify(UpdateType.IncomEndLivingCheckNtf, null);
            });
            addMaintenanceNotifications(list);
            return list;
        }
        #endregion
    }
}
