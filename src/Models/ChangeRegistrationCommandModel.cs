/*
 * Builds the two-byte frame for a registration change command, with Code at index 0 and the Status
 * property at index 1. Marshal.SizeOf of each byte is 1, so the array is always 2 bytes long. The
 * caller sets Status before calling CreateData.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    //=========================================================================
    /// <summary>
    /// 登録変更（0x81）コマンド
    /// </summary>
    internal class ChangeRegistrationCommandModel : ICommandModel
    {
        //=====================================================================
        // プロパティ
        /// <summary>登録状態</summary>
        public byte Status { get; set; }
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
                return (byte)EnumValue.eCommandCode.ChgRegistration;
            }
        }

        //---------------------------------------------------------------------
        /// <summary>
        /// 送信用データの生成
        /// </summary>
        /// <returns>データ</returns>
        //---------------------------------------------------------------------
        public byte[] CreateData()
        {
            byte[] pData = new byte[Marshal.SizeOf(Code) + Marshal.SizeOf(Status)];

            try
            {
                // データ構造に設定
                pData[0] = Code;
                // Status is copied exactly as set; no range check is made here, so any byte value
                // is sent.
                pData[1] = Status;
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.StackTrace);
                pData = null;
            }

            return pData;
        }
    }
}
