/*
 * Builds a command frame of one byte, code 0x84, with no parameters after it.
 */
using System;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// ȂŚƼŢ¤đţ½ķŢľ˛řóւăăăăăőŽb¤´čÖĆ¤đ›Ŕ¤¤¤ÜŽŇ¤¤
    /// </summary>
    internal class InitializeSettingCommandModel : ICommandModel
    {
        /// <summary>
        /// ĽđߡܤÖç¤üÉ¤ň؞Ƽ¤ËÝÇÜŽŇ¤¤
        /// </summary>
        /// <value>ĽđߡܤÖç¤üÉ¤0x84</value>
        public byte Code
        {
            get
            {
                return 0x84;
            }
        }

        /// <summary>
        /// ĽđߡܤÖç¤üÈ¤äÖç¤¤¤đďĄŠĄŕ¤ëÜŽŇ¤¤
        /// </summary>
        /// <returns>ĽđߡܤÖç¤üÈ¤äÖç¤¤¤Ė¤ÆÀŋ¤¤¤¤©</returns>
        public byte[] CreateData()
        {
            // Marshal.SizeOf of a byte is 1, so the frame holds exactly the code byte.
            byte[] newData = new byte[Marshal.SizeOf(Code)];
            try
            {
                newData[0] = Code;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
                // Null tells the caller that no frame was built.
                newData = null;
            }
            return newData;
        }
    }
}
