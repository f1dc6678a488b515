/*
 * Decodes the 15-byte telegram that begins with 0xA9 into a number byte, a status byte, a
 * five-byte DECTID, two three-byte version arrays and a trailing PHS detection status byte.
 * Validate checks only the exact length and the leading code byte. Parse copies from fixed offsets
 * without checking anything, so the two run in that order, as the sequence loop calls them.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    public class CSConnectNotificationModel : INotificationModel
    {
        #region 定数
        /// <summary>
        /// These lengths set both the array sizes and the offsets Parse uses: the DECTID takes
        /// bytes 3 to 7, which puts the two versions at bytes 8 and 11.
        /// </summary>
        private const int DECTID_LENGTH = 5; // DECTID長
        private const int VERSION_LENGTH = 3; // バージョン長
        #endregion 定数

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CSConnectNotificationModel()
        {
            // バージョンの初期化
            CSDectId = new byte[DECTID_LENGTH]; // CSのDECTID
            BBICVersion = new byte[VERSION_LENGTH]; // BBICバージョン
            FPGAVersion = new byte[VERSION_LENGTH]; // FPGAバージョン
        }
        #endregion コンストラクタ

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
        /// CSのDECTID
        /// </summary>
        /// <value></value>
        public byte[] CSDectId { set; get; }

        /// <summary>
        /// BBICバージョン
        /// </summary>
        /// <value></value>
        public byte[] BBICVersion { set; get; }

        /// <summary>
        /// FPGAバージョン
        /// </summary>
        /// <value></value>
        public byte[] FPGAVersion { set; get; }

        /// <summary>
        /// PHS移行検出ステータス
        /// </summary>
        /// <value></value>
        public byte PHSDetectionStatus { set; get; }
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
                return 0xA9;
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
                // Layout: [0] code, [1] CSNo, [2] Status, [3..7] DECTID, [8..10] BBIC, [11..13]
                // FPGA, [14] PHS status. The final read of byte 14 is the one that needs all 15
                // bytes.
                CSNo = _recvData[1];
                Status = _recvData[2];
                // Fresh arrays are made on each parse, so arrays a caller still holds from a
                // previous parse stay unchanged.
                CSDectId = new byte[DECTID_LENGTH];
                BBICVersion = new byte[VERSION_LENGTH];
                FPGAVersion = new byte[VERSION_LENGTH];
                System.Buffer.BlockCopy(_recvData, 3, CSDectId, 0, DECTID_LENGTH);
                System.Buffer.BlockCopy(_recvData, 8, BBICVersion, 0, VERSION_LENGTH);
                System.Buffer.BlockCopy(_recvData, 11, FPGAVersion, 0, VERSION_LENGTH);
                PHSDetectionStatus = _recvData[14];
                ret = true;
            }
            catch (System.Exception exp)
            {
                // Input that is too short makes a read or copy throw. Only the trace is written,
                // false is returned, and fields set before the failure keep their new values.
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
            // The expected size is the sum of the field sizes, 1 + 1 + 1 + 5 + 3 + 3 + 1 = 15
            // bytes. A null telegram fails here, before any array is touched.
            if (_recvData == null)
            {
                return false;
            }

            // FW仕様から受信データサイズ計算
            var resDataSize =
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(CSNo) +
                Marshal.SizeOf(Status) +
                Marshal.SizeOf(CSDectId[0]) * CSDectId.Length +
                Marshal.SizeOf(BBICVersion[0]) * BBICVersion.Length +
                Marshal.SizeOf(FPGAVersion[0]) * FPGAVersion.Length +
                Marshal.SizeOf(PHSDetectionStatus);

            // 受信データサイズチェック
            if (_recvData.Count() != resDataSize)
            {
                return false;
            }

            // Code一致チェック
            if (Code != _recvData[0])
            {
                // Code is compared after the length check, so a 15-byte telegram with a different
                // leading byte is rejected here.
                return false;
            }

            return true;
        }
        #endregion メソッド
    }
}
