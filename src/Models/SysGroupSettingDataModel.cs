using System.ComponentModel;
using WX_CX200.Interfaces;

namespace WX_CX200.Models
{
    /// <summary>
    /// システム設定画面 グループタブ 親機（インカム）の1行
    /// </summary>
    public class SysGroupSettingDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// ModifyChange mode of the group tab (SysSettingViewModel).
        /// </summary>
        private const int MODIFY_TYPE_GROUP = 2;

        #endregion

        #region プロパティ

        /// <summary>親機番号</summary>
        public byte IncomNo { get; set; }

        /// <summary>親機設定情報</summary>
        public SetIncomInfoDataModel SetIncomInfo { get; set; }

        /// <summary>親機管理情報</summary>
        public MngIncomInfoDataModel MngIncomInfo { get; set; }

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

        #region グループ
        private byte _group;
        /// <summary>
        /// グループ（1 = G1, 2 = G2）. A value that differs from the stored group marks the row
        /// modified and reports ModifyChange(2, true). A revert clears only the row flag: the
        /// parent keeps one flag for the whole tab (grouping mode included), so a row cannot
        /// clear it.
        /// </summary>
        public byte Group
        {
            get { return this._group; }
            set
            {
                this._group = value;
                this.IsModify = (value != this.SetIncomInfo.Group);
                this.UpdateGroup();
                if (this.IsModify && this.clsParent != null)
                {
                    this.clsParent.ModifyChange(MODIFY_TYPE_GROUP, true);
                }
            }
        }
        #endregion

        /// <summary>G1選択（ラジオボタン）. Setting false is ignored.</summary>
        public bool IsG1Select
        {
            get { return this.Group == (byte)IncomGroupType.G1; }
            set
            {
                if (value)
                {
                    this.Group = (byte)IncomGroupType.G1;
                }
            }
        }

        /// <summary>G2選択（ラジオボタン）. Setting false is ignored.</summary>
        public bool IsG2Select
        {
            get { return this.Group == (byte)IncomGroupType.G2; }
            set
            {
                if (value)
                {
                    this.Group = (byte)IncomGroupType.G2;
                }
            }
        }

        #endregion

        #region 表示用プロパティ

        /// <summary>親機名称</summary>
        public string IncomNameStr
        {
            get { return this.SetIncomInfo.IncomNameStr; }
        }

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

        #region メソッド定義

        /// <summary>
        /// 全表示項目の更新（再登録通知）
        /// </summary>
        public void Update()
        {
            this.UpdateIncomName();
            this.OnPropertyChanged("DectIdStr");
            this.UpdateVersion();
            this.UpdateGroup();
        }

        /// <summary>
        /// 名称の更新
        /// </summary>
        public void UpdateIncomName()
        {
            this.OnPropertyChanged("IncomNameStr");
        }

        /// <summary>
        /// バージョンの更新
        /// </summary>
        public void UpdateVersion()
        {
            this.OnPropertyChanged("BBICVersionNum");
        }

        /// <summary>
        /// グループ表示の更新
        /// </summary>
        public void UpdateGroup()
        {
            this.OnPropertyChanged("Group");
            this.OnPropertyChanged("IsG1Select");
            this.OnPropertyChanged("IsG2Select");
        }

        /// <summary>
        /// 指定プロパティの更新通知
        /// </summary>
        public void UpdateData(string propertyName)
        {
            this.OnPropertyChanged(propertyName);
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
