using System.ComponentModel;

namespace WX_CX200.Models
{
    /// <summary>
    /// メンテナンス画面 動作ログの1行
    /// </summary>
    public class MntActLogDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>日付書式</summary>
        private const string DATE_FORMAT = "yyyy'/'MM'/'dd";
        /// <summary>時刻書式</summary>
        private const string TIME_FORMAT = "HH':'mm':'ss";

        #endregion

        #region プロパティ

        private int _logNo;
        /// <summary>
        /// ログ番号（1始まり、LogDataModel.Instance.DebugLog[LogNo - 1]）. Setting it reads that
        /// record once and fixes every text of the row, so the row keeps its texts when DebugLog
        /// is cleared or reloaded later.
        /// </summary>
        public int LogNo
        {
            get { return this._logNo; }
            set
            {
                this._logNo = value;
                LogDebugLogDataModel log = LogDataModel.Instance.DebugLog[value - 1];
                this.DateStr = LogDataModel.Instance.CounterToDateTimeString(log.Counter, DATE_FORMAT, log.IsCurrentLog);
                this.TimeStr = LogDataModel.Instance.CounterToDateTimeString(log.Counter, TIME_FORMAT, log.IsCurrentLog);
                byte logType = LogConverterDataModel.GetLogType(log.LogID);
                this.LogTypeStr = logType.ToString();
                this.LogTypeStrName = getLogTypeName(logType);
                this.UnitTypeStr = LogConverterDataModel.GetUnitType(log.LogID, log.Param);
                this.Description = LogConverterDataModel.GetLogDesc(log.LogID);
                this.Memo = LogConverterDataModel.GetLogMemo(log.LogID, log.Param);
                OnPropertyChanged(string.Empty);
            }
        }

        /// <summary>日付</summary>
        public string DateStr { get; private set; }

        /// <summary>時刻</summary>
        public string TimeStr { get; private set; }

        /// <summary>ログタイプ（LogConverterDataModel.GetLogType の値 "0".."2"、並べ替えキー）</summary>
        public string LogTypeStr { get; private set; }

        /// <summary>ログタイプ名（CSV出力用）</summary>
        public string LogTypeStrName { get; private set; }

        /// <summary>ユニット</summary>
        public string UnitTypeStr { get; private set; }

        /// <summary>ログ内容</summary>
        public string Description { get; private set; }

        /// <summary>備考</summary>
        public string Memo { get; private set; }

        #endregion

        #region メソッド定義

        /// <summary>
        /// ログタイプ名. No resource text exists for the log ranks, so the rank names of
        /// LogConverterDataModel are used as plain data.
        /// </summary>
        private static string getLogTypeName(byte logType)
        {
            switch (logType)
            {
                case LogConverterDataModel.RANK_INFO:
                    return "INFO";
                case LogConverterDataModel.RANK_WARNING:
                    return "WARNING";
                case LogConverterDataModel.RANK_ERROR:
                    return "ERROR";
            }
            return logType.ToString();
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
