using System.ComponentModel;
using System.Windows.Input;
using WX_CX200.Interfaces;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    /// <summary>
    /// 機器設定画面 親機（インカム）名称編集の1行
    /// </summary>
    public class IncomEditDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// ModifyChange mode of a handset row (InsSettingViewModel.MODIFY_TYPE_INCOM).
        /// </summary>
        private const int MODIFY_TYPE_INCOM = 1;

        #endregion

        #region プロパティ

        /// <summary>親機番号</summary>
        public byte IncomNo { get; set; }

        /// <summary>親機管理情報</summary>
        public MngIncomInfoDataModel MngIncomInfo { get; set; }

        /// <summary>親機設定情報</summary>
        public SetIncomInfoDataModel SetIncomInfo { get; set; }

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
        /// reports ModifyChange(1, true) to the parent; the parent ORs the handset flags, and
        /// clears its flag itself once the names are sent. Typing the stored name back clears
        /// only the row flag.
        /// </summary>
        public string EditNameStr
        {
            get { return this._editNameStr; }
            set
            {
                this._editNameStr = value;
                OnPropertyChanged("EditNameStr");
                this.IsModify = (value != this.SetIncomInfo.IncomNameStr);
                if (this.IsModify && this.ParentVM != null)
                {
                    this.ParentVM.ModifyChange(MODIFY_TYPE_INCOM, true);
                }
            }
        }
        #endregion

        /// <summary>
        /// 削除コマンド. The row disappears when InsSettingViewModel receives the Success result.
        /// </summary>
        public ICommand DeleteCmd { get; private set; }

        #endregion

        #region 表示用プロパティ

        /// <summary>DECT-ID</summary>
        public string DectIdStr
        {
            get { return this.SetIncomInfo.DectIdStr; }
        }

        /// <summary>BBICバージョン</summary>
        public string BBICVersionNum
        {
            get { return this.MngIncomInfo.BBICVersionNum; }
        }

        #endregion

        #region コンストラクタ

        public IncomEditDataModel()
        {
            this.DeleteCmd = new DelegateCommand(this.onDeleteCmd);
        }

        #endregion

        #region メソッド定義

        /// <summary>
        /// バージョン・DECT-IDの更新（親機管理情報／接続通知）
        /// </summary>
        public void UpdateVersion()
        {
            this.OnPropertyChanged("BBICVersionNum");
            this.OnPropertyChanged("DectIdStr");
        }

        /// <summary>
        /// 親機削除要求
        /// </summary>
        private void onDeleteCmd()
        {
            WX_CX200ServiceModel.Instance.IncomDelete(this.IncomNo);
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
