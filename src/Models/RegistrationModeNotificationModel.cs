/*
 * Reads a 2-byte notification into RegStatus: code 0xC3 followed by one status byte. Validate
 * checks the exact length and the code byte. Parse reads only byte 1, so it relies on Validate
 * having passed first.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// 登録モードのONOFF要求のモデル
    /// </summary>
    public class RegistrationModeNotificationModel : INotificationModel
    {
        /// <summary>
        /// 登録モードかどうか
        /// </summary>
        public byte RegStatus { get; set; }

        /// <summary>
        /// コマンド番号
        /// </summary>
        public byte Code
        {
            get
            {
                return 0xC3;
            }
        }

        /// <summary>
        /// 受信データ変換(LAN UnitのbyteAry → Model)
        /// </summary>
        /// <param name="_recvData">通信データ</param>
        /// <returns>変換可否結果</returns>
        public bool Parse(byte[] _recvData)
        {
            var ret = false;

            try
            {
                // 登録モードかどうか
                RegStatus = _recvData[1];

                ret = true;

            }
            catch (Exception ex)
            {
                // A null array or an array shorter than 2 bytes throws and is caught here, so
                // Parse returns false and RegStatus keeps its previous value.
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
                    + Marshal.SizeOf(RegStatus);

            // Marshal.SizeOf of a byte is 1, so exactly 2 bytes are accepted; longer arrays are
            // rejected too.
            if (_recvData.Count() != length)
            {
                return false;
            }

            // The first byte must be 0xC3.
            if (Code != _recvData[0])
            {
                return false;
            }

            return true;
        }
    }
}
