/*
 * Builds a two-byte command frame made of code 0x87 followed by the Incom number.
 */
using System;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// Incomă®ą]^hăRă}ăłăhă·ăiăbăNă‰ăXă
    /// </summary>
    public class IncomReleaseTalkingCommandModel : ICommandModel
    {
        /// <summary>
        /// Incomnűő𩀡č°ŽĺĺžĺĺžăľăăŻč¨ĺŽăăžă™ă
        /// </summary>
        /// <value>Incomnűő𩀡°/value>
        public byte IncomNo { get; set; }

        /// <summary>
        /// ééäżĄĺ˝äť¤ă˘ăźăĺĺžăăžă™ă
        /// </summary>
        public byte Code
        {
            get
            {
                return 0x87;
            }
        }

        /// <summary>
        /// ééäżĄăłăźăč¨­ĺŽăăžă™ă
        /// </summary>
        /// <returns>ééäżĄăłăź</returns>
        public byte[] CreateData()
        {
            // The length is 1 + 1 = 2. For example, IncomNo 3 gives the frame {0x87, 0x03}.
            byte[] newData = new byte[Marshal.SizeOf(Code) + Marshal.SizeOf(this.IncomNo)];
            try
            {
                newData[0] = Code;
                newData[1] = this.IncomNo;
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine(e.StackTrace);
                // On any failure the caller gets null instead of a partly filled frame.
                newData = null;
            }
            return newData;
        }
    }
}
