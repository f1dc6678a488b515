/*
 * Builds a two-byte command frame made of code 0x82 followed by the Mode byte set by the caller.
 */
using System;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// giĆ¤đ¤qšÖ¤¤¤Ř¤┐üĘ׾ňbÖ¤Ř¤└
    /// </summary>
    internal class OperationModeSettingCommandModel : ICommandModel
    {
        /// <summary>
        /// giĆ¤đ¤qšÖ¤„¤Ü¤Ř¤└
        /// </summary>
        /// <value>giĆ</value>
        public byte Mode { get; set; }

        /// <summary>
        /// ééäżĄĺ˝äť¤ă˘ăźăĺĺžăăžă™ă
        /// </summary>
        public byte Code
        {
            get
            {
                return 0x82;
            }
        }

        /// <summary>
        /// ééäżĄăłăźăč¨­ĺŽăăžă™ă
        /// </summary>
        /// <returns>ééäżĄăłăź</returns>
        public byte[] CreateData()
        {
            // The length is 1 + 1 = 2. For example, Mode 1 gives the frame {0x82, 0x01}.
            byte[] newData = new byte[Marshal.SizeOf(Code) + Marshal.SizeOf(this.Mode)];
            try
            {
                newData[0] = Code;
                newData[1] = this.Mode;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
                // Null is returned instead of a partial frame if filling it throws.
                newData = null;
            }
            return newData;
        }
    }
}
