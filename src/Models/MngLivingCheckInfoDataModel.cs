/*
 * Holds a 2-byte record pairing IncomNo (byte 0) with CSNo (byte 1). ParseData reads both, ToByte
 * writes them back in that order, and Initialize, called from the constructor, sets both to 0.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace WX_CX200.Models
{
    /// <summary>
    /// 管理通知-生存情報データ通知
    /// </summary>
    public class MngLivingCheckInfoDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 2;

        #endregion

        #region 親機番号
        /// <summary>
        /// No range check, so each number keeps the raw byte, 0-255.
        /// </summary>
        public byte IncomNo { get; set; }
        #endregion
        #region 接続CS番号
        public byte CSNo { get; set; }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 生存情報データの初期化
        /// </summary>
        public MngLivingCheckInfoDataModel()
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
            this.IncomNo = 0;
            this.CSNo = 0;
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            // Fewer than two bytes returns false without touching either property, so a failed
            // parse keeps the previous values.
            if (data.Length < MngLivingCheckInfoDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.IncomNo = data[0];
            this.CSNo = data[1];

            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            // The order must match ParseData, IncomNo first and CSNo second, for the output to
            // parse back unchanged.
            List<byte> cMsgSysInfoData = new List<byte>
            {
                this.IncomNo,
                this.CSNo
            };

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
