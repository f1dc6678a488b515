/*
 * Edits the system settings in three tabs: Incom grouping, line in/out routing, and system audio
 * with per-CS transmit power. Each tab works on local copies loaded from SettingDataModel, and
 * unsent edits are tracked with one flag per tab, rolled up into IsModify. Commands send changes
 * to WX_CX200ServiceModel in chains where each result event starts the next request: mode before
 * groups, tone/beep before DNR before CS power, and one CS at a time. IsLockStatus is set while a
 * request is outstanding and cleared when a chain ends or fails, and failures post a warning that
 * marks the tab modified again. Device notifications arriving through evtUpdateData are queued to
 * the UI dispatcher to refresh, add or remove rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Threading;

using WX_CX200.Models;
using WX_CX200.Modules;
using WX_CX200.Views;

namespace WX_CX200.ViewModels
{
    public class SysSettingViewModel : BaseViewModel, WX_CX200.Interfaces.IModifyChange
    {
        /// <summary>
        /// One row per Incom whose stored DECT id is present, kept in ascending IncomNo order by
        /// addIncom; each row has its own IsModify mark, which the group-tab logic scans to decide
        /// whether anything is pending.
        /// </summary>
        private ObservableCollection<SysGroupSettingDataModel> _IncomSettings = new ObservableCollection<SysGroupSettingDataModel>();
        private ObservableCollection<SysLineInControlDataModel> _LineInSettings = new ObservableCollection<SysLineInControlDataModel>();
        private ObservableCollection<SysLineOutControlDataModel> _LineOutSettings = new ObservableCollection<SysLineOutControlDataModel>();
        /// <summary>
        /// Working copies of each line-out VoiceSource, built by initLineTab. Every row in
        /// _LineOutSettings holds a reference to this same list, and onLineSettingCmd reads it when
        /// building linePattern.
        /// </summary>
        private List<SetLineOutControlInfoDataModel> _LineOutInfoLst = new List<SetLineOutControlInfoDataModel>();
        /// <summary>
        /// One row per CS whose management DECT id is present, sorted by CSNo; a row's IsModify
        /// marks a pending TxPower change that sendCSTxPowerSetting sends one row at a time.
        /// </summary>
        private ObservableCollection<SysCSSettingDataModel> _CSSettings = new ObservableCollection<SysCSSettingDataModel>();

        /// <summary>
        /// Values of GroupingMode behind the three grouping radio buttons; sendGroupingSetting maps
        /// 1 and 2 to Separation and Hierarchy and any other value to None.
        /// </summary>
        private const byte DISPLAY_STANDALONE = 1;
        private const byte DISPLAY_HIERALCHY = 2;
        private const byte DISPLAY_NOGROUP = 3;

        /// <summary>
        /// Values of IncomDNR behind the three DNR radio buttons.
        /// </summary>
        private const byte DISPLAY_OFF = 0;
        private const byte DISPLAY_LOW = 1;
        private const byte DISPLAY_HIGH = 2;

        /// <summary>
        /// Edited values shown on screen. Their baseline is
        /// SettingDataModel.Instance.SystemSetting, and each setter clears its tab flag again once
        /// the edited values match that baseline.
        /// </summary>
        private byte _mode;
        private byte _toneVolume;
        private byte _beepOffOn;
        private byte _IncomNoiseDNR;

        //↓IModify
        private bool _isModify;
        /// <summary>
        /// Per-tab pending-edit flags; their setters keep IsModify true while any of them is true.
        /// </summary>
        private bool _isGrpModify;
        private bool _isLineModify;
        private bool _isSysModify;
        //↑IModify

        public byte GroupingMode
        {
            get
            {
                return this._mode;
            }

            // Any real change marks the group tab modified. Leaving hierarchy mode discards
            // per-Incom group edits, because ResetIncomGroup copies each row's group back from the
            // stored settings and clears its mark.
            set
            {
                if(this._mode != value)
                {
                    this.IsGrpModify = true;
                    if (this._mode == DISPLAY_HIERALCHY && value != DISPLAY_HIERALCHY)
                    {
                        this.ResetIncomGroup(value);
                    }
                }
                this._mode = value;
                this.OnPropertyChanged("GroupingMode");
                // The radio-button properties are derived from GroupingMode, so they are raised on
                // every assignment, even when the value did not change.
                this.OnPropertyChanged("IsStandalone");
                this.OnPropertyChanged("IsHieralchy");
                this.OnPropertyChanged("IsNoGroup");
                // Returning to the stored mode clears the tab flag only if no Incom row still
                // holds a group edit. Example: stored mode 2, the user picks 3 (rows reset) and
                // then 2 again, so the flag ends false.
                if (this._mode == SettingDataModel.Instance.SystemSetting.Mode)
                {
                    if ((this._IncomSettings.ToList<SysGroupSettingDataModel>()).Find(x => x.IsModify == true) == null)
                    {
                        this.IsGrpModify = false;
                    }
                }
            }
        }

        public byte ToneVolume
        {
            get { return this._toneVolume; }
            set
            {
                // The system tab counts as clean only when tone volume, beep and DNR all match
                // SystemSetting and no CS row has a pending TxPower edit. A change in any of the
                // three setters re-checks all four conditions.
                if (this._toneVolume != value)
                {
                    this.IsSysModify = true;
                }
                this._toneVolume = value;
                this.OnPropertyChanged("ToneVolume");
                this.OnPropertyChanged("IsSelectedLow");
                this.OnPropertyChanged("IsSelectedMid");
                this.OnPropertyChanged("IsSelectedHigh");
                if (this._toneVolume == SettingDataModel.Instance.SystemSetting.ToneVolume && this._beepOffOn == SettingDataModel.Instance.SystemSetting.BeepOffOn && this._IncomNoiseDNR == SettingDataModel.Instance.SystemSetting.DNR)
                {
                    if ((this._CSSettings.ToList<SysCSSettingDataModel>()).Find(x => x.IsModify == true) == null)
                    {
                        this.IsSysModify = false;
                    }
                }
            }
        }

        public byte BeepOffOn
        {
            get { return this._beepOffOn; }
            set
            {
                if (this._beepOffOn != value)
                {
                    this.IsSysModify = true;
                }
                this._beepOffOn = value;
                this.OnPropertyChanged("BeepOffOn");
                this.OnPropertyChanged("IsSelectedBeepOff");
                this.OnPropertyChanged("IsSelectedBeepOn");
                // Uses the same clean test as ToneVolume and IncomDNR, so restoring only this
                // value leaves the flag set while another value still differs.
                if (this._toneVolume == SettingDataModel.Instance.SystemSetting.ToneVolume && this._beepOffOn == SettingDataModel.Instance.SystemSetting.BeepOffOn && this._IncomNoiseDNR == SettingDataModel.Instance.SystemSetting.DNR)
                {
                    if ((this._CSSettings.ToList<SysCSSettingDataModel>()).Find(x => x.IsModify == true) == null)
                    {
                        this.IsSysModify = false;
                    }
                }
            }
        }

        public byte IncomDNR
        {
            get { return this._IncomNoiseDNR; }
            set
            {
                if (this._IncomNoiseDNR != value)
                {
                    this.IsSysModify = true;
                }
                this._IncomNoiseDNR = value;
                this.OnPropertyChanged("IncomDNR");
                this.OnPropertyChanged("IsSelectedDNROff");
                this.OnPropertyChanged("IsSelectedDNRLow");
                this.OnPropertyChanged("IsSelectedDNRHigh");
                if (this._toneVolume == SettingDataModel.Instance.SystemSetting.ToneVolume && this._beepOffOn == SettingDataModel.Instance.SystemSetting.BeepOffOn && this._IncomNoiseDNR == SettingDataModel.Instance.SystemSetting.DNR)
                {
                    if ((this._CSSettings.ToList<SysCSSettingDataModel>()).Find(x => x.IsModify == true) == null)
                    {
                        this.IsSysModify = false;
                    }
                }
            }
        }

        //TabControl変更用
        private int _SelectedTabIndex;
        public int SelectedTabIndex
        {
            get { return this._SelectedTabIndex; }
            set
            {
                // oldval is captured before the assignment so that the deferred callback can
                // restore the tab being left.
                int oldval = this._SelectedTabIndex;
                if (this._SelectedTabIndex != value)
                {
                    this._SelectedTabIndex = value;
                    this.OnPropertyChanged("SelectedTabIndex");
                    // The new index is applied and raised first. The posted callback then puts the
                    // old index back before calling onPreviewTabChange, which reads
                    // SelectedTabIndex to decide which tab's edits to check. If the user keeps the
                    // edits, the old index stays and the tab control snaps back; otherwise the new
                    // index is applied again.
                    Dispatcher.CurrentDispatcher.BeginInvoke(new Action( () =>
                    {
                        var newval = this._SelectedTabIndex;
                        this._SelectedTabIndex = oldval;
                        this.OnPropertyChanged("SelectedTabIndex");
                        if (this.onPreviewTabChange(newval))
                        {
                            this._SelectedTabIndex = newval;
                            this.OnPropertyChanged("SelectedTabIndex");
                        }
                    }
                    ));
                }
            }
        }

        //Region ModifyFlagリスト
        public bool IsModify
        {
            get { return this._isModify; }
            set
            {
                // Besides the three per-tab setters, only InitData, ResetIsModify and ModifyChange
                // mode 1 assign this directly.
                this._isModify = value;
                this.OnPropertyChanged("IsModify");
            }
        }

        /// <summary>
        /// Clears the aggregate only when all three tab flags are false; it never sets it true, so
        /// the per-tab setters do that themselves.
        /// </summary>
        private void ResetIsModify()
        {
            if (!this.IsGrpModify && !this.IsLineModify && !this.IsSysModify)
            {
                this.IsModify = false;
            }
        }


        public bool IsGrpModify
        {
            get { return this._isGrpModify; }
            set
            {
                // The field is written before ResetIsModify runs, so its all-clear check already
                // sees this tab as clean. The line and system flags below follow the same order.
                this._isGrpModify = value;
                if (this._isGrpModify)
                {
                    this.IsModify = true;
                }
                else
                {
                    this.ResetIsModify();
                }
                this.OnPropertyChanged("IsGrpModify");
            }
        }

        public bool IsLineModify
        {
            get { return this._isLineModify; }
            set
            {
                this._isLineModify = value;
                if (this._isLineModify)
                {
                    this.IsModify = true;
                }
                else
                {
                    this.ResetIsModify();
                }
                this.OnPropertyChanged("IsLineModify");
            }
        }

        public bool IsSysModify
        {
            get { return this._isSysModify; }
            set
            {
                this._isSysModify = value;
                if (this._isSysModify)
                {
                    this.IsModify = true;
                }
                else
                {
                    this.ResetIsModify();
                }
                this.OnPropertyChanged("IsSysModify");
            }
        }
        //EndRegion

        //Regionシステム設定

        #region 親機リスト
        public ObservableCollection<SysGroupSettingDataModel> SysIncomList
        {
            get { return this._IncomSettings; }
        }
        #endregion

        #region 回線入力リスト
        public ObservableCollection<SysLineInControlDataModel> SysLineInList
        {
            get { return this._LineInSettings; }
        }
        #endregion

        #region 回線出力リスト
        public ObservableCollection<SysLineOutControlDataModel> SysLineOutList
        {
            get { return this._LineOutSettings; }
        }
        #endregion

        #region 子機リスト
        public ObservableCollection<SysCSSettingDataModel> CSSettingList
        {
            get { return this._CSSettings; }
        }
        #endregion

        #region グループ設定
        /// <summary>
        /// Radio-button view of GroupingMode: only a true assignment changes the mode, while false
        /// only re-raises this property. The same rule holds for the other radio properties below.
        /// </summary>
        public bool IsNoGroup
        {
            get
            {
                return GroupingMode == DISPLAY_NOGROUP;
            }
            set
            {
                if (value == true)
                {
                    GroupingMode = DISPLAY_NOGROUP;
                }
                OnPropertyChanged("IsNoGroup");
            }
        }
        public bool IsStandalone
        {
            get
            {
                return GroupingMode == DISPLAY_STANDALONE;
            }
            set
            {
                if (value == true)
                {
                    GroupingMode = DISPLAY_STANDALONE;
                }
                OnPropertyChanged("IsStandalone");
            }
        }
        public bool IsHieralchy
        {
            get
            {
                return GroupingMode == DISPLAY_HIERALCHY;
            }
            set
            {
                if (value == true)
                {
                    GroupingMode = DISPLAY_HIERALCHY;
                }
                OnPropertyChanged("IsHieralchy");
            }
        }
        #endregion

        #region 送話音量、サイドトーンRadioButton
        /// <summary>
        /// Selecting a level writes the enum's byte value into ToneVolume, which runs the
        /// system-tab clean check.
        /// </summary>
        public bool IsSelectedLow
        {
            get
            {
                return ToneVolume == (byte)WX_CX200.Models.ToneVolume.LOW;
            }
            set
            {
                if (value == true)
                {
                    ToneVolume = (byte)WX_CX200.Models.ToneVolume.LOW;
                }
                OnPropertyChanged("IsSelectedLow");
            }
        }

        public bool IsSelectedMid
        {
            get
            {
                return ToneVolume == (byte)WX_CX200.Models.ToneVolume.MID;
            }
            set
            {
                if (value == true)
                {
                    ToneVolume = (byte)WX_CX200.Models.ToneVolume.MID;
                }
                OnPropertyChanged("IsSelectedMid");
            }
        }

        public bool IsSelectedHigh
        {
            get
            {
                return ToneVolume == (byte)WX_CX200.Models.ToneVolume.HIGH;
            }
            set
            {
                if (value == true)
                {
                    ToneVolume = (byte)WX_CX200.Models.ToneVolume.HIGH;
                }
                OnPropertyChanged("IsSelectedHigh");
            }
        }

        /// <summary>
        /// Beep selection goes through BeepOffOn, so it uses the same system-tab clean check as
        /// tone volume.
        /// </summary>
        public bool IsSelectedBeepOff
        {
            get
            {
                return this.BeepOffOn == (byte)WX_CX200.Models.BeepOffOn.OFF;
            }
            set
            {
                if (value)
                {
                    this.BeepOffOn = (byte)WX_CX200.Models.BeepOffOn.OFF;
                }
                this.OnPropertyChanged("IsSelectedBeepOff");
            }
        }

        public bool IsSelectedBeepOn
        {
            get
            {
                return this.BeepOffOn == (byte)WX_CX200.Models.BeepOffOn.ON;
            }
            set
            {
                if (value)
                {
                    this.BeepOffOn = (byte)WX_CX200.Models.BeepOffOn.ON;
                }
                this.OnPropertyChanged("IsSelectedBeepOn");
            }
        }
        #endregion
        //新Incom用
        #region DNR:Incom RadioButton
        public bool IsSelectedDNROff
        {
            // DNR is compared with DISPLAY_OFF, DISPLAY_LOW and DISPLAY_HIGH rather than with an
            // enum.
            get { return (this.IncomDNR == DISPLAY_OFF); }
            set
            {
                if (value)
                {
                    this.IncomDNR = DISPLAY_OFF;
                }
                this.OnPropertyChanged("IsSelectedDNROff");
            }
        }

        public bool IsSelectedDNRLow
        {
            get { return this.IncomDNR == DISPLAY_LOW; }
            set 
            {
                if (value)
                {
                    this.IncomDNR = DISPLAY_LOW;
                }
                this.OnPropertyChanged("IsSelectedDNRLow");
            }
        }

        public bool IsSelectedDNRHigh
        {
            get { return this.IncomDNR == DISPLAY_HIGH; }
            set 
            {
                if (value)
                {
                    this.IncomDNR = DISPLAY_HIGH;
                }
                this.OnPropertyChanged("IsSelectedDNRHigh");
            }
        }
        #endregion

        #region 親機 一括設定コマンド:ICommand
        /// <summary>
        /// All five commands are created in the constructor and set to null in the finalizer.
        /// </summary>
        public ICommand AllGroupSettingCmd { get; set; }
        #endregion
        #region グループ設定コマンド:ICommand
        public ICommand GroupSettingCmd { get; set; }
        #endregion
        #region 回線設定コマンド:ICommand
        public ICommand LineSettingCmd { get; set; }
        #endregion
        #region 一括送信出力設定変更コマンド:ICommand
        public ICommand AllTxPowerSettingCmd { get; set; }
        #endregion
        #region システム設定コマンド ICommand
        public ICommand SystemSettingCmd { get; set; }
        #endregion


        /// <summary>
        /// Commands are wrapped first, then InitData loads all three tabs from the stored settings,
        /// and only afterwards are the service result events subscribed. Each handler subscribed
        /// here continues or ends a send chain started by one of the commands.
        /// </summary>
        public SysSettingViewModel()
        {
            //Region Commandの初期化
            AllGroupSettingCmd = new DelegateCommand(onAllGroupSettingCmd);
            GroupSettingCmd = new DelegateCommand(onGroupSettingCmd);
            LineSettingCmd = new DelegateCommand(onLineSettingCmd);
            AllTxPowerSettingCmd = new DelegateCommand(onAllTxPowerSettingCmd);
            SystemSettingCmd = new DelegateCommand(onSystemSettingCmd);
            //EndRegion

            this.InitData();

            //Region WX_CX200からのイベント受信登録
            WX_CX200ServiceModel.Instance.IncomGroupSettingResult += evtIncomGroupingSettingResult;
            WX_CX200ServiceModel.Instance.OperationModeSettingResult += evtOperationModeSettingResult;
            WX_CX200ServiceModel.Instance.LineInOutSettingResult += evtLineSettingResult;
            WX_CX200ServiceModel.Instance.ChangeToneVolumeResult += evtSendToneVolumeSettingResult;
            WX_CX200ServiceModel.Instance.DNRSettingResult += evtSendIncomDNRResult;
            WX_CX200ServiceModel.Instance.CSTxPowerSettingResult += evtSendCSTxPowerSettingResult;
            //EndRegion
        }
        /// <summary>
        /// Detaches every handler from the singleton service's result events and drops the command
        /// references.
        /// </summary>
        ~SysSettingViewModel()
        {
            //イベントの解除
            WX_CX200ServiceModel.Instance.IncomGroupSettingResult -= evtIncomGroupingSettingResult;
            WX_CX200ServiceModel.Instance.OperationModeSettingResult -= evtOperationModeSettingResult;
            WX_CX200ServiceModel.Instance.LineInOutSettingResult -= evtLineSettingResult;
            WX_CX200ServiceModel.Instance.ChangeToneVolumeResult -= evtSendToneVolumeSettingResult;
            WX_CX200ServiceModel.Instance.DNRSettingResult -= evtSendIncomDNRResult;
            WX_CX200ServiceModel.Instance.CSTxPowerSettingResult -= evtSendCSTxPowerSettingResult;

            //イベント用メソッド削除
            AllGroupSettingCmd = null;
            GroupSettingCmd = null;
            LineSettingCmd = null;
            AllTxPowerSettingCmd = null;
            SystemSettingCmd = null;
        }
        
        /// <summary>
        /// 親機一括設定
        /// </summary>
        #region 親機一括設定コマンドメソッド
        /// <summary>
        /// 親機一括設定コマンド
        /// 一時的な変更。送信は実行時
        /// </summary>
        public void onAllGroupSettingCmd()
        {
            // The dialog is modal; its view model is read only after ShowDialog returns.
            SysAllChangeGroupWindow AllChangeGrpWindow = new SysAllChangeGroupWindow();
            SysAllChangeGroupViewModel AllChangeGrpVM = new SysAllChangeGroupViewModel(AllChangeGrpWindow);
            AllChangeGrpWindow.DataContext = AllChangeGrpVM;
            AllChangeGrpWindow.Owner = Utils.GetAppWindowHandler();

            AllChangeGrpWindow.ShowDialog();

            byte Group = AllChangeGrpVM.GroupSelect;

            // Any selection other than 0xFF is copied into every Incom row, and 0xFF leaves the
            // list untouched. Rows already in that group are skipped, so IsGrpModify is raised
            // only if at least one row actually changed.
            if (AllChangeGrpVM.GroupSelect != 0xFF)
            {
                bool changed = false;
                for(int i = 0; i < this.SysIncomList.Count; i++)
                {
                    if (this.SysIncomList[i].Group != Group)
                    {
                        this.SysIncomList[i].Group = Group;
                        changed = true;
                    }
                }
                if (changed && !this.IsGrpModify)
                {
                    this.IsGrpModify = true;
                }
            }
        }

        public void onAllTxPowerSettingCmd()
        {
            SysAllChangeTxPowerWindow AllChangeTxPowerWindow = new SysAllChangeTxPowerWindow();
            SysAllChangeTxPowerViewModel AllChangeTxPowerVM = new SysAllChangeTxPowerViewModel(AllChangeTxPowerWindow);
            AllChangeTxPowerWindow.DataContext = AllChangeTxPowerVM;
            AllChangeTxPowerWindow.Owner = Utils.GetAppWindowHandler();

            AllChangeTxPowerWindow.ShowDialog();

            byte TxPower = AllChangeTxPowerVM.TxPowerSelect;

            // Same pattern as the group dialog, applied to CS TxPower; it marks the system tab
            // instead of the group tab.
            if (AllChangeTxPowerVM.TxPowerSelect != 0xFF)
            {
                bool changed = false;
                for (int i = 0; i < this.CSSettingList.Count; i++)
                {
                    if (this.CSSettingList[i].TxPower != TxPower)
                    {
                        this.CSSettingList[i].TxPower = TxPower;
                        changed = true;
                    }
                }
                if (changed && !this.IsSysModify)
                {
                    this.IsSysModify = true;
                }
            }
        }


        private void onGroupSettingCmd()
        {
            // Does nothing when the group tab has no pending edits.
            if (this.IsGrpModify)
            {
                this.sendGroupingSetting();
            }
        }

        #endregion

        #region グループ設定コマンド
        private void sendGroupingSetting()
        {
            // Display mode 1 maps to Separation, 2 to Hierarchy, and every other value to None.
            WX_CX200.Models.GroupOperationMode mode;
            switch (this.GroupingMode)
            {
                case DISPLAY_STANDALONE:
                    mode = WX_CX200.Models.GroupOperationMode.Separation;
                    break;
                case DISPLAY_HIERALCHY:
                    mode = WX_CX200.Models.GroupOperationMode.Hierarchy;
                    break;
                default:
                    mode = WX_CX200.Models.GroupOperationMode.None;
                    break;
            }
            // When the mode differs from the stored one, only the mode request is sent here, and
            // group assignments follow from evtOperationModeSettingResult. With the mode
            // unchanged, group assignments go out directly, or nothing is sent when no row is
            // modified.
            if (SettingDataModel.Instance.SystemSetting.Mode != (byte)mode)
            {
                WX_CX200.Models.WX_CX200ServiceModel.Instance.OperationModeSetting(mode);
                WX_CX200.Models.WX_CX200ServiceModel.Instance.IsLockStatus = true;
            }
            else
            {
                this.sendIncomGroupingSetting();
            }
            // The tab flag is cleared as soon as the request is issued; the failure handlers set
            // it back to true through the dispatcher.
            this.IsGrpModify = false;
        }

        /// <summary>
        /// 親機グループ設定結果受信イベント
        /// </summary>
        /// <param name="_resRet">戻り値</param>
        private void evtOperationModeSettingResult(ResponseResult _resRet)
        {
            switch (_resRet)
            {
                case ResponseResult.Success:
                    // _mode is written directly from the stored value, bypassing the GroupingMode
                    // setter, so no modify flag or row reset is triggered here.
                    this._mode = SettingDataModel.Instance.SystemSetting.Mode;
                    // Only hierarchy mode goes on to send per-Incom groups. If no row has a
                    // pending group, the chain ends here and the lock is released.
                    if (this._mode == DISPLAY_HIERALCHY)
                    {
                        if (!this.sendIncomGroupingSetting())
                        {
                            WX_CX200ServiceModel.Instance.IsLockStatus = false;
                            this.IsGrpModify = false;
                        }
                    }
                    else
                    {
                        WX_CX200ServiceModel.Instance.IsLockStatus = false;
                        this.IsGrpModify = false;
                    }
                    break;
                case ResponseResult.Failure:
                default:
                    // The warning is posted to the UI thread, and that callback also marks the
                    // group tab modified again.
                    WX_CX200ServiceModel.Instance.IsLockStatus = false;
                    Application.Current.Dispatcher.BeginInvoke(new Action( () =>
                    {
                        MessageBox.Show(Utils.GetAppWindowHandler(), Properties.Resources.Message_Message_0034, Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Warning);
                        IsGrpModify = true;
                    }
                    ));

                    // Clears the flag when no row has a group edit and _mode still equals the
                    // stored mode.
                    if ((_IncomSettings.ToList<SysGroupSettingDataModel>()).Find(x => x.IsModify == true) == null && this._mode == SettingDataModel.Instance.SystemSetting.Mode)
                    {
                        this.IsGrpModify = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// 親機グループ設定送信
        /// </summary>
        /// <returns></returns>
        private bool sendIncomGroupingSetting()
        {
            // Returns false without sending or locking when no row is modified; callers use that
            // to end the chain.
            bool ret = false;
            for(int i = 0; i < this._IncomSettings.Count; i++)
            {
                if (this._IncomSettings[i].IsModify)
                {
                    ret = true;
                    break;
                }
            }
            if (!ret)
            {
                return false;
            }

            // incomGrp has one byte per possible Incom number, indexed by IncomNo - 1. Rows in G2
            // get 1, and every other slot, including numbers with no row, stays 0. Example: row 1
            // in G1 and row 3 in G2 give 0, 0, 1, 0 and so on.
            byte[] incomGrp = new byte[Define.INCOM_MAX_ID];
            // SettingGrps is cleared and refilled with IncomNo to Group for every row, so the
            // result handler knows which rows this request covered.
            WX_CX200.Models.WX_CX200ServiceModel.Instance.SettingGrps.Clear();
            for (int i = 0; i < Define.INCOM_MAX_ID; i++)
            {
                incomGrp[i] = 0;
            }

            for (int i = 0; i < this._IncomSettings.Count; i++)
            {
                if (this._IncomSettings[i].Group == (byte)IncomGroupType.G2)
                {
                    incomGrp[this._IncomSettings[i].IncomNo - 1] = 1;
                }
                WX_CX200.Models.WX_CX200ServiceModel.Instance.SettingGrps.Add(this._IncomSettings[i].IncomNo,this._IncomSettings[i].Group);
            }
            WX_CX200.Models.WX_CX200ServiceModel.Instance.IncomGroupSetting(incomGrp);
            WX_CX200.Models.WX_CX200ServiceModel.Instance.IsLockStatus = true;
            return true;
        }

        /// <summary>
        /// 親機グループ設定受信イベント
        /// </summary>
        /// <param name="_resRet">戻り値</param>
        private void evtIncomGroupingSettingResult(ResponseResult _resRet)
        {
            switch (_resRet)
            {
                case ResponseResult.Success:
                    // Walks the IncomNo/Group pairs recorded by sendIncomGroupingSetting; entries
                    // whose row has since been deleted are skipped.
                    foreach(KeyValuePair<int,int> settingGrps in WX_CX200.Models.WX_CX200ServiceModel.Instance.SettingGrps)
                    {
                        var incomRow = this._IncomSettings.ToList<SysGroupSettingDataModel>().Find(x => x.IncomNo == settingGrps.Key);
                        if (incomRow != null)
                        {
                            // A row sent with a pending edit takes its group from the stored
                            // IncomInfoLst entry and loses its IsModify mark.
                            if (incomRow.IsModify)
                            {
                                if (incomRow.Group != SettingDataModel.Instance.IncomInfoLst[incomRow.IncomNo - 1].Group)
                                {
                                    incomRow.Group = SettingDataModel.Instance.IncomInfoLst[incomRow.IncomNo - 1].Group;
                                }
                                incomRow.IsModify = false;
                            }
                            else
                            {
                                WX_CX200ServiceModel.Instance.IsLockStatus = false;
                            }
                            // Dispatcher.Invoke runs synchronously on the UI thread, so the G1/G2
                            // radio bindings of this row are refreshed before the loop moves on.
                            Application.Current.Dispatcher.Invoke(new Action<string>(incomRow.UpdateData), "IsG1Select");
                            Application.Current.Dispatcher.Invoke(new Action<string>(incomRow.UpdateData), "IsG2Select");
                        }
                    }

                    // After the loop the tab is marked clean and the lock released, whatever the
                    // individual rows held.
                    IsGrpModify = false;
                    WX_CX200ServiceModel.Instance.IsLockStatus = false;
                    break;
                case ResponseResult.Failure:
                default:
                    WX_CX200ServiceModel.Instance.IsLockStatus = false;
                    Application.Current.Dispatcher.BeginInvoke( new Action( () =>
                    {
                        MessageBox.Show(Utils.GetAppWindowHandler(), string.Format(Properties.Resources.Message_Message_0035), Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Warning);
                        IsGrpModify = true;
                    }
                    ) );
                    break;
            }
        }
        #endregion

        #region 回線設定コマンド
        /// <summary>
        /// 回線設定
        /// </summary>
        private void onLineSettingCmd()
        {
            // Nothing is sent when the line tab is clean. IsLineModify is not cleared here; only a
            // Success result in evtLineSettingResult clears it, so a failed send keeps the edits
            // pending.
            if (IsLineModify)
            {
                // One byte per line input, indexed by row position, so indexing requires at most
                // three line-in rows.
                byte[] LineInPattern = new byte[3];
                // Slots without a stored line-in entry keep 0xFF as their noise gate.
                byte[] noiseGate = new byte[3] { 0xFF, 0xFF, 0xFF };

                for (int i = 0; i < this._LineInSettings.Count; i++)
                {
                    // UI bits 0x01 and 0x02 become sent bits 0x02 and 0x04 only when the stored
                    // mode is not None, while UI bit 0x04 always becomes 0x08. Example:
                    // DistributionTarget 0x05 gives 0x0A in a grouped mode and 0x08 in mode None.
                    // This reverses the mapping in InitLineInData.
                    if (SettingDataModel.Instance.SystemSetting.Mode != (byte)GroupOperationMode.None)
                    {
                        if ((this._LineInSettings[i].DistributionTarget & 0x01) > 0)
                        {
                            LineInPattern[i] |= 0x02;
                        }
                        if ((this._LineInSettings[i].DistributionTarget & 0x02) > 0)
                        {
                            LineInPattern[i] |= 0x04;
                        }
                    }
                    if ((this._LineInSettings[i].DistributionTarget & 0x04) > 0)
                    {
                        LineInPattern[i] |= 0x08;
                    }
                }

                // Noise gate values are not edited on this tab, so the stored ones are passed back
                // unchanged.
                for (int i = 0; i < SettingDataModel.Instance.LineInInfoLst.Count(); i++)
                {
                    noiseGate[i] = SettingDataModel.Instance.LineInInfoLst[i].NoiseGate;
                }

                byte[] linePattern = new byte[3];

                // VoiceSource comes from the working copies. With stored mode None only bits 0x01
                // and 0x08 survive, so 0x0F becomes 0x09. The three-byte array requires at most
                // three stored line-out entries.
                for (int i = 0; i < this._LineOutInfoLst.Count(); i++)
                {
                    linePattern[i] = this._LineOutInfoLst[i].VoiceSource;
                    if (SettingDataModel.Instance.SystemSetting.Mode == (byte)GroupOperationMode.None)
                    {
                        linePattern[i] &= 0x09;
                    }
                }

                // The ViewFunction argument comes back as _callFrom in evtLineSettingResult.
                WX_CX200.Models.WX_CX200ServiceModel.Instance.LineInOutSetting(LineInPattern, noiseGate, linePattern, CommonSelectFunctionViewModel.ViewFunction.SysSetting);
            }
        }

        /// <summary>
        /// 回線設定結果受信イベント
        /// </summary>
        /// <param name="_callFrom">コマンド実行元</param>
        /// <param name="_resRet">戻り値</param>
        private void evtLineSettingResult(int _callFrom, WX_CX200.Models.ResponseResult _resRet)
        {
            //コマンド実行元判定
            if (_callFrom != (int)CommonSelectFunctionViewModel.ViewFunction.SysSetting)
            {
                // The result event is shared with other screens, so results not tagged with this
                // view's ViewFunction are ignored.
                return;
            }
            switch (_resRet)
            {
                case WX_CX200.Models.ResponseResult.Success:
                    IsLineModify = false;
                    WX_CX200.Models.WX_CX200ServiceModel.Instance.IsLockStatus = false;
                    break;
                case WX_CX200.Models.ResponseResult.Failure:
                // SetToneVolSuccess belongs to the tone request, so here it is treated like any
                // other non-Success value and produces the warning.
                case WX_CX200.Models.ResponseResult.SetToneVolSuccess:
                default:
                    WX_CX200.Models.WX_CX200ServiceModel.Instance.IsLockStatus = false;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => MessageBox.Show(Utils.GetAppWindowHandler(), WX_CX200.Properties.Resources.Message_Message_0032, WX_CX200.Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Warning)));
                    break;
            }
        }
        #endregion

        #region 送信音量・サイドトーン設定/Incom DNRコマンド
        private void onSystemSettingCmd()
        {
            if (this.IsSysModify)
            {
                // Only the first differing item is sent: tone volume, else beep, else DNR, else
                // the first modified CS TxPower. The remaining items are sent from the result
                // handlers: the tone result moves on to DNR or CS power, the DNR result to CS
                // power, and each CS result to the next modified CS.
                if (SettingDataModel.Instance.SystemSetting.ToneVolume != this.ToneVolume)
                {
                    this.sendToneVolumeSetting();
                }
                else if(SettingDataModel.Instance.SystemSetting.BeepOffOn != this.BeepOffOn)
                {
                    this.sendIncomBeepOffOn();
                }
                else if (SettingDataModel.Instance.SystemSetting.DNR != this.IncomDNR)
                {
                    this.sendIncomDNR();
                }
                else if (!this.sendCSTxPowerSetting())
                {
                    this.IsSysModify = false;
                }
                // As on the group tab, the flag is cleared once the request is issued, and the
                // failure handlers mark it again.
                this.IsSysModify = false;
            }
        }

        /// <summary>
        /// 送信音量設定
        /// </summary>
        private void sendToneVolumeSetting()
        {
            WX_CX200.Models.WX_CX200ServiceModel.Instance.IsLockStatus = true;
            // ChangeToneVolume carries both tone volume and beep, so one request updates both no
            // matter which one differs; sendIncomBeepOffOn sends the same request.
            WX_CX200.Models.WX_CX200ServiceModel.Instance.ChangeToneVolume((ToneVolume)this.ToneVolume,(BeepOffOn)this.BeepOffOn);
        }
        private void sendIncomBeepOffOn()
        {
            WX_CX200.Models.WX_CX200ServiceModel.Instance.IsLockStatus = true;
            WX_CX200.Models.WX_CX200ServiceModel.Instance.ChangeToneVolume((ToneVolume)this.ToneVolume, (BeepOffOn)this.BeepOffOn);
        }
        /// <summary>
        /// Incom DNR更新
        /// </summary>
        private void sendIncomDNR()
        {
            WX_CX200.Models.WX_CX200ServiceModel.Instance.IsLockStatus = true;
            WX_CX200.Models.WX_CX200ServiceModel.Instance.DNRSetting(IncomDNR);
        }

        /// <summary>
        /// Sends at most one CS per call: the first row with IsModify in list order, which is
        /// ascending CSNo. Returns false when none is pending, and callers then end the chain and
        /// release the lock.
        /// </summary>
        private bool sendCSTxPowerSetting()
        {
            for (int i = 0; i < this._CSSettings.Count(); i++)
            {
                if (this._CSSettings[i].IsModify)
                {
                    WX_CX200.Models.WX_CX200ServiceModel.Instance.IsLockStatus = true;
                    WX_CX200.Models.WX_CX200ServiceModel.Instance.CSTxPowerSetting(this.CSSettingList[i].CSNo, this.CSSettingList[i].TxPower);
                    return true;
                }
            }
            return false;
        }

        private void evtSendToneVolumeSettingResult(ResponseResult _resRet)
        {
            // Success for this request is reported as SetToneVolSuccess, not Success. Reassigning
            // through the setters copies the stored values back and makes them re-run the
            // system-tab clean check.
            if (_resRet == ResponseResult.SetToneVolSuccess)
            {
                ToneVolume = WX_CX200.Models.SettingDataModel.Instance.SystemSetting.ToneVolume;
                BeepOffOn = WX_CX200.Models.SettingDataModel.Instance.SystemSetting.BeepOffOn;
                // Next link in the chain: DNR if it still differs, otherwise CS power. The chain
                // ends here, clearing the flag and lock, only when neither is pending.
                if (WX_CX200.Models.SettingDataModel.Instance.SystemSetting.DNR != IncomDNR)
                {
                    sendIncomDNR();
                }
                else if (!sendCSTxPowerSetting())
                {
                    IsSysModify = false;
                    WX_CX200ServiceModel.Instance.IsLockStatus = false;
                }
            }
            else
            {
                WX_CX200.Models.WX_CX200ServiceModel.Instance.IsLockStatus = false;
                Application.Current.Dispatcher.BeginInvoke( new Action( () =>
                {
                    MessageBox.Show(Utils.GetAppWindowHandler(), WX_CX200.Properties.Resources.Message_Message_0031, WX_CX200.Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Warning);
                    this.IsSysModify = true;
                }
                ) );
                // Clears the flag when nothing differs from the stored settings and no CS row is
                // marked.
                if ((this._CSSettings.ToList<SysCSSettingDataModel>()).Find(x => x.IsModify == true) == null && this._toneVolume == WX_CX200.Models.SettingDataModel.Instance.SystemSetting.ToneVolume && _beepOffOn == SettingDataModel.Instance.SystemSetting.BeepOffOn && this._IncomNoiseDNR == WX_CX200.Models.SettingDataModel.Instance.SystemSetting.DNR)
                {
                    IsSysModify = false;
                }
            }
        }

        //新Incom用
        private void evtSendIncomDNRResult(ResponseResult _resRet)
        {
            switch (_resRet)
            {
                case ResponseResult.Success:
                    // The stored DNR is pulled back through the setter; pending CS power changes
                    // then continue the chain, and otherwise the flag and lock are cleared.
                    IncomDNR = WX_CX200.Models.SettingDataModel.Instance.SystemSetting.DNR;
                    if (!sendCSTxPowerSetting())
                    {
                        IsSysModify = false;
                        WX_CX200ServiceModel.Instance.IsLockStatus = false;
                    }
                    break;
                case ResponseResult.Failure:
                default:
                    WX_CX200ServiceModel.Instance.IsLockStatus = false;
                    Application.Current.Dispatcher.BeginInvoke( new Action( () =>
                    {
                        MessageBox.Show(Utils.GetAppWindowHandler(), WX_CX200.Properties.Resources.Message_Message_0030, WX_CX200.Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Warning);
                        this.IsSysModify = true;
                    }
                    ) );
                    if ((_CSSettings.ToList<SysCSSettingDataModel>()).Find(x => x.IsModify == true) == null && this._toneVolume == WX_CX200.Models.SettingDataModel.Instance.SystemSetting.ToneVolume && _beepOffOn == WX_CX200.Models.SettingDataModel.Instance.SystemSetting.BeepOffOn && _IncomNoiseDNR == SettingDataModel.Instance.SystemSetting.DNR)
                    {
                        IsSysModify = false;
                    }
                    break;
            }
        }

        private void evtSendCSTxPowerSettingResult(ResponseResult _resRet, int _csNo)
        {
            switch (_resRet)
            {
                case ResponseResult.Success:
                    // The row is found by the CSNo carried in the event. If no row matches,
                    // nothing changes and the lock is left as it is.
                    SysCSSettingDataModel settingModel = this._CSSettings.ToList<SysCSSettingDataModel>().Find(x => x.CSNo == _csNo);
                    if (settingModel != null)
                    {
                        // The sent row takes its TxPower from the stored CSInfoLst entry and loses
                        // its mark, and then the next modified row is sent. The lock is released
                        // only when no modified row remains.
                        if (settingModel.IsModify)
                        {
                            if (settingModel.TxPower != WX_CX200.Models.SettingDataModel.Instance.CSInfoLst[settingModel.CSNo - 1].TxPower)
                            {
                                settingModel.TxPower = WX_CX200.Models.SettingDataModel.Instance.CSInfoLst[settingModel.CSNo - 1].TxPower;
                            }
                            settingModel.IsModify = false;
                            if (!sendCSTxPowerSetting())
                            {
                                WX_CX200ServiceModel.Instance.IsLockStatus = false;
                            }
                        }
                        else
                        {
                            // A result for a row without a pending edit only releases the lock.
                            WX_CX200ServiceModel.Instance.IsLockStatus = false;
                        }
                    }
                    break;
                case ResponseResult.Failure:
                default:
                    WX_CX200ServiceModel.Instance.IsLockStatus = false;
                    Application.Current.Dispatcher.BeginInvoke( new Action( () =>
                    {
                        // The CS number is inserted into the warning text with string.Format.
                        MessageBox.Show(Utils.GetAppWindowHandler(), string.Format(WX_CX200.Properties.Resources.Message_Message_0029, _csNo.ToString()), WX_CX200.Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Warning);
                        this.IsSysModify = true;
                    }
                    ) );
                    break;
            }
        }
        #endregion
        //EndRegion

        #region モニターやModify時の初期化
        /// <summary>
        /// Data値を初期化する
        /// </summary>
        public void InitData()
        {
            // Each tab's initialiser assigns through setters that can raise that tab's flag. That
            // is why each flag is cleared right after its tab is rebuilt, and the aggregate last.
            this.initGrpTab();
            this.IsGrpModify = false;
            this.initLineTab();
            this.IsLineModify = false;
            this.InitializeSysTab();
            this.IsSysModify = false;
            this.IsModify = false;
        }

        public bool IsModifyCheck()
        {
            // Reports pending edits for the selected tab only: index 0 is the group tab, 1 the
            // line tab and 2 the system tab. Edits on the other tabs are ignored, and any other
            // index returns false.
            if ((this.SelectedTabIndex == 0 && this.IsGrpModify) || (this.SelectedTabIndex == 1 && this.IsLineModify) || (this.SelectedTabIndex == 2 && this.IsSysModify))
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// グループ設定の初期化
        /// </summary>
        private void initGrpTab()
        {
            // The mode is assigned through the setter before the rows are rebuilt; callers clear
            // IsGrpModify afterwards.
            this.GroupingMode = SettingDataModel.Instance.SystemSetting.Mode;
            this._IncomSettings.Clear();
            // Tries every number from 1 to INCOM_MAX_ID; addIncom skips numbers whose stored DECT
            // id is empty.
            for (int i = 0; i < Define.INCOM_MAX_ID; i++)
            {
                this.addIncom((byte)(i+1));
            }
        }

        #region 親機追加削除
        private void addIncom(byte id)
        {
            // Incom numbers with an empty stored DECT id get no row.
            if (SettingDataModel.Instance.IncomInfoLst[id - 1].IsDectIdEmpty)
            {
                return;
            }
            SysGroupSettingDataModel newListModel = this.initIncomData(id);
            if (newListModel != null)
            {
                // Keeps the list sorted. An existing row with the same number is refreshed instead
                // of duplicated; otherwise the new row goes before the first higher number.
                // Example: with rows 1 and 4, adding 3 inserts at index 1 to give 1, 3, 4, and
                // adding 6 appends.
                for (int i = 0; i < this._IncomSettings.Count; i++)
                {
                    if (this._IncomSettings[i].IncomNo == id)
                    {
                        this._IncomSettings[i].Update();
                        return;
                    }
                    else if (this._IncomSettings[i].IncomNo >= id)
                    {
                        this._IncomSettings.Insert(i, newListModel);
                        return;
                    }
                }
                this._IncomSettings.Add(newListModel);
            }
        }

        /// <summary>
        /// Copies each row's group back from the stored IncomInfoLst and clears its mark,
        /// discarding group edits; GroupingMode calls this when leaving hierarchy mode.
        /// </summary>
        private void ResetIncomGroup(byte newvalue)
        {
            for (int i = 0; i < this._IncomSettings.Count; i++)
            {
                byte id = this._IncomSettings[i].IncomNo;
                this._IncomSettings[i].Group = SettingDataModel.Instance.IncomInfoLst[id - 1].Group;
                this._IncomSettings[i].IsModify = false;
            }
        }
        /// <summary>
        /// Removes the first row with the given number; the list is unchanged when none matches.
        /// </summary>
        private void deleteIncom(byte id)
        {
            for (int i = 0; i < this._IncomSettings.Count; i++)
            {
                if (this._IncomSettings[i].IncomNo == id)
                {
                    this._IncomSettings.Remove(this._IncomSettings[i]);
                    break;
                }
            }
        }

        private SysGroupSettingDataModel initIncomData(byte id)
        {
            // Numbers outside INCOM_MIN_ID to INCOM_MAX_ID are logged and yield null, which
            // addIncom treats as nothing to add.
            if ((id < WX_CX200.Models.Define.INCOM_MIN_ID) || (WX_CX200.Models.Define.INCOM_MAX_ID < id))
            {
                DebugLogger.Instance.WriteDebugLog("InitIncomData Index Error");
                return null;
            }
            SysGroupSettingDataModel listModel = new SysGroupSettingDataModel();
            listModel.IncomNo = id;
            // The row references both the stored settings record and the management record at
            // index id - 1. It starts from the stored group with no mark and gets a reference back
            // to this view model through clsParent.
            listModel.SetIncomInfo = SettingDataModel.Instance.IncomInfoLst[id - 1];
            listModel.MngIncomInfo = ManagementDataModel.Instance.IncomInfoLst[id - 1];
            listModel.Group = SettingDataModel.Instance.IncomInfoLst[id - 1].Group;
            listModel.IsModify = false;
            listModel.clsParent = this;
            return listModel;
        }

        #endregion
        #region 回線タブの初期化
        /// <summary>
        /// 回線タブの初期化
        /// </summary>
        private void initLineTab()
        {
            // Rebuilds the tab from SettingDataModel and discards edits, starting with one line-in
            // row per stored entry.
            this._LineInSettings.Clear();
            for (int i = 0; i < SettingDataModel.Instance.LineInInfoLst.Count(); i++)
            {
                SysLineInControlDataModel listModel = this.InitLineInData((byte)(i + 1));
                if (listModel != null)
                {
                    this._LineInSettings.Add(listModel);
                }
            }
            // InitLineOutData copies only VoiceSource into a new object, so editing the working
            // list does not change the stored entries.
            this._LineOutInfoLst.Clear();
            for (int i = 0; i<SettingDataModel.Instance.LineOutInfoLst.Count();i++)
            {
                SetLineOutControlInfoDataModel listModel = this.InitLineOutData(i);
                if (listModel != null)
                {
                    this._LineOutInfoLst.Add(listModel);
                }
            }

            this.SysLineOutList.Clear();
            // Exactly four line-out rows are created, whatever the number of stored line-out
            // entries, and all of them share _LineOutInfoLst.
            for (int i = 0; i < 4; i++)
            {
                SysLineOutControlDataModel listModel = new SysLineOutControlDataModel();
                listModel.LineOutNo = (byte)(i + 1);
                listModel.LineOutInfoLst = this._LineOutInfoLst;
                listModel.IsModify = false;
                listModel.clsParent = this;
                this.SysLineOutList.Add(listModel);
            }
        }
        /// <summary>
        /// 回線入力データ初期値設定
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private SysLineInControlDataModel InitLineInData(byte id)
        {
            SysLineInControlDataModel listModel = new SysLineInControlDataModel();
            listModel.LineInNo = id;
            listModel.LineInInfo = SettingDataModel.Instance.LineInInfoLst[id - 1];
            listModel.DistributionTarget = 0;
            // Stored bits 0x02, 0x04 and 0x08 are shifted down to UI bits 0x01, 0x02 and 0x04, and
            // any other stored bit is dropped. Example: stored 0x0A gives 0x05. onLineSettingCmd
            // shifts the bits back up.
            if((SettingDataModel.Instance.LineInInfoLst[id-1].DistributionTarget & 0x02) > 0)
            {
                listModel.DistributionTarget |= 0x01;
            }
            if ((SettingDataModel.Instance.LineInInfoLst[id - 1].DistributionTarget & 0x04) > 0)
            {
                listModel.DistributionTarget |= 0x02;
            }
            if ((SettingDataModel.Instance.LineInInfoLst[id - 1].DistributionTarget & 0x08) > 0)
            {
                listModel.DistributionTarget |= 0x04;
            }
            listModel.IsModify = false;
            listModel.clsParent = this;
            return listModel;
        }

        /// <summary>
        /// 回線出力データ初期値設定
        /// </summary>
        /// <returns></returns>
        private SetLineOutControlInfoDataModel InitLineOutData(int index)
        {
            SetLineOutControlInfoDataModel lineOutInfo = new SetLineOutControlInfoDataModel();
            // index is zero-based here, unlike the one-based id of InitLineInData.
            lineOutInfo.VoiceSource = SettingDataModel.Instance.LineOutInfoLst[index].VoiceSource;
            return lineOutInfo;
        }
        #endregion

        #region システムタブの初期化
        /// <summary>
        /// システムタブの初期化
        /// </summary>
        private void InitializeSysTab()
        {
            // Values go through the setters so the tone, beep and DNR radio properties are raised;
            // callers clear IsSysModify afterwards.
            this.ToneVolume = SettingDataModel.Instance.SystemSetting.ToneVolume;
            this.BeepOffOn = SettingDataModel.Instance.SystemSetting.BeepOffOn;
            this.IncomDNR = SettingDataModel.Instance.SystemSetting.DNR;
            this._CSSettings.Clear();
            for (int i = 0; i < Define.CS_MAX_ID; i++)
            {
                this.addCS((byte)(i + 1));
            }
        }

        /// <summary>
        /// 子機の一覧への追加処理
        /// </summary>
        /// <param name="id"></param>
        private void addCS(byte id)
        {
            // Checks the management record's DECT id, whereas addIncom checks the stored settings
            // record.
            if (ManagementDataModel.Instance.CSInfoLst[id - 1].IsDectIdEmpty)
            {
                return;
            }
            SysCSSettingDataModel newListModel = this.InitCSData(id);
            if (newListModel != null)
            {
                // Sorted insert as in addIncom, but an existing row is left untouched rather than
                // refreshed.
                for (int i = 0; i < this._CSSettings.Count; i++)
                {
                    if (this._CSSettings[i].CSNo == id)
                    {
                        return;
                    }
                    else if (this._CSSettings[i].CSNo >= id)
                    {
                        this._CSSettings.Insert(i, newListModel);
                        return;
                    }
                }
                this._CSSettings.Add(newListModel);
            }
        }

        /// <summary>
        /// 一覧に対して子機を削除する
        /// 子機が接続されているならなにもしない
        /// </summary>
        /// <param name="id">子機No</param>
        private void DeleteCS(byte id)
        {
            // Rows are matched by CSNo, and the connection state is read from the management
            // record at index id - 1.
            for (int i = 0; i < this._CSSettings.Count; i++)
            {
                if (this._CSSettings[i].CSNo == id)
                {
                    if (ManagementDataModel.Instance.CSInfoLst[id - 1].CSStatus != (byte)CSConnect.Unconnected)
                    {
                        return;
                    }
                    this._CSSettings.Remove(this._CSSettings[i]);
                    break;
                }
            }
        }

        /// <summary>
        /// システム設定子機リストデータ初期設定
        /// </summary>
        /// <param name="_CSNo">子機No</param>
        private SysCSSettingDataModel InitCSData(byte _CSNo)
        {
            // Numbers outside CS_MIN_ID to CS_MAX_ID are logged and yield null, which addCS treats
            // as nothing to add.
            if ((_CSNo < Define.CS_MIN_ID) || (Define.CS_MAX_ID < _CSNo))
            {
                DebugLogger.Instance.WriteDebugLog("InitCSData Index Error");
                return null;
            }
            SysCSSettingDataModel listModel = new SysCSSettingDataModel();
            listModel.CSNo = _CSNo;
            listModel.SetCSInfo = SettingDataModel.Instance.CSInfoLst[listModel.CSNo - 1];
            listModel.MngCSInfo = ManagementDataModel.Instance.CSInfoLst[listModel.CSNo - 1];
            // The row starts from the stored TxPower with no pending edit.
            listModel.TxPower = SettingDataModel.Instance.CSInfoLst[listModel.CSNo - 1].TxPower;
            listModel.IsModify = false;
            listModel.clsParent = this;
            return listModel;
        }
        #endregion

        /// <summary>
        /// Checks only the tab being left, using SelectedTabIndex, which the caller has reset to
        /// the old index. A clean tab or a move to the same index allows the change. With pending
        /// edits the user is asked: Yes reloads that tab from the stored settings, discarding its
        /// edits, and allows the move; No blocks it.
        /// </summary>
        private bool onPreviewTabChange(int nextidx)
        {
            if (this.SelectedTabIndex == 0 && nextidx != 0)
            {
                if (IsGrpModify)
                {
                    if (MessageBox.Show(Properties.Resources.Message_Message_0008, Properties.Resources.Message_Title_0002, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        this.initGrpTab();
                        IsGrpModify = false;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else if (this.SelectedTabIndex == 1 && nextidx != 1)
            {
                if (IsLineModify)
                {
                    if (MessageBox.Show(Properties.Resources.Message_Message_0008, Properties.Resources.Message_Title_0002, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        this.initLineTab();
                        IsLineModify = false;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else if (this.SelectedTabIndex == 2 && nextidx != 2)
            {
                if (IsSysModify)
                {
                    if (MessageBox.Show(Properties.Resources.Message_Message_0008, Properties.Resources.Message_Title_0002, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        this.InitializeSysTab();
                        IsSysModify = false;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        #region TVUpdateイベント
        /// <summary>
        /// Forwards a name change to the matching row; unknown numbers are ignored, and
        /// UpdateIncomVersion and UpdateCSName follow the same pattern.
        /// </summary>
        private void UpdateIncomName(byte id)
        {
            for (int i = 0; i < this.SysIncomList.Count; i++)
            {
                if (this.SysIncomList[i].IncomNo == id)
                {
                    this.SysIncomList[i].UpdateIncomName();
                    break;
                }
            }
        }

        private void UpdateIncomVersion(byte id)
        {
            for (int i = 0; i < this.SysIncomList.Count; i++)
            {
                if (this.SysIncomList[i].IncomNo == id)
                {
                    this.SysIncomList[i].UpdateVersion();
                    break;
                }
            }
        }

        private void UpdateIncomGroup(byte id)
        {
            for (int i = 0; i < this.SysIncomList.Count; i++)
            {
                if (this.SysIncomList[i].IncomNo == id)
                {
                    // In hierarchy mode a row with a pending user edit keeps it. Otherwise the row
                    // takes the stored group, loses its mark and refreshes its group display.
                    if ((this._mode == DISPLAY_HIERALCHY) && this.SysIncomList[i].IsModify)
                    {
                        break;
                    }
                    this.SysIncomList[i].Group = SettingDataModel.Instance.IncomInfoLst[id - 1].Group;
                    this.SysIncomList[i].IsModify = false;
                    this.SysIncomList[i].UpdateGroup();
                    break;
                }
            }

            // While any row is still marked, the tab flag is left as it is.
            for (int i = 0; i < this.SysIncomList.Count; i++)
            {
                if (SysIncomList[i].IsModify == true)
                {
                    return;
                }
            }
            // Group changes are only cleared when no unit row is still marked modified and no
            // mode change is pending.
            if (this._mode != SettingDataModel.Instance.SystemSetting.Mode)
            {
                return;
            }
            this.IsGrpModify = false;
            this.OnPropertyChanged("IsGrpModify");
        }

        private void UpdateCSName(byte id)
        {
            for (int i = 0; i < this._CSSettings.Count; i++)
            {
                if (this._CSSettings[i].CSNo == id)
                {
                    this._CSSettings[i].UpdateCSNameStr();
                    break;
                }
            }
        }

        /// <summary>
        /// A connect notification refreshes the matching row or, when there is none, tries to add
        /// one; addCS still skips a CS whose management DECT id is empty.
        /// </summary>
        private void UpdateCSConnect(byte id)
        {
            bool found = false;
            for (int i = 0; i < this._CSSettings.Count; i++)
            {
                if (this._CSSettings[i].CSNo == id)
                {
                    this._CSSettings[i].Update();
                    found = true;
                    break;
                }
            }
            //一覧に該当CSNoの子機が無い場合追加する
            if (!found)
            {
                this.addCS(id);
            }
        }
        #endregion

        #region TV更新イベント
        /// <summary>
        /// Row and list work is queued with BeginInvoke on the application dispatcher rather than
        /// done inline. Each id payload is unboxed with a byte cast, so it must be a boxed byte,
        /// and a null payload skips its case.
        /// </summary>
        protected override void evtUpdateData(UpdateType _type, object _obj)
        {
            //UIスレッドでイベント処理
            switch (_type)
            {
                case UpdateType.SyncData:
                    // InitData is only queued, so the property notifications below are raised
                    // before the reload runs.
                    Application.Current.Dispatcher.BeginInvoke(new Action(this.InitData));
                    OnPropertyChanged("IsStandalone");
                    OnPropertyChanged("IsHieralchy");
                    OnPropertyChanged("IsNoGroup");
                    OnPropertyChanged("IsSelectedLow");
                    OnPropertyChanged("IsSelectedMid");
                    OnPropertyChanged("IsSelectedHigh");
                    OnPropertyChanged("IsSelectedBeepOff");
                    OnPropertyChanged("IsSelectedBeepOn");
                    OnPropertyChanged("IsSelectedDNROff");
                    OnPropertyChanged("IsSelectedDNRLow");
                    OnPropertyChanged("IsSelectedDNRHigh");
                    break;
                // Both a connect notification and a management-info notification only refresh the
                // Incom's version display.
                case UpdateType.IncomConnectNtf:
                case UpdateType.IncomManagementInfoNtf:
                    if (_obj == null)
                    {
                        break;
                    }
                    byte incomId = (byte)_obj;
                    Application.Current.Dispatcher.BeginInvoke(new Action<byte>(this.UpdateIncomVersion), incomId);
                    break;
                case UpdateType.IncomChangeGroupNtf:
                    if (_obj == null)
                    {
                        break;
                    }
                    byte incomId_ChangeGrp = (byte)_obj;
                    Application.Current.Dispatcher.BeginInvoke(new Action<byte>(this.UpdateIncomGroup), incomId_ChangeGrp);
                    break;
                case UpdateType.IncomRegistrationNtf:
                    if (_obj == null)
                    {
                        break;
                    }
                    byte incomId_registration = (byte)_obj;
                    Application.Current.Dispatcher.BeginInvoke(new Action<byte>(this.addIncom), incomId_registration);
                    break;
                case UpdateType.IncomDeleteRsp:
                    if (_obj == null)
                    {
                        break;
                    }
                    byte incomId_delete = (byte)_obj;
                    Application.Current.Dispatcher.BeginInvoke(new Action<byte>(this.deleteIncom), incomId_delete);
                    break;
                case UpdateType.CSConnectNtf:
                    if (_obj == null)
                    {
                        break;
                    }
                    byte csId_connect = (byte)_obj;
                    Application.Current.Dispatcher.BeginInvoke(new Action<byte>(this.UpdateCSConnect), csId_connect);
                    break;
                // evtOperationModeSettingResult writes _mode without raising notifications; this
                // case re-raises the mode and its three radio properties.
                case UpdateType.OperationModeSettingResultRsp:
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.OnPropertyChanged("GroupingMode");
                        this.OnPropertyChanged("IsStandalone");
                        this.OnPropertyChanged("IsHieralchy");
                        this.OnPropertyChanged("IsNoGroup");
                    }
                    ));
                    break;
                case UpdateType.ChangeCSNameResultRsp:
                    if (_obj == null)
                    {
                        break;
                    }
                    byte csId_changeCSName = (byte)_obj;
                    Application.Current.Dispatcher.BeginInvoke(new Action<byte>(this.UpdateCSName), csId_changeCSName);
                    break;
                case UpdateType.ChangeIncomNameResultRsp:
                    if (_obj == null)
                    {
                        break;
                    }
                    byte incomId_changeName = (byte)_obj;
                    Application.Current.Dispatcher.BeginInvoke(new Action<byte>(this.UpdateIncomName), incomId_changeName);
                    break;
            }
        }
        #endregion

        #region TV再描画指示イベント
        /// <summary>
        /// Asks every line-out row to refresh itself from the shared working list.
        /// </summary>
        public void RefreshList(bool isRefreshList)
        {
            for(int i=0; i<this.SysLineOutList.Count; i++)
            {
                this.SysLineOutList[i].Update();
            }

        }
        #endregion

        /// <summary>
        /// Mode 0 and any other unlisted value change nothing here. Modes 2 to 4 set a tab flag,
        /// whose setter also updates IsModify, while mode 1 sets only the aggregate.
        /// </summary>
        public void ModifyChange(int mode, bool isModify)
        {
            //Mode:0=ICommonMvvm中で判別,1=IModifyChange.IsModify,2=親機グループ設定,3=回線設定,4=システム設定
            if (mode == 1)
            {
                IsModify = isModify;
            }
            if (mode == 2)
            {
                IsGrpModify = isModify;
            }
            if (mode == 3)
            {
                IsLineModify = isModify;
            }
            if (mode == 4)
            {
                IsSysModify = isModify;
            }

        }

    }
}
