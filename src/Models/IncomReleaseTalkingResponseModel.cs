using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// Incomă®ą]^qăˇăă`ă`XvbqťăNXwăܢžă܍ăő
    /// </summary>
    public class IncomReleaseTalkingResponseModel : IResponseModel
    {
        /// <summary>
        /// I¨űvăžŻăžl¨žlăőă
        /// </summary>
        /// <remarks>
        /// 0x00: łŹwőv
        /// 0x01: ƛžwőv
        /// 0x02: łŹwővTIncomNoečăžăw
        /// 0x03nn: IncomBASEăžwővęřő
        /// </remarks>
        /// <value>Iź/value>
        public byte Result { get; set; }

        /// <summary>
        /// ééäżĄĺ˝äť¤ă˘ăźăĺĺžăăžă™ă
        /// </summary>
        public byte Code
        {
            get
            {
                // Fixed response code 0xCC. A frame whose first byte differs is rejected by
                // Validate.
                return 0xCC;
            }
        }

        /// <summary>
        /// ééäżĄăłăźăč§Łćĺăăžă™ă
        /// </summary>
        /// <param name="_recvData">ééäżĄäżĄăłăź</param>
        /// <returns>Sőž</returns>
        public bool Parse(byte[] _recvData)
        {
            // Returns false only when the frame is too short to hold byte 1.
            bool result = false;

            try
            {
                // Only the single byte at [1] is read. Validate demands a 2-byte frame, so nothing
                // beyond it is parsed.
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

            // Expected length is 1 (code) + 1 (result) = 2, because Marshal.SizeOf of a byte is 1.
            int size = Marshal.SizeOf(Code) +
                Marshal.SizeOf(this.Result);
            // Any other length is rejected, including frames that start with the correct code.
            if (_recvData.Count() != size)
            {
                return false;
            }

            // The code is checked only after the length, so _recvData[0] is in range.
            if (Code != _recvData[0])
            {
                return false;
            }

            return true;
        }
    }
}
