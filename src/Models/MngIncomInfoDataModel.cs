/*
 * Holds a 6-byte record: RemainingBattery, RSSI and CSNo at offsets 0-2, then a 3-byte BBIC
 * version at 3-5. ParseData fills these properties from those offsets and ToByte writes them back
 * in the same order. Initialize, called from the constructor, zeroes them all. BBICVersionNum
 * formats the version bytes through Utils.GetVersionStr without any status check.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    /// <summary>
    /// 管理通知-親機情報データ通知
    /// </summary>
    public class MngIncomInfoDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 6;

        #endregion

        #region 電池残量 1byte型
        /// <summary>
        /// The three single bytes are stored as received with no range check, so any value 0-255 is
        /// kept.
        /// </summary>
        public byte RemainingBattery { get; set; }
        #endregion

        #region RSSI 1byte型
        public byte RSSI { get; set; }
        #endregion

        #region 所属CS番号 1byte型
        public byte CSNo { get; set; }
        #endregion

        #region BBICバージョン 3byte型
        public byte[] BBICVersion { get; set; }
        #endregion
        #region BBIC－BDGバージョン展開用文字列
        public string BBICVersionNum
        {
            get
            {
                // No status gate here, so a fresh instance formats the three zero bytes that
                // Initialize sets.
                return Utils.GetVersionStr(this.BBICVersion);   
            }
        }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 親機情報データ表示の初期化
        /// </summary>
        public MngIncomInfoDataModel()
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
            this.RemainingBattery = 0;
            this.RSSI = 0;
            this.CSNo = 0;
            this.BBICVersion = new byte[3];
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            // A short array returns false and leaves every property as it was.
            if (data.Length < MngIncomInfoDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.RemainingBattery = data[0];
            this.RSSI = data[1];
            this.CSNo = data[2];
            // The version comes from offsets 3-5, the last three bytes of DATALEN.
            this.BBICVersion = Utils.BufCopy(data, 3, 3);
            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            List<byte> cMsgSysInfoData = new List<byte>
            {
                this.RemainingBattery,
                this.RSSI,
                this.CSNo
            };

            // The output length is 3 plus the length of BBICVersion, which is 6 while the array
            // keeps 3 bytes.
            cMsgSysInfoData.AddRange(this.BBICVersion);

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
