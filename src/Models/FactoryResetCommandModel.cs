/*
 * Builds the one-byte command body that holds just 0x85. There are no parameters to set before
 * calling CreateData.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    internal class FactoryResetCommandModel: ICommandModel
    {
        #region プロパティ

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
                return 0x85;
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
            // The size is Marshal.SizeOf of a byte, which is 1, so each call returns a new {0x85}
            // array.
            byte[] data = new byte[
                Marshal.SizeOf(Code)
            ];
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
