using System;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// テストモードのコマンドのModel
    /// </summary>
    class TestCommandModel : ICommandModel
    {
        /// <summary>
        /// 送信ASCデータ
        /// </summary>
        public byte[] TESTCommand { get; set; }

        /// <summary>定数:テストコマンドデータの長さ(byte)</summary>
        private const int TESTCOMMAND_LENGTH = 100;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public TestCommandModel()
        {
            // コマンドデータは最大100バイト
            TESTCommand = new byte[TESTCOMMAND_LENGTH];
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~TestCommandModel()
        {
            TESTCommand = null;
        }

        /// <summary>
        /// コマンド番号
        /// </summary>
        public byte Code
        {
            get
            {
                return 0x8E;
            }
        }

        /// <summary>
        /// ModelからLANUnitのbyteAryへ変換
        /// </summary>
        /// <returns>変換後データ</returns>
        public byte[] CreateData()
        {
            // バイナリ領域を確保する
            var testData = new byte[Marshal.SizeOf(Code) + Marshal.SizeOf(TESTCommand[0]) * TESTCommand.Length];

            try
            {
                // The message is code 0x8E followed by the whole TESTCommand array, 101 bytes by
                // default. Unused bytes are sent as zeros.
                testData[0] = Code;

                Buffer.BlockCopy(TESTCommand, 0, testData, 1, TESTCommand.Length);
 
            }

            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                // Returns null if filling fails, for example when TESTCommand is null.
                testData = null;
            }

            return testData;
        }
    }
}
