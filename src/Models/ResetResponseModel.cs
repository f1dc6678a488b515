using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// Reset応答のModel
    /// </summary>
    public class ResetResponseModel : IResponseModel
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
                return 0xBA;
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
                // The message is 2 bytes: code 0xBA, then the unit number. Validate should be
                // called first, because a 1-byte message makes Parse return false.
                UnitNo = _recvData[1];

                ret = true;
            }
            catch (Exception ex)
            {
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

            // 決められたフォーマットかどうかを判定する
            var length = Marshal.SizeOf(Code)
                    + Marshal.SizeOf(UnitNo);

            // The exact length must be 2 bytes.
            if (_recvData.Count() != length)
            {
                return false;
            }

            // Byte 0 must be 0xBA.
            if (Code != _recvData[0])
            {
                return false;
            }

            return true;
        }

    }
}
