/*
 * Validates and decodes a three-byte reply with code 0xB3 that carries a mode byte followed by a
 * result byte. Validate requires a non-null frame of exactly 3 bytes that starts with 0xB3. Parse
 * takes byte 1 as Mode and byte 2 as Result.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// giĆ¤đ¤qšÖ¤¤¤Ř¤┐üĘ׾ňbÖ¤Ř¤└
    /// </summary>
    public class OperationModeSettingResponseModel : IResponseModel
    {
        /// <summary>
        /// giĆ¤đ¤qšÖ¤„¤Ü¤Ř¤└
        /// </summary>
        /// <value>giĆ</value>
        public byte Mode { get; set; }

        /// <summary>
        /// I²wőv¤đ¤qšÖ¤„¤Ü¤Ř¤└
        /// </summary>
        /// <remarks>
        /// 0x00: ƛžwőv
        /// 0x01: wőv(wővNo.đŃ­Bx5Ó)
        /// 0x02: wővŽĽx
        /// </remarks>
        /// <value>wővÔ</value>
        public byte Result { get; set; }

        /// <summary>
        /// ééäżĄĺ˝äť¤ă˘ăźăĺĺžăăžă™ă
        /// </summary>
        /// <value>ééäżĄĺ˝äť¤ăŚź0x80xB313ż</value>
        public byte Code
        {
            get
            {
                // Validate compares this fixed code with the first byte of the reply.
                return 0xB3;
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
                // The byte order is fixed: Mode comes before Result. On a 2-byte frame, Mode is
                // set before the read of index 2 throws, and Parse returns false.
                this.Mode = _recvData[1];
                this.Result = _recvData[2];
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

            // The expected size is 1 + 1 + 1 = 3 bytes. For example, {0xB3, 0x01, 0x00} passes,
            // while a two-byte reply is rejected.
            int size = Marshal.SizeOf(Code) +
                Marshal.SizeOf(this.Mode) +
                Marshal.SizeOf(this.Result);
            if (_recvData.Count() != size)
            {
                return false;
            }

            // The code is compared only after the length check, so index 0 is sure to exist.
            if (Code != _recvData[0])
            {
                return false;
            }

            return true;
        }
    }
}
