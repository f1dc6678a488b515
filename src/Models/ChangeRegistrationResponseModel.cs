/*
 * Checks and decodes the reply to a registration change: the response code followed by a status
 * byte and a result byte. Validate accepts only a non-null array of exactly 1 + 1 + 1 = 3 bytes
 * whose first byte equals Code. Parse then reads Status and Result from their
 * EnumValue.eResponsePos slots without checking the length itself.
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
    ///  登録変更（0xB2）レスポンス
    /// </summary>
    public class ChangeRegistrationResponseModel : IResponseModel
    {
        //=====================================================================
        // プロパティ
        /// <summary>登録状態</summary>
        public byte Status { get; set; }

        /// <summary>結果</summary>
        public byte Result { get; set; }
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
                return (byte)EnumValue.eResponseCode.ChgRegistration;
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
            // Status is read before Result. If the Result read throws, Status already holds the
            // new value while Result keeps the old one, and false is returned after the stack
            // trace is logged.
            try
            {
                Status = _recvData[(int)EnumValue.eResponsePos.ChgRegistration_Status];
                Result = _recvData[(int)EnumValue.eResponsePos.ChgRegistration_Result];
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

            int length = Marshal.SizeOf(Code) + Marshal.SizeOf(Status) + Marshal.SizeOf(Result);
            // The match is exact, so two- or four-byte replies are both rejected.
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
