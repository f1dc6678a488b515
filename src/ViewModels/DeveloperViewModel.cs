/*
 * Drives the developer menu: it sends free-form test commands to the device and keeps a capped log
 * of sent commands and replies. It also runs slot-status or receive-level (RSSI) monitoring for
 * one selected CS and edits the noise-gate value of each line input. Start and stop requests go to
 * WX_CX200ServiceModel.Instance, and the monitoring flags change only when the service raises its
 * result events; per-CS data arrives through notification events that are moved onto the UI
 * dispatcher before use. evtUpdateData reacts to wider service updates such as a full resync, CS
 * connection or a monitoring abort. Noise-gate rows report edits back through IModifyChange, which
 * sets IsLineModify and IsModify, and the apply command sends the line settings only while
 * IsLineModify is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using WX_CX200.Interfaces;
using WX_CX200.Models;
using WX_CX200.Modules;
using WX_CX200.Properties;
using System.Text.RegularExpressions;

namespace WX_CX200.ViewModels
{
    /// <summary>
    /// 開発者メニュー画面 ViewModel
    /// </summary>
    public class DeveloperViewModel : BaseViewModel, IModifyChange
    {
        #region Constance
        /// <summary>
        /// 送信コマンドリストの最大行
        /// </summary>
        private const int COMMAND_MAXNO = 10000;

        /// <summary>
        /// スロット状態監視用の型数
        /// </summary>
        private const int SLOTSTATUS_NUM = 5;

        /// <summary>
        /// 受信レベル監視用の型数
        /// </summary>
        private const int RSSISTATUS_NUM = 10;

        /// <summary>
        /// 受信レベル監視の停止待ち時間
        /// </summary>
        private const int RSSI_MONITOR_TIME = 300;
        #endregion

        #region メンバー変数
        /// <summary>
        /// テストコマンド入力欄文字列（総合設定）
        /// </summary>
        private string textCommand = string.Empty;

        /// <summary>
        /// 送信コマンドリストの表示用文字列
        /// </summary>
        private string commandList = string.Empty;

        /// <summary>
        /// スロット状態監視選択CS
        /// </summary>
        private CSStatusDataModel selectedSlotCs;

        /// <summary>
        /// スロット状態監視中判定
        /// </summary>
        private bool isStartSlotStatus;

        /// <summary>
        /// 受信レベル監視選択CS
        /// </summary>
        private CSStatusDataModel selectedRssiCs;

        /// <summary>
        /// 受信レベル監視中判定
        /// </summary>
        private bool isStartRSSIMonitor;

        /// <summary>
        /// スロット監視データ格納用リスト
        /// </summary>
        private List<ushort> _slotData = new List<ushort>();

        /// <summary>
        /// 受信レベル履歴格納Collection
        /// </summary>
        private ObservableCollection<RssiDataModel> rssiItems = new ObservableCollection<RssiDataModel>();

        /// <summary>
        /// DispatcherTimer
        /// </summary>
        private DispatcherTimer _StopTim = new DispatcherTimer();

        /// <summary>
        /// DispatcherTimer作動中か判定
        /// </summary>
        private bool _timerEnabled;

        /// <summary>
        /// ノイズゲート設定ViewModel
        /// </summary>
        private ObservableCollection<SysNoiseGateControlDataModel> _NoisegateSettings = new ObservableCollection<SysNoiseGateControlDataModel>();

        /// <summary>
        /// コンソール送信コマンド記憶用
        /// </summary>
        private List<string> _ConsoleLogs = new List<string>();
        #endregion

        #region プロパティ
        /// <summary>
        /// 送信コマンドリストの表示用文字列
        /// </summary>
        public string CommandList
        {
            get
            {
                return commandList;
            }
            set
            {
                commandList = value;
                OnPropertyChanged("CommandList");
            }
        }

        /// <summary>
        /// テストコマンド入力欄文字列（総合設定）
        /// </summary>
        public string CommandString
        {
            get
            {
                return textCommand;
            }
            set
            {
                textCommand = value;
                // IsSendCmdReady is computed from the command text, so it must be re-announced on
                // every text change, or the send button state would stay on the previous input.
                OnPropertyChanged("CommandString");
                OnPropertyChanged("IsSendCmdReady");
            }
        }

        /// <summary>
        /// テストコマンド送信ボタン状態
        /// </summary>
        public bool IsSendCmdReady
        {
            get
            {
                // Computed on each read through checkCommandString; for example "ab 12" gives
                // true, while "AB", "" or "   " give false.
                return checkCommandString(textCommand);
            }
        }

        /// <summary>
        /// スロット監視データ（表示用）
        /// </summary>
        public List<SlotStateDataModel> SlotData { get; set; }

        /// <summary>
        /// スロット状態監視中判定
        /// </summary>
        public bool IsStartSlotStatus
        {
            get
            {
                return isStartSlotStatus;
            }
            set
            {
                // Setting true only sends a start request for the selected CS while monitoring is
                // off; the backing flag is not changed here and no change is raised, it turns true
                // only when evtStartMonitorResult gets a success. Setting false does nothing.
                if (value)
                {
                    if (!isStartSlotStatus)
                    {
                        if (selectedSlotCs != null)
                        {
                            startSlotMonitor();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// スロット状態監視終了判定
        /// </summary>
        public bool IsEndSlotStatus
        {
            get
            {
                // Always the inverse of the start flag, so the two properties are never true at
                // the same time.
                return !isStartSlotStatus;
            }
            set
            {
                // Setting true only sends a stop request while monitoring runs; the flag is
                // cleared later by evtStopMonitorResult on success, and setting false does
                // nothing.
                if (value)
                {
                    if (isStartSlotStatus)
                    {
                        if (selectedSlotCs != null)
                        {
                            stopSlotMonitor();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// スロット状態／受信レベル監視用CSリスト
        /// </summary>
        public ObservableCollection<CSStatusDataModel> CSItems { get; set; }

        /// <summary>
        /// スロット状態監視選択CS
        /// </summary>
        public CSStatusDataModel SelectedSlotCs
        {
            get
            {
                return selectedSlotCs;
            }
            set
            {
                // Choosing a CS resets the slot display to blank entries before notifying;
                // starting or stopping monitoring is still done only through IsStartSlotStatus and
                // IsEndSlotStatus.
                selectedSlotCs = value;
                InitSlotStatus();
                OnPropertyChanged("SelectedSlotCs");
                OnPropertyChanged("SlotData");
            }
        }

        /// <summary>
        /// 受信レベル監視選択CS
        /// </summary>
        public CSStatusDataModel SelectedRssiCs
        {
            get
            {
                return selectedRssiCs;
            }
            set
            {
                // Choosing a CS empties the receive-level history so samples from the previous CS
                // are not mixed with the new one.
                selectedRssiCs = value;
                InitRSSIItems();
                OnPropertyChanged("SelectedRssiCs");
                OnPropertyChanged("RssiItems");
            }
        }

        /// <summary>
        /// 受信レベル履歴（表示用）
        /// </summary>
        public ObservableCollection<RssiDataModel> RssiItems
        {
            get
            {
                // Always the same collection instance; InitRSSIItems clears it in place rather
                // than replacing it, so anything bound to the instance keeps working.
                return rssiItems;
            }
        }

        /// <summary>
        /// 受信レベル監視中判定
        /// </summary>
        public bool IsStartRSSIMonitor
        {
            get
            {
                return isStartRSSIMonitor;
            }
            set
            {
                // Same pattern as slot monitoring: only a start request is sent here, and the flag
                // changes when the service reports the result.
                if (value)
                {
                    if (!isStartRSSIMonitor)
                    {
                        if (selectedRssiCs != null)
                        {
                            startRSSIMonitor();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 受信レベル監視終了判定
        /// </summary>
        public bool IsEndRSSIMonitor
        {
            get
            {
                return !isStartRSSIMonitor;
            }
            set
            {
                // Sends a stop request only while RSSI monitoring runs; the flag is cleared by the
                // stop result, the abort notification or the stop timer.
                if (value)
                {
                    if (isStartRSSIMonitor)
                    {
                        if (selectedRssiCs != null)
                        {
                            stopRSSIMonitor();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ノイズゲート設定ViewModel
        /// </summary>
        public ObservableCollection<SysNoiseGateControlDataModel> SysNoisegateList
        {
            get
            {
                // InitNoiseGateList clears and refills this same instance, so the reference stays
                // stable for bindings.
                return _NoisegateSettings;
            }
        }

        /// <summary>
        /// ViewModel毎の変更判定（各Viewから切り替わった際のダイアログ表示判定用）
        /// </summary>
        private bool _isModify;
        public bool IsModify
        {
            get
            {
                return _isModify;
            }
            set
            {
                _isModify = value;
                OnPropertyChanged("IsModify");
            }
        }

        /// <summary>
        /// _NoisegateSettingsのIsModifyの状態によってIsModifyのフラグを切り替える
        /// </summary>
        private void ResetIsModify()
        {
            // Writes the backing field directly, so no IsModify change is raised from this path;
            // IsModify is cleared only when no line edits are pending.
            if (!_isLineModify)
            {
                //_NoisegateSettings内も、IsModifyフラグもfalseの時
                _isModify = false;
            }
        }

        /// <summary>
        /// 各リストの変更通知
        /// </summary>
        private bool _isLineModify;
        public bool IsLineModify
        {
            get
            {
                return _isLineModify;
            }
            set
            {
                _isLineModify = value;
                // True forces IsModify to true with a change notification; false calls
                // ResetIsModify, which then sees the line flag false and clears IsModify. Example:
                // a row reports an edit, giving IsLineModify true and IsModify true; after a
                // successful apply both end up false.
                if (_isLineModify)
                {
                    IsModify = true;
                }
                else
                {
                    ResetIsModify();
                }
                OnPropertyChanged("IsLineModify");
            }
        }

        /// <summary>
        /// 送信ボタンクリック時のコマンド
        /// </summary>
        public ICommand SendCmd { get; set; }

        /// <summary>
        /// 設定適用ボタンクリック時のコマンド
        /// </summary>
        public ICommand SystemSettingCmd { get; set; }

        #endregion

        #region Constructor
        public DeveloperViewModel()
        {
            // The send command always posts the current text; whether sending is allowed is
            // exposed separately through IsSendCmdReady.
            SendCmd = new DelegateCommand(onSendCmdClick);

            // The CS list is built first, then the slot display and RSSI history are reset and
            // both monitoring flags are forced off with notifications; the noise-gate rows are
            // loaded before IsModify is cleared, because loading them also resets IsLineModify.
            InitCSList();
            InitSlotStatus();
            UpdateEndSlotMonitoring();

            InitRSSIItems();
            UpdateEndRSSIMonitoring();

            SystemSettingCmd = new DelegateCommand(onSystemSettingCmd);
            InitNoiseGateList();

            IsModify = false;

            // イベント登録
            WX_CX200ServiceModel.Instance.TestCommandSendResult += new Action<string>(evtTestCommandSendResult);
            // Handlers run on whatever thread the service raises its events on, which is why the
            // monitor handlers below move their work onto the UI dispatcher.
            WX_CX200ServiceModel.Instance.MonitorStartResult += new Action<ResponseResult>(evtStartMonitorResult);
            WX_CX200ServiceModel.Instance.MonitorStopResult += new Action<ResponseResult>(evtStopMonitorResult);
            WX_CX200ServiceModel.Instance.SlotDataNotification += new Action<byte, List<ushort>>(evtSlotNotification);
            WX_CX200ServiceModel.Instance.RSSIDataNotification += new Action<byte, List<byte>>(evtRSSINotification);
            WX_CX200ServiceModel.Instance.LineInOutSettingResult += new Action<int, ResponseResult>(evtLineInOutSettingResult);
        }
        #endregion

        #region Destructor
        /// <summary>
        /// Destructor
        /// </summary>
        ~DeveloperViewModel()
        {
            // イベント解除
            WX_CX200ServiceModel.Instance.TestCommandSendResult -= new Action<string>(evtTestCommandSendResult);
            // A new delegate over the same instance method compares equal to the one added in the
            // constructor, so each -= removes the matching subscription.
            WX_CX200ServiceModel.Instance.MonitorStartResult -= new Action<ResponseResult>(evtStartMonitorResult);
            WX_CX200ServiceModel.Instance.MonitorStopResult -= new Action<ResponseResult>(evtStopMonitorResult);
            WX_CX200ServiceModel.Instance.SlotDataNotification -= new Action<byte, List<ushort>>(evtSlotNotification);
            WX_CX200ServiceModel.Instance.RSSIDataNotification -= new Action<byte, List<byte>>(evtRSSINotification);
            WX_CX200ServiceModel.Instance.LineInOutSettingResult -= new Action<int, ResponseResult>(evtLineInOutSettingResult);
            // Detaches the timer handler and stops the RSSI stop timer if it is running.
            StopTick();
        }
        #endregion

        #region Initialize System Setting
        /// <summary>
        /// 送信コマンドリストを初期化
        /// </summary>
        public void InitializeConsoleLog()
        {
            // グローバル変数クリア
            _ConsoleLogs.Clear();

            //画面の表示文字列初期化
            CommandList = String.Empty;
        }

        #endregion

        #region Cmd Event
        /// <summary>
        /// 送信ボタンクリック時の動作
        /// </summary>
        private void onSendCmdClick()
        {
            //コマンド送信
            WX_CX200ServiceModel.Instance.TestCommandSend(CommandString);
            // 送信コマンドを表示に追加
            addCommand(CommandString + Environment.NewLine);

            //送信フィールド初期化
            CommandString = String.Empty;
        }
        #endregion

        #region Private Method
        /// <summary>
        /// 送信コマンドを表示コンソールに追加する
        /// </summary>
        /// <param name="_commandString"></param>
        private void addCommand(string _commandString)
        {
            // Each entry already carries its own line break when one is needed: sent commands get
            // Environment.NewLine in onSendCmdClick, while replies are stored as received.
            _ConsoleLogs.Add(_commandString);

            //送信コマンド最大記憶行
            if (_ConsoleLogs.Count > COMMAND_MAXNO)
            {
                // Since each call adds one entry, dropping the oldest one keeps the log at
                // COMMAND_MAXNO entries at most; the 10001st entry removes the first.
                _ConsoleLogs.RemoveAt(0);
            }

            // 画面に表示
            StringBuilder temp = new StringBuilder();
            // The whole display string is rebuilt from every stored entry on each call, so the
            // work grows with the log size up to the cap.
            foreach (var lstrw in _ConsoleLogs)
            {
                temp.Append(lstrw);
            }
            CommandList = temp.ToString();
        }

        #region チェック処理

        /// <summary>
        /// 文字列チェック処理
        /// </summary>
        /// <param name="checkStr">チェック対象文字列</param>
        private bool checkCommandString(string checkStr)
        {
            // Null or empty input disables sending.
            if (string.IsNullOrEmpty(checkStr))
            {
                //空白はfalse
                return false;
            }

            // Input made only of white space also disables sending, even though a plain space is
            // allowed inside a command.
            if (string.IsNullOrEmpty(checkStr.Trim()))
            {
                //スペースのみはfalse
                return false;
            }
            //英小文字と数字と半角スペースのみ
            MatchCollection cols = Regex.Matches(checkStr, @"[^0-9a-z\u0020]");

            if (cols == null)
            {
                return false;
            }
            // The pattern matches any character that is not a digit, a lowercase ASCII letter or a
            // space, so one match rejects the text: "get 01" passes, while "Get" fails on G, "a-b"
            // on the hyphen and "a\tb" on the tab.
            if (cols.Count > 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        #endregion

        #region Notification Method
        #region テストコマンド関連

        /// <summary>
        /// テストコマンド送信結果を表示する
        /// </summary>
        /// <param name="_answer">送信応答</param>
        private void evtTestCommandSendResult(string _answer)
        {
            // Replies go into the same log as sent commands; unlike the monitor handlers, this one
            // calls addCommand directly on the thread that raised the event.
            addCommand(_answer);
        }

        #endregion

        #region Monitor関連

        /// <summary>
        /// 監視開始応答
        /// </summary>
        /// <param name="_resRet">応答種別</param>
        private void evtStartMonitorResult(ResponseResult _resRet)
        {
            // Work is posted to the UI dispatcher because it changes bound state and may show a
            // message box.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                switch (_resRet)
                {
                    case ResponseResult.Success:
                        // Which monitor started is read from the service state, not from the
                        // response, and any state other than SlotStatus is treated as RSSI
                        // monitoring.
                        if (WX_CX200ServiceModel.Instance.MonitoringState == MonitorType.SlotStatus)
                        {
                            InitSlotStatus();
                            UpdateStartSlotMonitoring();
                        }
                        else
                        {
                            // RSSI history is emptied, the flag set and the stop timer started, so
                            // RSSI monitoring ends on its own after RSSI_MONITOR_TIME seconds
                            // unless it is stopped sooner.
                            InitRSSIItems();
                            UpdateStartRSSIMonitoring();
                            //RSSI監視はタイムアウトを検知する為スタートを行う
                            StartTick();
                        }
                        break;
                    // On any non-success result the flags stay unchanged and only a warning is
                    // shown.
                    default:
                        //設定変更失敗
                        MessageBox.Show(Utils.GetAppWindowHandler(), Resources.Message_Message_0046, Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;
                }
            }));
        }

        /// <summary>
        /// 監視停止応答
        /// </summary>
        /// <param name="_resRet">応答種別</param>
        private void evtStopMonitorResult(ResponseResult _resRet)
        {
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                switch (_resRet)
                {
                    case ResponseResult.Success:
                        // 状態監視終了
                        UpdateEndSlotMonitoring();
                        //監視停止タイマ停止
                        StopTick();
                        //監視停止
                        UpdateEndRSSIMonitoring();

                        break;
                    // On failure the flags are left as they were, so the view still shows
                    // monitoring as running.
                    default:
                        //設定変更失敗
                        MessageBox.Show(Utils.GetAppWindowHandler(), Resources.Message_Message_0047, Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;
                }
            }));
        }

        /// <summary>
        /// スロット状態監視通知
        /// </summary>
        /// <param name="_id">CS番号</param>
        /// <param name="_slot">スロット情報</param>
        private void evtSlotNotification(byte _id, List<ushort> _slot)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // Notifications that arrive while the flag is false, such as after a stop or
                // before the start result, are dropped.
                if (!isStartSlotStatus)
                {
                    return;
                }
                if (selectedSlotCs != null)
                {
                    // Only data for the selected CS port is shown; notifications for other CSs are
                    // ignored.
                    if (_id == selectedSlotCs.PortNo)
                    {
                        //スロット情報の監視
                        _slotData = _slot;
                        // The list from the event is kept as the current data; SetSlotStatus then
                        // applies it only if it holds exactly SLOTSTATUS_NUM values.
                        SetSlotStatus();
                    }
                }
            }));
        }

        /// <summary>
        /// 受信レベル監視通知
        /// </summary>
        /// <param name="_id">CS番号</param>
        /// <param name="_rssi">送受信アンテナRSSI</param>
        private void evtRSSINotification(byte _id, List<byte> _rssi)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // Same filtering as slot notifications: drop when not monitoring, and accept only
                // the selected CS port.
                if (!isStartRSSIMonitor)
                {
                    return;
                }
                if (selectedRssiCs != null)
                {
                    if (_id == selectedRssiCs.PortNo)
                    {
                        //受信レベルの監視
                        SetRSSIItems(_id, _rssi);
                    }
                }
            }));
        }

        #endregion

        #endregion

        #region Event Handler

        /// <summary>
        /// 系動作設定コマンドをクリックする
        /// </summary>
        private void onSystemSettingCmd()
        {
            // The line settings are sent only while noise-gate edits are pending; otherwise the
            // command does nothing.
            if (IsLineModify)
            {
                // Each array has three entries, indexed by list position. Distribution targets and
                // line-out voice sources come unchanged from SettingDataModel, and only the noise
                // gates come from the edited rows; a noise-gate entry without a row keeps 255.
                byte[] defaultDistri = new byte[3];
                byte[] recNoise = new byte[3] { 255, 255, 255 };
                for (int i = 0; i < SettingDataModel.Instance.LineInInfoLst.Count; i++)
                {
                    //routesettingで取り出し
                    defaultDistri[i] = SettingDataModel.Instance.LineInInfoLst[i].DistributionTarget;
                }

                for (int i = 0; i < _NoisegateSettings.Count(); i++)
                {
                    recNoise[i] = _NoisegateSettings[i].NoiseGate;
                }

                byte[] defaultSource = new byte[3];
                for (int i = 0; i < SettingDataModel.Instance.LineOutInfoLst.Count(); i++)
                {
                    defaultSource[i] = SettingDataModel.Instance.LineOutInfoLst[i].VoiceSource;
                }
                // The request is tagged with Maintenance so evtLineInOutSettingResult accepts its
                // reply, and the pending flags are cleared only when that reply reports success.
                WX_CX200ServiceModel.Instance.LineInOutSetting(defaultDistri, recNoise, defaultSource, CommonSelectFunctionViewModel.ViewFunction.Maintenance);
            }
        }

        /// <summary>
        /// 系動作設定応答
        /// </summary>
        /// <param name="_callFrom">要求元</param>
        /// <param name="_resRet">応答種別</param>
        private void evtLineInOutSettingResult(int _callFrom, ResponseResult _resRet)
        {
            // Only replies to a request made from the Maintenance screen are handled; replies for
            // other screens are ignored. This method does not itself move to the UI thread, so each
            // branch dispatches its UI work.
            if (_callFrom != (int)CommonSelectFunctionViewModel.ViewFunction.Maintenance)
            {
                return;
            }

            switch (_resRet)
            {
                case ResponseResult.Success:
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // Clearing IsLineModify runs ResetIsModify, and the explicit IsModify =
                        // false then raises the change that ResetIsModify does not.
                        IsLineModify = false;
                        IsModify = false;
                    }));
                    break;
                default:
                    //設定変更失敗
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // The flags are left set, so the edits stay pending and the apply command
                        // can be sent again.
                        MessageBox.Show(Utils.GetAppWindowHandler(), Resources.Message_Message_0032, Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Warning);
                    }));
                    break;
            }
        }

        #endregion

        #region Monitor Request

        /// <summary>
        /// スロット状態監視開始を要求する
        /// </summary>
        private void startSlotMonitor()
        {
            // Callers check selectedSlotCs for null before calling; the request names the CS by
            // its port number.
            byte portNo = selectedSlotCs.PortNo;
            WX_CX200ServiceModel.Instance.SlotStatusMonitorStart(portNo);
        }

        /// <summary>
        /// スロット状態監視停止を要求する
        /// </summary>
        private void stopSlotMonitor()
        {
            byte portNo = selectedSlotCs.PortNo;
            WX_CX200ServiceModel.Instance.SlotStatusMonitorStop(portNo);
        }

        /// <summary>
        /// 受信レベル監視開始を要求する
        /// </summary>
        private void startRSSIMonitor()
        {
            // Callers check selectedRssiCs for null before calling.
            byte portNo = selectedRssiCs.PortNo;
            WX_CX200ServiceModel.Instance.IncomRSSIMonitorStart(portNo);
        }

        /// <summary>
        /// 受信レベル監視停止を要求する
        /// </summary>
        private void stopRSSIMonitor()
        {
            byte portNo = selectedRssiCs.PortNo;
            WX_CX200ServiceModel.Instance.IncomRSSIMonitorStop(portNo);
        }

        #endregion

        #region Initialize CS

        /// <summary>
        /// CSのリストを初期化する
        /// </summary>
        private void InitCSList()
        {
            // Each call builds a new collection and replaces CSItems, so the property change
            // raised below is what makes bound views switch to it.
            CSItems = new ObservableCollection<CSStatusDataModel>();

            // CS numbers run from 1 to CS_MAX_ID, and each is passed to AddCS, which may skip it.
            for (int nCnt = 0; nCnt < Define.CS_MAX_ID; nCnt++)
            {
                AddCS((byte)(nCnt + 1));
            }
            OnPropertyChanged("CSItems");
        }

        /// <summary>
        /// リストにCSを追加する
        /// </summary>
        /// <param name="id">CS番号</param>
        private void AddCS(byte id)
        {
            // IPEI番号未登録CSは表示しない
            if (ManagementDataModel.Instance.CSInfoLst[id - 1].IsDectIdEmpty)
            {
                return;
            }

            // CSs without a registered DECT identity were skipped above; InitCSData also returns
            // null for a number outside the valid range, and nothing is added then.
            CSStatusDataModel csStatus = InitCSData(id);

            if (csStatus != null)
            {
                //CS番号昇順で挿入する
                for (int i = 0; i < CSItems.Count; i++)
                {
                    // Keeps the list sorted by port number without duplicates: an existing port
                    // ends the call, and the new item goes in front of the first larger port.
                    // Example: with ports 1, 3 and 5 listed, adding 4 inserts at index 2.
                    if (CSItems[i].PortNo == id)
                    {
                        return;
                    }
                    else if (CSItems[i].PortNo > id)
                    {
                        CSItems.Insert(i, csStatus);
                        return;
                    }
                }

                //追加CSがListの一番下に来る場合
                CSItems.Add(csStatus);
            }
        }

        /// <summary>
        /// リストからCSを削除する
        /// </summary>
        /// <param name="id">CS番号</param>
        private void DeleteCS(byte id)
        {
            for (int i = 0; i < CSItems.Count; i++)
            {
                // An item is removed only if its port matches and the management status for that
                // CS equals 0; otherwise the list is unchanged.
                if (CSItems[i].PortNo == id && ManagementDataModel.Instance.CSInfoLst[id - 1].CSStatus == 0)
                {
                    CSItems.Remove(CSItems[i]);
                    return;
                }
            }
        }

        /// <summary>
        /// CSのデータを初期化する
        /// </summary>
        /// <param name="id">CS番号</param>
        /// <returns>CS表示データ</returns>
        private CSStatusDataModel InitCSData(byte id)
        {
            // Out-of-range numbers are logged and give null, which callers treat as "do not add".
            if (id < Define.CS_MIN_ID || Define.CS_MAX_ID < id)
            {
                DebugLogger.Instance.WriteDebugLog("InitCSData Index Error");
                return null;
            }

            // The display model takes the entries at index id - 1 from the setting, management and
            // port-info lists, so CS number 1 maps to index 0.
            return new CSStatusDataModel()
            {
                PortNo = id
               , SetCSInfo = SettingDataModel.Instance.CSInfoLst[id - 1]
               , MngCSInfo = ManagementDataModel.Instance.CSInfoLst[id - 1]
               , CSPortInfo = ManagementDataModel.Instance.CSPortInfoLst[id - 1]
            };
        }
        #endregion

        #region Initialize SlotStatus
        /// <summary>
        /// スロット状態状態監視表示データを初期化する
        /// </summary>
        private void InitSlotStatus()
        {
            // Previous slot data is dropped, so SetSlotStatus returns without changes until a new
            // notification brings a full set of values.
            _slotData = new List<ushort>();

            //リスト初期化
            SlotData = new List<SlotStateDataModel>();

            // SlotData is replaced by a new list of SLOTSTATUS_NUM blank entries, which is why a
            // SlotData change is raised afterward.
            for (int i = 0; i < SLOTSTATUS_NUM; i++)
            {
                //スロット状態監視登録
                SlotData.Add(new SlotStateDataModel());
            }
            OnPropertyChanged("SlotData");
        }

        /// <summary>
        /// スロット状態状態監視表示データを設定する
        /// </summary>
        public void SetSlotStatus()
        {
            // This also runs from CSManagementInfoNtf whether or not monitoring is active, so it
            // must tolerate having no selection or no data.
            if(selectedSlotCs == null)
            {
                return;
            }

            //スロット状態監視データと処理が合わないときは処理しない
            if (_slotData.Count != SLOTSTATUS_NUM)
            {
                // A list of the wrong length is ignored as a whole; right after InitSlotStatus the
                // count is 0, so nothing is updated.
                return;
            }

            byte portNo = selectedSlotCs.PortNo;

            // When PHS detection is Off, all five entries show the raw slot values. Otherwise
            // indices 0 and 4 show raw values and indices 1 to 3 show the PHS state instead.
            for (int i = 0; i < SLOTSTATUS_NUM; i++)
            {
                if (ManagementDataModel.Instance.CSInfoLst[portNo - 1].PHSDetectionStatus == (byte)Define.PHSDetectionStatus.Off)
                {
                    //PHS監視状態がOffの場合はPHSの監視を行わない
                    SlotData[i].SetSlotState(_slotData[i]);
                }
                else
                {
                    //PHS監視もする場合
                    if (i < 1 || i > 3)
                    {
                        // PHSの監視は2～4のみで行う
                        SlotData[i].SetSlotState(_slotData[i]);
                    }
                    else
                    {
                        //PHS監視プロセス
                        SlotData[i].SetSlotPhsState();
                    }
                }
            }
            OnPropertyChanged("SlotData");
        }
        #endregion

        #region Initialize RSSI

        /// <summary>
        /// 受信レベル表示データを初期化する
        /// </summary>
        private void InitRSSIItems()
        {
            // Cleared in place so the collection instance behind RssiItems stays the same.
            RssiItems.Clear();
            OnPropertyChanged("RssiItems");
        }

        /// <summary>
        /// 受信レベル表示データを設定する
        /// </summary>
        /// <param name="id">CS番号</param>
        /// <param name="_rssi">送受信アンテナ設定値</param>

        private void SetRSSIItems(byte id, List<byte> _rssi)
        {
            if (selectedRssiCs == null)
            {
                return;
            }

            //時刻カウント
            int count = RssiItems.Count();

            // ValTime continues from the current item count, so samples get a running index across
            // notifications. Example: with 20 items and a batch of 3, the new ValTime values are
            // 20, 21 and 22, and ValTimeDisp shows 2 for each.
            for (int i = 0; i < _rssi.Count; i++)
            {
                RssiDataModel rssi = new RssiDataModel()
                {
                    Value = _rssi[i],
                    ValTime = count + i
                };

                //データ登録
                RssiItems.Add(rssi);
            }
            OnPropertyChanged("RssiItems");
        }
        #endregion

        #region Checking Method

        /// <summary>
        /// 各画面が確認ダイアログ表示を通っているか確認
        /// </summary>
        public bool CheckRollbackEdit()
        {
            // Only pending line edits trigger the prompt. Yes reloads the rows from the stored
            // settings, discarding the edits, and returns true; No returns false and keeps the
            // edits; with nothing pending it returns true without asking.
            if (IsLineModify)
            {
                if (MessageBox.Show(Resources.Message_Message_0008, Resources.Message_Title_0002, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    InitNoiseGateList();
                    IsModify = false;
                    return true;
                }
                return false;
            }
            return true;
        }
        #endregion

        #region Initialize NoiseGateSettings

        /// <summary>
        /// ノイズゲートの設定を初期化する
        /// </summary>
        public void InitNoiseGateList()
        {
            // Rows are rebuilt from the stored settings, one per LineInInfoLst entry, numbered
            // from 1, each starting unmodified and holding a reference to this view model.
            _NoisegateSettings.Clear();

            for (int i = 0; i < SettingDataModel.Instance.LineInInfoLst.Count; i++)
            {
                SysNoiseGateControlDataModel noiseGateRow = new SysNoiseGateControlDataModel();
                noiseGateRow.LineInNo = (byte)(i + 1);
                noiseGateRow.NoiseGate = SettingDataModel.Instance.LineInInfoLst[i].NoiseGate;
                noiseGateRow.IsModify = false;
                noiseGateRow.clsParent = this;
                _NoisegateSettings.Add(noiseGateRow);
            }
            // Clearing IsLineModify also clears IsModify through ResetIsModify.
            IsLineModify = false;
        }
        #endregion

        #region Update Method
        /// <summary>
        /// CS名称を更新する
        /// </summary>
        /// <param name="id">CS番号</param>
        private void UpdateCSName(byte id)
        {
            for (int i = 0; i < CSItems.Count; i++)
            {
                if (CSItems[i].PortNo == id)
                {
                    // Only the matching item raises a change for its name text; the list itself is
                    // not rebuilt.
                    CSItems[i].UpdateItem("CSNameStr");
                    return;
                }
            }
        }

        /// <summary>
        /// CS接続をリストに反映する
        /// </summary>
        /// <param name="id">CS番号</param>
        private void UpdateCSConnect(byte id)
        {
            bool isListed = false;

            for (int i = 0; i < CSItems.Count; i++)
            {
                if (CSItems[i].PortNo == id)
                {
                    isListed = true;
                    break;
                }
            }

            // A connected CS is added only if it is not listed yet; AddCS still applies its own
            // DECT-identity check and sorted insert.
            if (!isListed)
            {
                AddCS(id);
                OnPropertyChanged("CSItems");
            }
        }

        /// <summary>
        /// 受信コマンドを送信コマンドに追加する
        /// </summary>
        /// <param name="commandMsg">受信コマンド</param>
        private void UpdateRecvCommand(string commandMsg)
        {
            // Received command text is appended to the same log as sent commands.
            addCommand(commandMsg);
        }

        #region Slot Status Monitor
        /// <summary>
        /// スロット状態監視開始ラベルの表示語を更新する
        /// </summary>
        private void UpdateStartSlotMonitoring()
        {
            // These four methods set a backing monitoring flag and raise changes for both
            // properties of its start and end pair; together with the constructor, they are where
            // the flags are changed.
            isStartSlotStatus = true;
            OnPropertyChanged("IsStartSlotStatus");
            OnPropertyChanged("IsEndSlotStatus");
        }

        /// <summary>
        /// 受信レベル監視開始ラベルの表示語を更新する
        /// </summary>
        private void UpdateStartRSSIMonitoring()
        {
            isStartRSSIMonitor = true;
            OnPropertyChanged("IsStartRSSIMonitor");
            OnPropertyChanged("IsEndRSSIMonitor");
        }
        /// <summary>
        /// スロット状態監視終了ラベルの表示語を更新する
        /// </summary>
        private void UpdateEndSlotMonitoring()
        {
            isStartSlotStatus = false;
            OnPropertyChanged("IsStartSlotStatus");
            OnPropertyChanged("IsEndSlotStatus");
        }
        /// <summary>
        /// 受信レベル監視終了ラベルの表示語を更新する
        /// </summary>
        private void UpdateEndRSSIMonitoring()
        {
            isStartRSSIMonitor = false;
            OnPropertyChanged("IsStartRSSIMonitor");
            OnPropertyChanged("IsEndRSSIMonitor");
        }
        #endregion
        #endregion

        #region UpdateScreen

        /// <summary>
        /// ServiceModelから画面への通知判定処理 
        /// </summary>
        /// <param name="_type">更新種別</param>
        /// <param name="_obj">表示/更新データ</param>
        protected override void evtUpdateData(UpdateType _type, object _obj)
        {
            // Runs on the caller's thread; the cases that touch collections or timers post their
            // work to the UI dispatcher.
            switch (_type)
            {

                // A full resync rebuilds the CS list, resets the slot display, stops the RSSI
                // timer and forces both monitoring flags off at once; the RSSI history and
                // noise-gate rows are then reset on the dispatcher.
                case UpdateType.SyncData:

                    //登録データ総入れ替え
                    InitCSList();

                    InitSlotStatus();
                    UpdateEndSlotMonitoring();
                    StopTick();
                    UpdateEndRSSIMonitoring();

                    IsModify = false;

                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        InitRSSIItems();
                        InitNoiseGateList();
                    }));
                    break;
                case UpdateType.CSConnectNtf:
                    //CS接続 → 情報追加
                    if (_obj != null)
                    {
                        byte id = (byte)_obj;
                        // _obj must be a boxed byte, because unboxing with (byte) throws for any
                        // other boxed type such as int.
                        Application.Current.Dispatcher.BeginInvoke((Action<byte>)UpdateCSConnect, id);
                    }
                    break;
                case UpdateType.CSManagementInfoNtf:
                    //状態更新 → スロット状態更新
                    Application.Current.Dispatcher.BeginInvoke((Action)SetSlotStatus);
                    break;
                case UpdateType.AbortMonitorNtf:
                    //監視中断→監視終了
                    MonitorType mon = WX_CX200ServiceModel.Instance.MonitoringState;
                    switch (mon)
                    {
                        case MonitorType.SlotStatus:
                            //スロット監視終了
                            Application.Current.Dispatcher.BeginInvoke((Action)UpdateEndSlotMonitoring);
                            break;
                        case MonitorType.IncomRSSI:
                            //受信レベル監視終了
                            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                                {
                                    //監視停止タイマ停止
                                    StopTick();
                                    //受信レベル
                                    UpdateEndRSSIMonitoring();
                                }));
                            break;
                    }
                    break;

                case UpdateType.ChangeCSNameResultRsp:
                    //CS名称変更結果
                    if (_obj != null)
                    {
                        byte idChangeCSNameRspCsnumber = (byte)_obj;
                        // Only the named CS item is refreshed.
                        Application.Current.Dispatcher.BeginInvoke((Action<byte>)UpdateCSName, idChangeCSNameRspCsnumber);
                        break;
                    }
                    break;
                case UpdateType.ResetSettingResultRsp:
                case UpdateType.FactoryResetResultRsp:
                    // Either kind of reset empties the command log and its display text.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        InitializeConsoleLog();
                    }));
                    break;
                case UpdateType.LineInOutSettingResultRsp:
                    // Nothing to do here; the result of the line setting is handled by
                    // evtLineInOutSettingResult.
                    break;

                default:
                    break;
            }

        }
        #endregion

        #region Rssi Data Update Method

        /// <summary>
        /// StartTickを行う度に前に走らせていたタイマーを停止する処理
        /// </summary>
        private void StartTick()
        {
            //前回走らせたタイマーが終了していない場合、停止処理を行う。
            if (_timerEnabled)
            {
                // A running timer is stopped first, so its handler is detached before it is
                // attached again and only one handler stays subscribed.
                StopTick();
            }
            //タイマー起動
            if (!_timerEnabled)
            {
                //RSSI監視停止要求待ち時間を設定
                _StopTim.Interval = new TimeSpan(0, 0, RSSI_MONITOR_TIME);
                // TimeSpan(0, 0, RSSI_MONITOR_TIME) is 300 seconds, that is five minutes from the
                // start.
                _StopTim.Tick += new EventHandler(onStopTick);
                _StopTim.Start();
                _timerEnabled = true;
            }
        }

        /// <summary>
        /// タイマーを停止する。
        /// </summary>
        private void StopTick()
        {
            //タイマー終了
            if (_timerEnabled)
            {
                // Detaching here pairs with the attach in StartTick, so each start adds exactly
                // one handler.
                _StopTim.Tick -= new EventHandler(onStopTick);
                _StopTim.Stop();
            }
            _timerEnabled = false;
        }

        /// <summary>
        /// タイマーが終了する処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onStopTick(object sender, EventArgs e)
        {
            // A DispatcherTimer repeats, so stopping it in its own handler makes it fire only
            // once. The RSSI flag is then cleared locally without sending a stop request to the
            // service.
            StopTick();
            //監視終了
            UpdateEndRSSIMonitoring();
            DebugLogger.Instance.WriteErrorLog("[DeveloperVM.onStopTick] RSSI-Monitor is stopped.");
        }
        #endregion
        #region Update Method for Interface IModifyChange

        /// <summary>
        /// リスト更新処理(IModifyChange)
        /// </summary>
        /// <param name="isRefreshList">リスト更新判定</param>
        public void RefreshList(bool isRefreshList)
        {
            //更新
            for (int i = 0; i < _NoisegateSettings.Count; i++)
            {
                // Calls Update on each noise-gate row.
                _NoisegateSettings[i].Update();
            }
        }

        /// <summary>
        /// リソース更新処理(IModifyChange)
        /// </summary>
        /// <param name="mode">更新モード</param>
        /// <param name="isModify">変更有無表示</param>
        public void ModifyChange(int mode, bool isModify)
        {
            //モードに合わせてプロパティを更新
            switch (mode)
            {
                // Mode 1 sets IsModify directly, mode 3 sets IsLineModify, which also raises or
                // clears IsModify, and mode 2 and any other value have no effect.
                case 1:
                    //詳細変更
                    IsModify = isModify;
                    break;
                case 2:
                    //詳細変更文字
                    break;
                case 3:
                    //リストの中身変更
                    IsLineModify = isModify;
                    break;
            }
        }
        #endregion
    }

    /// <summary>
    /// テストコマンド送信結果表示用モデル
    /// </summary>
    public class TestCommandMessageModel
    {
        #region PropertyDefinition

        /// <summary>
        /// コマンド文字列
        /// </summary>
        public string CmdMessageStr { get; set; }

        #endregion
    }

    /// <summary>
    /// 受信レベル表示データ
    /// </summary>
    public class RssiDataModel
    {
        /// <summary>
        /// RSSI値
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// 受信時刻
        /// </summary>
        public int ValTime { get; set; }

        /// <summary>
        /// 表示用受信時刻
        /// </summary>
        public int ValTimeDisp
        {
            // Integer division groups ten samples per displayed unit: ValTime 0 to 9 gives 0, and
            // 25 gives 2.
            get { return ValTime / 10; }
            set { ; }
        }
    }
}
