/*
 * Row model for one CS port on the status screen. Its display properties read straight through to
 * the shared setting, management and port objects and cache nothing, so bindings see new data only
 * when UpdateRow or UpdateItem raises a notification. The living-check command sends a start or a
 * stop request for PortNo, chosen by IsLivingRunning, which is set from outside the row.
 */
using System.ComponentModel;
using System.Windows.Input;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    /// <summary>
    /// ステータス画面 CS（ポート）一覧の1行、開発者画面のCS選択項目
    /// </summary>
    public class CSStatusDataModel : INotifyPropertyChanged
    {
        #region プロパティ

        /// <summary>ポート番号（= CS番号）</summary>
        public byte PortNo { get; set; }

        /// <summary>CS設定情報</summary>
        public SetCSInfoDataModel SetCSInfo { get; set; }

        /// <summary>CS管理情報</summary>
        public MngCSInfoDataModel MngCSInfo { get; set; }

        /// <summary>CSポート情報</summary>
        public MngCSPortInfoDataModel CSPortInfo { get; set; }

        #region 疎通チェック中
        private bool _isLivingRunning;
        /// <summary>
        /// The setter raises a notification on every assignment, even when the value is unchanged.
        /// </summary>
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
        /// receives the Success result.
        /// </summary>
        public ICommand LivingCheckCmd { get; private set; }

        #endregion

        #region 表示用プロパティ

        /// <summary>CS名称</summary>
        public string CSNameStr
        {
            // SetCSInfo, MngCSInfo and CSPortInfo must be assigned before binding, because these
            // getters dereference them without a null check.
            get { return this.SetCSInfo.CSNameStr; }
        }

        /// <summary>DECT-ID（接続中のみ）</summary>
        public string DectIdStr
        {
            get { return this.MngCSInfo.DectIdStr; }
        }

        /// <summary>BBICバージョン（接続中のみ）</summary>
        public string BBICVersionNum
        {
            get { return this.MngCSInfo.BBICVersionNum; }
        }

        /// <summary>FPGAバージョン（接続中のみ）</summary>
        public string FPGAVersionNum
        {
            get { return this.MngCSInfo.FPGAVersionNum; }
        }

        /// <summary>接続中</summary>
        public bool IsConnected
        {
            // Only CSStatus 1 (Connected) gives true; 0 and any other value give false.
            get { return this.MngCSInfo.CSStatus == (byte)CSConnect.Connected; }
        }

        /// <summary>CSポート状態（生値）</summary>
        public string CSPortStatusStr
        {
            // Shows the raw port status number, for example 2 becomes "2".
            get { return this.CSPortInfo.CSPortStatus.ToString(); }
        }

        /// <summary>
        /// PHS検出状態. "Off"/"On" from Define.PHSDetectionStatus, other values as a number.
        /// </summary>
        public string PHSDetectionStr
        {
            get { return ((Define.PHSDetectionStatus)this.MngCSInfo.PHSDetectionStatus).ToString(); }
        }

        #endregion

        #region コンストラクタ

        public CSStatusDataModel()
        {
            // The command is created once; the handler reads IsLivingRunning each time it runs.
            this.LivingCheckCmd = new DelegateCommand(this.onLivingCheckCmd);
        }

        #endregion

        #region メソッド定義

        /// <summary>
        /// 行全体の更新（CS接続通知）
        /// </summary>
        public void UpdateRow()
        {
            // IsLivingRunning is not raised here because its own setter already notifies.
            this.OnPropertyChanged("CSNameStr");
            this.OnPropertyChanged("DectIdStr");
            this.OnPropertyChanged("BBICVersionNum");
            this.OnPropertyChanged("FPGAVersionNum");
            this.OnPropertyChanged("IsConnected");
            this.OnPropertyChanged("CSPortStatusStr");
            this.OnPropertyChanged("PHSDetectionStr");
        }

        /// <summary>
        /// 指定プロパティの更新通知
        /// </summary>
        public void UpdateItem(string propertyName)
        {
            // The name is passed as given, so it must match a property name exactly for a binding
            // to refresh.
            this.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// 疎通チェック開始／停止要求
        /// </summary>
        private void onLivingCheckCmd()
        {
            // The flag changes only from outside, so repeated clicks before it is updated send the
            // same request again.
            if (this.IsLivingRunning)
            {
                WX_CX200ServiceModel.Instance.CSLivingCheckStop(this.PortNo);
            }
            else
            {
                WX_CX200ServiceModel.Instance.CSLivingCheckStart(this.PortNo);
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
