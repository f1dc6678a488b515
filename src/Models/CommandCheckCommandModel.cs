/*
 * Builds a one-byte command body that holds only the code 0x93. It has no parameters, so every
 * CreateData call returns the same content in a new array.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    internal class CommandCheckCommandModel: ICommandModel
    {
        #region コマンド/レスポンスコード
        /// <summary>
        /// コマンド/レスポンスコード
        /// </summary>
        /// <value></value>
        public byte Code
        {
            get
            {
                return 0x93;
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
            // Marshal.SizeOf of the byte code is 1, so the array is {0x93}.
            byte[] data = new byte[Marshal.SizeOf(Code)];
            try
            {
                data[0] = Code;
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.StackTrace);
                data = null;
            }
            return data;
        }
        #endregion メソッド
    }
}
