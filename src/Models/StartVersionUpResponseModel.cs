using System;
using System.Linq;
using System.Runtime.InteropServices;


namespace WX_CX200.Models
{
    /// <summary>
    /// バージョンアップ開始応答のModel
    /// </summary>
    public class StartVersionUpResponseModel : IResponseModel
    {
        /// <summary>
        /// バージョンアップ開始結果
        /// </summary>
        public byte Result { get; set; }

        /// <summary>
        /// コマンド番号
        /// </summary>
        public byte Code
        {
            get
            {
                return 0xC4;
            }
        }

        /// <summary>
        /// 受信データ変換(byteAry → Model)
        /// </summary>
        /// <param name="_recvData">通信データ</param>
        /// <returns>変換可否</returns>
        public bool Parse(byte[] _recvData)
        {
            var ret = false;

            try
            {
                // The message is 2 bytes: code 0xC4, then the result byte.
                Result = _recvData[1];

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
            var length = Marshal.SizeOf(Code)
                    + Marshal.SizeOf(Result);

            // The exact length must be 2 bytes.
            if (_recvData.Count() != length)
            {
                return false;
            }

            // Byte 0 must be 0xC4.
            if (Code != _recvData[0])
            {
                return false;
            }

            return true;
        }
    }
}
