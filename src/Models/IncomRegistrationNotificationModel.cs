/*
 * Decodes a registration notification frame with code 0xA5 that carries a CS number, an Incom
 * number and a 5-byte DECT ID. Validate requires a non-null frame of exactly 8 bytes that starts
 * with 0xA5. Parse puts bytes 1 and 2 into CSNo and IncomNo and copies bytes 3 to 7 into
 * IncomeDectId.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// Incomç™»éŚČé€?çźĄă‚·ăѓ?ă‚Żăѓ©ă‚№ă‚’čˇŚă„ăľă™ă€‚
    /// </summary>
    public class IncomRegistrationNotificationModel : INotificationModel
    {
        /// <summary>
        /// The DECT ID length drives the array allocation, the copy count and the expected frame
        /// size.
        /// </summary>
        private const int DECTID_LENGTH = 5;
        public byte CSNo { get; set; }
        public byte IncomNo { get; set; }
        public byte[] IncomeDectId { get; set; }

        /// <summary>
        /// ă‚łă‚łăѓźăѓ??
        /// </summary>
        public IncomRegistrationNotificationModel()
        {
            // This allocation lets Validate read IncomeDectId[0] and its Length before the first
            // Parse.
            IncomeDectId = new byte[DECTID_LENGTH];
        }

        /// <summary>
        /// é€?äżˇĺ‘˝ä»¤ă‚łăĽ?ă‚’ĺŹ–ĺľ—ăľă™ă€‚
        /// </summary>
        /// <value>é€?äżˇĺ‘˝ä»¤ă‚łăĽ?ďĽ€xďĽĽďĽ¤ďĽĽ</value>
        public byte Code
        {
            get
            {
                // Notification code 0xA5.
                return 0xA5;
            }
        }

        /// <summary>
        /// é€?äżˇă‚łăĽ?ă‚’č§Łćž?ă—ăľă™ă€‚
        /// </summary>
        /// <param name="_recvData">é€?äżˇĺ—äżˇă‚łăĽ?</param>
        /// <returns>ĺ‡¦ç?†çµ?Žś</returns>
        public bool Parse(byte[] _recvData)
        {
            bool result = false;

            try
            {
                this.CSNo = _recvData[1];
                this.IncomNo = _recvData[2];
                // A new array is made on each parse, so an array a caller kept from an earlier
                // parse keeps its old bytes.
                this.IncomeDectId = new byte[DECTID_LENGTH];
                // A frame shorter than 8 bytes makes BlockCopy throw, and Parse returns false.
                // CSNo and IncomNo have already been overwritten by then.
                Buffer.BlockCopy(_recvData, 3, this.IncomeDectId, 0, DECTID_LENGTH);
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
            if (_recvData == null)
            {
                return false;
            }

            // The sum is 1 + 1 + 1 + (1 × 5) = 8 bytes.
            int size =  Marshal.SizeOf(Code) +
                        Marshal.SizeOf(this.CSNo) +
                        Marshal.SizeOf(this.IncomNo) +
                        (Marshal.SizeOf(this.IncomeDectId[0]) * this.IncomeDectId.Length);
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
