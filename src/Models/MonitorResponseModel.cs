/*
 * Validates and decodes a two-byte reply with code 0xB5 that carries a single result byte.
 * Validate checks for null, a length of 2 and the code, and Parse copies byte 1 into Result.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// uSđÖ¤Ň¤čňŤ˝ňˇË¤đ通Ř¤ËÜŃ¤¤¤Ř¤└
    /// </summary>
    public class MonitorResponseModel : IResponseModel
    {
        /// <summary>
        /// uSớxwőv¤đ¤qšÖ¤„¤Ü¤Ř¤└
        /// </summary>
        /// <remarks>
        /// 0x00: ƛžwőv
        /// 0x01: wőv
        /// </remarks>
        /// <value>uSĘxwőv</value>
        public byte Result { get; set; }

        /// <summary>
        /// ééäżĄĺ˝äť¤ă˘ăźăĺĺžăăžă™ă
        /// </summary>
        /// <value>ééäżĄĺ˝äť¤ăŚź0x80xB513ż</value>
        public byte Code
        {
            get
            {
                // This fixed code is matched against byte 0 in Validate.
                return 0xB5;
            }
        }

        /// <summary>
        /// Parse reads only index 1 and trusts Validate to have checked the length and the code. An
        /// out-of-range read is caught and returns false.
        /// </summary>
        public bool Parse(byte[] _recvData)
        {
            bool result = false;

            try
            {
                this.Result = _recvData[1];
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

            // The expected size is 1 + 1 = 2, because each Marshal.SizeOf of a byte is 1.
            int size = Marshal.SizeOf(Code) +
                Marshal.SizeOf(this.Result);
            if (_recvData.Count() != size)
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
