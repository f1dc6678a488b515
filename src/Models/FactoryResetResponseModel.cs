/*
 * Decodes the two-byte response that begins with 0xCB into a Result byte. Validate accepts exactly
 * 1 + 1 = 2 bytes whose first byte equals Code. Parse then reads byte 1 and reports failure only
 * by returning false.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    public class FactoryResetResponseModel : IResponseModel
    {
        #region プロパティ

        /// <summary>
        /// 実行結果
        /// </summary>
        /// <value></value>
        public byte Result { set; get; }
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
                return 0xCB;
            }
        }
        #endregion コマンド/レスポンスコード

        #region メソッド

        /// <summary>
        /// 受信データ解析
        /// </summary>
        /// <param name="_recvData">受信データ</param>
        /// <returns>成功時：true 失敗時：false</returns>
        public bool Parse(byte[] _recvData)
        {
            bool ret = false;
            try
            {
                // For {0xCB, 0x00}, Result becomes 0. The code byte itself is not stored.
                Result = _recvData[1];
                ret = true;
            }
            catch (System.Exception exp)
            {
                // Input shorter than two bytes throws on the read. Only the trace is written, and
                // Result keeps its previous value.
                Trace.WriteLine(exp.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// 受信データ妥当性チェック
        /// </summary>
        /// <param name="_recvData">受信データ</param>
        /// <returns>妥当：true 妥当ではない：false</returns>
        /// <remarks>
        /// 妥当：true 妥当ではない：false
        /// </remarks>
        public bool Validate(byte[] _recvData)
        {
            // Null is rejected first, because Count() below would throw on it.
            if (_recvData == null)
            {
                return false;
            }

            // FW仕様から受信データサイズ計算
            var resDataSize =
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(Result);

            // 受信データサイズチェック
            if (_recvData.Count() != resDataSize)
            {
                return false;
            }

            // Code一致チェック
            if (Code != _recvData[0])
            {
                return false;
            }

            // Both the two-byte length and the leading code matched.
            return true;
        }
        #endregion メソッド
    }
}
