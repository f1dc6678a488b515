/*
 * Decodes the three-byte notification that begins with 0xB7 into CSNo and IncomNo. Validate
 * accepts exactly 1 + 1 + 1 = 3 bytes whose first byte equals Code. Parse then reads bytes 1 and
 * 2, and reports failure only through its return value and a trace line.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    public class IncomDisconnectNotificationModel : INotificationModel
    {
        #region プロパティ

        /// <summary>
        /// CS番号
        /// </summary>
        /// <value></value>
        public byte CSNo { set; get; }

        /// <summary>
        /// インカム番号
        /// </summary>
        /// <value></value>
        public byte IncomNo { set; get; }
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
                return 0xB7;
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
                // For {0xB7, 0x02, 0x07}, CSNo becomes 2 and IncomNo becomes 7.
                CSNo = _recvData[1];
                IncomNo = _recvData[2];
                ret = true;
            }
            catch (System.Exception exp)
            {
                // A one-byte array fails before anything is set. A two-byte array fails after CSNo
                // has been assigned.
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
            // Null returns false before Count() is called on it.
            if (_recvData == null)
            {
                return false;
            }

            // FW仕様から受信データサイズ計算
            var resDataSize =
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(CSNo) +
                Marshal.SizeOf(IncomNo);

            // 受信データサイズチェック
            if (_recvData.Count() != resDataSize)
            {
                return false;
            }

            // Code一致チェック
            if (Code != _recvData[0])
            {
                // A three-byte telegram with another leading byte is rejected here.
                return false;
            }

            return true;
        }
        #endregion メソッド
    }
}
