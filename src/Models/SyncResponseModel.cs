/*
 * Checks the one-byte Sync reply, which carries nothing beyond its response code. Validate accepts
 * only a non-null array of exactly one byte equal to Code. Parse reads no data and returns true
 * for any input, null included, so Validate is the only check applied to the reply.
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
    /// Sync（0xB9）レスポンス
    /// </summary>
    public class SyncResponseModel : IResponseModel
    {
        //---------------------------------------------------------------------
        /// <summary>
        /// コマンド種別
        /// </summary>
        //---------------------------------------------------------------------
        public byte Code
        {
            get
            {
                return (byte)EnumValue.eResponseCode.Sync;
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
            try
            {
                // Nothing is extracted from the reply, so success is reported as soon as this
                // method runs.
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

            int length = Marshal.SizeOf(Code);
            // Any byte after the code makes the reply fail validation.
            if (_recvData.Count() != length)
            {
                return false;
            }

            // This is reached only with one byte present, so index 0 is in range.
            if (Code != _recvData[0])
            {
                return false;
            }
            return true;
        }
    }
}
