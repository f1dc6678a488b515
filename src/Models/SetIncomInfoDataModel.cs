/*
 * Holds a 38-byte settings record laid out as a 5-byte DECT ID, a 32-byte name and a one-byte
 * group number. ParseData reads these offsets, blanking the name when
 * Utils.CheckConvByteAryToString rejects it, and ToByte writes them back in the same order. The
 * name's setter raises change notices for both IncomName and IncomNameStr, so bindings to the
 * decoded string refresh along with the bytes. Initialize, called from the constructor, sets a
 * zero name, a zero DECT ID and group IncomGroupType.G1.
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
    /// 制御通知-親機情報通知
    /// </summary>
    public class SetIncomInfoDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 38;

        #endregion

        #region 親機DECT-ID 5byte型
        public byte[] DectId { get; set; }
        #endregion
        #region 親機DECT-ID空フラグ
        public bool IsDectIdEmpty
        {
            get
            {
                // Needs DectId to hold at least 5 bytes; any non-zero byte makes the ID count as
                // present.
                return this.DectId[0] == 0x00 && 
                        this.DectId[1] == 0x00 && 
                        this.DectId[2] == 0x00 && 
                        this.DectId[3] == 0x00 && 
                        this.DectId[4] == 0x00;
            }
        }
        #endregion
        #region 親機DECT-ID展開用文字列
        public string DectIdStr
        {
            get
            {
                // Unlike the CS record, no status is checked: any non-zero ID is shown, for
                // example 00 00 00 00 01 as 0000000001.
                if (this.IsDectIdEmpty == false)
                {
                    return String.Format("{0:X2}{1:X2}{2:X2}{3:X2}{4:X2}",
                        this.DectId[0],
                        this.DectId[1],
                        this.DectId[2],
                        this.DectId[3],
                        this.DectId[4]);
                }

                return string.Empty;
            }
        }
        #endregion

        #region 親機名称 32byte型
        private byte[] _IncomName;
        public byte[] IncomName
        {
            get {
                return this._IncomName;
            }
            set
            {
                this._IncomName = value;
                // IncomNameStr must be raised as well, because it has no setter of its own and is
                // recomputed from these bytes.
                OnPropertyChanged("IncomName");
                OnPropertyChanged("IncomNameStr");
            }
        }
        #endregion
        #region 親機名称空文字フラグ
        public bool IsIncomNameEmpty
        {
            get
            {
                // A null array or a leading zero byte counts as empty, even if later bytes are
                // set.
                return this.IncomName == null || this.IncomName[0] == 0x00;
            }
        }
        #endregion
        #region 親機名称展開用文字列
        public string IncomNameStr
        {
            get
            {
                if (this.IsIncomNameEmpty == true)
                {
                    return "";
                }
                // Decoded as Shift_JIS, with NULs trimmed from both ends to drop the zero padding.
                return Encoding.GetEncoding("SHIFT_JIS").GetString(this.IncomName).Trim('\0');
            }
        }
        #endregion

        #region グループ番号 1byte型
        public byte Group { get; set; }
        #endregion

        #region コンストラクタ

        public SetIncomInfoDataModel()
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
            // This goes through the setter, so PropertyChanged fires for both names during
            // construction.
            this.IncomName = new byte[32];
            this.DectId = new byte[5];
            this.Group = (byte)IncomGroupType.G1;
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            // A short array returns false and leaves every property as it was.
            if (data.Length < SetIncomInfoDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.DectId = Utils.BufCopy(data, 0, 5);

            // Offsets: DectId 0-4, IncomName 5-36, Group 37.
            this.IncomName = Utils.BufCopy(data, 5, 32);
            // When the check fails the name is assigned twice, so subscribers see two rounds of
            // notices; the DECT ID and Group are still taken and true is returned.
            if (Utils.CheckConvByteAryToString(IncomName) == false) {
                this.IncomName = new byte[32]; // 空にしておく
            }

            this.Group = data[37];

            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            // The order DectId, IncomName, Group mirrors ParseData; the length is 38 only while
            // the arrays keep 5 and 32 bytes.
            List<byte> cMsgSysInfoData = new List<byte>();
            cMsgSysInfoData.AddRange(this.DectId);
            cMsgSysInfoData.AddRange(this.IncomName);
            cMsgSysInfoData.Add(this.Group);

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
            // The null check matters here because the constructor sets IncomName before anyone can
            // subscribe.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
