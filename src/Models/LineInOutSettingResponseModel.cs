/*
 * Validates and decodes a two-byte reply with code 0xC7 whose second byte is a result value.
 * Validate must pass before Parse reads from the frame, since Parse only reads index 1.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    /// <summary>
    /// ĺŰ¤Ă𰹤Ŕqqőm¤k¤0h`ăăvuĆ¤đ¤Ř¤┐üĘ׾ňbÖ¤Ř¤└
    /// </summary>
    public class LineInOutSettingResponseModel : IResponseModel
    {
        /// <summary>
        /// ŹŚĚƼdvżžlčÝ­Bxč­B¤đ¤ÁĹ¤ŤĆĹ¤ËÜŃ¤─
        /// </summary>
        /// <remarks>
        /// 0x00: ƛžwőv
        /// 0x01: ŽĽwőv
        /// </remarks>
        /// <value>ŹŚĚƼd</value>
        public byte Result { get; set; }

        /// <summary>
        /// ééäżĄĺ˝äť¤ă˘ăźăĺĺžăăžă™ă
        /// </summary>
        public byte Code
        {
            get
            {
                // Validate compares this fixed code with the first byte of the reply.
                return 0xC7;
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
                // If the frame has no index 1, the exception is caught here and Parse returns
                // false, with Result keeping its old value.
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

            // The expected size is 1 + 1 = 2 bytes. For example, {0xC7, 0x00} passes, while {0xC7}
            // or {0xC7, 0x00, 0x00} fails.
            int size = Marshal.SizeOf(Code) +
                Marshal.SizeOf(this.Result);
            if (_recvData.Count() != size)
            {
                return false;
            }

            // This check guards against replies of the right length that belong to another
            // command.
            if (Code != _recvData[0])
            {
                return false;
            }

            return true;
        }
    }
}
