/*
 * Builds the three-byte command body 0x89, IncomNo, Status for sending. The caller sets both
 * properties before CreateData, and each call returns a new array.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    internal class IncomLivingCheckCommandModel: ICommandModel
    {
        #region プロパティ

        /// <summary>
        /// インカム番号
        /// </summary>
        /// <value></value>
        public byte IncomNo { set; get; }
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
                return 0x89;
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
            // The size is 1 + 1 + 1 = 3 bytes. IncomNo 4 with Status 1 gives {0x89, 0x04, 0x01}.
            byte[] data = new byte[
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(IncomNo)+
                Marshal.SizeOf(Status)
            ];
            try
            {
                data[0] = Code;
                data[1] = IncomNo;
                data[2] = Status;
            }
            catch (Exception exp)
            {
                // Any exception makes the method return null rather than a partial array.
                Trace.WriteLine(exp.StackTrace);
                data = null;
            }
            return data;
        }
        #endregion メソッド
    }
}
