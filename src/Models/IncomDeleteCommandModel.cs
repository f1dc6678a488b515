/*
 * Builds the two-byte command body 0x80 followed by IncomNo, which the caller sets before calling
 * CreateData.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    public class IncomDeleteCommandModel : ICommandModel
    {
        #region プロパティ

        /// <summary>
        /// インカム番号
        /// </summary>
        /// <value></value>
        public byte IncomNo { set; get; }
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
                return 0x80;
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
            // The size is 1 + 1 = 2 bytes. IncomNo 3 gives {0x80, 0x03}.
            byte[] data = new byte[
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(IncomNo)
            ];
            try
            {
                data[0] = Code;
                data[1] = IncomNo;
            }
            catch (Exception exp)
            {
                // Any exception returns null in place of a partly filled array.
                Trace.WriteLine(exp.StackTrace);
                data = null;
            }
            return data;
        }
        #endregion メソッド
    }
}
