/*
 * Holds a one-byte monitoring status record: ParseData reads byte 0 into MonitoringStatus, ToByte
 * returns it as a single-byte array, and Initialize, called by the constructor, sets it to 0.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace WX_CX200.Models
{
    /// <summary>
    /// 管理通知-モニター情報データ通知
    /// </summary>
    public class MngMonitorInfoDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 1;

        #endregion

        #region モニター状態 1byte型
        /// <summary>
        /// Stored as the raw byte, 0-255; this class gives no meaning to particular values.
        /// </summary>
        public byte MonitoringStatus { get; set; }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// モニター情報データの初期化
        /// </summary>
        public MngMonitorInfoDataModel()
        {
            this.Initialize();
        }

        #endregion

        #region メソッド定義

        /// <summary>
        /// データの初期化
        /// </summary>
        public void Initialize()
        {
            this.MonitoringStatus = 0;
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            // Only an empty array is rejected, and it leaves MonitoringStatus unchanged; bytes
            // after the first are ignored.
            if (data.Length < MngMonitorInfoDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.MonitoringStatus = data[0];

            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            List<byte> cMsgSysInfoData = new List<byte>
            {
                this.MonitoringStatus
            };

            // Always exactly one byte, so a fresh instance serializes as 0x00.
            return cMsgSysInfoData.ToArray();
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
            // The null check avoids a NullReferenceException when nothing has subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
