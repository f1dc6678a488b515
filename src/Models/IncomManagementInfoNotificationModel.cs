using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// Incomç®ˇçђ†ć…?ĺ ±é€?çźĄă‚·ăѓ?ă‚Żăѓ©ă‚№ă‚’čˇŚă„ăľă™ă€‚
    /// </summary>
    public class IncomManagementInfoNotificationModel : INotificationModel
    {
        /// <summary>
        /// ĺŚşćŚ‰ĺŹ·ă‚’ĺŹ–ĺľ—ăľăźăŻč¨­ĺ®šă—ăľă™ă€‚
        /// </summary>
        /// <remarks>
        /// 0x00～0x0A
        /// </remarks>
        /// <value>ĺŚşćŚ‰ĺŹ·</value>
        public byte CSNo { get; set; }

        /// <summary>
        /// Incomç•Şĺ?·ă‚’ĺŹ–ĺľ—ăľăźăŻč¨­ĺ®šă—ăľă™ă€‚
        /// </summary>
        /// <remarks>
        /// 0x01～0x0D
        /// </remarks>
        /// <value>Incomç•Şĺ?·</value>
        public byte IncomNo { get; set; }

        /// <summary>
        /// č?·ĺŠ¨ćści‹µă‚’ĺŹ–ĺľ—ăľăźăŻč¨­ĺ®šă—ăľă™ă€‚
        /// </summary>
        /// <remarks>
        /// 0:RSSIă‚ĽăѓłăѓĽă‚µćŁŠĺ‡şĺ‰Ťă®çŠ¶ć…‹
        /// 1:RSSIă‚ĽăѓłăѓĽă‚µć­Łĺ¸¸
        /// 2:RSSIă‚ĽăѓłăѓĽă‚µç•°ĺ¸¸
        /// 3:RSSIă‚ĽăѓłăѓĽă‚µć­Łĺ¸¸ďĽ?äş”ä»¶ćŁŠĺ‡şĺ‰Ť
        /// 4:RSSIă‚ĽăѓłăѓĽă‚µç•°ĺ¸¸ďĽ?äş”ä»¶ćŁŠĺ‡şĺ‰Ť
        /// </remarks>
        /// <value>č?·ĺŠ¨ćści‹µ</value>
        public byte RSSI { get; set; }

        /// <summary>
        /// ć®‹é‡Źé›»é‡Źă‚’ĺŹ–ĺľ—ăľăźăŻč¨­ĺ®šă—ăľă™ă€‚
        /// </summary>
        /// <remarks>
        /// 0:1ĺńä»Ąä¸Š→0
        /// 1:1ĺńćş€ĺ…… → 100
        /// 2:2ĺńćş€ĺ…… → 200
        /// 3:3ĺńćş€ĺ…… → 300
        /// 4:4ĺńćş€ĺ…… → 400
        /// 5: 800ă?…汃
        /// </remarks>
        /// <value>ć®‹é‡Źé›»é‡Ź</value>
        public byte RemainingBattery { get; set; }

        /// <summary>
        /// BBICă?®ă?Źăƒźă‚¸ă?łćƒ…ĺ ±ă‚’ĺŹ–ĺľ—ăľăźăŻč¨­ĺ®šă—ăľă™ă€‚
        /// </summary>
        /// <remarks>
        /// 0:ç??ćŚ‡ĺ®š
        /// 1:VERăЂ‚A
        /// 2:VERăЂ‚B
        /// č??ćķťďĽšă?Źăƒźă‚¸ă?łăЂ?3byte
        /// ćźçĊşćť?ă?ŹďĽš0byte
        /// </remarks>
        /// <value>BBICă?®ă?Źăƒźă‚¸ă?łćƒ…ĺ ±</value>
        public byte[] BBICVersion { get; set; }

        /// <summary>
        /// ă‚łă‚łăѓźăѓ??
        /// </summary>
        public IncomManagementInfoNotificationModel()
        {
            // Pre-sized to 3 so that Validate can compute the expected length before any Parse has
            // run.
            BBICVersion = new byte[3];
        }

        /// <summary>
        /// é€?äżˇĺ‘˝ä»¤ă‚łăĽ?ă‚’ĺŹ–ĺľ—ăľă™ă€‚
        /// </summary>
        /// <value>é€?äżˇĺ‘˝ä»¤ă‚łăĽ?ďĽ€xďĽĽďĽ±ďĽĽ</value>
        public byte Code
        {
            get
            {
                // Notification code 0xA0.
                return 0xA0;
            }
        }

        /// <summary>
        /// é€?äżˇă‚łăĽ?ă‚’č§Łćž?ă—ăľă™ă€‚
        /// </summary>
        /// <param name="_recvData">é€?äżˇĺ—äżˇă‚łăĽ?</param>
        /// <returns>ĺ‡¦ç?†çµ?Žś</returns>
        public bool Parse(byte[] _recvData)
        {
            // Any short frame ends up in the catch block and returns false. Fields assigned before
            // the failing index keep their new values.
            bool result = false;

            try
            {
                // Frame layout: [0] code, [1] CSNo, [2] IncomNo, [3] RSSI, [4] battery, [5..7]
                // BBIC version.
                this.CSNo = _recvData[1];
                this.IncomNo = _recvData[2];
                this.RSSI = _recvData[3];
                this.RemainingBattery = _recvData[4];
                // A fresh array is allocated on each parse, so an array a caller already holds
                // from an earlier parse is never overwritten.
                this.BBICVersion = new byte[3];
                // Offset 5 is the byte right after the code and the four one-byte fields.
                Buffer.BlockCopy(_recvData, 5, this.BBICVersion, 0, this.BBICVersion.Length);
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

            // Expected length is 1 + 1 + 1 + 1 + 1 + BBICVersion.Length. With the default 3-byte
            // array this gives 8. If BBICVersion is replaced with an array of another length, the
            // expected size changes with it.
            int size = Marshal.SizeOf(Code) +
                Marshal.SizeOf(this.CSNo) +
                Marshal.SizeOf(this.IncomNo) +
                Marshal.SizeOf(this.RSSI) +
                Marshal.SizeOf(this.RemainingBattery) +
                (this.BBICVersion.Length);
            if (_recvData.Count() != size)
            {
                return false;
            }

            // The first byte must carry the notification code 0xA0.
            if (Code != _recvData[0])
            {
                return false;
            }

            return true;
        }
    }
}
