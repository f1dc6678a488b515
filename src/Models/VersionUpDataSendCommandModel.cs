/*
 * Builds one version-up data frame: the command code followed by the whole VupData buffer. Callers
 * fill or replace VupData with the chunk to send and call CreateData. The frame length follows
 * VupData.Length, so the default 1018-byte buffer gives 1 + 1018 = 1019 bytes.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    //=========================================================================
    /// <summary>
    /// バージョンアップデータ送信（0x9B）コマンド
    /// </summary>
    internal class VersionUpDataSendCommandModel : ICommandModel
    {
        //=====================================================================
        /// <summary>最大バイト数</summary>
        private const int VUP_MAX_LENGTH = 1018;
        //=====================================================================

        //=====================================================================
        // プロパティ
        /// <summary>バージョンアップデータ</summary>
        public byte[] VupData
        {
            get;
            set;
        }

        //--------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        //--------------------------------------------------
        public VersionUpDataSendCommandModel()
        {
            // The default buffer is 1018 zero bytes. If the same object is refilled with a shorter
            // chunk, the bytes past that chunk keep their earlier values and are sent as well.
            VupData = new byte[VUP_MAX_LENGTH];
        }

        //--------------------------------------------------
        /// <summary>
        /// デストラクタ
        /// </summary>
        //--------------------------------------------------
        ~VersionUpDataSendCommandModel()
        {
            VupData = null;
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
                return (byte)EnumValue.eCommandCode.VersionUpDataSend;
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
            // The size is computed before the try, so an empty or null VupData throws from
            // VupData[0] to the caller instead of giving a null result.
            byte[] pData = new byte[Marshal.SizeOf(Code) + Marshal.SizeOf(VupData[0]) * VupData.Length];

            try
            {
                // データ構造に設定
                pData[0] = Code;
                // The payload starts at offset 1, right after the code, and is copied whole
                // including any unused tail.
                Buffer.BlockCopy(VupData, 0, pData, 1, VupData.Length);
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.StackTrace);
                // A null return is the signal that the frame could not be built.
                pData = null;
            }

            return pData;
        }
    }
}
