/*
 * Decodes a received telegram that starts with 0xC5 into a status byte and two three-byte version
 * arrays. Validate checks only the exact length and the leading code byte. Parse copies from fixed
 * offsets and never looks at the code byte, so callers run Validate first and then Parse.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    public class CMConnectNotificationModel : INotificationModel
    {
        #region 定数
        /// <summary>
        /// Both version arrays use this length, and it also fixes the telegram size Validate
        /// expects: 1 code + 1 status + 3 + 3 = 8 bytes.
        /// </summary>
        private const int VERSION_LENGTH = 3; // バージョン長
        #endregion 定数

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CMConnectNotificationModel()
        {
            // バージョンの初期化
            APLVersion = new byte[VERSION_LENGTH]; // APLバージョン
            // Validate computes its expected length from these arrays, so they are allocated here
            // to give the right size before any Parse has run.
            IPLVersion = new byte[VERSION_LENGTH]; // IPLバージョン
        }
        #endregion コンストラクタ

        #region プロパティ
        /// <summary>
        /// ステータス
        /// </summary>
        /// <value></value>
        public byte Status { set; get; }

        /// <summary>
        /// APLバージョン
        /// </summary>
        /// <value></value>
        public byte[] APLVersion { set; get; }

        /// <summary>
        /// IPLバージョン
        /// </summary>
        /// <value></value>
        public byte[] IPLVersion { set; get; }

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
                return 0xC5;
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
                // Layout: byte 0 is the code, byte 1 the status, bytes 2 to 4 APLVersion and bytes
                // 5 to 7 IPLVersion.
                Status = _recvData[1];
                // New arrays are made on every parse, so arrays a caller kept from an earlier
                // parse are not overwritten.
                APLVersion = new byte[VERSION_LENGTH];
                IPLVersion = new byte[VERSION_LENGTH];
                System.Buffer.BlockCopy(_recvData, 2, APLVersion, 0, VERSION_LENGTH);
                System.Buffer.BlockCopy(_recvData, 5, IPLVersion, 0, VERSION_LENGTH);
                ret = true;
            }
            catch (System.Exception exp)
            {
                // A telegram shorter than 8 bytes makes a read or BlockCopy throw and lands here.
                // Only the stack trace is written and false is returned, and any field assigned
                // before the failure keeps its new value.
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
            if (_recvData == null)
            {
                return false;
            }

            // FW仕様から受信データサイズ計算
            var resDataSize =
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(Status) +
                Marshal.SizeOf(APLVersion[0]) * APLVersion.Length +
                Marshal.SizeOf(IPLVersion[0]) * IPLVersion.Length;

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
