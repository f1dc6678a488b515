using System.ComponentModel;
using WX_CX200.Interfaces;

namespace WX_CX200.Models
{
    /// <summary>
    /// システム設定画面 システムタブ CS送信出力の1行
    /// </summary>
    public class SysCSSettingDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// ModifyChange mode of the system tab (SysSettingViewModel).
        /// </summary>
        private const int MODIFY_TYPE_SYSTEM = 4;

        #endregion

        #region プロパティ

        /// <summary>CS番号</summary>
        public byte CSNo { get; set; }

        /// <summary>CS設定情報</summary>
        public SetCSInfoDataModel SetCSInfo { get; set; }

        /// <summary>CS管理情報</summary>
        public MngCSInfoDataModel MngCSInfo { get; set; }

        /// <summary>変更通知先（SysSettingViewModel）</summary>
        public IModifyChange clsParent { get; set; }

        #region 変更フラグ
        private bool _isModify;
        public bool IsModify
        {
            get { return this._isModify; }
            set
            {
                this._isModify = value;
                OnPropertyChanged("IsModify");
            }
        }
        #endregion

        #region 送信出力
        private byte _txPower;
        /// <summary>
        /// 送信出力（1..3）. A value that differs from the stored one marks the row modified and
        /// reports ModifyChange(4, true). A revert clears only the row flag: the parent keeps one
        /// flag for tone, beep, DNR and every CS, so a row cannot clear it.
        /// </summary>
        public byte TxPower
        {
            get { return this._txPower; }
            set
            {
                this._txPower = value;
                OnPropertyChanged("TxPower");
                this.IsModify = (value != this.SetCSInfo.TxPower);
                if (this.IsModify && this.clsParent != null)
                {
                    this.clsParent.ModifyChange(MODIFY_TYPE_SYSTEM, true);
                }
            }
        }
        #endregion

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

        /// <summary>接続中</summary>
        public bool IsConnected
        {
            get { return this.MngCSInfo.CSStatus == (byte)CSConnect.Connected; }
        }

        #endregion

        #region メソッド定義

        /// <summary>
        /// CS名称の更新
        /// </summary>
        public void UpdateCSNameStr()
        {
            this.OnPropertyChanged("CSNameStr");
        }

        /// <summary>
        /// 全表示項目の更新（CS接続通知）
        /// </summary>
        public void Update()
        {
            this.UpdateCSNameStr();
            this.OnPropertyChanged("DectIdStr");
            this.OnPropertyChanged("IsConnected");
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
