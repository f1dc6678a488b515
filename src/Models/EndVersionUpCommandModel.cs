/*
 * Builds the one-byte frame that ends a version-up: an array holding only Code, since
 * Marshal.SizeOf of the byte code is 1. The class has no settable fields, so every call returns an
 * equal frame.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    //=========================================================================
    /// <summary>
    /// バージョンアップ終了通知（0x9C）コマンド
    /// </summary>
    internal class EndVersionUpCommandModel : ICommandModel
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
                return (byte)EnumValue.eCommandCode.EndVersionUp;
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
            byte[] pData = new byte[Marshal.SizeOf(Code)];

            try
            {
                // データ構造に設定
                pData[0] = Code;
            }
            catch (Exception err)
            {
                System.Diagnostics.Trace.WriteLine(err.StackTrace);
                // A null return is the failure signal for callers of CreateData.
                pData = null;
            }

            return pData;
        }
    }
}
