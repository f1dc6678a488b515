/*
 * Parses the 12-byte notification with code 0xA2 into CSNo and five UInt16 slot values. Validate
 * checks the exact length and the code. Parse reads fixed offsets into the SlotStatus array
 * created by the constructor, overwriting it in place.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// Slot情報更新レスポンスのModel
    /// </summary>
    public class SlotInfoNotificationModel : INotificationModel
    {
        /// <summary>定数:Slot情報の数</summary>
        private const int SLOTSTATUS_NUM = 5;

        /// <summary>
        /// 対象空調室外機のアドレス
        /// </summary>
        public byte CSNo { get; set; }

        /// <summary>
        /// Slot情報
        /// </summary>
        public UInt16[] SlotStatus { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SlotInfoNotificationModel()
        {
            // The array length of 5 sets both the length Validate expects and how many values
            // Parse fills.
            SlotStatus = new UInt16[SLOTSTATUS_NUM];
        }
        
        /// <summary>
        /// コマンド番号
        /// </summary>
        public byte Code
        {
            get
            {
                return 0xA2;
            }
        }

        /// <summary>
        /// 受信データ変換(LAN UnitのbyteAry → Model)
        /// </summary>
        /// <param name="_recvData">通信データ</param>
        /// <returns>変換可否</returns>
        public bool Parse(byte[] _recvData)
        {
            var ret = false;

            try
            {
                // The layout is: code, CS number, then five little-endian UInt16 slot
                // values at offsets 2, 4, 6, 8 and 10, 12 bytes in total.
                CSNo = _recvData[1];

                for (var i = 0; i < SLOTSTATUS_NUM; i++)
                {
                    byte[] sdata = new byte[2];
                    // Slot i starts at offset 2 + 2i. For example, bytes 0x34 0x12 at offset 2
                    // give SlotStatus[0] = 0x1234, which is 4660.
                    System.Buffer.BlockCopy(_recvData, 2 + 2 * i, sdata, 0, 2);

                    if (BitConverter.IsLittleEndian == false)
                    {
                        Array.Reverse(sdata);
                    }
                    
                    SlotStatus[i] = BitConverter.ToUInt16(sdata, 0);
                }
                ret = true;

            }
            catch (Exception ex)
            {
                // On a short array the exception may come part way through the loop. Parse then
                // returns false with some earlier slots already overwritten.
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
            }

            return ret;
        }

        /// <summary>
        /// 受信データ検査
        /// </summary>
        /// <param name="_recvData">通信データ</param>
        /// <returns>検査結果</returns>
        public bool Validate(byte[] _recvData)
        {
            if (_recvData == null)
            {
                return false;
            }

            // The expected length is 1 + 1 + 2 × 5 = 12 bytes.
            var length = Marshal.SizeOf(Code)
                    + Marshal.SizeOf(CSNo)
                    + Marshal.SizeOf(SlotStatus[0]) * SlotStatus.Length
                    ;

            if (_recvData.Count() != length)
            {
                return false;
            }

            if (Code != _recvData[0])
            {
                return false;
            }

            return true;
        }
    }
}
