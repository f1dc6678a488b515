using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// IncomåŠ¹æľžč¨­ćśšćŚŁç­”ăˇăˇă‡ă‚Żăƒ©ăŐă‚ąă‚’čˇŚă„ăľă™ă€‚
    /// </summary>
    public class IncomGroupSettingResponseModel : IResponseModel
    {
        /// <summary>
        /// çµ‚éŚ“çµ?Žśă‚’ĺŹ–ĺľ—ăľăźăŻč¨­ĺ®šă—ăľă™ă€‚
        /// </summary>
        /// <remarks>
        /// 0x00: ć­Łĺ¸¸çµ‚éŚ“
        /// 0x01: ç•°ĺ¸¸çµ‚éŚ“
        /// 0x02: ć­Łĺ¸¸çµ‚éŚ“ďĽ†IncomNoç•Şĺ?…ä¸?Ť?
        /// </remarks>
        /// <value>çµ‚éŚ“çµ?Žś</value>
        public byte Result { get; set; }

        /// <summary>
        /// é€?äżˇĺ‘˝ä»¤ă‚łăĽ?ă‚’ĺŹ–ĺľ—ăľă™ă€‚
        /// </summary>
        /// <value>é€?äżˇĺ‘˝ä»¤ă‚łăĽ?ďĽ€xďĽĽďĽ´ďĽĽ</value>
        public byte Code
        {
            // Fixed response code 0xB4. Validate compares it with the first byte of the reply.
            get
            {
                return 0xB4;
            }
        }

        /// <summary>
        /// é€?äżˇă‚łăĽ?ă‚’č§Łćž?ă—ăľă™ă€‚
        /// </summary>
        /// <param name="_recvData">é€?äżˇĺ—äżˇă‚łăĽ?</param>
        /// <returns>ĺ‡¦ç?†çµ?Žś</returns>
        public bool Parse(byte[] _recvData)
        {
            // Stays false unless byte 1 can be read. A frame shorter than two bytes makes Parse
            // return false instead of throwing.
            bool result = false;

            try
            {
                // Byte 0 is the command code, which Validate checks, so the result sits at byte 1.
                // Call Validate first, since Parse never looks at the code or the length.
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
        /// é€?äżˇă‚łăĽ?ă‚’ć¤śč¨Ľă—ăľă™ă€‚
        /// </summary>
        /// <param name="_recvData">é€?äżˇĺ—äżˇă‚łăĽ?</param>
        /// <returns>ĺ‡¦ç?†çµ?Žś</returns>
        public bool Validate(byte[] _recvData)
        {
            if(_recvData==null)
            {
                return false;
            }

            // Marshal.SizeOf of a byte is 1, so the expected length is 1 (code) + 1 (result) = 2
            // bytes.
            int size = Marshal.SizeOf(Code) +
                Marshal.SizeOf(this.Result);
            // The length must match exactly. Longer frames are rejected as well as shorter ones.
            if (_recvData.Count() != size)
            {
                return false;
            }

            // This runs only after the length check, so byte 0 is known to exist.
            if (Code != _recvData[0])
            {
                return false;
            }

            return true;
        }
    }
}
