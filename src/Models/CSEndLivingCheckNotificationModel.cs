/*
 * Represents a one-byte liveness notification that carries no payload. Validate accepts only a
 * non-null array of exactly one byte equal to Code. Parse stores nothing and returns true for any
 * input, null included.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    //=========================================================================
    /// <summary>
    /// CS生存確認（通常時）（0xCF）通知
    /// </summary>
    public class CSEndLivingCheckNotificationModel : INotificationModel
    {
        //---------------------------------------------------------------------
        /// <summary>
        /// 通知コード
        /// </summary>
        //---------------------------------------------------------------------
        public byte Code
        {
            get
            {
                return (byte)EnumValue.eNotificationCode.CSEndLivingCheckNoticeXXX;
            }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// 応答データのパース
        /// </summary>
        /// <param name="_recvData">応答データ</param>
        /// <returns>成否</returns>
        //---------------------------------------------------------------------
        public bool Parse(byte[] _recvData)
        {
            // 応答ではないため、何もしない
            return true;
        }
        
        //---------------------------------------------------------------------
        /// <summary>
        /// 入力データは規定バイト数を満たしているか、開始コマンドは正しいかをチェックする
        /// </summary>
        /// <param name="_recvData">受信データ</param>
        /// <returns>検証結果</returns>
        //---------------------------------------------------------------------
        public bool Validate(byte[] _recvData)
        {
            if (_recvData == null)
            {
                return false;
            }

            int length = Marshal.SizeOf(Code);
            // Any byte after the code makes the frame fail, because Marshal.SizeOf of the byte
            // Code is 1.
            if (_recvData.Count() != length)
            {
                return false;
            }

            // This is only reached when exactly one byte is present, so index 0 is in range.
            if (Code != _recvData[0])
            {
                return false;
            }
            return true;
        }
    }
}
