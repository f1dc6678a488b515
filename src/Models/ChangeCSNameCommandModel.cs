/*
 * Builds the outgoing byte frame for changing a CS name: the command code, then the CS number,
 * then the raw name bytes. Callers set CSNo, fill or replace CSName, and call CreateData, which
 * sizes the frame from the current CSName length. With the default 32-byte name the frame is 1 + 1
 * + 32 = 34 bytes.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    //=========================================================================
    /// <summary>
    /// CSNo名称変更設定（0x8C）コマンド
    /// </summary>
    internal class ChangeCSNameCommandModel : ICommandModel
    {
        //=====================================================================
        // プロパティ
        /// <summary>CS番号</summary>
        public byte CSNo
        {
            get;
            set;
        }

        /// <summary>内線標準名称</summary>
        public byte[] CSName
        {
            get;
            set;
        }

        //--------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        //--------------------------------------------------
        public ChangeCSNameCommandModel()
        {
            // The name buffer starts as 32 zero bytes, so a shorter name written into it keeps
            // zeros in the unused positions.
            CSName = new byte[32];
        }

        //--------------------------------------------------
        /// <summary>
        /// デストラクタ
        /// </summary>
        //--------------------------------------------------
        ~ChangeCSNameCommandModel()
        {
            CSName = null;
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
                return (byte)EnumValue.eCommandCode.CSNameChange;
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
            // The size is computed before the try, so an empty or null CSName throws from
            // CSName[0] to the caller instead of giving a null result.
            byte[] pData = new byte[Marshal.SizeOf(Code) + Marshal.SizeOf(CSNo) + Marshal.SizeOf(CSName[0]) * CSName.Length];

            try
            {
                // データ構造に設定
                pData[0] = Code;
                pData[1] = CSNo;
                // Name bytes start at offset 2, right after the code and CS number; with a 32-byte
                // name they fill positions 2 to 33.
                Buffer.BlockCopy(CSName, 0, pData, 2, CSName.Length);
            }
            catch (Exception err)
            {
                Trace.WriteLine(err.StackTrace);
                // A null return tells the caller that the frame could not be built.
                pData = null;
            }

            return pData;
        }
    }
}
