/*
 * Holds a 16-byte error information record: a 4-byte little-endian counter, a 1-byte error ID and
 * an 11-byte parameter block. ParseData reads it and ToByte writes it back in the same order and
 * byte order. Initialize, called from the constructor, sets the counter and ID to their INVALID
 * constants and the block to 11 zero bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    /// <summary>
    /// 管理通知-エラー情報データ通知
    /// </summary>
    public class MngErrorInfoDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 16;

        /// <summary>
        /// 無効値
        /// </summary>
        public const UInt32 INVALID_ERRCOUNT = 0;
        /// <summary>
        /// Both invalid values are 0, so a fresh instance serializes as 16 zero bytes and cannot be
        /// told apart from a received all-zero record.
        /// </summary>
        public const byte INVALID_ERRID = 0;

        #endregion

        #region エラーカウンタ 4byte型
        public UInt32 Counter { get; set; }
        #endregion

        #region エラーID 1byte型
        public byte ErrorID { get; set; }
        #endregion

        #region パラメータ 11byte型
        public byte[] Param { get; set; }
        #endregion
        #region コンストラクタ

        /// <summary>
        /// エラー情報データの初期化
        /// </summary>
        public MngErrorInfoDataModel()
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
            this.Counter = INVALID_ERRCOUNT;
            this.ErrorID = INVALID_ERRID;
            // 11 bytes plus the counter and ID give DATALEN: 4 + 1 + 11 = 16.
            this.Param = new byte[11];
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            // A short array returns false and leaves every property unchanged; bytes past offset
            // 15 are ignored.
            if (data.Length < MngErrorInfoDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            var counterBytes = data.Take(4).ToArray();
            // Reversal on big-endian hosts keeps the counter little-endian: bytes 05 00 00 00 give
            // 5 on any machine.
            if (BitConverter.IsLittleEndian == false) Array.Reverse(counterBytes);
            this.Counter = BitConverter.ToUInt32(counterBytes, 0);

            this.ErrorID = data[4];
            // Offset 5 with 11 bytes covers the rest of the 16-byte record, offsets 5-15.
            this.Param = Utils.BufCopy(data, 5, 11);
            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            // The output length is 5 plus the length of Param, so it is 16 only while Param keeps
            // its 11 bytes.
            List<byte> cMsgSysInfoData = new List<byte>();

            // カウンタ情報
            var counter = BitConverter.GetBytes(this.Counter);
            if (BitConverter.IsLittleEndian == false) Array.Reverse(counter);
            cMsgSysInfoData.AddRange(counter);

            // エラーID
            cMsgSysInfoData.Add(this.ErrorID);

            // パラメータデータ
            cMsgSysInfoData.AddRange(this.Param);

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
