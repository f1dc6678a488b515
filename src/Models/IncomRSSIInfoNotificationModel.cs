/*
 * Decodes a notification frame with code 0xA3 that carries a CS number and ten RSSI status bytes,
 * one per Incom. Validate accepts only a non-null frame of exactly 12 bytes (1 code + 1 CSNo + 10
 * statuses) whose first byte is 0xA3. Parse then copies byte 1 into CSNo and bytes 2 to 11 into
 * IncomRSSI. Parse reads by position without checking the code or length, so a frame should pass
 * Validate first.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// Incomă®ą°ú/păŇ?ďĽÍůăNXwăܢžă܍ăő
    /// </summary>
    public class IncomRSSIInfoNotificationModel : INotificationModel
    {
        /// <summary>
        /// This single count sets both the size of the RSSI array and the expected frame length.
        /// </summary>
        private const int RSSISTATUS_NUM = 10;

        /// <summary>
        /// nűő𩀡č°ŽĺĺžĺĺžăľăăŻč¨ĺŽăăžă™ă
        /// </summary>
        /// <remarks>
        /// 0x00～0x0A
        /// </remarks>
        /// <value>nűő𩀡°</value>
        public byte CSNo { get; set; }

        /// <summary>
        /// Incomă®ą°ú/păŇ?č°ŽĺĺžĺĺžăľăăŻč¨ĺŽăăžă™ă
        /// </summary>
        /// <remarks>
        /// 0:RSSIă˝ça¨Ľă]Zś
        /// 1:RSSIă˝ça¨Ľă wőv
        /// 2:RSSIă˝ça¨Ľă ƛžwőv
        /// 3:RSSIă˝ça¨Ľă wőv¨Ľä˛]Zś
        /// 4:RSSIă˝ça¨Ľă ƛžwőv¨Ľä˛]Zś
        /// </remarks>
        /// <value>Incomă®ą°ú/păŇ?</value>
        public byte[] IncomRSSI { get; set; }

        /// <summary>
        /// ž^
        /// </summary>
        public IncomRSSIInfoNotificationModel()
        {
            // The array is created here because Validate reads its Length and its element 0 even
            // before any Parse.
            IncomRSSI = new byte[RSSISTATUS_NUM];
        }

        /// <summary>
        /// ééäżĄĺ˝äť¤ă˘ăźăĺĺžăăžă™ă
        /// </summary>
        public byte Code
        {
            get
            {
                // Notification code 0xA3.
                return 0xA3;
            }
        }

        /// <summary>
        /// ééäżĄăłăźăč§Łćĺăăžă™ă
        /// </summary>
        /// <param name="_recvData">ééäżĄäżĄăłăź</param>
        /// <returns>Sőž</returns>
        public bool Parse(byte[] _recvData)
        {
            bool result = false;

            try
            {
                this.CSNo = _recvData[1];
                // Index 0 reads frame byte 2 and index 9 reads byte 11. Values are written into
                // the existing array. On a short frame the IndexOutOfRangeException is caught and
                // Parse returns false, but the entries written before the failure keep their new
                // values.
                for (int idx = 0; idx < RSSISTATUS_NUM; idx++ )
                {
                    this.IncomRSSI[idx] = _recvData[2 + idx];
                }
                result = true;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// ééäżĄăłăź`Ľ,0j^.
        /// </summary>
        /// <param name="_recvData">ééäżĄäżĄăłăź</param>
        /// <returns>Sőž</returns>
        public bool Validate(byte[] _recvData)
        {
            if(_recvData==null)
            {
                return false;
            }

            // The sum is 1 + 1 + (1 × 10) = 12 bytes, since Marshal.SizeOf of a byte is 1.
            int size = Marshal.SizeOf(Code) +
                Marshal.SizeOf(this.CSNo) +
                (Marshal.SizeOf(this.IncomRSSI[0]) * this.IncomRSSI.Length);
            if (_recvData.Count() != size)
            {
                return false;
            }

            // The code is only compared after the length matches, so a 12-byte frame with another
            // code is still rejected.
            if (Code != _recvData[0])
            {
                return false;
            }

            return true;
        }
    }
}
