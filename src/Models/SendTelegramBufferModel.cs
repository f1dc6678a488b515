/*
 * Splits an outgoing message into framed blocks and returns them joined into one array. Each block
 * carries at most 1019 data bytes and is laid out as a 2-byte little-endian length (data plus 3),
 * the block number counting from 1, the block count, the data, and an XOR byte. This is the layout
 * that ReceiveTelegramBufferModel reassembles.
 */
using System;
using System.Linq;
using System.Text;

namespace WX_CX200.Models
{
    /// <summary>
    /// 送信電文バッファ(送信電文を通信デバイスに送出するデータに変換)
    /// </summary>
    public class SendTelegramBufferModel
    {
        /// <summary>
        /// 送信データの追加・送出
        /// </summary>
        /// <param name="_send">送信データ</param>
        /// <returns>送出データ</returns>
        public byte[] SetSendData(byte[] _send)
        {
            // 送信データを規定バイト分で分割する
            byte allBlockNum = (byte)(_send.Count() / 1019);

            // Rounds the block count up. For example, 2100 bytes gives 2 full blocks plus a
            // remainder of 62, so 3 blocks of 1019, 1019 and 62 bytes. An empty message gives 0
            // blocks and an empty result.
            if (_send.Count() - (allBlockNum * 1019) > 0)
            {
                allBlockNum++;
            }

            int copyPoint = 0;

            byte[] sendsum = new byte[0];

            // ペイロード長=制御データ(3バイト)+取得データ+XOR(1バイト)
            int allLen = _send.Count();

            for (int blockNo = 1; blockNo <= allBlockNum; blockNo++)
            {
                // Write関数1回でやり取りする最大のデータ数は1019(1024 - 5(ペイロード長2バイト + ブロック番号1バイト + ブロック数1バイト + XOR1バイト))
                // 送信データが1019以下ならそっくり書き込み、以上なら決められたブロック番号、ブロック数を持たせて書き込み                
                ushort length = 0;

                // Every block except the last is full; the last one takes the remainder.
                if (allLen > 1019) { length = 1019; }
                else { length = (ushort)allLen; }

                // 本文領域を確保し、固定データをセットする                
                var lendata = BitConverter.GetBytes((ushort)(length + 3));
 
                if (BitConverter.IsLittleEndian == false)
                {
                    Array.Reverse(lendata);
                }

                // 5 framing bytes are added: 2 for the length, 1 for the block number, 1 for the
                // block count and 1 for the XOR.
                var sendData = new byte[length + 5];

                sendData[0] = lendata[0];
                sendData[1] = lendata[1];
                sendData[2] = (byte)blockNo;
                sendData[3] = allBlockNum;

                // 元データを本文にコピー
                Buffer.BlockCopy(_send, copyPoint, sendData, 4, length);
                // XOR演算
                var xor = calcXOR(sendData);

                // XORセット
                sendData[length + 4] = xor;

                sendsum = sendsum.Concat(sendData).ToArray();

                // 送信データをコピーしたので送信データ数を更新
                allLen -= length;

                // データコピーしたので次のデータコピーポインタをずらす                
                copyPoint += length;
            }            

            return sendsum;
        }


        /// <summary>
        /// XOR演算を行う
        /// </summary>
        /// <param name="_sendData">演算対象の情報</param>
        /// <returns>演算結果</returns>
        private byte calcXOR(byte[] _sendData)
        {
            byte xor = 0;

            // The last byte is skipped because it is the XOR slot, which is still 0 when this
            // runs. The result covers the length, the number, the count and the data.
            for (var i = 0; i < (_sendData.Count() - 1); i++)
            {
                xor ^= _sendData[i];
            }

            return xor;
        }
    }
}
