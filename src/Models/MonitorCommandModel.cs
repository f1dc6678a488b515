using System;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// uSÖ¤ň>ŢĹ¤ËÜŃ¤─
    /// </summary>
    internal class MonitorCommandModel : ICommandModel
    {
        /// <summary>
        /// ąD­uŐÚ¤đ¤qšÖ¤„¤Ü¤Ř¤└
        /// </summary>
        /// <value>ąD­uŐÚ</value>
        public byte CSNo { get; set; }

        /// <summary>
        /// uSđÖ¤Ň¤čňŤ˝ňˇË¤đ¤qšÖ¤„¤Ü¤Ř¤└
        /// </summary>
        /// <remarks>
        /// 0x00: ŽťˡŘˡÔˡ°uS
        /// 0x01: uSðƛžwőv
        /// </remarks>
        /// <value>uSđÖ¤Ň¤čňŤ˝ňˇÚ</value>
        public byte Status { get; set; }

        /// <summary>
        /// uSp¤đ¤qšÖ¤„¤Ü¤Ř¤└
        /// </summary>
        /// <remarks>
        /// 0x00: 101_¤đăSÖ
        /// 0x01: 5óuSżčÀ¤ËÜŃ¤─
        /// </remarks>
        /// <value>uSp</value>
        public byte Target { get; set; }

        /// <summary>
        /// ééäżĄĺ˝äť¤ă˘ăźăĺĺžăăžă™ă
        /// </summary>
        public byte Code
        {
            get
            {
                // Command code 0x88.
                return 0x88;
            }
        }

        /// <summary>
        /// ééäżĄăłăźăč¨­ĺŽăăžă™ă
        /// </summary>
        /// <returns>ééäżĄăłăź</returns>
        public byte[] CreateData()
        {
            // Frame of 4 bytes: code, CSNo, Status, Target, in that order.
            byte[] newData = new byte[
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(this.CSNo) +
                Marshal.SizeOf(this.Status) +
                Marshal.SizeOf(this.Target)];
            try
            {
                newData[0] = Code;
                newData[1] = this.CSNo;
                newData[2] = this.Status;
                newData[3] = this.Target;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
                // Null return marks failure.
                newData = null;
            }
            return newData;
        }
    }
}
