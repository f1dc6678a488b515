/*
 * Builds the one-byte Sync command frame: an array holding only Code, since Marshal.SizeOf of the
 * byte code is 1. With no fields to set, every call returns an equal frame.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    //=========================================================================
    /// <summary>
    /// Sync（0x91）コマンド
    /// </summary>
    internal class SyncCommandModel : ICommandModel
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
                return (byte)EnumValue.eCommandCode.Sync;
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
                Trace.WriteLine(err.StackTrace);
                // A null return tells callers that no frame was built.
                pData = null;
            }

            return pData;
        }
    }
}
