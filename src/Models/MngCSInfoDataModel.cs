/*
 * Holds a 13-byte CS information record laid out as status (1 byte), DECT ID (5), line check
 * result (1), BBIC version (3) and FPGA version (3). ParseData fills the properties from those
 * offsets and ToByte writes them back in the same order. Initialize, called from the constructor,
 * resets to CSConnect.Unconnected and zero-filled arrays. The DECT ID string and both version
 * strings are produced only when CSStatus equals CSConnect.Connected and the DECT ID is not all
 * zeros, and are empty otherwise. CSStatus is the one property whose setter raises
 * PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    /// <summary>
    /// 管理通知-CS情報データ通知
    /// </summary>
    public class MngCSInfoDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 13;

        #endregion

        #region CSステータス 1byte型
        /// <summary>
        /// Backing field for CSStatus; assigning it directly would skip the change notification.
        /// </summary>
        private byte _csStatus;
        public byte CSStatus
        {
            get
            {
                return this._csStatus;
            }
            set
            {
                this._csStatus = value;
                // Only the name CSStatus is raised, so bindings to DectIdStr and the version
                // strings, which depend on it, get no notice from this setter.
                OnPropertyChanged("CSStatus");
            }
        }
        #endregion

        #region 親機DECT-ID 5byte型
        public byte[] DectId { get; set; }
        #endregion
        #region 親機DECT-ID空フラグ
        public bool IsDectIdEmpty
        {
            get
            {
                // Reads indexes 0 to 4, so DectId must hold at least 5 bytes; any non-zero byte
                // makes the ID count as present.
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
                // Example: with CSStatus Connected and DectId 01 AB 00 10 FF the result is
                // 01AB0010FF; each byte becomes two upper-case hex digits, so a formatted ID is
                // always 10 characters.
                if (this.CSStatus == (byte)CSConnect.Connected &&
                    this.IsDectIdEmpty == false)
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

        #region 回線確認結果 1byte型
        public byte PHSDetectionStatus { get; set; }
        #endregion

        #region BBICバージョン 3byte型
        public byte[] BBICVersion { get; set; }
        #endregion
        #region BBIC－BDGバージョン展開用文字列
        public string BBICVersionNum
        {
            get
            {
                // Same two conditions as DectIdStr, so an unconnected CS or an all-zero DECT ID
                // hides the version even when BBICVersion holds data.
                if (this.CSStatus == (byte)CSConnect.Connected &&
                    this.IsDectIdEmpty == false)
                {
                    return Utils.GetVersionStr(this.BBICVersion);
                }

                return string.Empty;
            }
        }
        #endregion
        #region FPGAバージョン 3byte型
        public byte[] FPGAVersion { get; set; }
        #endregion
        #region FPGAバージョン展開用文字列
        public string FPGAVersionNum
        {
            get
            {
                if (this.CSStatus == (byte)CSConnect.Connected &&
                    this.IsDectIdEmpty == false)
                {
                    return Utils.GetVersionStr(this.FPGAVersion);
                }

                return string.Empty;
            }
        }
        #endregion
        #region コンストラクタ

        /// <summary>
        /// CS情報データの初期化
        /// </summary>
        public MngCSInfoDataModel()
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
            // This goes through the CSStatus setter, so the constructor already raises
            // PropertyChanged, before any handler can be attached.
            this.CSStatus = (byte)CSConnect.Unconnected;
            this.DectId = new byte[5];
            this.PHSDetectionStatus = 0;
            this.BBICVersion = new byte[3];
            this.FPGAVersion = new byte[3];
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            // A short array returns false and leaves every property as it was.
            if (data.Length < MngCSInfoDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.CSStatus = data[0];
            // Offsets: DectId 1-5, PHSDetectionStatus 6, BBICVersion 7-9, FPGAVersion 10-12, which
            // uses all 13 bytes of DATALEN.
            this.DectId = Utils.BufCopy(data, 1, 5);
            this.PHSDetectionStatus = data[6];
            this.BBICVersion = Utils.BufCopy(data, 7, 3);
            this.FPGAVersion = Utils.BufCopy(data, 10, 3);
            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            // Field order mirrors ParseData, so the output parses back to the same values while
            // the arrays keep their 5, 3 and 3 byte lengths.
            List<byte> cMsgSysInfoData = new List<byte>
            {
                this.CSStatus
            };

            cMsgSysInfoData.AddRange(this.DectId);
            cMsgSysInfoData.Add(this.PHSDetectionStatus);
            cMsgSysInfoData.AddRange(this.BBICVersion);
            cMsgSysInfoData.AddRange(this.FPGAVersion);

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
            // The null check matters here because the constructor sets CSStatus before anyone can
            // subscribe.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
