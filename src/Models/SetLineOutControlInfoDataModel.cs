/*
 * Holds a one-byte LINE-OUT control record: ParseData reads byte 0 into VoiceSource, ToByte
 * returns it as a single-byte array, and Initialize, called by the constructor, sets it to 0.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace WX_CX200.Models
{
    /// <summary>
    /// 制御通知-LINE-OUT制御情報通知
    /// </summary>
    public class SetLineOutControlInfoDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 1;

        #endregion

        #region プロパティ

        /// <summary>
        /// Kept as the raw byte, 0-255, with no check of which sources are valid.
        /// </summary>
        public byte VoiceSource { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// LINE-OUT制御情報データの初期化
        /// </summary>
        public SetLineOutControlInfoDataModel()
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
            this.VoiceSource = 0x00;
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            // Only an empty array is rejected, and it leaves VoiceSource unchanged; extra bytes
            // are ignored.
            if (data.Length < SetLineOutControlInfoDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.VoiceSource = data[0];
            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            // Always exactly one byte, so a fresh instance gives 0x00.
            List<byte> cMsgSysInfoData = new List<byte>
            {
                this.VoiceSource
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
