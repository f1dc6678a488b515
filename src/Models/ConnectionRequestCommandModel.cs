/*
 * Builds the command body 0x86, then the Version bytes, then a trailing Mode byte. The array
 * length follows Version's current length, so with the default three-byte Version the body is 5
 * bytes.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    internal class ConnectionRequestCommandModel : ICommandModel
    {
        #region 定数
        /// <summary>
        /// The length of the default Version array set in the constructor.
        /// </summary>
        private const int VERSION_LENGTH = 3; // バージョン長
        #endregion 定数

        #region プロパティ

        /// <summary>
        /// クライアント機器バージョン
        /// </summary>
        /// <value></value>
        public byte[] Version { set; get; }

        /// <summary>
        /// クライアントの種類
        /// </summary>
        /// <value></value>
        public byte Mode { set; get; }
        #endregion プロパティ

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConnectionRequestCommandModel()
        {
            Version = new byte[VERSION_LENGTH]; // クライアント機器バージョン
        }
        #endregion コンストラクタ

        #region コマンド/レスポンスコード
        /// <summary>
        /// コマンド/レスポンスコード
        /// </summary>
        /// <value></value>
        public byte Code
        {
            get
            {
                return 0x86;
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
            // Sizing reads Version[0], so Version must be non-null and hold at least one byte when
            // CreateData is called.
            byte[] data = new byte[
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(Version[0]) * Version.Count()+
                Marshal.SizeOf(Mode)
            ];
            try
            {
                data[0] = Code;
                System.Buffer.BlockCopy(Version, 0, data, 1, Version.Length);
                // Mode goes right after the version bytes. For example, Version {1, 2, 3} with
                // Mode 5 gives {0x86, 1, 2, 3, 5}.
                data[1 + Version.Length] = Mode;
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
