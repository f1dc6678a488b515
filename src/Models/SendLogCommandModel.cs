using System;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// 送信LOG取得指令のModel
    /// </summary>
    class SendLogCommandModel : ICommandModel
    {
        /// <summary>
        /// HMIが希望する送信ログの送信パック数
        /// </summary>
        public byte PackCount { get; set; }

        /// <summary>
        /// コマンド番号
        /// </summary>
        public byte Code
        {
            get
            {
                return 0x8D;
            }
        }

        /// <summary>
        /// ModelからLANUnitのbyteAryへ変換
        /// </summary>
        /// <returns>変換後データ</returns>
        public byte[] CreateData()
        {
            // バイナリ領域を確保する
            var sendData = new byte[Marshal.SizeOf(Code) + Marshal.SizeOf(PackCount)];

            try
            {
                // The message is 2 bytes: code 0x8D, then the requested pack count.
                sendData[0] = Code;
                sendData[1] = PackCount;

            }

            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                // Returns null if filling fails.
                sendData = null;
            }

            return sendData;
        }
    }
}
