/*
 * Builds the three-byte command body 0x90, CSNo, Level for sending. Callers fill both properties
 * first, and each CreateData call returns a new array.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    internal class CSTXPowerSettingCommandModel: ICommandModel
    {
        #region プロパティ

        /// <summary>
        /// CS番号
        /// </summary>
        /// <value></value>
        public byte CSNo { set; get; }
        /// <summary>
        /// 送信出力レベル
        /// </summary>
        /// <value></value>
        public byte Level { set; get; }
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
                return 0x90;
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
            // The size is 1 + 1 + 1 = 3 bytes. With CSNo 1 and Level 3, the result is {0x90, 0x01,
            // 0x03}.
            byte[] data = new byte[
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(CSNo)+
                Marshal.SizeOf(Level)
            ];
            try
            {
                data[0] = Code;
                data[1] = CSNo;
                data[2] = Level;
            }
            catch (Exception exp)
            {
                // Any exception makes the method return null instead of a partly filled array.
                Trace.WriteLine(exp.StackTrace);
                data = null;
            }
            return data;
        }
        #endregion メソッド
    }
}
