/*
 * Rebuilds whole telegrams from a raw serial byte stream. SetReciveData appends the bytes that
 * were read to _RecvData and runs combineReceiveTeleg repeatedly. Each pass reads a 2-byte
 * little-endian length at the head of the queue and waits until that many bytes plus the two
 * length bytes are present. It then checks the XOR byte and either drops one head byte to
 * resynchronise or consumes the block. Blocks of a multi-block telegram are collected in
 * _RecvBlockQueue until the block number reaches the block count; the joined payload then goes to
 * _RecvTelegQueue, which GetTelegData drains in arrival order. The fields persist between calls,
 * so one instance must be fed one stream in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WX_CX200.Models
{
    /// <summary>
    /// 受信電文バッファ(通信デバイスからの受信データから、電文データを生成して送出)
    /// </summary>
    public class ReceiveTelegramBufferModel
    {
        /// <summary>定数:ブロック分割組立タイムアウト</summary>
        private const int COMBINE_TIMEOUT = 5000;

        /// <summary>定数:電文最大長</summary>
        private const int MAX_TELEGRAMLENGTH = 1022;

        /// <summary>定数:ペイロード長データ長</summary>
        private const int TELEGRAMLENGTH_LENGTH = sizeof(ushort);

        /// <summary>定数:ブロック番号データ長</summary>
        private const int BLOCKNO_LENGTH = sizeof(byte);

        /// <summary>定数:ブロック数データ長</summary>
        private const int BLOCKNUM_LENGTH = sizeof(byte);

        /// <summary>定数:XORデータ長</summary>
        private const int XOR_LENGTH = sizeof(byte);

        /// <summary>定数 : 機能コード以外の固定長項目の数</summary>
        private const int WITHOUT_PAYLOAD_TELEGRAM_LENGTH = TELEGRAMLENGTH_LENGTH + BLOCKNO_LENGTH + BLOCKNUM_LENGTH + XOR_LENGTH;

        /// <summary>定数:ペイロード長データ位置</summary>
        private const int TELEGRAMLENGTH_POS = 0;

        /// <summary>定数:ブロック番号データ位置</summary>
        private const int BLOCKNO_POS = 2;

        /// <summary>定数:ブロック数データ位置</summary>
        private const int BLOCKNUM_POS = 3;

        /// <summary>受信データキュー定義</summary>
        private Queue<byte> _RecvData = new Queue<byte>();

        /// <summary>受信ブロックキュー定義</summary>
        private Queue<byte[]> _RecvBlockQueue = new Queue<byte[]>();

        /// <summary>受信電文キュー定義</summary>
        private Queue<byte[]> _RecvTelegQueue = new Queue<byte[]>();

        /// <summary>ブロック受信中フラグ</summary>
        private bool _IsTelegRecv = false;

        /// <summary>最終ペイロード長受信時刻</summary>
        private DateTime _PrevRecvLengthTime = DateTime.MinValue;

        /// <summary>受信ブロック数</summary>
        private byte _CurBlockNum;

        /// <summary>現在ブロック番号</summary>
        private byte _CurBlockNo;

        /// <summary>
        /// プロパティ : 受信キューに格納されているデータ数
        /// </summary>
        public int GetTelegramCount
        {
            get
            {
                // Counts complete telegrams that are waiting, not raw bytes or partial blocks.
                return _RecvTelegQueue.Count();
            }
        }

        #region Publicメソッド
        /// <summary>
        /// 受信データを受信キューに格納
        /// </summary>
        /// <param name="_readBytes"></param>
        /// <param name="_recvData"></param>
        /// <returns></returns>
        public int SetReciveData(int _readBytes, byte[] _recvData)
        {
            // 受信キューにデータを格納
            addRecvData(_readBytes, _recvData);
            // 電文を受信キューに格納
            // Repeated while a pass takes bytes, so every whole block of one read is handled.
            int remain;
            do
            {
                // A pass that removes nothing ends the loop. Examples are fewer than 2 bytes
                // queued, or a block that is still incomplete. If one read holds two complete
                // blocks, the first two passes consume them and the third pass stops the loop.
                remain = _RecvData.Count;
                combineReceiveTeleg();
            } while (_RecvData.Count < remain);

            // Includes telegrams left from earlier calls that GetTelegData has not yet taken.
            return _RecvTelegQueue.Count;
        }

        /// <summary>
        /// 受信電文キューから電文を返却
        /// </summary>
        /// <returns>受信電文</returns>
        public byte[] GetTelegData()
        {
            byte[] data = null;

            // 受信電文キュー内の最初の電文を取得
            if (_RecvTelegQueue.Count > 0)
            {
                // Telegrams come out in the order they were completed.
                data = _RecvTelegQueue.Dequeue();
            }

            // Null means no complete telegram is waiting.
            return data;
        }
        #endregion Publicメソッド

        #region Privateメソッド
        /// <summary>
        /// 指定の数、受信データを受信キューに格納
        /// </summary>
        /// <param name="_readBytes">格納データ数</param>
        /// <param name="_recvData">受信データ</param>
        private void addRecvData(int _readBytes, byte[] _recvData)
        {
            // Only the first _readBytes bytes of the buffer are queued. A count of 0 or a negative
            // count, such as -1 from a failed Receive, adds nothing.
            for (var i = 0; i < _readBytes; i++)
            {
                _RecvData.Enqueue(_recvData[i]);
            }
        }

        /// <summary>
        /// 指定の数、受信キュー先頭からデータを取得する
        /// </summary>
        /// <param name="_getLen">取得するデータ数</param>
        /// <returns>受信データ</returns>
        private byte[] getBlockData(int _getLen)
        {
            // Removes _getLen bytes from the head of the queue. The caller has already checked
            // that at least this many bytes are queued; otherwise Dequeue would throw.
            var data = new byte[_getLen];

            for (var i = 0; i < _getLen; i++)
            {
                data[i] = _RecvData.Dequeue();
            }

            return data;
        }

        /// <summary>
        /// 受信データについて、ペイロード長チェック、XOR検査を実施、受信電文に格納
        /// </summary>
        private void combineReceiveTeleg()
        {
            // ペイロード位置を取得する
            if (TELEGRAMLENGTH_LENGTH > _RecvData.Count())
            {
                // データ数がペイロード受信データ長以下なら抜ける
                return;
            }
            // Peeks at the two length bytes without removing them, so a block that is still
            // incomplete stays queued for the next call.
            var lendata = _RecvData.ToArray().Take(TELEGRAMLENGTH_LENGTH).ToArray();

            // ペイロード長格納フィールドをushort型に変換
            if (BitConverter.IsLittleEndian == false)
            {
                // The length is little-endian on the wire; on a big-endian host the bytes are
                // reversed so that ToUInt16 reads the right value. For example, 0x0A 0x00 gives
                // 10.
                Array.Reverse(lendata);
            }
            ushort payloadLen = BitConverter.ToUInt16(lendata, TELEGRAMLENGTH_POS);

            // ペイロード長検査を実施
            if ((payloadLen < (WITHOUT_PAYLOAD_TELEGRAM_LENGTH - TELEGRAMLENGTH_LENGTH))
                || (MAX_TELEGRAMLENGTH < payloadLen))
            {
                // A length below 3 or above 1022 cannot be a block header. The minimum of 3 covers
                // the block number, the block count and the XOR byte with an empty payload. One
                // byte is dropped so the next pass looks for a header one byte later.
                _RecvData.Dequeue();
                return;
            }

            // 区切り文字(ペイロード長)の受信から所定時間を経ても全体を受信できなかった場合は求め直し
            if (_PrevRecvLengthTime == DateTime.MinValue)
            {
                // The first pass that sees a plausible length starts the timer for the whole
                // block.
                _PrevRecvLengthTime = DateTime.Now;
            }
            else
            {
                // The timer is checked only when bytes arrive, and before the completeness check.
                // A block whose last bytes arrive more than 5000 ms after its length was first
                // seen is dropped even if it is complete by then.
                if ((DateTime.Now - _PrevRecvLengthTime).TotalMilliseconds > COMBINE_TIMEOUT)
                {
                    // The next pass reads the length anew from the following byte.
                    _RecvData.Dequeue();
                    _PrevRecvLengthTime = DateTime.MinValue;
                    return;
                }
            }

            // ペイロード長＋ペイロード長データ長分の長さがあるかどうか
            if (_RecvData.Count() < (payloadLen + TELEGRAMLENGTH_LENGTH))
            {
                // ない場合は終了
                return;
            }

            // The block is complete, so the timer is cleared for the next header.
            _PrevRecvLengthTime = DateTime.MinValue;

            // ブロック番号位置を取得
            var blockData = _RecvData.ToArray().Take(payloadLen + TELEGRAMLENGTH_LENGTH).ToArray();
            // Payload length is payloadLen minus 3. For example, payloadLen 10 gives a 12-byte
            // block and a 7-byte payload between offset 4 and the XOR byte.
            var blockTelegData = new byte[blockData.Count() - WITHOUT_PAYLOAD_TELEGRAM_LENGTH];

            Buffer.BlockCopy(blockData, TELEGRAMLENGTH_LENGTH + BLOCKNO_LENGTH + BLOCKNUM_LENGTH, blockTelegData, 0, blockTelegData.Length);

            var blockNo = blockData[BLOCKNO_POS];
            var blockNum = blockData[BLOCKNUM_POS];
            // The XOR byte is the last byte of the block, at offset payloadLen + 1.
            var xor = blockData[blockData.Count() - XOR_LENGTH];

            // XOR検査を実施
            if (checkXOR(blockData, xor))
            {
                // The block is consumed only after the XOR passes.
                getBlockData(payloadLen + TELEGRAMLENGTH_LENGTH);
                // ブロック分割受信中ではない場合
                if (_IsTelegRecv == false)
                {
                    // No multi-block sequence is open, so this block sets the expected number and
                    // count.
                    _CurBlockNo = blockNo;
                    _CurBlockNum = blockNum;

                    if (_CurBlockNum == 0)
                    {
                        // A block count of 0 is consumed and produces no telegram.
                        return;
                    }
                    // ブロック分割受信の場合はバッファに格納する
                    else if (_CurBlockNum > 1)
                    {
                        // The first block's number is not checked here; each later block must be
                        // exactly one higher, with the same count.
                        _RecvBlockQueue.Clear();
                        _IsTelegRecv = true;
                        _RecvBlockQueue.Enqueue(blockTelegData);
                    }
                    // ブロック分割受信でない場合
                    else
                    {
                        // A count of 1 is a complete telegram on its own and skips the block
                        // queue.
                        _IsTelegRecv = false;
                        // 受信キューに格納
                        _RecvTelegQueue.Enqueue(blockTelegData);
                    }
                }
                // ブロック分割受信中の場合
                else
                {
                    // ブロック番号が１つ上がっているかどうか
                    if ((blockNo == (_CurBlockNo + 1)) && (blockNum == _CurBlockNum))
                    {
                        _CurBlockNo = blockNo;
                        // For a count of 3, blocks 1, 2 and 3 arrive in turn, and block 3 triggers
                        // the join below.
                        _RecvBlockQueue.Enqueue(blockTelegData);

                        // 全ブロック受信完了の場合
                        if (_CurBlockNum == _CurBlockNo)
                        {
                            // 受信電文を作成
                            byte[] buff = new byte[0];
                            var queueCount = _RecvBlockQueue.Count;

                            for (var i = 0; i < queueCount; i++)
                            {
                                var block = _RecvBlockQueue.Dequeue();
                                // Payloads are joined in the order the blocks arrived, which is
                                // block-number order because of the check above.
                                buff = buff.Concat(block).ToArray();
                            }
                            // If every block had an empty payload, the result is empty and no
                            // telegram is queued.
                            if (buff.Length != 0)
                            {
                                // 受信キューに格納
                                _RecvTelegQueue.Enqueue(buff);
                            }

                            // Resets everything so the next block starts a new telegram.
                            _RecvBlockQueue.Clear();
                            _IsTelegRecv = false;
                            _CurBlockNo = 0;
                            _CurBlockNum = 0;
                        }
                    }
                    else
                    {
                        // ブロック抜けの場合は再度ブロック番号から受信しなおす
                        // 受け取っていた電文を破棄
                        _RecvBlockQueue.Clear();
                        // The out-of-order block has already been consumed, so it is discarded
                        // with the partial telegram instead of starting a new sequence.
                        _IsTelegRecv = false;
                        _CurBlockNo = 0;
                        _CurBlockNum = 0;
                    }
                }

            }
            // XOR検査NGの場合
            else
            {
                // A bad XOR may mean the length was read from the wrong position, so only one byte
                // is dropped and the search continues from the next byte.
                _RecvData.Dequeue();
            }
        }

        /// <summary>
        /// XOR検査を実施する
        /// </summary>
        /// <param name="_recvBlockData">受信ブロック</param>
        /// <param name="_xor">XORパリティ</param>
        /// <returns>検査NG(false)/OK(true)</returns>
        private bool checkXOR(byte[] _recvBlockData, byte _xor)
        {
            byte xor = 0;

            // The XOR runs over every byte except the last, including the length bytes. For
            // example, 04 00 01 01 10 gives 0x14, so a valid block is 04 00 01 01 10 14.
            for (var i = 0; i < (_recvBlockData.Count() - XOR_LENGTH); i++)
            {
                xor ^= _recvBlockData[i];
            }

            if (xor == _xor)
            {
                return true;
            }
            return false;
        }
        #endregion Privateメソッド
    }
}
