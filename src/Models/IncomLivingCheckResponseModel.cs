/*
 * Decodes the four-byte response that begins with 0xAA into IncomNo, Status and Result, read from
 * bytes 1 to 3. Validate accepts only exactly 1 + 1 + 1 + 1 = 4 bytes whose first byte equals
 * Code. Parse relies on that check and reads fixed indices.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    public class IncomLivingCheckResponseModel : IResponseModel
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
                return 0xAA;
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
                // For {0xAA, 0x04, 0x01, 0x00}, this gives IncomNo 4, Status 1 and Result 0.
                IncomNo = _recvData[1];
                Status = _recvData[2];
                Result = _recvData[3];
                ret = true;
            }
            catch (System.Exception exp)
            {
                // A shorter array throws at the first missing index. False is returned, and any
                // earlier assignments keep their new values.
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
            // Null is rejected before the length is measured, because Count() on null would throw.
            if (_recvData == null)
            {
                return false;
            }

            // FW仕様から受信データサイズ計算
            var resDataSize =
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(IncomNo) +
                Marshal.SizeOf(Status) +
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

            // Reaching here means both the 4-byte length and the leading code matched.
            return true;
        }
        #endregion メソッド
    }
}
