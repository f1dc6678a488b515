/*
 * Checks and decodes the reply to a ring volume change: the response code followed by one result
 * byte. Validate accepts only a non-null array of exactly 1 + 1 = 2 bytes whose first byte equals
 * Code. Parse then copies the byte at EnumValue.eResponsePos.ToneChange_Result into Result and
 * does not check the length itself.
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
    /// 呼出音量変更（0xBF）レスポンス
    /// </summary>
    public class ChangeToneVolumeResponseModel : IResponseModel
    {
        //=====================================================================
        /// <summary>処理結果</summary>
        public byte Result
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
                return (byte)EnumValue.eResponseCode.ToneChange;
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
            // A null or too-short array throws here. The stack trace is logged, Result keeps its
            // previous value, and false is returned.
            try
            {
                // 処理結果を取得
                Result = _recvData[(int)EnumValue.eResponsePos.ToneChange_Result];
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

            int length = Marshal.SizeOf(Code) + Marshal.SizeOf(Result);
            // The length must be exactly 2, so a reply with trailing bytes is rejected as well as
            // a short one.
            if (_recvData.Count() != length)
            {
                return false;
            }

            // The length test already ran, so index 0 exists.
            if (Code != _recvData[0])
            {
                return false;
            }
            return true;
        }
    }
}
