/*
 * Holds one 16-byte log entry, read from received bytes by ParseData and written back in the same
 * order by ToByte: a 4-byte little-endian counter, a 1-byte log ID, then an 11-byte parameter
 * block. Initialize, which the constructor runs, sets the counter and ID to their all-ones INVALID
 * constants and zeroes the parameter block. Parsing a boot-complete entry also writes its counter
 * into the shared LogDataModel instance, so the order in which entries are parsed decides which
 * counter that instance ends up holding. IsCurrentLog is neither read from nor written to the byte
 * form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.ComponentModel;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    /// <summary>
    /// LOG及び、デバッグログ通知-LOGデータ通知
    /// </summary>
    public class LogDebugLogDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 16;

        /// <summary>
        /// 無効値
        /// </summary>
        public const UInt32 INVALID_LOGCOUNT = 0xFFFFFFFF;
        /// <summary>
        /// INVALID_ACTLOGID is the ID Initialize stores, so an entry that was never parsed
        /// serializes with 0xFF in its ID byte.
        /// </summary>
        public const byte INVALID_ACTLOGID = 0xFF;

        #endregion

        #region プロパティ

        /// <summary>
        /// カウンタ値（LOG番号ではない）
        /// </summary>
        public UInt32 Counter { get; set; }

        /// <summary>
        /// LOG ID
        /// </summary>
        public byte LogID { get; set; }

        /// <summary>
        /// パラメータ（Log収集ツールで解析）
        /// </summary>
        public byte[] Param { get; set; }

        /// <summary>
        /// 現在のログか
        /// </summary>
        public bool IsCurrentLog { get; set; }

        #endregion

        #region メソッド定義

        /// <summary>
        /// データ初期化
        /// </summary>
        public LogDebugLogDataModel()
        {
            this.Initialize();
        }

        /// <summary>
        /// データの初期化
        /// </summary>
        public void Initialize()
        {
            this.Counter = INVALID_LOGCOUNT;
            this.LogID = INVALID_ACTLOGID;
            // The parameter block gets whatever the 16 bytes leave after the ID and counter: 16 -
            // 1 - 4 = 11 bytes, since Marshal.SizeOf gives 1 for a byte and 4 for a UInt32.
            this.Param = new byte[LogDebugLogDataModel.DATALEN -
                            Marshal.SizeOf(this.LogID) -
                            Marshal.SizeOf(this.Counter)];

            IsCurrentLog = false;
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            // Longer input is accepted and bytes past offset 15 are ignored; a null array throws
            // when Length is read. A rejected array leaves every property as it was.
            if (data.Length < LogDebugLogDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            var counterBytes = data.Take(4).ToArray();
            // BitConverter reads in host order, so reversing on big-endian hosts makes the counter
            // little-endian on every machine: bytes 01 02 00 00 give 0x00000201, which is 513.
            if (BitConverter.IsLittleEndian == false) Array.Reverse(counterBytes);
            this.Counter = BitConverter.ToUInt32(counterBytes, 0);

            this.LogID = data[4];

            // パラメータのみ抽出
            this.Param = Utils.BufCopy(
                                data,
                                5,
                                LogDebugLogDataModel.DATALEN -
                                Marshal.SizeOf(this.LogID) -
                                Marshal.SizeOf(this.Counter)
                            );

            // Parsing has a side effect here. An entry with the boot-complete LogID and a counter
            // other than all-ones copies its counter into the shared LogDataModel instance.
            if( this.LogID == LogDataModel.CU_BOOTCOMP_LOGID &&
                this.Counter != LogDebugLogDataModel.INVALID_LOGCOUNT)
            {
                // A counter equal to INVALID_LOGCOUNT, whether left by Initialize or received as
                // all-ones, leaves BootTimeCounter unchanged.
                LogDataModel.Instance.BootTimeCounter = this.Counter;
            }

            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            // The output length is 5 plus the length of Param, so it matches DATALEN only while
            // Param keeps the 11 bytes Initialize gives it.
            List<byte> cMsgSysInfoData = new List<byte>();

            // カウンタ情報
            var counter = BitConverter.GetBytes(this.Counter);
            // Same reversal as in ParseData, so ToByte output parses back to the same counter.
            if (BitConverter.IsLittleEndian == false) Array.Reverse(counter);
            cMsgSysInfoData.AddRange(counter);

            // ログID
            cMsgSysInfoData.Add(this.LogID);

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
