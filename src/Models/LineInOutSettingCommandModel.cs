using System;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// ĺŰ¤Ă𰹤Ŕqqőm¤k¤0h`ăăvuĆ¤đĹ¤Ů¤Ü¤Ř¤└
    /// </summary>
    internal class LineInOutSettingCommandModel : ICommandModel
    {
        /// <summary>
        /// ¤­¤¦W0h`ăău4oh`ăЀtfBo\Ų0h`ăaceastă(¤¨¤°Q¤Ń))¤đ¤qšÖ¤„¤Ü¤Ř¤└
        /// </summary>
        /// <remarks>
        /// 0xF1ù: X¤ă0h`ăà
        /// 0xF2ù: X¤ă¤¯Ö0h`ăà
        /// 0xF3ù: é»űå°Š
        /// 0xF4ù: X¤ă0h`ăà/é»űå°Š
        /// 0x00~0xFF: Incomnűő𩀡°
        /// </remarks>
        /// <value>¤­¤¦W0h`ăău4oh`ăЀtfBo\Ų0h`ăs₶ů¤ă¤«</value>
        public byte[] DistributionTarget { get; set; }

        /// <summary>
        /// ăăpŻ˝Ň˘ĂÓęp¤đ¤qšÖ¤„¤Ü¤Ř¤└
        /// </summary>
        /// <remarks>
        /// 0xF0: îŹÁę
        /// 0x00: OFF
        /// 0x01: ˝ćö顕¡Ň¡ÓÇóĚű
        /// 0x02: ˝ćö顕¡ÓÇóĚű
        /// 0x03: Ä¯ÃĺÁ_ÓÇóĚű
        /// 0x04: Ä¯ÃĺÁ´Ň˘ÓÇóĚű0Ó70Ó75ÓÇóĚű
        /// 0x05: Ä¯ÃĺÁ¶Ň˘ÓÇóĚűĘ´97Ó100ÓÇóĚű
        /// 0x06: LowÁ_ÓÇóĚű
        /// </remarks>
        /// <value>was¤đ¤qšÖ¤„¤Ü¤Ř¤└/value>
        public byte[] NoiseGate { get; set; }

        /// <summary>
        /// UÈźżčÀ
        /// </summary>
        /// <remarks>
        /// 0xF0: îŹÁę
        /// 0x02: ţ˝ĘşŃĂ
        /// 0x03: ţ˝Ę¸ŃĂ_źżČë
        /// 0x04: ČëāŤĹ¤
        /// </remarks>
        /// <value>UÈźżčÀ</value>
        public byte[] VoiceSource { get; set; }

        /// <summary>
        /// ½ć̷
        /// </summary>
        public LineInOutSettingCommandModel()
        {
            // Each field is 3 bytes. CreateData indexes [0], so none of them may be empty.
            DistributionTarget = new byte[3];
            NoiseGate = new byte[3];
            VoiceSource = new byte[3];
        }

        /// <summary>
        /// Ęű
        /// </summary>
        ~LineInOutSettingCommandModel()
        {
            DistributionTarget = null;
            NoiseGate = null;
            VoiceSource = null;
        }

        /// <summary>
        /// ééäżĄĺ˝äť¤ă˘ăźăĺĺžăăžă™ă
        /// </summary>
        /// <value>ééäżĄĺ˝äť¤ăŚź0x8F0xA713ż</value>
        public byte Code
        {
            get
            {
                // Command code 0x8F.
                return 0x8F;
            }
        }

        /// <summary>
        /// ééäżĄăłăźăč¨­ĺŽăăžă™ă
        /// </summary>
        /// <returns>ééäżĄăłăź</returns>
        public byte[] CreateData()
        {
            // Frame length is 1 + 3 + 3 + 3 = 10 with the default arrays.
            byte[] newData = new byte[
                Marshal.SizeOf(Code) +
                (Marshal.SizeOf(this.DistributionTarget[0]) * this.DistributionTarget.Length) +
                (Marshal.SizeOf(this.NoiseGate[0]) * this.NoiseGate.Length) +
                (Marshal.SizeOf(this.VoiceSource[0]) * this.VoiceSource.Length)];
            try
            {
                newData[0] = Code;
                // Layout: code at 0, DistributionTarget from 1, NoiseGate from 1 + its length (4),
                // VoiceSource after that (7).
                Buffer.BlockCopy(this.DistributionTarget, 0, newData, 1, this.DistributionTarget.Length);
                Buffer.BlockCopy(this.NoiseGate, 0, newData, (1 + this.DistributionTarget.Length), this.NoiseGate.Length);
                Buffer.BlockCopy(this.VoiceSource, 0, newData, (1 + this.DistributionTarget.Length + this.NoiseGate.Length), this.VoiceSource.Length);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
                // Null means the frame could not be built.
                newData = null;
            }
            return newData;
        }
    }
}
