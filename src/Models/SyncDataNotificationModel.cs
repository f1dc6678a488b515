/*
 * Receives the bulk sync data notification and keeps its payload as a raw byte block. Validate
 * accepts only a non-null array of exactly 1 + 5293 = 5294 bytes (the code plus Data.Length) whose
 * first byte equals Code. Parse then copies frame bytes 1 through 5293 into Data and drops the
 * leading code. This class does not decode the block itself.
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
    /// CUメーステ情報通知（0xB8）通知
    /// </summary>
    public class SyncDataNotificationModel : INotificationModel
    {
        //=====================================================================
        /// <summary>CUメーステ情報格納データ数</summary>
        private const int CU_MNGDATA_LENGTH = 5293;
        //=====================================================================

        //=====================================================================
        // プロパティ
        /// <summary>CUメーステ情報データ</summary>
        public byte[] Data
        {
            get;
            set;
        }

        //--------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        //--------------------------------------------------
        public SyncDataNotificationModel()
        {
            // Each instance owns one 5293-byte buffer, and Parse overwrites it in place on every
            // call.
            Data = new byte[CU_MNGDATA_LENGTH];
        }
        //=====================================================================

        //---------------------------------------------------------------------
        /// <summary>
        /// 通知コード
        /// </summary>
        //---------------------------------------------------------------------
        public byte Code
        {
            get
            {
                return (byte)EnumValue.eNotificationCode.SyncData;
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
            // Copies a fixed CU_MNGDATA_LENGTH bytes from offset 1. A shorter source, a null
            // array, or a smaller Data makes BlockCopy throw, which is logged and returns false.
            try
            {
                // CUメーステ情報データを取得
                Buffer.BlockCopy(_recvData, 1, Data, 0, CU_MNGDATA_LENGTH);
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

            // This uses the current Data.Length while Parse always copies CU_MNGDATA_LENGTH bytes,
            // so the two agree only while Data keeps its constructed size.
            int length = Marshal.SizeOf(Code) + Marshal.SizeOf(Data[0]) * Data.Length;
            if (_recvData.Count() != length)
            {
                return false;
            }

            // The length test above ensures index 0 exists.
            if (Code != _recvData[0])
            {
                return false;
            }
            return true;
        }
    }
}
