/*
 * Holds a 33-byte CS settings record: a 32-byte name, decoded as Shift_JIS for display, followed
 * by a one-byte transmit power. ParseData reads both, blanking the name when
 * Utils.CheckConvByteAryToString rejects it, and ToByte writes them back in the same order.
 * Initialize, called from the constructor, gives a 32-byte zero name and TxPower 5.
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
    /// 制御通知-CS情報通知
    /// </summary>
    public class SetCSInfoDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 33;

        #endregion

        #region CS名称 32byte型
        public byte[] CSName { get; set; }
        #endregion
        #region CS名称空文字フラグ
        public bool IsCSNameEmpty
        {
            get
            {
                // A null array or a leading zero byte counts as empty, even if later bytes are
                // non-zero.
                return this.CSName == null || this.CSName[0] == 0x00;
            }
        }
        #endregion
        #region CS名称展開用文字列
        public string CSNameStr
        {
            get
            {
                if (this.IsCSNameEmpty == true)
                {
                    return "";
                }
                // Trim('\0') strips NULs from both ends, so a name shorter than 32 bytes loses its
                // zero padding.
                return Encoding.GetEncoding("SHIFT_JIS").GetString(this.CSName).Trim('\0');
            }
        }
        #endregion

        #region 送信電力 1byte型
        public byte TxPower { get; set; }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// CS情報データの初期化
        /// </summary>
        public SetCSInfoDataModel()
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
            this.CSName = new byte[32];
            this.TxPower = 5;
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            // A short array returns false and leaves the name and TxPower as they were.
            if (data.Length < SetCSInfoDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.CSName = Utils.BufCopy(data, 0, 32);
            // Only the name is discarded on a failed check: TxPower is still read from byte 32 and
            // true is returned.
            if (Utils.CheckConvByteAryToString(CSName) == false) {
                this.CSName = new byte[32]; // 空にしておく
            }

            this.TxPower = data[32];

            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            // The output is the name bytes plus one, so it is 33 only while CSName keeps 32 bytes.
            List<byte> cMsgSysInfoData = new List<byte>();
            cMsgSysInfoData.AddRange(this.CSName);
            cMsgSysInfoData.Add(this.TxPower);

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
