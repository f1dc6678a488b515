/*
 * Row model for one CS on the maintenance screen. Each display property reads through to the
 * shared SetCSInfo and MngCSInfo objects, which must be assigned before binding because no getter
 * checks for null. Nothing is cached, so a change to those objects reaches the screen only after
 * UpdateName raises the name or Update raises every display property.
 */
using System.ComponentModel;

namespace WX_CX200.Models
{
    /// <summary>
    /// メンテナンス画面 CS一覧の1行
    /// </summary>
    public class MntCSSettingDataModel : INotifyPropertyChanged
    {
        #region プロパティ

        /// <summary>CS番号</summary>
        public byte CSNo { get; set; }

        /// <summary>CS設定情報</summary>
        public SetCSInfoDataModel SetCSInfo { get; set; }

        /// <summary>CS管理情報</summary>
        public MngCSInfoDataModel MngCSInfo { get; set; }

        #endregion

        #region 表示用プロパティ

        /// <summary>CS名称</summary>
        public string CSNameStr
        {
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

        /// <summary>
        /// PHS検出状態. "Off"/"On" from Define.PHSDetectionStatus, other values as a number.
        /// </summary>
        public string PHSDetectionStr
        {
            // The cast keeps unnamed values, so for example 7 shows as "7".
            get { return ((Define.PHSDetectionStatus)this.MngCSInfo.PHSDetectionStatus).ToString(); }
        }

        #endregion

        #region メソッド定義

        /// <summary>
        /// CS名称の更新
        /// </summary>
        public void UpdateName()
        {
            this.OnPropertyChanged("CSNameStr");
        }

        /// <summary>
        /// 全表示項目の更新（CS接続／管理情報通知）
        /// </summary>
        public void Update()
        {
            // Reuses UpdateName so the name notification stays in one place.
            this.UpdateName();
            this.OnPropertyChanged("DectIdStr");
            this.OnPropertyChanged("BBICVersionNum");
            this.OnPropertyChanged("FPGAVersionNum");
            this.OnPropertyChanged("IsConnected");
            this.OnPropertyChanged("PHSDetectionStr");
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
