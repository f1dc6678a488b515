/*
 * Holds a 14-byte CU information record: a status byte, then 3-byte CPU, DSP and FPGA versions,
 * then a 4-byte little-endian log counter. ParseData reads these offsets and ToByte writes them in
 * the same order and byte order, so a record round-trips while the version arrays stay 3 bytes
 * long. Initialize, called from the constructor, zeroes all fields. The three version string
 * properties format their arrays through Utils.GetVersionStr with no status check.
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
    /// 管理通知-CU情報データ通知
    /// </summary>
    public class MngCUInfoDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 14;

        #endregion

        #region CUステータス 1byte型
        public byte CUStatus { get; set; }
        #endregion

        #region CPUバージョン 3byte型
        /// <summary>
        /// CPUVersion, DSPVersion and FPGAVersion occupy offsets 1-3, 4-6 and 7-9 of the record.
        /// </summary>
        public byte[] CPUVersion { get; set; }
        #endregion
        #region CPUバージョン展開用文字列
        public string CPUVersionStr
        {
            get
            {
                // Unlike the CS and CM records, no status gates these strings, so a zeroed record
                // still formats its versions.
                return Utils.GetVersionStr(this.CPUVersion);
            }
        }
        #endregion 
        #region DSPバージョン 3byte型
        public byte[] DSPVersion { get; set; }
        #endregion
        #region DSPバージョン展開用文字列
        public string DSPVersionStr
        {
            get
            {
                return Utils.GetVersionStr(this.DSPVersion);
            }
        }
        #endregion
        #region FPGAバージョン 3byte型
        public byte[] FPGAVersion { get; set; }
        #endregion
        #region FPGAバージョン展開用文字列
        public string FPGAVersionStr
        {
            get
            {
                return Utils.GetVersionStr(this.FPGAVersion);
            }
        }
        #endregion
        #region ログカウンタ 4byte型
        /// <summary>
        /// Occupies offsets 10-13, the last four bytes of DATALEN.
        /// </summary>
        public UInt32 LogCounter { get; set; }
        #endregion

        #region コンストラクタ

        /// <summary>
        /// CU情報データの初期化
        /// </summary>
        public MngCUInfoDataModel()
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
            this.CUStatus = 0;
            this.CPUVersion = new byte[3];
            this.DSPVersion = new byte[3];
            this.FPGAVersion = new byte[3];
            this.LogCounter = 0;
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            // A short array returns false and leaves every property as it was.
            if (data.Length < MngCUInfoDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.CUStatus = data[0];
            this.CPUVersion = Utils.BufCopy(data, 1, 3);
            this.DSPVersion = Utils.BufCopy(data, 4, 3);
            this.FPGAVersion = Utils.BufCopy(data, 7, 3);

            // Skip(10).Take(4) picks offsets 10-13; with bytes 10 27 00 00 there, the counter is
            // 0x2710, which is 10000, on any host after the big-endian reversal.
            var logCounterBytes = data.Skip(10).Take(4).ToArray();
            if (BitConverter.IsLittleEndian == false) Array.Reverse(logCounterBytes);
            this.LogCounter = BitConverter.ToUInt32(logCounterBytes, 0);

            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            List<byte> cMsgSysInfoData = new List<byte>
            {
                this.CUStatus
            };

            cMsgSysInfoData.AddRange(this.CPUVersion);
            cMsgSysInfoData.AddRange(this.DSPVersion);
            cMsgSysInfoData.AddRange(this.FPGAVersion);

            // Written in the byte order ParseData reads, so 10000 becomes 10 27 00 00 again.
            var logCounterBytes = BitConverter.GetBytes(this.LogCounter);
            if (BitConverter.IsLittleEndian == false) Array.Reverse(logCounterBytes);
            cMsgSysInfoData.AddRange(logCounterBytes);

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
