/*
 * Holds a 2-byte LINE-IN control record of DistributionTarget (byte 0) and NoiseGate (byte 1).
 * ParseData reads both, ToByte writes them back in that order, and Initialize, called from the
 * constructor, sets DistributionTarget to 0 and NoiseGate to 0xFF.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace WX_CX200.Models
{
    /// <summary>
    /// 制御通知-LINE-IN制御情報通知
    /// </summary>
    public class SetLineInControlInfoDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 2;

        #endregion

        #region プロパティ

        /// <summary>
        /// Both are stored as raw bytes with no range check, so any value received is kept.
        /// </summary>
        public byte DistributionTarget { get; set; }
        public byte NoiseGate { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// LINE-IN制御情報データの初期化
        /// </summary>
        public SetLineInControlInfoDataModel()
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
            this.DistributionTarget = 0x00;
            this.NoiseGate = 0xFF;      // 無効値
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
            if (data.Length < SetLineInControlInfoDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.DistributionTarget = data[0];
            this.NoiseGate = data[1];
            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            // A fresh instance serializes as 00 FF.
            List<byte> cMsgSysInfoData = new List<byte>
            {
                this.DistributionTarget,
                this.NoiseGate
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
