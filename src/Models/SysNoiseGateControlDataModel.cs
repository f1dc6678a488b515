using System.ComponentModel;
using WX_CX200.Interfaces;

namespace WX_CX200.Models
{
    /// <summary>
    /// 開発者機能 ノイズゲート設定 LINE-INの1行
    /// </summary>
    public class SysNoiseGateControlDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// ModifyChange mode of the noise gate list (DeveloperViewModel).
        /// </summary>
        private const int MODIFY_TYPE_LINE = 3;

        #endregion

        #region プロパティ

        /// <summary>LINE-IN番号（1..3）</summary>
        public byte LineInNo { get; set; }

        /// <summary>変更通知先（DeveloperViewModel）</summary>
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

        #region ノイズゲート
        private byte _noiseGate;
        /// <summary>
        /// ノイズゲート（生値）. A value that differs from the stored one marks the row modified
        /// and reports ModifyChange(3, true); a revert clears only the row flag.
        /// </summary>
        public byte NoiseGate
        {
            get { return this._noiseGate; }
            set
            {
                this._noiseGate = value;
                OnPropertyChanged("NoiseGate");
                this.IsModify = (value != SettingDataModel.Instance.LineInInfoLst[this.LineInNo - 1].NoiseGate);
                if (this.IsModify && this.clsParent != null)
                {
                    this.clsParent.ModifyChange(MODIFY_TYPE_LINE, true);
                }
            }
        }
        #endregion

        #endregion

        #region メソッド定義

        /// <summary>
        /// 表示の更新（DeveloperViewModel.RefreshList）
        /// </summary>
        public void Update()
        {
            this.OnPropertyChanged("NoiseGate");
            this.OnPropertyChanged("IsModify");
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
