using System;
using System.Runtime.InteropServices;


namespace WX_CX200.Models
{
    /// <summary>
    /// Reset指令のModel
    /// </summary>
    class ResetCommandModel : ICommandModel
    {
        /// <summary>
        /// ユニットNo
        /// </summary>
        public byte UnitNo { get; set; }

        /// <summary>
        /// コマンド番号
        /// </summary>
        public byte Code
        {
            get
            {
                return 0x92;
            }
        }

        /// <summary>
        /// ModelからLANUnitのbyteAryへ変換
        /// </summary>
        /// <returns>変換後データ</returns>
        public byte[] CreateData()
        {
            // バイナリ領域を確保する
            var sendData = new byte[Marshal.SizeOf(Code) + Marshal.SizeOf(UnitNo)];

            try
            {
                // The message is 2 bytes: code 0x92, then the unit number.
                sendData[0] = Code;
                sendData[1] = UnitNo;
            }

            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                // Returns null if filling fails, so callers must check before sending.
                sendData = null;
            }

            return sendData;
        }
    }
}
