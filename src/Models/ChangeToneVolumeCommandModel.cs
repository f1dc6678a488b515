/*
 * Builds the two-byte frame that changes the ring volume, with Code at index 0 and Volume at index
 * 1. Marshal.SizeOf of each byte is 1, so the array is always 2 bytes long. The caller sets Volume
 * before calling CreateData.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    //=========================================================================
    /// <summary>
    /// 呼出音量変更（0x97）コマンド
    /// </summary>
    internal class ChangeToneVolumeCommandModel : ICommandModel
    {
        //=====================================================================
        // プロパティ
        /// <summary>呼出音量</summary>
        public byte Volume
        {
            get;
            set;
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
                return (byte)EnumValue.eCommandCode.ToneChange;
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
            byte[] pData = new byte[Marshal.SizeOf(Code) + Marshal.SizeOf(Volume)];

            try
            {
                // データ構造に設定
                pData[0] = Code;
                // Volume is sent as set; this class applies no range limit, so any byte value 0 to
                // 255 is passed on.
                pData[1] = Volume;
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
