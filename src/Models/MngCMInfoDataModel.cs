/*
 * Holds a 9-byte CM information record: three single-byte fields, CMStatus, SelectMonitor and
 * SelectVoiceCall, followed by the 3-byte APL and IPL version fields. ParseData reads the bytes
 * into these properties and ToByte writes them back in the same order. Initialize, which the
 * constructor calls, zeroes every field. The two string properties format the version fields only
 * when CMStatus is 1 and give an empty string otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    /// <summary>
    /// 管理通知-CM情報データ通知
    /// </summary>
    public class MngCMInfoDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 9;

        #endregion

        /// <summary>
        /// Offsets in the 9-byte record: CMStatus 0, SelectMonitor 1, SelectVoiceCall 2, then
        /// APLVersion at 3-5 and IPLVersion at 6-8.
        /// </summary>
        public byte CMStatus { get; set; }
        public byte SelectMonitor { get; set; }
        public byte SelectVoiceCall { get; set; }
        public byte[] APLVersion { get; set; }

        /// <summary>
        /// アプリケーションVer（文字列）
        /// </summary>
        public string APLVersionStr
        { 
            get 
            {
                // Any CMStatus other than 1, including the 0 set by Initialize, yields an empty
                // string whatever the APLVersion bytes hold.
                if (this.CMStatus == 1)
                {
                    return Utils.GetVersionStr(this.APLVersion);
                }

                return string.Empty;
            }
        }

        public byte[] IPLVersion { get; set; }

        /// <summary>
        /// IPLバージョン（文字列）
        /// </summary>
        public string IPLVersionStr
        {
            get
            {
                // Uses the same CMStatus check as APLVersionStr, so both version strings depend on
                // that one byte.
                if (this.CMStatus == 1)
                {
                    return Utils.GetVersionStr(this.IPLVersion);
                }

                return string.Empty;
            }
        }

        #region コンストラクタ

        /// <summary>
        /// CM情報データの初期化
        /// </summary>
        public MngCMInfoDataModel()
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
            this.CMStatus = 0x00;
            this.SelectMonitor = 0x00;
            this.SelectVoiceCall = 0x00;
            // Three bytes each, matching the widths ParseData reads, so ToByte on a fresh instance
            // gives 9 zero bytes.
            this.APLVersion = new byte[3];
            this.IPLVersion = new byte[3];
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            // Only a short array is rejected, and it leaves the properties untouched; bytes past
            // offset 8 are ignored.
            if (data.Length < MngCMInfoDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.CMStatus = data[0];
            this.SelectMonitor = data[1];
            this.SelectVoiceCall = data[2];
            this.APLVersion = Utils.BufCopy(data, 3, 3);
            this.IPLVersion = Utils.BufCopy(data, 6, 3);

            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            List<byte> cMsgSysInfoData = new List<byte>
            {
                this.CMStatus,
                this.SelectMonitor,
                this.SelectVoiceCall
            };

            // The output length follows the array lengths, so it is 9 only while both version
            // arrays hold 3 bytes.
            cMsgSysInfoData.AddRange(this.APLVersion);
            cMsgSysInfoData.AddRange(this.IPLVersion);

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
