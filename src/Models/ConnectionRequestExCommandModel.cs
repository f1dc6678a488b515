/*
 * Builds the extended connection request frame: the command code, then a four-byte Version block,
 * then one Status byte. Callers fill Version, set Status, and call CreateData. With the default
 * four-byte Version the frame is 1 + 4 + 1 = 6 bytes.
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
    /// 接続要求（拡張）（0x86）コマンド
    /// </summary>
    internal class ConnectionRequestExCommandModel : ICommandModel
    {
        //=====================================================================
        /// <summary>バージョン情報のバイト数</summary>
        private const int VERSION_LENGTH = 4;
        //=====================================================================

        //=====================================================================
        // プロパティ
        /// <summary>バージョン情報</summary>
        public byte[] Version
        {
            get;
            set;
        }

        /// <summary>ステータス</summary>
        public byte Status
        {
            get;
            set;
        }

        //--------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        //--------------------------------------------------
        public ConnectionRequestExCommandModel()
        {
            // Version starts as four zero bytes. Replacing it with an array of another length
            // changes the frame size and the Status position to match.
            Version = new byte[VERSION_LENGTH];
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
                return (byte)EnumValue.eCommandCode.ConnectionRequestEx;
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
            // The size is computed before the try, so an empty or null Version throws from
            // Version[0] to the caller instead of giving a null result.
            byte[] pData = new byte[Marshal.SizeOf(Code) + Marshal.SizeOf(Version[0]) * Version.Count() + Marshal.SizeOf(Status)];

            try
            {
                // データ構造に設定
                pData[0] = Code;
                // The version bytes go at offset 1, right after the code; with four bytes they
                // fill positions 1 to 4.
                Buffer.BlockCopy(Version, 0, pData, 1, Version.Length);
                // Status follows the last version byte, at index 1 + 4 = 5 for the default length.
                pData[1 + Version.Length] = Status;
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
