using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using WX_CX200.Modules;

namespace WX_CX200.Models
{
    /// <summary>
    /// 送信LOG通知 - DATA
    /// </summary>
    public class LogNotificationModel : INotificationModel
    {

        /// <summary>定数:LOGDATAの長さ(byte)</summary>
        private const int LOGDATA_LENGTH = 16;

        /// <summary>
        /// ログ情報のリスト
        /// </summary>
        public List<byte[]> LogDatas = new List<byte[]>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LogNotificationModel()
        { }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~LogNotificationModel()
        {
            LogDatas.Clear();
            LogDatas = null;
        }

        /// <summary>
        /// 種別コード
        /// </summary>
        public byte Code
        {
            get
            {
                return 0xAE;
            }
        }

        /// <summary>
        /// 受信データ変換(LAN UnitのbyteAry → Model)
        /// </summary>
        /// <param name="_recvData">通信データ</param>
        /// <returns>変換可否</returns>
        public bool Parse(byte[] _recvData)
        {
            var ret = false;

            try
            {
                LogDatas.Clear();

                // The entries are 16-byte records after the 1-byte code. For example, 49 bytes
                // gives (49-1)/16 = 3 records. Trailing bytes short of a full record are ignored.
                var cnt = (_recvData.Count() - Marshal.SizeOf(Code)) / LOGDATA_LENGTH;

                for (var i = 0; i < cnt; i++)
                {
                    var pos = Marshal.SizeOf(Code) + LOGDATA_LENGTH * i;
                    // Each record is copied out, so it does not share the received array.
                    LogDatas.Add(_recvData.Skip(pos).Take(LOGDATA_LENGTH).ToArray());
                }

                ret = true;
            }
            catch (Exception e)
            {
                DebugLogger.Instance.WriteErrorLog(e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// 受信データ検査
        /// </summary>
        /// <param name="_recvData">通信データ</param>
        /// <returns>検査結果</returns>
        public bool Validate(byte[] _recvData)
        {
            if (_recvData == null)
            {
                return false;
            }

            // Only a nonempty message with code 0xAE is required. A 1-byte message parses to an
            // empty list.
            if (_recvData.Length == 0)
            {
                return false;
            }

            if (Code != _recvData[0])
            {
                return false;
            }

            return true;
        }
    }
}
