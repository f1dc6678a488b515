/*
 * Decodes the six-byte notification that starts with 0xA6 into CSNo, IncomNo and a three-byte
 * IncomVersion. Validate sizes its check from the IncomVersion array, so that array has to exist
 * before Validate runs. Parse fills the fields from fixed offsets and does not recheck the code.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    public class IncomConnectNotificationModel : INotificationModel
    {
        #region 定数
        /// <summary>
        /// This length fixes both the IncomVersion array and the expected telegram size: 1 + 1 + 1
        /// + 3 = 6 bytes.
        /// </summary>
        private const int VERSION_LENGTH = 3; // バージョン長
        #endregion 定数

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IncomConnectNotificationModel()
        {
            // バージョンの初期化
            IncomVersion = new byte[VERSION_LENGTH]; // インカムバージョン
        }
        #endregion コンストラクタ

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
        /// インカムバージョン
        /// </summary>
        /// <value></value>
        public byte[] IncomVersion { set; get; }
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
                return 0xA6;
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
                // Layout: [0] code, [1] CSNo, [2] IncomNo, [3..5] IncomVersion.
                CSNo = _recvData[1];
                IncomNo = _recvData[2];
                // A new array is made on each parse, so an array a caller kept from an earlier
                // parse is left unchanged.
                IncomVersion = new byte[VERSION_LENGTH];
                System.Buffer.BlockCopy(_recvData, 3, IncomVersion, 0, VERSION_LENGTH);
                ret = true;
            }
            catch (System.Exception exp)
            {
                // Too short an input makes a read or BlockCopy throw. The trace is written, false
                // is returned, and fields set before the failure keep their new values.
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
            // Null is rejected at once, because Count() below would throw on it.
            if (_recvData == null)
            {
                return false;
            }

            // FW仕様から受信データサイズ計算
            var resDataSize =
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(CSNo) +
                Marshal.SizeOf(IncomNo) +
                Marshal.SizeOf(IncomVersion[0]) * IncomVersion.Length;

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

            return true;
        }
        #endregion メソッド
    }
}
