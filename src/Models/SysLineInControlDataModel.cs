using System.ComponentModel;
using WX_CX200.Interfaces;

namespace WX_CX200.Models
{
    /// <summary>
    /// システム設定画面 回線タブ LINE-INの1行
    /// </summary>
    public class SysLineInControlDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// ModifyChange mode of the line tab (SysSettingViewModel).
        /// </summary>
        private const int MODIFY_TYPE_LINE = 3;

        /// <summary>
        /// Screen bits of DistributionTarget. The device keeps them one bit higher (0x02, 0x04,
        /// 0x08); SysSettingViewModel converts both ways.
        /// </summary>
        private const byte TARGET1 = 0x01;
        private const byte TARGET2 = 0x02;
        private const byte TARGET3 = 0x04;

        #endregion

        #region プロパティ

        /// <summary>LINE-IN番号（1..3）</summary>
        public byte LineInNo { get; set; }

        /// <summary>LINE-IN設定情報（保存値）</summary>
        public SetLineInControlInfoDataModel LineInInfo { get; set; }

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

        #region 出力先
        private byte _distributionTarget;
        /// <summary>
        /// 出力先（画面ビット 0x01, 0x02, 0x04）. A value that differs from the stored one marks
        /// the row modified and reports ModifyChange(3, true); a revert clears only the row flag.
        /// </summary>
        public byte DistributionTarget
        {
            get { return this._distributionTarget; }
            set
            {
                this._distributionTarget = value;
                OnPropertyChanged("DistributionTarget");
                OnPropertyChanged("IsTarget1");
                OnPropertyChanged("IsTarget2");
                OnPropertyChanged("IsTarget3");
                this.IsModify = (value != (byte)((this.LineInInfo.DistributionTarget >> 1) & 0x07));
                if (this.IsModify && this.clsParent != null)
                {
                    this.clsParent.ModifyChange(MODIFY_TYPE_LINE, true);
                }
            }
        }
        #endregion

        /// <summary>出力先 0x01（デバイス0x02、CSV見出し SysSetting_Grid_0025）</summary>
        public bool IsTarget1
        {
            get { return (this.DistributionTarget & TARGET1) != 0; }
            set { this.setTarget(TARGET1, value); }
        }

        /// <summary>出力先 0x02（デバイス0x04、CSV見出し SysSetting_Grid_0026）</summary>
        public bool IsTarget2
        {
            get { return (this.DistributionTarget & TARGET2) != 0; }
            set { this.setTarget(TARGET2, value); }
        }

        /// <summary>出力先 0x04（デバイス0x08、CSV見出し SysSetting_Grid_0011）</summary>
        public bool IsTarget3
        {
            get { return (this.DistributionTarget & TARGET3) != 0; }
            set { this.setTarget(TARGET3, value); }
        }

        #endregion

        #region メソッド定義

        /// <summary>
        /// 出力先ビットの設定／解除
        /// </summary>
        private void setTarget(byte bit, bool on)
        {
            this.DistributionTarget = on ? (byte)(this.DistributionTarget | bit) : (byte)(this.DistributionTarget & ~bit);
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
