using System.ComponentModel;
using System.Windows.Input;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    /// <summary>
    /// ステータス画面 CM／親機（インカム）一覧の1行
    /// </summary>
    public class CMIncomStatusDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// UnitType of the CM row (IncomCMNo 0, MngIncomInfo and SetIncomInfo null).
        /// </summary>
        private const byte UNITTYPE_CM = 0;
        /// <summary>
        /// UnitType of a handset row.
        /// </summary>
        private const byte UNITTYPE_INCOM = 1;

        #endregion

        #region プロパティ

        /// <summary>種別（0 = CM, 1 = 親機）</summary>
        public byte UnitType { get; set; }

        /// <summary>親機番号（CMは0）</summary>
        public byte IncomCMNo { get; set; }

        /// <summary>CM管理情報（CM行のみ）</summary>
        public MngCMInfoDataModel MngCMInfo { get; set; }

        /// <summary>親機管理情報（CM行はnull）</summary>
        public MngIncomInfoDataModel MngIncomInfo { get; set; }

        /// <summary>親機設定情報（CM行はnull）</summary>
        public SetIncomInfoDataModel SetIncomInfo { get; set; }

        #region 疎通チェック中
        private bool _isLivingRunning;
        public bool IsLivingRunning
        {
            get { return this._isLivingRunning; }
            set
            {
                this._isLivingRunning = value;
                OnPropertyChanged("IsLivingRunning");
            }
        }
        #endregion

        /// <summary>
        /// 疎通チェック開始／停止コマンド. The row is marked running only when StatusViewModel
        /// receives the Success result, so the command itself changes nothing here.
        /// </summary>
        public ICommand LivingCheckCmd { get; private set; }

        #endregion

        #region 表示用プロパティ

        /// <summary>
        /// 接続CS番号（0 = 未接続、CM行は0）
        /// </summary>
        public byte CSNo
        {
            get { return this.MngIncomInfo != null ? this.MngIncomInfo.CSNo : (byte)0; }
        }

        /// <summary>
        /// 名称. The CM row shows the CM device name of the Maintenance device list.
        /// </summary>
        public string IncomCMName
        {
            get
            {
                if (this.UnitType == UNITTYPE_CM)
                {
                    return Properties.Resources.Maintenance_CmbBox_0003;
                }
                return this.SetIncomInfo.IncomNameStr;
            }
        }

        /// <summary>DECT-ID（CM行は空）</summary>
        public string DectIdStr
        {
            get { return this.SetIncomInfo != null ? this.SetIncomInfo.DectIdStr : string.Empty; }
        }

        /// <summary>バージョン（CMはAPL、親機はBBIC）</summary>
        public string VersionStr
        {
            get
            {
                if (this.UnitType == UNITTYPE_CM)
                {
                    return this.MngCMInfo != null ? this.MngCMInfo.APLVersionStr : string.Empty;
                }
                return this.MngIncomInfo.BBICVersionNum;
            }
        }

        /// <summary>電池残量（生値、CM行は空）</summary>
        public string RemainingBatteryStr
        {
            get { return this.MngIncomInfo != null ? this.MngIncomInfo.RemainingBattery.ToString() : string.Empty; }
        }

        /// <summary>RSSI（生値、CM行は空）</summary>
        public string RSSIStr
        {
            get { return this.MngIncomInfo != null ? this.MngIncomInfo.RSSI.ToString() : string.Empty; }
        }

        /// <summary>
        /// 接続CS名称. Empty while the handset is not connected to a CS.
        /// </summary>
        public string CSNameStr
        {
            get
            {
                byte csNo = this.CSNo;
                if (csNo < Define.CS_MIN_ID || Define.CS_MAX_ID < csNo)
                {
                    return string.Empty;
                }
                return SettingDataModel.Instance.CSInfoLst[csNo - 1].CSNameStr;
            }
        }

        /// <summary>
        /// グループ表示. Empty in grouping mode None (3), where the Status screen shows only the
        /// "All" view. A handset shows its set group, the CM row the group it monitors
        /// (MngCMInfo.SelectMonitor); 1 = G1, 2 = G2, anything else is empty.
        /// </summary>
        public string Group
        {
            get
            {
                if (SettingDataModel.Instance.SystemSetting.Mode == (byte)GroupOperationMode.None)
                {
                    return string.Empty;
                }
                byte group = (this.UnitType == UNITTYPE_CM)
                    ? (this.MngCMInfo != null ? this.MngCMInfo.SelectMonitor : (byte)0)
                    : this.SetIncomInfo.Group;
                switch (group)
                {
                    case (byte)IncomGroupType.G1:
                        return Properties.Resources.SysSetting_Grid_0009;
                    case (byte)IncomGroupType.G2:
                        return Properties.Resources.SysSetting_Grid_0010;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 通話中. A handset is in a call while ManagementDataModel.VoiceCallInfoLst holds an
        /// entry with its number; the CM while MngCMInfo.SelectVoiceCall is not 0.
        /// </summary>
        public bool IsCalling
        {
            get
            {
                if (this.UnitType == UNITTYPE_CM)
                {
                    return this.MngCMInfo != null && this.MngCMInfo.SelectVoiceCall != 0;
                }
                return this.FindVoiceCall() != null;
            }
        }

        /// <summary>
        /// 通話種別（生値）. Empty while the handset is not in a call; the CM row shows
        /// MngCMInfo.SelectVoiceCall while it is not 0.
        /// </summary>
        public string VoiceCallTypeStr
        {
            get
            {
                if (this.UnitType == UNITTYPE_CM)
                {
                    return this.IsCalling ? this.MngCMInfo.SelectVoiceCall.ToString() : string.Empty;
                }
                MngVoiceCallInfoDataModel call = this.FindVoiceCall();
                return call != null ? call.VoiceCallType.ToString() : string.Empty;
            }
        }

        #endregion

        #region コンストラクタ

        public CMIncomStatusDataModel()
        {
            this.LivingCheckCmd = new DelegateCommand(this.onLivingCheckCmd);
        }

        #endregion

        #region メソッド定義

        /// <summary>
        /// 全表示項目の更新
        /// </summary>
        public void Update()
        {
            this.OnPropertyChanged("IncomCMName");
            this.OnPropertyChanged("DectIdStr");
            this.OnPropertyChanged("VersionStr");
            this.UpdateRemainingBattery();
            this.UpdateCSName();
            this.UpdateGroup();
            this.UpdateCall();
            this.UpdateVoiceCallStatus();
        }

        /// <summary>
        /// 電池残量・RSSIの更新（親機管理情報通知）
        /// </summary>
        public void UpdateRemainingBattery()
        {
            this.OnPropertyChanged("RemainingBatteryStr");
            this.OnPropertyChanged("RSSIStr");
            this.OnPropertyChanged("VersionStr");
        }

        /// <summary>
        /// 接続CS名称の更新
        /// </summary>
        public void UpdateCSName()
        {
            this.OnPropertyChanged("CSNo");
            this.OnPropertyChanged("CSNameStr");
        }

        /// <summary>
        /// グループの更新
        /// </summary>
        public void UpdateGroup()
        {
            this.OnPropertyChanged("Group");
        }

        /// <summary>
        /// 通話中表示の更新
        /// </summary>
        public void UpdateCall()
        {
            this.OnPropertyChanged("IsCalling");
        }

        /// <summary>
        /// 通話種別の更新
        /// </summary>
        public void UpdateVoiceCallStatus()
        {
            this.OnPropertyChanged("VoiceCallTypeStr");
        }

        /// <summary>
        /// 名称の更新
        /// </summary>
        public void UpdateIncomCMName()
        {
            this.OnPropertyChanged("IncomCMName");
        }

        /// <summary>
        /// 指定プロパティの更新通知
        /// </summary>
        public void UpdateItem(string propertyName)
        {
            this.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// 通話情報から自機のエントリを探す（無ければnull）
        /// </summary>
        private MngVoiceCallInfoDataModel FindVoiceCall()
        {
            return ManagementDataModel.Instance.VoiceCallInfoLst.Find(x => x.UnitNo == this.IncomCMNo);
        }

        /// <summary>
        /// 疎通チェック開始／停止要求. Only handset rows send a request.
        /// </summary>
        private void onLivingCheckCmd()
        {
            if (this.UnitType != UNITTYPE_INCOM)
            {
                return;
            }
            if (this.IsLivingRunning)
            {
                WX_CX200ServiceModel.Instance.IncomLivingCheckStop(this.IncomCMNo);
            }
            else
            {
                WX_CX200ServiceModel.Instance.IncomLivingCheckStart(this.IncomCMNo);
            }
        }

        #endregion

        #region イベント

        /// <summary>
        /// プロパティ変更通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// プロパティ変更通知を伝搬する為のメソッド
        /// </summary>
        /// <param name="name">プロパティ名</param>
        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
