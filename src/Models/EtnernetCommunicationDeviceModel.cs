/*
 * Opens a TCP connection to a host and port taken from the application configuration, then
 * exchanges raw byte frames over that connection's network stream. Open must succeed before Send
 * or Receive, because both use the stream that Open stores. Close releases the stream, then the
 * client, and nulls both, so Open can be called again afterwards. Receive returns only data
 * already buffered and returns 0 when nothing is waiting. Send writes the whole buffer. Both log a
 * timestamped hex dump through Trace.
 */
using System;
using System.Linq;
using System.Net.Sockets;

namespace WX_CX200.Models
{
    /// <summary>
    /// č¨­ĺ®šTOOLé?ŁçµĄç”¨ă?Ťă‚·ăѓ?ă‚Żăѓ©ă‚№ă‚’čˇŚă„ăľă™ă€‚
    /// </summary>
    public class EtnernetCommunicationDeviceModel : ICommunicationDeviceModel
    {
        /// <summary>
        /// This default and the port default below are overwritten from configuration on every
        /// Open, so they only hold until the first Open.
        /// </summary>
        private string _HostName = "127.0.0.1";
        private int _Port = 4000;
        private TcpClient _Com;
        private NetworkStream _Stream;

        /// <summary>
        /// ć?ĄçĄšăčéšă»čĽ¶ç¤–éŤŞće? 
        /// </summary>
        public void Close()
        {
            if (this._Stream != null)
            {
                // The stream is closed before the client that owns it, and each field is nulled so
                // that a second Close does nothing.
                this._Stream.Close();
                this._Stream = null;
            }
            if (this._Com != null)
            {
                this._Com.Close();
                this._Com = null;
            }
        }

        /// <summary>
        /// ć?ĄéˇéÁŻiéŞć§ 
        /// </summary>
        /// <returns>ć?ĄéˇéÁŻçµ?Ąś</returns>
        public bool Open()
        {
            try
            {
                // Host and port are read again on each Open, so a configuration change takes
                // effect at the next Open.
                this._HostName = AppConfigModel.Instance.DebugEthernetHost;
                this._Port = AppConfigModel.Instance.DebugEthernetPort;
                // The TcpClient constructor connects at once. An unknown host or a refused
                // connection throws here, and Open returns false with no client kept.
                this._Com = new TcpClient(this._HostName, this._Port);
                // A 500 ms limit applies to blocking reads on this socket.
                this._Com.ReceiveTimeout = 500;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
                return false;
            }
            if (this._Com != null)
            {
                try
                {

                    // The stream is only fetched after the client is connected. If fetching it
                    // fails, Open returns false, but the connected client stays in the client
                    // field.
                    this._Stream = this._Com.GetStream();
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(e.StackTrace);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// é€?äżˇäżťĺ?, τ°ťă :ć ĺ·Ą 
        /// </summary>
        /// <param name="_data">é€?äżˇăµăłă</param>
        /// <returns>é€?äżˇăµă€ă‚ş ďĽ?1:éŚ–ć?ďĽ?</returns>
        public int Receive(ref byte[] _data)
        {
            int result = 0;
            try
            {
                // Checking DataAvailable first means Read is only called when bytes are already
                // buffered. When no bytes are waiting, the method returns 0 straight away instead
                // of waiting.
                if (this._Stream.DataAvailable)
                {
                    // Read may return fewer bytes than a full frame. The caller's buffer length
                    // caps how many bytes are taken in one call.
                    result = this._Stream.Read(_data, 0, _data.Count());
                    // Only the first result bytes are dumped, not the whole buffer. For example, 2
                    // bytes read into a 64-byte buffer logs two hex pairs.
                    System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "RecvData:" + BitConverter.ToString(_data, 0, result));
                }
            }
            catch (TimeoutException)
            {
                //Nop
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
                // -1 separates a failure, including a call made before Open while the stream is
                // still null, from the 0 that means no data.
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// é€?äżˇäżťĺ?, τ°ťă :ć ĺ·Ą 
        /// </summary>
        /// <param name="_data">é€?äżˇăµăłă</param>
        /// <returns>é€?äżˇćć? ?0:ć? </returns>
        public int Send(byte[] _data)
        {
            int result = 0;
            try
            {

                this._Stream.Write(_data, 0, _data.Count());
                System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "SendData:" + BitConverter.ToString(_data, 0, _data.Length));
                // The return value is the full buffer length once Write succeeds, and 0 if any
                // exception was caught.
                result = _data.Count();
            }
            catch (TimeoutException)
            {
                //Nop
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
            }
            return result;
        }
    }
}
