using System.Collections.Generic;
using System.ComponentModel;
using WX_CX200.Interfaces;

namespace WX_CX200.Models
{
    /// <summary>
    /// システム設定画面 回線タブ LINE-OUT音声ソースの1行. Each of the four rows is one voice
    /// source bit; its three columns are the three LINE-OUTs in the shared LineOutInfoLst.
    /// </summary>
    public class SysLineOutControlDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// ModifyChange mode of the line tab (SysSettingViewModel).
        /// </summary>
        private const int MODIFY_TYPE_LINE = 3;

        #endregion

        #region プロパティ

        /// <summary>
        /// 行番号（1..4）. Rows 1, 2, 3 and 4 are the VoiceSource bits 0x02, 0x04, 0x08 and 0x01,
        /// in the order of the labels SysSetting_Grid_0013 to 0016.
        /// </summary>
        public byte LineOutNo { get; set; }

        /// <summary>LINE-OUT設定（編集中、全行で共有、3出力）</summary>
        public List<SetLineOutControlInfoDataModel> LineOutInfoLst { get; set; }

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

        /// <summary>LINE-OUT1 に出力</summary>
        public bool IsLineOut1
        {
            get { return this.getSource(0); }
            set { this.setSource(0, value); }
        }

        /// <summary>LINE-OUT2 に出力</summary>
        public bool IsLineOut2
        {
            get { return this.getSource(1); }
            set { this.setSource(1, value); }
        }

        /// <summary>LINE-OUT3 に出力</summary>
        public bool IsLineOut3
        {
            get { return this.getSource(2); }
            set { this.setSource(2, value); }
        }

        #endregion

        #region 表示用プロパティ

        /// <summary>音声ソース名称</summary>
        public string VoiceSourceNameStr
        {
            get
            {
                switch (this.LineOutNo)
                {
                    case 1:
                        return Properties.Resources.SysSetting_Grid_0013;
                    case 2:
                        return Properties.Resources.SysSetting_Grid_0014;
                    case 3:
                        return Properties.Resources.SysSetting_Grid_0015;
                    case 4:
                        return Properties.Resources.SysSetting_Grid_0016;
                }
                return string.Empty;
            }
        }

        #endregion

        #region メソッド定義

        /// <summary>
        /// 表示の更新（SysSettingViewModel.RefreshList）
        /// </summary>
        public void Update()
        {
            this.OnPropertyChanged("IsLineOut1");
            this.OnPropertyChanged("IsLineOut2");
            this.OnPropertyChanged("IsLineOut3");
        }

        /// <summary>
        /// この行のVoiceSourceビット（行1..4 = 0x02, 0x04, 0x08, 0x01）
        /// </summary>
        private byte sourceBit
        {
            get { return (byte)(1 << (this.LineOutNo % 4)); }
        }

        private bool getSource(int lineOut)
        {
            return (this.LineOutInfoLst[lineOut].VoiceSource & this.sourceBit) != 0;
        }

        /// <summary>
        /// Sets or clears this row's bit in one output. The row is modified while any output of
        /// the shared list differs from the stored setting; a change reports ModifyChange(3, true)
        /// and asks the parent to refresh every row of the list.
        /// </summary>
        private void setSource(int lineOut, bool on)
        {
            SetLineOutControlInfoDataModel info = this.LineOutInfoLst[lineOut];
            info.VoiceSource = on ? (byte)(info.VoiceSource | this.sourceBit) : (byte)(info.VoiceSource & ~this.sourceBit);

            bool modify = false;
            for (int i = 0; i < this.LineOutInfoLst.Count; i++)
            {
                if (this.LineOutInfoLst[i].VoiceSource != SettingDataModel.Instance.LineOutInfoLst[i].VoiceSource)
                {
                    modify = true;
                }
            }
            this.IsModify = modify;
            if (this.clsParent != null)
            {
                if (modify)
                {
                    this.clsParent.ModifyChange(MODIFY_TYPE_LINE, true);
                }
                this.clsParent.RefreshList(true);
            }
            else
            {
                this.Update();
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
