/*
 * Reads a 2-byte group-change notification into Monitoring: code 0xB1 followed by one byte.
 * Validate checks the exact length and the code. Parse reads only byte 1 and expects Validate to
 * have passed.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// 監視グループ変更要求 - DATA
    /// </summary>
    public class SelectMonitorGroupNotificationModel : INotificationModel
    {
        /// <summary>
        /// 監視Gの選択可否
        /// </summary>
        public byte Monitoring { get; set; }

        /// <summary>
        /// コマンド番号
        /// </summary>
        public byte Code
        {
            get
            {
                return 0xB1;
            }
        }

        /// <summary>
        /// 受信データ変換(byteAry → Model)
        /// </summary>
        /// <param name="_recvData">通信データ</param>
        /// <returns>変換可否結果</returns>
        public bool Parse(byte[] _recvData)
        {
            var ret = false;

            try
            {
                // 監視Gの選択可否
                Monitoring = _recvData[1];

                ret = true;

            }
            catch (Exception ex)
            {
                // A null or 1-byte array makes the index throw; the exception is traced and Parse
                // returns false, and Monitoring keeps its previous value.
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

            // Each field is one byte, so the expected length is 2. Any other length is rejected
            // before the code byte is read.
            var length = Marshal.SizeOf(Code)
                    + Marshal.SizeOf(Monitoring);

            if (_recvData.Count() != length)
            {
                return false;
            }

            // Byte 0 must be 0xB1.
            if (Code != _recvData[0])
            {
                return false;
            }

            return true;
        }
    }
}
