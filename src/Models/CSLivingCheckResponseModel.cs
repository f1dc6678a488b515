/*
 * Decodes the four-byte response that starts with 0xAB into CSNo, Status and Result, read from
 * bytes 1 to 3. Validate accepts only a telegram of exactly 1 + 1 + 1 + 1 = 4 bytes whose first
 * byte equals Code. Parse then reads fixed indices without checking again.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    public class CSLivingCheckResponseModel : IResponseModel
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
                return 0xAB;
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
                // Byte 0 is the code and is not stored. For {0xAB, 0x02, 0x01, 0x00}, this gives
                // CSNo 2, Status 1 and Result 0.
                CSNo = _recvData[1];
                Status = _recvData[2];
                Result = _recvData[3];
                ret = true;
            }
            catch (System.Exception exp)
            {
                // Input shorter than four bytes throws on a read. The trace is logged, false is
                // returned, and earlier assignments stay in place.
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
                Marshal.SizeOf(CSNo) +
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
