/*
 * Holds three one-byte call counters, G1Count, G2Count and PSCount, at offsets 0, 1 and 2 of a
 * 3-byte record. ParseData reads them and ToByte writes them back in that order. Initialize,
 * called from the constructor, zeroes all three.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    /// <summary>
    /// 管理通知-通話回数データ通知モデル
    /// </summary>
    public class MngVoiceCallCountDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 3;

        #endregion

        #region G.1通話回数 1byte型
        /// <summary>
        /// Each count is a single byte, so the record carries values 0-255 only; nothing here
        /// widens or saturates them.
        /// </summary>
        public byte G1Count { get; set; }
        #endregion

        #region G.2通話回数 1byte型
        public byte G2Count { get; set; }
        #endregion
        #region PS通話回数 1byte型
        public byte PSCount { get; set; }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 通話回数データの初期化
        /// </summary>
        public MngVoiceCallCountDataModel()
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
            this.G1Count = 0;
            this.G2Count = 0;
            this.PSCount = 0;
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            // Fewer than three bytes returns false and leaves all three counts as they were; extra
            // bytes are ignored.
            if (data.Length < MngVoiceCallCountDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.G1Count = data[0];
            this.G2Count = data[1];
            this.PSCount = data[2];

            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            // Bytes are added in the offset order ParseData reads, giving exactly 3 bytes.
            List<byte> cMsgSysInfoData = new List<byte>();
            cMsgSysInfoData.Add(this.G1Count);
            cMsgSysInfoData.Add(this.G2Count);
            cMsgSysInfoData.Add(this.PSCount);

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
