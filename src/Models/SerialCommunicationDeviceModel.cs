/*
 * Wraps one SerialPort used as the communication device. Open closes any existing port and then
 * opens a new one with fixed settings. Receive and Send work on that port until Close disposes it
 * and clears the field. Receive returns the byte count read, 0 on a read timeout and -1 on any
 * other error. Send returns the full length written, or 0. Before Open, or after Close, com is
 * null. The resulting exception is caught by the general handlers, so Receive returns -1 and Send
 * returns 0.
 */
using System;
using System.IO.Ports;
using System.Linq;

namespace WX_CX200.Models
{
    /// <summary>
    /// シリアル通信用通信デバイスクリエイター
    /// </summary>
    public class SerialCommunicationDeviceModel : ICommunicationDeviceModel
    {
        #region 内部クラス

        /// <summary>
        /// シリアル通信用パラメータ
        /// </summary>
        public class SerialCommunicationParameter
        {
            /// <summary>ポート名</summary>
            public string PortName = string.Empty;
            /// <summary>ボーレート</summary>
            public int BaudRate = -1;
            /// <summary>パリティ</summary>
            public Parity Parity;
            /// <summary>データ長(7 or 8)</summary>
            public int DataBits = -1;
            /// <summary>ストップビット</summary>
            public StopBits StopBits;
            /// <summary>フロー制御</summary>
            public Handshake Handshake;
            /// <summary>受信タイムアウト(ms)</summary>
            public int ReadTimeout = -1;
            /// <summary>送信タイムアウト(ms)</summary>
            public int WriteTimeout = -1;
        }

        #endregion 内部クラス

        /// <summary>
        /// Null until Open runs, and set back to null by Close.
        /// </summary>
        private SerialPort com;

        /// <summary>
        /// 通信デバイスのクローズ
        /// </summary>
        public void Close()
        {
            try
            {
                if (com != null)
                {
                    // Only an open port is closed, but the port is disposed either way, including
                    // one whose Open failed.
                    if (com.IsOpen == true)
                    {
                        com.Close();
                    }
                    com.Dispose();
                    com = null;
                }                
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// 通信デバイスのオープン
        /// </summary>
        /// <returns>オープン可否</returns>
        public bool Open()
        {
            var ret = false;

            // Reopening releases the previous port first, so at most one port is held.
            Close();

            com = new SerialPort();
            
            // The port comes from AppConfigModel.DebugSerialPort; the rest is fixed here: 115200
            // baud, 8N1, no flow control, 500 ms read timeout and 5000 ms write timeout.
            // SerialCommunicationParameter is not used.
            com.PortName = AppConfigModel.Instance.DebugSerialPort;
            com.BaudRate = 115200;
            com.Parity = Parity.None;
            com.DataBits = 8;
            com.StopBits = StopBits.One;
            com.Handshake = Handshake.None;
            com.ReadTimeout = 500;
            com.WriteTimeout = 5000;

            try
            {
                com.Open();
                // True only when SerialPort.Open does not throw. An unknown or busy port name is
                // traced here and makes Open return false.
                ret = true;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
            }

            return ret;
        }

        /// <summary>
        /// 通信デバイスからの受信処理
        /// </summary>
        /// <param name="_data">受信データ格納領域</param>
        /// <returns>受信データ数</returns>
        public int Receive(ref byte[] _data)
        {
            var length = 0;
            try
            {
                // Read blocks until at least one byte is available or the 500 ms ReadTimeout
                // expires. It returns at most the buffer length, and often fewer bytes than that.
                length = com.Read(_data, 0, _data.Count());
                // Logs only the bytes that were actually read, not the whole buffer.
                System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "RecvData:" + BitConverter.ToString(_data, 0, length));
            }
            catch (TimeoutException)
            {
                //特になし
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
                // -1 distinguishes a device error from a timeout, which leaves the count at 0.
                length = -1;
            }

            return length;
        }

        /// <summary>
        /// 通信デバイスへの送信処理
        /// </summary>
        /// <param name="_data">送信データ</param>
        /// <returns>送信データ数</returns>
        public int Send(byte[] _data)
        {
            // Stays 0 on a write timeout or any other error, which is only traced.
            int result = 0;
            try
            {
                // Write blocks until all bytes are handed over or the 5000 ms WriteTimeout
                // expires.
                com.Write(_data, 0, _data.Count());
                System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "SendData:" + BitConverter.ToString(_data, 0, _data.Length));
                // The full length is reported only after Write returns.
                result = _data.Count();
            }
            catch (TimeoutException)
            {
                //特になし
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
            }
            return result;
        }
    }
}
