/*
 * Holds a 2-byte record of UnitNo (byte 0) and VoiceCallType (byte 1), read by ParseData and
 * written back in the same order by ToByte.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace WX_CX200.Models
{
    // 管理通知-通話情報データ通知
    public class MngVoiceCallInfoDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 2;

        #endregion

        #region ユニット番号 1byte型
        public byte UnitNo { get; set; }
        #endregion
        #region 通話種別 1byte型
        public byte VoiceCallType { get; set; }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// 通話情報データの初期化
        /// </summary>
        public MngVoiceCallInfoDataModel()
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
            // UnitNo starts at 0xFF rather than 0, so a fresh instance serializes as FF 00, while
            // VoiceCallType starts at 0.
            this.UnitNo = 0xFF;
            this.VoiceCallType = 0;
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
            if (data.Length < MngVoiceCallInfoDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.UnitNo = data[0];
            this.VoiceCallType = data[1];
           
            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            // The order must match ParseData, UnitNo first, so the output parses back to the same
            // values.
            List<byte> cMsgSysInfoData = new List<byte>
            {
                this.UnitNo,
                this.VoiceCallType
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
