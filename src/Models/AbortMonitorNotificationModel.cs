/*
 * Holds a monitor-abort notification and pulls the CS number and abort reason out of the received
 * byte frame. Validate accepts the frame only when it is non-null, exactly 1 + 1 + 1 = 3 bytes
 * long (code, CSNo, Reason; Marshal.SizeOf of a boxed byte is 1) and starts with Code. Parse then
 * reads the two fields from the positions given in EnumValue.eResponsePos and does no length check
 * of its own, so Validate is the guard that keeps those reads in range.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    //=========================================================================
    /// <summary>
    /// モニタ中断通知（0xAC）通知
    /// </summary>
    public class AbortMonitorNotificationModel : INotificationModel
    {
        //=====================================================================
        /// <summary>CS番号</summary>
        public byte CSNo
        {
            get;
            set;
        }

        /// <summary>モニタ中断理由</summary>
        public byte Reason
        {
            get;
            set;
        }
        //=====================================================================

        //---------------------------------------------------------------------
        /// <summary>
        /// 通知コード
        /// </summary>
        //---------------------------------------------------------------------
        public byte Code
        {
            get
            {
                return (byte)EnumValue.eNotificationCode.AbortMonitorXXX;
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
            bool ret = false;
            // A null array or an index past the end throws inside this try. The stack trace is
            // logged and false is returned, and CSNo keeps any value already read before Reason
            // failed.
            try
            {
                // CS番号を取得
                CSNo = _recvData[(int)EnumValue.eResponsePos.AbortMonitor_CSNo];
                // モニタ中断理由を取得
                Reason = _recvData[(int)EnumValue.eResponsePos.AbortMonitor_Reason];
                ret = true;
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.StackTrace);
            }
            return ret;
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

            int length = Marshal.SizeOf(Code) + Marshal.SizeOf(CSNo) + Marshal.SizeOf(Reason);
            // The length must match exactly, so a frame with trailing bytes is rejected as well as
            // a short one.
            if (_recvData.Count() != length)
            {
                return false;
            }

            // This runs after the length test, so index 0 is known to exist.
            if (Code != _recvData[0])
            {
                return false;
            }
            return true;
        }
    }
}
