/*
 * Holds debug log entries in one shared lazily created instance, with a boot time counter and a
 * base time used to turn log counter values into date and time text. Initialize clears the entries
 * and counter, and runs once when the instance is built. LogBaseTime starts at DateTime.MinValue,
 * and Initialize does not reset it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace WX_CX200.Models
{
    public class LogDataModel : INotifyPropertyChanged
    {
        public const Byte CU_BOOTCOMP_LOGID = 0x60;     // CU起動完了ログID

        private const int LOG_COUNT = 56448;

        // シングルトンオブジェクト
        private static LogDataModel instance;
        public UInt32 BootTimeCounter { get; set; }
        public DateTime LogBaseTime { get; set; }         //Byte01_04
        public List<LogDebugLogDataModel> DebugLog { get; set; }

        /// <summary>
        /// デバッグログ(シングルトン)オブジェクト
        /// </summary>
        public static LogDataModel Instance
        {
            get
            {
                // The instance is built only on first access; later calls return the same object.
                if (instance == null)
                {
                    instance = new LogDataModel();
                    instance.LogBaseTime = DateTime.MinValue;
                }
                return instance;
            }
        }

        private LogDataModel()
        {
            Initialize();
        }

        public void Initialize()
        {
            DebugLog = new List<LogDebugLogDataModel>();
            BootTimeCounter = 0;
        }

        /// <summary>
        /// 対象のログを解析をします。
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Boolean ParseData(Byte[] data)
        {
            return false;
        }

        /// <summary>
        /// バイト配列に変換します。
        /// </summary>
        /// <returns></returns>
        public Byte[] ToByte()
        {
            List<Byte> byte_list = new List<Byte>();

            return byte_list.ToArray();
        }

        /// <summary>
        /// カウンター値(xxxxxxx)を指定の日付時刻形式の文字列に変換します
        /// </summary>
        public String CounterToDateTimeString(UInt32 _counter, String _format, Boolean isCurrentLog)
        {
            String DateTimeString = _counter.ToString();
            // Current logs use the counter offset from the counter's log counter. Downloaded logs,
            // and counters below BootTimeCounter, count seconds from 2000-01-01 00:00:00.
            if ((true == isCurrentLog) && (_counter >= this.BootTimeCounter))
            {
                // 現在稼動ログの時刻変換
                Int64 diffTime = (Int64)_counter - (Int64)ManagementDataModel.Instance.CUInfo.LogCounter;
                DateTime NowTime = this.LogBaseTime.AddSeconds(diffTime);
                DateTimeString = NowTime.ToString(_format);
            }
            else
            {
                // ダウンロードログの時刻変換
                DateTime Time20000101 = new DateTime(2000, 1, 1, 0, 0, 0);
                // Example: _counter 3600 gives 2000-01-01 01:00:00, formatted with _format.
                Time20000101 = Time20000101.AddSeconds(_counter);
                DateTimeString = Time20000101.ToString(_format);
            }
            return DateTimeString;
        }

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(String name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
