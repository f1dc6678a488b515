/*
 * Builds the two-byte command body 0x9A followed by the DNR value, which the caller sets before
 * calling CreateData.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    internal class DNRSettingCommandModel : ICommandModel
    {
        #region プロパティ

        /// <summary>
        /// DNR
        /// </summary>
        /// <value></value>
        public byte DNR { set; get; }
        #endregion プロパティ

        #region コマンド/レスポンスコード
        /// <summary>
        /// コマンド/レスポンスコード
        /// </summary>
        /// <value></value>
        public byte Code
        {
            get
            {
                return 0x9A;
            }
        }
        #endregion コマンド/レスポンスコード

        #region メソッド

        /// <summary>
        /// 送信データ作成
        /// </summary>
        /// <returns>送信データ</returns>
        public byte[] CreateData()
        {
            // The size is 1 + 1 = 2 bytes. DNR 1 gives {0x9A, 0x01}.
            byte[] data = new byte[
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(DNR)
            ];
            try
            {
                data[0] = Code;
                data[1] = DNR;
            }
            catch (Exception exp)
            {
                // Any exception makes the result null instead of a partial array.
                Trace.WriteLine(exp.StackTrace);
                data = null;
            }
            return data;
        }
        #endregion メソッド
    }
}
