using System.ComponentModel;

namespace WX_CX200.Models
{
    /// <summary>
    /// ステータス画面 エラー一覧の1行
    /// </summary>
    public class ErrorStatusDataModel : INotifyPropertyChanged
    {
        #region プロパティ

        /// <summary>エラー情報</summary>
        public MngErrorInfoDataModel MngErrInfo { get; set; }

        #endregion

        #region 表示用プロパティ

        /// <summary>故障箇所区分</summary>
        public string UnitTypeStr
        {
            get { return LogConverterDataModel.GetUnitType(this.MngErrInfo.ErrorID); }
        }

        /// <summary>
        /// 故障箇所名称. For CS errors this is the CS name, so StatusViewModel rebuilds the list
        /// after a CS rename.
        /// </summary>
        public string UnitName
        {
            get { return LogConverterDataModel.GetUnitName(this.MngErrInfo.ErrorID, this.MngErrInfo.Param); }
        }

        /// <summary>エラー内容</summary>
        public string ErrDesc
        {
            get { return LogConverterDataModel.GetErrDesc(this.MngErrInfo.ErrorID); }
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
