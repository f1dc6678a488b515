/*
 * Holds a 2-byte system status record of RegisteredStatus (byte 0) and VoiceCallStatus (byte 1).
 * ParseData reads both, ToByte writes them back in that order, and Initialize, called from the
 * constructor, sets both to 0.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace WX_CX200.Models
{
    /// <summary>
    /// 管理通知-システム情報データ通知
    /// </summary>
    public class MngSystemInfoDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 2;

        #endregion

        #region 登録状態
        /// <summary>
        /// Both status fields are kept as raw bytes; nothing here checks or interprets their
        /// values.
        /// </summary>
        public byte RegisteredStatus { get; set; }
        #endregion
        #region 通話状態
        public byte VoiceCallStatus { get; set; }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// SystemInfoデータ表示の初期化
        /// </summary>
        public MngSystemInfoDataModel()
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
            this.RegisteredStatus = 0;
            this.VoiceCallStatus = 0;
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            // Fewer than two bytes returns false and leaves both properties unchanged; extra bytes
            // are ignored.
            if (data.Length < MngSystemInfoDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.RegisteredStatus = data[0];
            this.VoiceCallStatus = data[1];

            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            // The order must match ParseData, RegisteredStatus first, for the output to parse back
            // to the same values.
            List<byte> cMsgSysInfoData = new List<byte>
            {
                this.RegisteredStatus,
                this.VoiceCallStatus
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
