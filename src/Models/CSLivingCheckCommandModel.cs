/*
 * Builds the three-byte command body 0x8A, CSNo, Status for sending. The caller sets both
 * properties before CreateData, and the sequence loop wraps the result into a send telegram.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    internal class CSLivingCheckCommandModel: ICommandModel
    {
        #region プロパティ

        /// <summary>
        /// CS番号
        /// </summary>
        /// <value></value>
        public byte CSNo { set; get; }
        /// <summary>
        /// ステータス
        /// </summary>
        /// <value></value>
        public byte Status { set; get; }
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
                return 0x8A;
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
            // Marshal.SizeOf of each byte is 1, which gives a 3-byte array. For example, CSNo 2
            // and Status 1 produce {0x8A, 0x02, 0x01}.
            byte[] data = new byte[
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(CSNo)+
                Marshal.SizeOf(Status)
            ];
            try
            {
                data[0] = Code;
                data[1] = CSNo;
                data[2] = Status;
            }
            catch (Exception exp)
            {
                // On any exception the method returns null rather than a partly filled array.
                Trace.WriteLine(exp.StackTrace);
                data = null;
            }
            return data;
        }
        #endregion メソッド
    }
}
