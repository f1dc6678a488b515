using System.ComponentModel;
using WX_CX200.Interfaces;

namespace WX_CX200.Models
{
    /// <summary>
    /// 機器設定画面 CS名称編集の1行
    /// </summary>
    public class CSEditDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// ModifyChange mode of a CS row (InsSettingViewModel.MODIFY_TYPE_CS).
        /// </summary>
        private const int MODIFY_TYPE_CS = 2;

        #endregion

        #region プロパティ

        /// <summary>ポート番号（= CS番号）</summary>
        public byte PortNo { get; set; }

        /// <summary>CS設定情報</summary>
        public SetCSInfoDataModel SetCSInfo { get; set; }

        /// <summary>CS管理情報</summary>
        public MngCSInfoDataModel MngCSInfo { get; set; }

        /// <summary>CSポート情報</summary>
        public MngCSPortInfoDataModel CSPortInfo { get; set; }

        /// <summary>変更通知先（InsSettingViewModel）</summary>
        public IModifyChange ParentVM { get; set; }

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

        #region 編集中名称
        private string _editNameStr;
        /// <summary>
        /// 編集中名称. A value that differs from the stored name marks the row modified and
        /// reports ModifyChange(2, true). A revert is not reported: the parent keeps one flag
        /// for all CS rows, so a row cannot clear it; the parent clears it after sending.
        /// </summary>
        public string EditNameStr
        {
            get { return this._editNameStr; }
            set
            {
                this._editNameStr = value;
                OnPropertyChanged("EditNameStr");
                this.IsModify = (value != this.SetCSInfo.CSNameStr);
                if (this.IsModify && this.ParentVM != null)
                {
                    this.ParentVM.ModifyChange(MODIFY_TYPE_CS, true);
                }
            }
        }
        #endregion

        #endregion

        #region 表示用プロパティ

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
            get { return this.MngCSInfo.CSStatus == (byte)CSConnect.Connected; }
        }

        #endregion

        #region メソッド定義

        /// <summary>
        /// 接続状態に関わる表示の更新（CS接続通知）
        /// </summary>
        public void Update()
        {
            this.OnPropertyChanged("DectIdStr");
            this.OnPropertyChanged("BBICVersionNum");
            this.OnPropertyChanged("FPGAVersionNum");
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
