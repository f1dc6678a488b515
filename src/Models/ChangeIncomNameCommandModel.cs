/*
 * Builds the outgoing frame for renaming a parent unit: the command code, then IncomNo, then the
 * raw name bytes. Callers set IncomNo, fill or replace IncomName, and call CreateData, which sizes
 * the frame from the current IncomName length. With the default 32-byte name the frame is 1 + 1 +
 * 32 = 34 bytes.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    //=========================================================================
    /// <summary>
    /// 台名称変更設定（0x8B）コマンド
    /// </summary>
    internal class ChangeIncomNameCommandModel : ICommandModel
    {
        //=====================================================================
        // プロパティ
        /// <summary>親機番号</summary>
        public byte IncomNo
        {
            get;
            set;
        }

        /// <summary>台名称</summary>
        public byte[] IncomName
        {
            get;
            set;
        }

        //--------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        //--------------------------------------------------
        public ChangeIncomNameCommandModel()
        {
            // The name buffer starts as 32 zero bytes, so a shorter name written into it keeps
            // zeros in the unused positions.
            IncomName = new byte[32];
        }

        //--------------------------------------------------
        /// <summary>
        /// デストラクタ
        /// </summary>
        //--------------------------------------------------
        ~ChangeIncomNameCommandModel()
        {
            IncomName = null;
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
                return (byte)EnumValue.eCommandCode.IncomNameChange;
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
            // The size is computed before the try, so an empty or null IncomName throws from
            // IncomName[0] to the caller instead of giving a null result.
            byte[] pData = new byte[Marshal.SizeOf(Code) + Marshal.SizeOf(IncomNo) + Marshal.SizeOf(IncomName[0]) * IncomName.Length];

            try
            {
                // データ構造に設定
                pData[0] = Code;
                pData[1] = IncomNo;
                // Name bytes start at offset 2, after the code and IncomNo; with a 32-byte name
                // they fill positions 2 to 33.
                Buffer.BlockCopy(IncomName, 0, pData, 2, IncomName.Length);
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
