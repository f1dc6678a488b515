/*
 * Checks and decodes a two-byte reply with code 0xCA. Validate rejects null, any length other than
 * 2, and any other first byte. Parse stores the second byte in Result without checking anything
 * itself.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// ȂŚƼŢ¤đţ½ķŢľ˛řóւăăăăăňČŮ¤ɤőŽb¤´
    /// </summary>
    public class InitializeSettingResponseModel : IResponseModel
    {
        /// <summary>
        /// ăăăăńŔîŽîŽ¤Ň¤čňŤ˝ňˇË¤Ů¤ËÝÇÜŽŇ¤¤
        /// </summary>
        /// <remarks>
        /// 0x00: ȟŹĽŤˡŢˡ²
        /// 0x01: ŔŮˡąĽŤˡŢˡ²
        /// </remarks>
        /// <value>ăăăăńŔîŽîŽ¤Ň¤čňŤ˝ňˇÚ</value>
        public byte Result { get; set; }

        /// <summary>
        /// ĽđߡܤÖç¤üÉ¤ň؞Ƽ¤ËÝÇÜŽŇ¤¤
        /// </summary>
        public byte Code
        {
            get
            {
                // This is the value Validate compares against byte 0 of the reply.
                return 0xCA;
            }
        }

        /// <summary>
        /// ĽđߡܤÖç¤üÉ¤ň¸«Žĺ¤Ë¤ÜŽŇ¤¤
        /// </summary>
        /// <param name="_recvData">ĽđߡܤÖç¤üÉ¤ȯäÖç¤¤¤Ė</param>
        /// <returns>¸«Žĺ˛¤Ň¤čňŤ˝ňˇÚ</returns>
        public bool Parse(byte[] _recvData)
        {
            bool result = false;

            try
            {
                // Only index 1 is read. A frame of 0 or 1 bytes throws, the exception is caught,
                // and Parse returns false with Result unchanged.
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
        /// ĽđߡܤÖç¤üÉ¤ň¸«ŽþÓ¤Ë¤ÜŽŇ¤¤
        /// </summary>
        /// <param name="_recvData">ĽđߡܤÖç¤üÉ¤ȯäÖç¤¤¤Ė</param>
        /// <returns>¸«Žĺ˛¤Ň¤čňŤ˝ňˇÚ</returns>
        public bool Validate(byte[] _recvData)
        {
            if(_recvData==null)
            {
                return false;
            }

            // The expected size is 1 + 1 = 2, so a longer frame is rejected even when its first
            // byte is 0xCA.
            int size = Marshal.SizeOf(Code) +
                Marshal.SizeOf(this.Result);
            if (_recvData.Count() != size)
            {
                return false;
            }

            // This check runs only after the length matches, so it reads an index that is sure to
            // exist.
            if (Code != _recvData[0])
            {
                return false;
            }

            return true;
        }
    }
}
