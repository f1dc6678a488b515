/*
 * Builds the 12-byte version-up start command with code 0x98. Byte 1 is UnitNo and byte 2 is
 * Target. CheckSum is little-endian at 3–4, ProgramSize is little-endian at 5–8, and the three
 * UpdateVersion bytes are at 9–11. The wire order puts the checksum before the size, unlike the
 * order the properties are declared in. CreateData returns null if filling the array throws.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace WX_CX200.Models
{
    /// <summary>
    /// バージョンアップ開始指令のModel
    /// </summary>
    class StartVersionUpCommandModel : ICommandModel
    {
        /// <summary>
        /// ユニットNo
        /// </summary>
        public byte UnitNo { get; set; }

        /// <summary>
        /// 対象ユニットNo
        /// </summary>
        public byte Target { get; set; }

        /// <summary>
        /// プログラムサイズ
        /// </summary>
        public UInt32 ProgramSize { get; set; }

        /// <summary>
        /// チェックサム
        /// </summary>
        public UInt16 CheckSum { get; set; }

        /// <summary>
        /// 格納Ver
        /// </summary>
        public byte[] UpdateVersion { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public StartVersionUpCommandModel()
        {
            // バージョンは3バイト
            UpdateVersion = new byte[3];
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~StartVersionUpCommandModel()
        {
            UpdateVersion = null;
        }

        /// <summary>
        /// コマンド番号
        /// </summary>
        public byte Code
        {
            get
            {
                return 0x98;
            }
        }

        /// <summary>
        /// ModelからLANUnitのbyteAryへ変換
        /// </summary>
        /// <returns>変換後データ</returns>
        public byte[] CreateData()
        {
            // バイナリ領域を確保する
            var sendData = new byte[Marshal.SizeOf(Code)
                                  + Marshal.SizeOf(UnitNo)
                                  + Marshal.SizeOf(Target)
                                  + Marshal.SizeOf(ProgramSize)
                                  + Marshal.SizeOf(CheckSum)
                                  + Marshal.SizeOf(UpdateVersion[0]) * UpdateVersion.Length
                                  ];
            try
            {
                sendData[0] = Code;
                sendData[1] = UnitNo;
                sendData[2] = Target;

                // For example, a CheckSum of 0x1234 becomes 0x34 0x12.
                byte[] bCheckSum = BitConverter.GetBytes(CheckSum);

                if (BitConverter.IsLittleEndian == false)
                {
                    Array.Reverse(bCheckSum);
                }

                Buffer.BlockCopy(bCheckSum, 0, sendData, 3, Marshal.SizeOf(CheckSum));

                // For example, a ProgramSize of 0x00012000 becomes 0x00 0x20 0x01 0x00 at bytes
                // 5–8.
                byte[] bProgSize = BitConverter.GetBytes(ProgramSize);

                if (BitConverter.IsLittleEndian == false)
                {
                    Array.Reverse(bProgSize);
                }
                Buffer.BlockCopy(bProgSize, 0, sendData, 3 + Marshal.SizeOf(CheckSum), Marshal.SizeOf(ProgramSize));
                // Copies every byte of UpdateVersion. The array size above uses the same length,
                // so a longer version array lengthens the message. The size expression sits
                // outside the try, so it needs UpdateVersion to hold at least one byte.
                Buffer.BlockCopy(UpdateVersion, 0, sendData, 3 + Marshal.SizeOf(CheckSum) + Marshal.SizeOf(ProgramSize), Marshal.SizeOf(UpdateVersion[0]) * UpdateVersion.Length);
            }

            catch(Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                // Null tells the caller that no command could be built.
                sendData = null;
            }

            return sendData;
        }
    }
}
