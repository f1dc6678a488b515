/*
 * Decodes a voice call status notification: the notification code followed by five one-byte fields
 * for CSNo, IncomNo, call status, channel and slot. Validate accepts only a non-null array of
 * exactly 1 + 5 = 6 bytes whose first byte equals Code. Parse then reads each field from its
 * EnumValue.eResponsePos slot without a length check of its own. The values are stored as raw
 * bytes, and no range check is applied to any of them.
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
    /// 通話状態通知（0xA8）通知
    /// </summary>
    public class VoiceCallStatusNotificationModel : INotificationModel
    {
        //=====================================================================
        /// <summary>CS番号</summary>
        public byte CSNo
        {
            get;
            set;
        }

        /// <summary>親機番号</summary>
        public byte IncomNo
        {
            get;
            set;
        }

        /// <summary>通話状態</summary>
        public byte VoiceCallStatus
        {
            get;
            set;
        }

        /// <summary>チャネル番号</summary>
        public byte ChannelNo
        {
            get;
            set;
        }

        /// <summary>スロット番号</summary>
        public byte SlotNo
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
                return (byte)EnumValue.eNotificationCode.VoiceCallStatusDisp;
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
            // Fields are filled one after another. If a read throws, the fields before it already
            // hold new values while the rest keep their old ones, and false is returned after the
            // stack trace is logged.
            try
            {
                // CS番号を取得
                CSNo = _recvData[(int)EnumValue.eResponsePos.VoiceCallStatusU2PDisplay_CSNo];
                // 親機番号を取得
                IncomNo = _recvData[(int)EnumValue.eResponsePos.VoiceCallStatusU2PDisplay_IncomNo];
                // 通話状態を取得
                VoiceCallStatus = _recvData[(int)EnumValue.eResponsePos.VoiceCallStatusU2PDisplay_VoiceCallStatus];
                // チャネル番号を取得
                ChannelNo = _recvData[(int)EnumValue.eResponsePos.VoiceCallStatusU2PDisplay_ChannelNo];
                // スロット番号を取得
                SlotNo = _recvData[(int)EnumValue.eResponsePos.VoiceCallStatusU2PDisplay_SlotNo];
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

            // Six one-byte sizes add up to 6. A field added to the frame must be added here too,
            // or every frame of the new length fails validation.
            int length = Marshal.SizeOf(Code) + Marshal.SizeOf(CSNo) + Marshal.SizeOf(IncomNo) + Marshal.SizeOf(VoiceCallStatus) + Marshal.SizeOf(ChannelNo) + Marshal.SizeOf(SlotNo);
            if (_recvData.Count() != length)
            {
                return false;
            }

            // The length is known to be 6 here, so index 0 is in range.
            if (Code != _recvData[0])
            {
                return false;
            }
            return true;
        }
    }
}
