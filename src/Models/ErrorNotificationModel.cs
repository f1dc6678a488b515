/*
 * Decodes the 18-byte error notification that starts with 0xAD into a status byte, a 32-bit
 * occurrence counter, an ID byte and an 11-byte detail array. Validate derives the size from the
 * field sizes, counting 4 bytes for the UInt32 counter. Parse reads each field from its fixed
 * offset and reads the counter as little-endian whatever the host byte order.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    public class ErrorNotificationModel : INotificationModel
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ErrorNotificationModel()
        {
            // Validate takes its expected length from this array, so the 11 bytes must exist
            // before it runs.
            Error = new byte[11]; // エラー詳細
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~ErrorNotificationModel() {
            Error = null;
        }
        #endregion コンストラクタ

        #region プロパティ
        /// <summary>
        /// 処理ステータス
        /// </summary>
        /// <value></value>
        public byte Status { set; get; }

        /// <summary>
        /// エラー発生回数
        /// </summary>
        /// <value></value>
        public UInt32 Counter { set; get; }

        /// <summary>
        /// エラーID
        /// </summary>
        /// <value></value>
        public byte ID { set; get; }

        /// <summary>
        /// エラー詳細
        /// </summary>
        /// <value></value>
        public byte[] Error { set; get; }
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
                return 0xAD;
            }
        }
        #endregion コマンド/レスポンスコード

        #region メソッド

        /// <summary>
        /// 受信データ解析
        /// </summary>
        /// <param name="_recvData">受信データ</param>
        /// <returns>成功時：true 失敗時：false</returns>
        /// <remarks>
        /// 受信データからプロパティへの値設定を実施します。
        /// </remarks>
        public bool Parse(byte[] _recvData)
        {
            bool ret = false;
            try
            {
                // 解析
                Status = _recvData[1];
                // Layout: [0] code, [1] Status, [2..5] Counter, [6] ID, [7..17] Error details.
                var counterBytes = _recvData.Skip(2).Take(4).ToArray();
                // On a big-endian host the four bytes are reversed so that BitConverter, which
                // uses native order, still reads them as little-endian.
                if(!BitConverter.IsLittleEndian) // Little Endianでなければ
                {
                    Array.Reverse(counterBytes); // 逆順変換
                }
                // For counter bytes {0x01, 0x00, 0x00, 0x00}, Counter becomes 1.
                Counter = BitConverter.ToUInt32(counterBytes,0);
                ID = _recvData[6];
                Error = new byte[11];
                System.Buffer.BlockCopy(_recvData, 7, Error, 0, Error.Length);
                ret = true;
            }
            catch (System.Exception exp)
            {
                // On a short array the failing read or copy lands here. False is returned, and any
                // field already set keeps its new value.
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
        /// ・FW仕様に従って受信データサイズを計算し、妥当ではあれば正常に動作することはメソッドの仕様上から保証します。<br />
        /// 本メソッドの仕様上から異常が発生することはありませんので、より安全に使用するため、もし発動した場合は詳しく調査してください。
        /// </remarks>
        public bool Validate(byte[] _recvData)
        {
            // The expected length is 1 + 1 + 4 + 1 + 11 = 18 bytes, and Marshal.SizeOf of the
            // UInt32 counter supplies the 4.
            if (_recvData == null)
            {
                return false;
            }

            // FW仕様から受信データサイズ計算
            var resDataSize =
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(Status) +
                Marshal.SizeOf(Counter) +
                Marshal.SizeOf(ID) +
                Marshal.SizeOf(Error[0]) * Error.Length;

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
