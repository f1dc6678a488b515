using System;
using System.Linq;


namespace WX_CX200.Models
{
    /// <summary>
    /// 空調室外機へのテストコマンド応答
    /// </summary>
    public class TestResponseModel : IResponseModel
    {
        /// <summary>
        /// ASCⅡのデータ
        /// </summary>
        public byte[] ASCResponse { get; set; }

        /// <summary>
        /// コマンド番号
        /// </summary>
        public byte Code
        {
            get
            {
                return 0xB0;
            }
        }

        /// <summary>
        /// 受信データ変換(LAN UnitのbyteAry → Model)
        /// </summary>
        /// <param name="_recvData">通信データ</param>
        /// <returns>変換可否結果</returns>
        public bool Parse(byte[] _recvData)
        {
            var ret = false;

            try
            {
                // Everything after the code byte is taken as the response. A 1-byte message gives
                // an empty array.
                ASCResponse = new byte[_recvData.Count() - 1];
                System.Buffer.BlockCopy(_recvData, 1, ASCResponse, 0, _recvData.Count() - 1);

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

            // Only a nonempty message with code 0xB0 is required. There is no fixed length.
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
