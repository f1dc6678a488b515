/*
 * Decodes the four-byte notification that starts with 0xA7 into CSNo, IncomNo and Group, taken
 * from bytes 1 to 3. Validate requires exactly 1 + 1 + 1 + 1 = 4 bytes with the code first. Parse
 * then reads the fixed indices without checking again.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    public class IncomChangeGroupNotificationModel : INotificationModel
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

        /// <summary>
        /// グループID
        /// </summary>
        /// <value></value>
        public byte Group { set; get; }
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
                return 0xA7;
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
                // For {0xA7, 0x01, 0x05, 0x02}, this gives CSNo 1, IncomNo 5 and Group 2.
                CSNo = _recvData[1];
                IncomNo = _recvData[2];
                Group = _recvData[3];
                ret = true;
            }
            catch (System.Exception exp)
            {
                // A shorter array throws at the first missing index. False is returned, and the
                // properties set before that index keep their new values.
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
            // Null is rejected before Count() is called on it.
            if (_recvData == null)
            {
                return false;
            }

            // FW仕様から受信データサイズ計算
            var resDataSize =
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(CSNo) +
                Marshal.SizeOf(IncomNo) +
                Marshal.SizeOf(Group);

            // 受信データサイズチェック
            if (_recvData.Count() != resDataSize)
            {
                return false;
            }

            // Code一致チェック
            if (Code != _recvData[0])
            {
                // A four-byte telegram of another type fails here on its first byte.
                return false;
            }

            return true;
        }
        #endregion メソッド
    }
}
