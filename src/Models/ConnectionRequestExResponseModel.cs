/*
 * Checks and decodes the reply to an extended connection request: the response code followed by
 * one mode byte. Validate accepts only a non-null array of exactly 1 + 1 = 2 bytes whose first
 * byte equals Code. Parse then copies the byte at EnumValue.eResponsePos.ConnectionRequest_Mode
 * into Mode and does not check the length itself.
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
    /// 接続要求（拡張）（0xD1）レスポンス
    /// </summary>
    public class ConnectionRequestExResponseModel : IResponseModel
    {
        //=====================================================================
        /// <summary>動作モード</summary>
        public byte Mode
        {
            get;
            set;
        }
        //=====================================================================

        //---------------------------------------------------------------------
        /// <summary>
        /// コマンド種別
        /// </summary>
        //---------------------------------------------------------------------
        public byte Code
        {
            get
            {
                return (byte)EnumValue.eResponseCode.ConnectionRequestEx;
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
            // A null or too-short array throws here. The stack trace is logged, Mode keeps its
            // previous value, and false is returned.
            try
            {
                // 動作モードを取得
                Mode = _recvData[(int)EnumValue.eResponsePos.ConnectionRequest_Mode];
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

            int length = Marshal.SizeOf(Code) + Marshal.SizeOf(Mode);
            // The length must be exactly 2, so replies with extra bytes fail as well as short
            // ones.
            if (_recvData.Count() != length)
            {
                return false;
            }

            // The length check above guarantees that index 0 exists.
            if (Code != _recvData[0])
            {
                return false;
            }
            return true;
        }
    }
}
