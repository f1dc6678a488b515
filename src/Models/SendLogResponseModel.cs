/*
 * Parses the 8-byte response with code 0xAF. Byte 1 is the status, bytes 2–3 are a little-endian
 * log count, and bytes 4–7 are a little-endian time counter. Besides filling its own properties, a
 * successful Parse stores the counter in ManagementDataModel.Instance.CUInfo.LogCounter and stamps
 * LogDataModel.Instance.LogBaseTime with the local time. Each response therefore re-pairs the
 * device counter with the PC clock. Validate checks the exact length and the code and should run
 * first.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// 送信LOG取得応答のModel
    /// </summary>
    public class SendLogResponseModel : IResponseModel
    {
        /// <summary>
        /// LAN Unitの送信ログ処理ステータス
        /// </summary>
        public byte Status { get; set; }

        /// <summary>
        /// 取得できた送信ログ数
        /// </summary>
        public ushort LogCount { get; set; }

        /// <summary>
        /// LAN Unit時刻
        /// </summary>
        public uint TimeCounter { get; set; }

        /// <summary>
        /// コマンド番号
        /// </summary>
        public byte Code
        {
            get
            {
                return 0xAF;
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
                // LAN Unitの送信ログ処理ステータス
                Status = _recvData[1];

                // 取得できた送信ログ数
                byte[] lengthData = _recvData.Skip(2).Take(2).ToArray();
                // The count is little-endian on the wire. For example, 0x2C 0x01 gives 300.
                if (BitConverter.IsLittleEndian == false)
                {
                    Array.Reverse(lengthData);
                }
                LogCount = BitConverter.ToUInt16(lengthData, 0);

                // LAN Unit時刻
                byte[] counData = _recvData.Skip(4).Take(4).ToArray();
                if (BitConverter.IsLittleEndian == false)
                {
                    Array.Reverse(counData);
                }
                // For example, bytes 0x10 0x27 0x00 0x00 give 10000.
                TimeCounter = BitConverter.ToUInt32(counData, 0);

                // The shared values are written only after both fields have been decoded, so a
                // short array throws before any shared state changes.
                Models.ManagementDataModel.Instance.CUInfo.LogCounter = TimeCounter;

                // DateTime.Now is local time, taken when the response is parsed rather than when
                // the device produced the counter.
                Models.LogDataModel.Instance.LogBaseTime = DateTime.Now;

                ret = true;
            }

            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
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


            // The expected length is 1 + 1 + 2 + 4 = 8 bytes.
            var length = Marshal.SizeOf(Code)
                    + Marshal.SizeOf(Status)
                    + Marshal.SizeOf(LogCount)
                    + Marshal.SizeOf(TimeCounter);

            if (_recvData.Count() != length)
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
