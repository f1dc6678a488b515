/*
 * Backs a settings screen with two tabs: one lists registered intercom units (incoms) and one
 * lists base-station ports (CS), each with an editable name. Both lists are built from the shared
 * SettingDataModel and ManagementDataModel singletons, and each entry keeps a reference to this
 * view model so edits can raise the per-tab modified flags. Name changes and registration
 * start/stop go as requests to WX_CX200ServiceModel, and its result events feed back here. Those
 * results, and update notifications through evtUpdateData, are marshalled onto the application
 * dispatcher before they touch the bound collections or show dialogs. Pending edits block a tab
 * switch until the user agrees to discard them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using WX_CX200.Models;
using WX_CX200.Modules;
using WX_CX200.Interfaces;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;

namespace WX_CX200.ViewModels
{
    public class InsSettingViewModel : BaseViewModel, IModifyChange
    {
        #region variable
        /// <summary>
        /// isStart and isEnd mirror the registration-reception state as opposites;
        /// setRegisteredStatus and the result handlers write them directly so the confirming
        /// setters are bypassed.
        /// </summary>
        private bool isStart = false;
        private bool isEnd = true;
        private ObservableCollection<IncomEditDataModel> _Incoms = new ObservableCollection<IncomEditDataModel>();
        private ObservableCollection<CSEditDataModel> _CSItems = new ObservableCollection<CSEditDataModel>();

        /// <summary>
        /// Only a change to true is acted on; setting false is ignored. The field is set and
        /// notified so the binding accepts the click, then a deferred action restores the old value
        /// and asks for confirmation. On OK only the start request is sent, and the flag becomes
        /// true later when evtIncomRegistrationStart reports success.
        /// </summary>
        public bool IsStart
        {
            get
            {
                return this.isStart;
            }
            set
            {
                if ((this.isStart != value) && value)
                {
                    bool oldFlag = this.isStart;
                    this.isStart = value;
                    this.OnPropertyChanged("IsStart");

                    System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(
                    () =>
                    {
                        this.isStart = oldFlag;
                        this.OnPropertyChanged("IsStart");

                        if (MessageBox.Show(Properties.Resources.Message_Message_0015,
                                                                     Properties.Resources.Message_Title_0002,
                                                                     MessageBoxButton.OKCancel,
                                                                     MessageBoxImage.Question) == MessageBoxResult.OK)
                        {
                            WX_CX200ServiceModel.Instance.IncomRegistrationStart();
                        }
                    }));
                }
            }
        }

        /// <summary>
        /// Works like IsStart: a change to true is shown briefly, reverted on the dispatcher, and
        /// after confirmation only the stop request is sent. The real state arrives through
        /// evtIncomRegistrationStop.
        /// </summary>
        public bool IsEnd
        {
            get
            {
                return this.isEnd;
            }
            set
            {
                if ((this.isEnd != value) && value)
                {
                    bool oldFlag = this.isEnd;
                    this.isEnd = value;
                    this.OnPropertyChanged("IsEnd");

                    // Deferring the revert lets the binding finish its current update first;
                    // reverting inside the setter would leave the control showing the new value.
                    System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(
                    () =>
                    {
                        this.isEnd = oldFlag;
                        this.OnPropertyChanged("IsEnd");

                        if (MessageBox.Show(Properties.Resources.Message_Message_0016,
                                                                     Properties.Resources.Message_Title_0002,
                                                                     MessageBoxButton.OKCancel,
                                                                     MessageBoxImage.Question) == MessageBoxResult.OK)
                        {
                            WX_CX200ServiceModel.Instance.IncomRegistrationStop();
                        }
                    }));
                }
            }
        }


        /// <summary>
        /// Mode values passed to ModifyChange to pick the incom or CS modified flag; any other
        /// value falls to the CS branch.
        /// </summary>
        public const int MODIFY_TYPE_INCOM = 1;
        public const int MODIFY_TYPE_CS = 2;
        private int _SelectedTabIndex = 0;
        private bool _isModify = false;
        private bool _isCSModify = false;
        /// <summary>
        /// Tab switches are held back until onPreviewTabChange approves them. The new index is
        /// stored and notified first, then a deferred action puts back the old index and asks.
        /// Example: tab 0 with unsaved incom edits and the user picks tab 1, the index briefly
        /// reads 1, is restored to 0, and only a Yes in the dialog moves it to 1.
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _SelectedTabIndex; }
            set
            {
                int oldval = _SelectedTabIndex;
                if (_SelectedTabIndex != value)
                {
                    _SelectedTabIndex = value;
                    OnPropertyChanged("SelectedTabIndex");

                    System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(
                        () =>
                        {
                            // The old index must be restored before calling onPreviewTabChange,
                            // because that method reads SelectedTabIndex as the tab being left.
                            int idx = _SelectedTabIndex;
                            _SelectedTabIndex = oldval;
                            OnPropertyChanged("SelectedTabIndex");

                            if (onPreviewTabChange(idx))
                            {
                                _SelectedTabIndex = idx;
                                OnPropertyChanged("SelectedTabIndex");
                            }
                        }));
                }
            }
        }

        public ObservableCollection<IncomEditDataModel> Incoms { get { return _Incoms; } }
        public ObservableCollection<CSEditDataModel> CSItems { get { return _CSItems; } }

        public ICommand IncomNameChangeCmd { get; set; }
        public ICommand CSNameChangeCmd { get; set; }
        #endregion


        #region constructor and destructor
        /// <summary>
        /// Builds both lists before subscribing to the service result events. The registration
        /// flags keep their defaults (not started, ended) until InitializeData reads the real
        /// status.
        /// </summary>
        public InsSettingViewModel()
        {
            IncomNameChangeCmd = new DelegateCommand(OnIncomNameChangeCmd);
            CSNameChangeCmd = new DelegateCommand(OnCSNameChangeCmd);

            //初期表示
            InitIncomList();
            InitCSList();

            //Model登録
            WX_CX200ServiceModel.Instance.IncomRegistrationStartResult += evtIncomRegistrationStart;
            WX_CX200ServiceModel.Instance.IncomRegistrationStopResult += evtIncomRegistrationStop;
            WX_CX200ServiceModel.Instance.IncomDeleteResult += evtIncomDelResult;
            WX_CX200ServiceModel.Instance.ChangeIncomNameResult += evtChangeIncomNameResult;
            WX_CX200ServiceModel.Instance.ChangeCSNameResult += evtChangeCSNameResult;
        }


        /// <summary>
        /// Removes the handlers that the constructor added to the service singleton, in the same
        /// order.
        /// </summary>
        ~InsSettingViewModel()
        {
            //Model登録解除
            WX_CX200ServiceModel.Instance.IncomRegistrationStartResult -= evtIncomRegistrationStart;
            WX_CX200ServiceModel.Instance.IncomRegistrationStopResult -= evtIncomRegistrationStop;
            WX_CX200ServiceModel.Instance.IncomDeleteResult -= evtIncomDelResult;
            WX_CX200ServiceModel.Instance.ChangeIncomNameResult -= evtChangeIncomNameResult;
            WX_CX200ServiceModel.Instance.ChangeCSNameResult -= evtChangeCSNameResult;

            IncomNameChangeCmd = null;
            CSNameChangeCmd = null;
        }
        #endregion


        #region public methods
        /// <summary>
        /// Rebuilds both lists, which also clears both modified flags, then copies the current
        /// registration status into IsStart and IsEnd.
        /// </summary>
        public void InitializeData()
        {
            InitIncomList();
            InitCSList();
            setRegisteredStatus();
        }

        /// <summary>
        /// Reports unsaved edits only for the visible tab; edits on the other tab are not counted.
        /// </summary>
        public bool IsModifyCheck()
        {
            return (SelectedTabIndex == 0 && IsModify) || (SelectedTabIndex == 1 && IsCSModify);
        }

        /// <summary>
        /// For incoms the flag is OR-ed, so once set it stays true until a list rebuild or a send
        /// chain clears it. For CS the value is assigned directly, so a false call clears it.
        /// </summary>
        public void ModifyChange(int mode, bool isModify)
        {
            if (mode == MODIFY_TYPE_INCOM)
            {
                IsModify |= isModify;
            }
            else
            {
                IsCSModify = isModify;
            }
        }

        public bool IsModify
        {
            get { return _isModify; }
            set { _isModify = value; OnPropertyChanged("IsModify"); }
        }

        public bool IsCSModify
        {
            get { return _isCSModify; }
            set { _isCSModify = value; OnPropertyChanged("IsCSModify"); }
        }

        /// <summary>
        /// Takes its argument and does nothing with it.
        /// </summary>
        public void RefreshList(bool isRefreshList)
        {
        }
        #endregion


        #region Initializing
        //インカム設定初期化
        private void InitIncomList()
        {
            // Incoms are numbered from 1, so ids 1 to INCOM_MAX_ID are tried; addIncom skips the
            // ones with no DECT id, so only registered units appear.
            Incoms.Clear();
            for (int byCount = 0; byCount < Define.INCOM_MAX_ID; byCount++)
            {
                addIncom((byte)(byCount + 1));
            }

            // A fresh list has no pending edits, so the incom flag is cleared after the rebuild.
            IsModify = false;
        }

        private void addIncom(byte id)
        {
            // Ids are 1-based and index the settings list at id - 1, so id must be at least 1; a
            // slot with an empty DECT id is treated as unregistered and not shown.
            if (SettingDataModel.Instance.IncomInfoLst[id - 1].IsDectIdEmpty)
            {
                return;
            }

            IncomEditDataModel incomData = InitIncomData(id);
            if (incomData != null)
            {
                // Keeps the list sorted by IncomNo and ignores an id that is already present.
                // Example: with 1, 3, 5 listed, adding 4 stops at index 2 (5 >= 4) and inserts
                // there, giving 1, 3, 4, 5.
                for (int i = 0; i < Incoms.Count; i++)
                {
                    if (Incoms[i].IncomNo == id)
                    {
                        return;
                    }
                    if (Incoms[i].IncomNo >= id)
                    {
                        Incoms.Insert(i, incomData);
                        return;
                    }
                }
                Incoms.Add(incomData);
            }
        }

        private void deleteIncom(byte id)
        {
            // Removes the first entry with this number; nothing happens if it is absent.
            for (int idx = 0; idx < Incoms.Count; idx++)
            {
                if (Incoms[idx].IncomNo == id)
                {
                    Incoms.Remove(Incoms[idx]);
                    return;
                }
            }
        }

        //インカム設定情報を初期化
        private IncomEditDataModel InitIncomData(byte id)
        {
            // Out-of-range ids are logged and return null, which addIncom treats as nothing to
            // add.
            if (id < Define.INCOM_MIN_ID || Define.INCOM_MAX_ID < id)
            {
                DebugLogger.Instance.WriteDebugLog("InitIncomData Index Error");
                return null;
            }

            IncomEditDataModel data = new IncomEditDataModel();
            data.IncomNo = id;
            // The entry links the live management and setting records for the same slot rather
            // than copies of their fields; the edit box starts from the stored setting name.
            data.MngIncomInfo = ManagementDataModel.Instance.IncomInfoLst[id - 1];
            data.SetIncomInfo = SettingDataModel.Instance.IncomInfoLst[id - 1];
            data.EditNameStr = data.SetIncomInfo.IncomNameStr;
            data.IsModify = false;
            data.ParentVM = this;
            
            return data;
        }

        //基地局設定初期化
        private void InitCSList()
        {
            CSItems.Clear();

            // Every port from 1 to CS_MAX_ID is listed, whatever its connection state.
            for (int byCount = 0; byCount < Define.CS_MAX_ID; byCount++)
            {
                AddCS((byte)(byCount + 1));
            }

            IsCSModify = false;
        }

        private void AddCS(byte id)
        {
            CSEditDataModel csData = InitCSData(id);
            if (csData != null)
            {
                // Same sorted insertion as addIncom, keyed on PortNo, with duplicates ignored.
                for (int i = 0; i < CSItems.Count; i++)
                {
                    if (CSItems[i].PortNo == id)
                    {
                        return;
                    }
                    if (CSItems[i].PortNo >= id)
                    {
                        CSItems.Insert(i, csData);
                        return;
                    }
                }
                CSItems.Add(csData);
            }
        }
        private void deleteCS(byte id)
        {
            for (int idx = 0; idx < CSItems.Count; idx++)
            {
                if (CSItems[idx].PortNo == id)
                {
                    // A port whose management status is anything but Unconnected is left in the
                    // list; break ends the search without removing it.
                    if(ManagementDataModel.Instance.CSInfoLst[id-1].CSStatus != (byte)CSConnect.Unconnected)
                    {
                        break;
                    }
                    CSItems.Remove(CSItems[idx]);
                    return;
                }
            }
        }

        //基地局設定情報を初期化
        private CSEditDataModel InitCSData(byte id)
        {
            // Returns null for a port outside CS_MIN_ID to CS_MAX_ID, so AddCS adds nothing.
            if (id < Define.CS_MIN_ID || Define.CS_MAX_ID < id)
            {
                return null;
            }

            CSEditDataModel csData = new CSEditDataModel();
            csData.PortNo = id;
            csData.SetCSInfo = SettingDataModel.Instance.CSInfoLst[id - 1];
            csData.MngCSInfo = ManagementDataModel.Instance.CSInfoLst[id - 1];
            csData.CSPortInfo = ManagementDataModel.Instance.CSPortInfoLst[id - 1];
            csData.EditNameStr = csData.SetCSInfo.CSNameStr;
            csData.IsModify = false;
            csData.ParentVM = this;

            return csData;
        }
        #endregion

        //登録受信・停止受信状態設定
        private void setRegisteredStatus()
        {
            // Reception-active sets started; every other status counts as ended, so the two flags
            // are always opposite.
            if (ManagementDataModel.Instance.SystemInfo.RegisteredStatus == Define.RegisteredStatus.RegistrationReception)
            {
                isStart = true;
                isEnd = false;
            }
            else
            {
                isStart = false;
                isEnd = true;
            }
            // Both notifications are raised by hand because the fields were written directly,
            // skipping the confirming setters.
            this.OnPropertyChanged("IsStart");
            this.OnPropertyChanged("IsEnd");
        }

        //インカム名称変更ボタン押下
        private void OnIncomNameChangeCmd()
        {
            // Starts the send chain; if no entry is modified there is nothing to send and the tab
            // flag is cleared at once.
            if (!SendIncomData())
            {
                IncomEditFlagReset();
            }
        }

        //インカム名称変更パラメータ送信
        private bool SendIncomData()
        {
            //変更対象を取得
            bool sndFlg = false;
            // Only the first modified entry is sent. The rest follow one at a time from
            // ChangeIncomName as each success arrives, so only one name request is in flight.
            foreach (IncomEditDataModel data in Incoms)
            {
                if (data.IsModify)
                {
                    WX_CX200ServiceModel.Instance.ChangeIncomName(data.IncomNo, data.EditNameStr);
                    sndFlg = true;
                    break;
                }
            }
            return sndFlg;
        }

        //インカム名称変更結果
        private void ChangeIncomName(byte _id)
        {
            // Runs on the UI dispatcher after a successful name change. Example: entries 2 and 5
            // modified, the command sends 2; success for 2 refreshes entry 2 and sends 5; success
            // for 5 finds nothing left and clears IsModify. A failure stops the chain with
            // IsModify still set.
            foreach (IncomEditDataModel data in Incoms)
            {
                if (data.IsModify && data.IncomNo == _id)
                {
                    //OK時 Setting情報のインカム名称で更新
                    data.EditNameStr = SettingDataModel.Instance.IncomInfoLst[_id - 1].IncomNameStr;
                    data.IsModify = false;
                    break;
                }
            }

            if (!SendIncomData())
            {
                IncomEditFlagReset();
            }
        }


        //基地局名称変更ボタン押下
        private void OnCSNameChangeCmd()
        {
            // Same chain as the incom command: send the first modified port name, or clear the CS
            // flag when none is modified.
            if (!SendCSData())
            {
                CSEditFlagReset();
            }
        }

        //基地局名称変更パラメータ送信
        private bool SendCSData()
        {
            //変更対象を取得
            bool sndFlg = false;
            // Sends one modified port and stops; ChangeCSName sends the next after each success.
            foreach (CSEditDataModel data in CSItems)
            {
                if (data.IsModify)
                {
                    WX_CX200ServiceModel.Instance.ChangeCSName(data.PortNo, data.EditNameStr);
                    sndFlg = true;
                    break;
                }
            }
            return sndFlg;
        }

        //基地局名称変更結果
        private void ChangeCSName(byte _id)
        {
            // Runs on the UI dispatcher when a CS name change succeeds: refreshes that entry from
            // the stored setting, clears its flag and sends the next modified entry, or clears
            // IsCSModify when none remain.
            foreach (CSEditDataModel data in CSItems)
            {
                if (data.IsModify && data.PortNo == _id)
                {
                    //OK時 Setting情報の基地局名称で更新
                    data.EditNameStr = SettingDataModel.Instance.CSInfoLst[_id - 1].CSNameStr;
                    data.IsModify = false;
                    break;
                }
            }

            if (!SendCSData())
            {
                CSEditFlagReset();
            }
        }

        /// <summary>
        /// Clears only the tab-level incom flag; the entries' own IsModify values are not touched.
        /// </summary>
        private void IncomEditFlagReset()
        {
            IsModify = false;
        }

        private void CSEditFlagReset()
        {
            IsCSModify = false;
        }

        //TabView切替確認
        private bool onPreviewTabChange(int nextidx)
        {
            // Asks only when leaving a tab that has pending edits; Yes discards them by rebuilding
            // that tab's list and allows the switch, No cancels it. All other cases allow the
            // switch.
            if ((SelectedTabIndex == 0) && (nextidx != 0))
            {
                //インカム切替確認
                if (IsModify)
                {
                    if (MessageBox.Show(Properties.Resources.Message_Message_0008,
                                        Properties.Resources.Message_Title_0002,
                                        MessageBoxButton.YesNo,
                                        MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        InitIncomList();
                        return true;
                    }
                    return false;
                }
            }
            else if ((SelectedTabIndex == 1) && (nextidx != 1))
            {
                //基地局切替確認
                if (IsCSModify)
                {
                    if (MessageBox.Show(Properties.Resources.Message_Message_0008,
                                        Properties.Resources.Message_Title_0002,
                                        MessageBoxButton.YesNo,
                                        MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        InitCSList();
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Refreshes the version shown for the matching incom; an id not in the list is ignored.
        /// </summary>
        private void updateIncomVersion(byte id)
        {
            foreach (var item in Incoms)
            {
                if (item.IncomNo == id)
                {
                    item.UpdateVersion();
                    break;
                }
            }
        }

        private void updateCSConnect(byte id)
        {
            // A port already listed is refreshed in place; a port not yet listed is added in
            // sorted position.
            bool isExist = false;
            for (int idx = 0; idx < CSItems.Count; idx++)
            {
                if (CSItems[idx].PortNo == id)
                {
                    CSItems[idx].Update();
                    isExist = true;
                    break;
                }
            }
            if (!isExist)
            {
                AddCS(id);
            }
        }

        #region event handler
        //登録受信開始結果
        private void evtIncomRegistrationStart(ResponseResult _resRet)
        {
            // Success sets started directly and notifies; Failure and any other result leave the
            // flags alone and show a warning on the UI dispatcher.
            switch (_resRet)
            {
                case ResponseResult.Success:
                    isEnd = false;
                    isStart = true;
                    OnPropertyChanged("IsEnd");
                    OnPropertyChanged("IsStart");
                    break;
                case ResponseResult.Failure:
                default:
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show(Utils.GetAppWindowHandler(),
                                        Properties.Resources.Message_Message_0050,
                                        Properties.Resources.Message_Title_0001,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Exclamation);
                    }));
                    break;
            }
        }

        //登録受信停止結果
        private void evtIncomRegistrationStop(ResponseResult _resRet)
        {
            // Success sets ended and notifies; any other result shows a warning on the UI
            // dispatcher.
            switch (_resRet)
            {
                case ResponseResult.Success:
                    isEnd = true;
                    isStart = false;
                    OnPropertyChanged("IsEnd");
                    OnPropertyChanged("IsStart");
                    break;
                case ResponseResult.Failure:
                default:
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show(Utils.GetAppWindowHandler(),
                                        Properties.Resources.Message_Message_0051,
                                        Properties.Resources.Message_Title_0001,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Exclamation);
                    }));
                    break;
            }
        }

        //インカム設定削除結果
        private void evtIncomDelResult(ResponseResult _resRet, int _incomNo )
        {
            // On success the entry is removed on the UI dispatcher, with the int number narrowed
            // to byte; any other result shows a warning.
            switch (_resRet)
            {
                case ResponseResult.Success:
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        deleteIncom((byte)_incomNo);
                    }));
                    break;
                case ResponseResult.Failure:
                default:
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show(Utils.GetAppWindowHandler(),
                                                 Properties.Resources.Message_Message_0033,
                                                 Properties.Resources.Message_Title_0001,
                                                 MessageBoxButton.OK,
                                                 MessageBoxImage.Exclamation);
                    }));
                    break;
            }
        }

        //インカム名称変更結果
        private void evtChangeIncomNameResult(ResponseResult _resRet, byte _incomNo)
        {
            // Success hands ChangeIncomName to the UI dispatcher to refresh the entry and continue
            // the send chain. Any other result shows an error with the incom number, ends the
            // chain and leaves the entries marked modified.
            switch (_resRet)
            {
                case ResponseResult.Success:
                    //処理を移譲
                    Application.Current.Dispatcher.BeginInvoke(new Action<byte>(ChangeIncomName), _incomNo);
                    break;
                case ResponseResult.Failure:
                default:
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show(Utils.GetAppWindowHandler(),
                                                    string.Format(Properties.Resources.Message_Message_0048, _incomNo),
                                                    Properties.Resources.Message_Title_0001,
                                                    MessageBoxButton.OK,
                                                    MessageBoxImage.Error);
                    }));
                    break;
            }
        }

        //基地局名称変更結果
        private void evtChangeCSNameResult(ResponseResult _resRet, byte _csNo)
        {
            // Success passes the port to ChangeCSName on the UI dispatcher to continue the CS send
            // chain; any other result shows an error with the port number.
            switch (_resRet)
            {
                case ResponseResult.Success:
                    Application.Current.Dispatcher.BeginInvoke(new Action<byte>(ChangeCSName), _csNo);
                    break;
                case ResponseResult.Failure:
                default:
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        MessageBox.Show(Utils.GetAppWindowHandler(),
                                                string.Format(Properties.Resources.Message_Message_0049, _csNo),
                                                Properties.Resources.Message_Title_0001,
                                                MessageBoxButton.OK,
                                                MessageBoxImage.Error);
                    }));
                    break;
            }
        }
        #endregion


        /// <summary>
        /// Handles update notifications. Payloads for the incom and CS cases must be boxed bytes,
        /// since the cast unboxes and throws for any other type. Listed types with no handling, and
        /// types not listed, change nothing.
        /// </summary>
        protected override void evtUpdateData(UpdateType _type, object _obj)
        {
            switch (_type)
            {
                case UpdateType.SyncData:
                    // Both rebuilds are queued, but setRegisteredStatus runs at once, so the flags
                    // update before the lists. The rebuilds also discard any pending edits on
                    // either tab.
                    Application.Current.Dispatcher.BeginInvoke(new Action(InitIncomList));
                    Application.Current.Dispatcher.BeginInvoke(new Action(InitCSList));
                    setRegisteredStatus();
                    break;
                case UpdateType.RegistrationModeNtf:
                    setRegisteredStatus();
                    break;
                case UpdateType.IncomRegistrationNtf://インカム個別登録結果通知
                    if (_obj != null)
                    {
                        byte _IncomNo = (byte)_obj;
                        Application.Current.Dispatcher.BeginInvoke(new Action<byte>(addIncom), _IncomNo);
                    }
                    break;
                case UpdateType.IncomManagementInfoNtf:
                case UpdateType.IncomConnectNtf://インカム接続状態通知
                    if (_obj != null)
                    {
                        byte _IncomNo = (byte)_obj;
                        Application.Current.Dispatcher.BeginInvoke(new Action<byte>(updateIncomVersion), _IncomNo);
                    }
                    break;
                case UpdateType.CSManagementInfoNtf:
                case UpdateType.AbortMonitorNtf:
                case UpdateType.IncomChangeGroupNtf:
                case UpdateType.VoiceCallStatusNtf:
                    break;
                case UpdateType.CSConnectNtf://基地局接続
                    if (_obj != null)
                    {
                        byte portNo = (byte)_obj;
                        Application.Current.Dispatcher.BeginInvoke(new Action<byte>(updateCSConnect), portNo);
                    }
                    break;
                case UpdateType.IncomDisconnectNtf://インカム切断通知
                    break;
                case UpdateType.IncomDeleteRsp://インカム削除応答
                    break;
                case UpdateType.ResetSettingResultRsp://インカム初期化応答
                    break;
            }
        }
    }
}
