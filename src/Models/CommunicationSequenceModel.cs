/*
 * Runs a background loop that sends queued commands over one device and reassembles received bytes
 * into telegrams. Each telegram goes to the notification handlers and to the one outstanding
 * command waiting for a response. Callers queue work with Request and register handlers with
 * SetNotification, and results come back only through callbacks invoked on the loop's task. Start
 * must come before any traffic: it clears the queues, replaces both telegram buffers, opens the
 * device and launches the loop. Stop closes the device, clears the run flag and waits a bounded
 * time for the loop to end.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;

namespace WX_CX200.Models
{
    public class CommunicationSequenceModel
    {
        #region 内部変数
        /// <summary>
        /// Callers fill this queue on other threads while the loop drains it, hence the concurrent
        /// queue. Items are taken one at a time, and only when no earlier command is still waiting
        /// for its response.
        /// </summary>
        private ConcurrentQueue<CommandResponseSequenceDataModel> _CmdResSeqDataQueue = new ConcurrentQueue<CommandResponseSequenceDataModel>(); // コマンド＋レスポンス用シーケンス終了監視用キュー
        private ConcurrentQueue<CommandOnlySequenceDataModel> _CmdOnlySeqDataQueue = new ConcurrentQueue<CommandOnlySequenceDataModel>(); // コマンドのみシーケンス終了監視用キュー
        /// <summary>
        /// SetNotification replaces this whole list. The loop enumerates it for every received
        /// telegram and uses the first entry whose code matches.
        /// </summary>
        private List<NotificationSequenceDataModel> _Notifications = new List<NotificationSequenceDataModel>(); // コマンド＋レスポンス用通知監視用リスト
        private Task _SequenceTask; // シーケンス処理用タスク
        private ICommunicationDeviceModel _ComDev; // 通信定義メソッドが定義された通信デバイスクラス
        private bool _IsExecSequence; // シーケンス実行コントロールフラグ
        /// <summary>
        /// Accumulates received bytes across Receive calls and hands out complete telegrams.
        /// </summary>
        private ReceiveTelegramBufferModel _RecvTelegBuff = new ReceiveTelegramBufferModel(); // 受信テレグラムバッファ
        private SendTelegramBufferModel _SendTelegBuff = new SendTelegramBufferModel(); // 送信テレグラムバッファ
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommunicationSequenceModel()
        {
            // The ComType string picks the device. "Serial" and "Ether" select those
            // implementations, and any other value falls back to USB.
            switch(AppConfigModel.Instance.ComType)
            {
                case "Serial":
                _ComDev = new SerialCommunicationDeviceModel();
                    break;
                case "Ether":
                    _ComDev = new EtnernetCommunicationDeviceModel();
                    break;
                default:
                    _ComDev = new USBCommunicationDeviceModel();
                break;
            }
        }
        #endregion

        #region メソッド

        #region シーケンス制御
        /// <summary>
        /// シーケンス開始
        /// </summary>
        public bool Start(CommunicationDeviceParameterModel _param)
        {
            // キューの初期化
            resetQueue();
            // The buffers are replaced before Open, so partial telegrams from an earlier session
            // cannot reach the new loop.
            _RecvTelegBuff = new ReceiveTelegramBufferModel();
            _SendTelegBuff = new SendTelegramBufferModel();
            // If Open fails, the method returns false and no loop task is launched.
            var result = _ComDev.Open();
            if(result)
            {
                // The run flag is set before the task starts, so a Stop issued at once still ends
                // the loop.
                _IsExecSequence = true;
                _SequenceTask = Task.Run(execSequence);
            }
            return result;
        }

        /// <summary>
        /// シーケンスの終了
        /// </summary>
        public void Stop()
        {
            // Stop works even without Start: the device exists from construction, and the task
            // check covers a loop that was never launched.
            if(_ComDev != null)
            {
                _ComDev.Close();
            }
            _IsExecSequence = false;
            if(_SequenceTask != null)
            {
                // Waits at most the configured WaitSequenceTaskStop. If the loop has not finished
                // by then, Stop returns anyway.
                _SequenceTask.Wait(AppConfigModel.Instance.WaitSequenceTaskStop);
            }
        }

        #endregion

        #region ユーザーAPI

        /// <summary>
        /// 通知データ設定
        /// </summary>
        /// <param name="_notifyDatas"></param>
        public bool SetNotification(List<NotificationSequenceDataModel> _notifyDatas)
        {
            if(_notifyDatas == null) {
                return false;
            }
            // The caller's list object itself is stored, not a copy, so later changes to that list
            // are seen by the loop.
            this._Notifications = _notifyDatas;
            return true;
        }

        /// <summary>
        /// コマンド送信とレスポンス受信
        /// </summary>
        /// <param name="_seqData">シーケンスデータ</param>
        public bool Request(CommandResponseSequenceDataModel _seqData)
        {
            if(_seqData == null) {
                return false;
            }
            // The request is only queued here. The send, the wait for a matching response and the
            // callback all happen later on the loop task, and Start discards anything still
            // queued.
            _CmdResSeqDataQueue.Enqueue(_seqData);
            return true;
        }

        /// <summary>
        /// コマンド送信のみ
        /// </summary>
        /// <param name="_seqData">シーケンスデータ</param>
        public bool Request(CommandOnlySequenceDataModel _seqData)
        {
            if(_seqData == null) {
                return false;
            }
            // Command-only items get Success or SendFailure from the send alone and never wait for
            // a reply.
            _CmdOnlySeqDataQueue.Enqueue(_seqData);
            return true;
        }
        #endregion

        #region シーケンス処理
        /// <summary>
        /// シーケンス処理
        /// </summary>
        async Task  execSequence()
        {
            CommandResponseSequenceDataModel nowCmdResSeqData = null; // 現在実行中のシーケンスデータ
            // One buffer is reused for every Receive. The device call takes it by ref, and its
            // return value says how many bytes it filled.
            byte[] recvData = new byte[1024]; // 受信データ

            // シーケンス処理
            var isSend = false; // データ送信中フラグ
            // sendTime is meaningful only while isSend is true, and it starts the timeout clock
            // for nowCmdResSeqData.
            var sendTime = DateTime.MinValue; // データ送信時間
            while(_IsExecSequence)
            {
                // At most one command-only item is sent per pass, ahead of any command+response
                // item, so a burst of them is spread across several passes.
                if(_CmdOnlySeqDataQueue.Count > 0)
                {
                    CommandOnlySequenceDataModel cmdOnlySeqData = null;
                    if(_CmdOnlySeqDataQueue.TryDequeue(out cmdOnlySeqData)) // コマンド送信のデータが取れた時
                    {
                        // テレグラム用データ作成
                        var cmdSendData = cmdOnlySeqData.SendCommand.CreateData();
                        var telegSendData = _SendTelegBuff.SetSendData(cmdSendData);
                        // Success means the device reported sending exactly the telegram's length.
                        // A shorter count, for example 3 of 5 bytes, counts as SendFailure.
                        if(_ComDev.Send(telegSendData) != telegSendData.Count())
                        {
                            cmdOnlySeqData.Result = CommunicationResult.SendFailure;
                        }
                        else
                        {
                            cmdOnlySeqData.Result = CommunicationResult.Success;
                        }
                        // The callback runs on the loop task, so sending and receiving wait until
                        // it returns.
                        cmdOnlySeqData.Callback?.Invoke(cmdOnlySeqData);
                    }
                }
                // isSend allows only one command+response exchange in flight. Later items wait in
                // the queue until this one succeeds or times out.
                if(_CmdResSeqDataQueue.Count > 0 && !isSend) // シーケンス実行中のキューが有り　且つ　送信していない時
                {
                    // キューが空ではない場合
                    if(_CmdResSeqDataQueue.TryDequeue(out nowCmdResSeqData)) // コマンド送信のデータが取れた時
                    {
                        // テレグラム用データ作成
                        var cmdSendData = nowCmdResSeqData.SendCommand.CreateData();
                        var telegSendData = _SendTelegBuff.SetSendData(cmdSendData);
                        if (_ComDev.Send(telegSendData) == telegSendData.Count())
                        {
                            isSend = true;
                            // This timestamp is the starting point for the timeout check in the
                            // branch taken when no telegram arrives.
                            sendTime = DateTime.Now;
                        }
                        else
                        {
                            // After a send failure isSend stays false, so the next queued item can
                            // be tried on the next pass.
                            nowCmdResSeqData.Result = CommunicationResult.SendFailure;
                            nowCmdResSeqData.Callback?.Invoke(nowCmdResSeqData);
                        }
                    }
                }
                // 受信
                var recvLen = _ComDev.Receive(ref recvData);
                // 受信テレグラムバッファへの受信データ書き込み
                // Returns how many complete telegrams are now buffered; zero or less takes the
                // wait-and-timeout branch.
                var tgCount = _RecvTelegBuff.SetReciveData(recvLen, recvData);
                if(tgCount > 0)
                {
                    //注 : 複数のコマンドを送信した場合でも同時に複数電文の受信処理を行わず、送信した順番にレスポンスを受信し、順に連続して処理を行うことは保証しています。
                    for(var i=0;i< tgCount;++i) // 受信テレグラムバッファにデータがある限り
                    {
                        // Telegrams are taken in arrival order. A null or empty one ends this
                        // batch early, even if tgCount reported more.
                        var telegData = _RecvTelegBuff.GetTelegData();
                        if(telegData == null || telegData.Count() <= 0) {
                            break;
                        }
                        // Only the first handler whose Code equals byte 0 is used; the break after
                        // its callback skips any later entry with the same code.
                        foreach(var n in _Notifications)
                        {
                            if(n.RecvNotification.Code == telegData[0])
                            {
                                if(n.RecvNotification.Validate(telegData))
                                {
                                    // A valid notification also marks the pending command's Result
                                    // as Success, without invoking its callback or clearing
                                    // isSend; a finished command keeps its result.
                                    if(isSend && nowCmdResSeqData != null)
                                    {
                                        nowCmdResSeqData.Result = CommunicationResult.Success;
                                    }
                                    n.RecvNotification.Parse(telegData);
                                    n.Result = CommunicationResult.Success;
                                }
                                else
                                {
                                    // A telegram with a matching code but the wrong length still
                                    // reaches the callback, marked ValidateError and not parsed.
                                    n.Result = CommunicationResult.ValidateError;
                                }
                                n.Callback?.Invoke(n);
                                break;
                            }
                        }
                        // Every telegram, including one already handled as a notification, is also
                        // offered to the pending command's response model. A telegram that fails
                        // that Validate is ignored and the command keeps waiting.
                        if(isSend)
                        {
                            if(nowCmdResSeqData.RecvResponse.Validate(telegData)) // 受信データの検証
                            {
                                // Clearing isSend lets the next queued command go out on the
                                // following pass.
                                isSend = false;
                                nowCmdResSeqData.Result = CommunicationResult.Success;
                                nowCmdResSeqData.RecvResponse.Parse(telegData);
                                nowCmdResSeqData.Callback?.Invoke(nowCmdResSeqData);
                            }
                        }
                    }
                }
                else
                {
                    // 送信済みの場合
                    if(isSend)
                    {
                        // レスポンスの受信待機時間をチェック
                        var respWaitTime = DateTime.Now - sendTime;
                        // Timeout is in milliseconds and is checked only on passes that produce no
                        // complete telegram. With the default of 10000, a response still missing
                        // 10.1 seconds after sending ends as Timeout and frees the slot for the
                        // next command.
                        if (nowCmdResSeqData.Timeout < respWaitTime.TotalMilliseconds) // 受信レスポンスの最大待ち時間オーバー時
                        {
                            nowCmdResSeqData.Result = CommunicationResult.Timeout;
                            nowCmdResSeqData.Callback?.Invoke(nowCmdResSeqData);
                            isSend = false;
                        }
                    }
                    // The 100 ms pause happens only when nothing complete was received, so the
                    // loop polls without delay while telegrams keep arriving.
                    await Task.Delay(100);
                }
            }
        }
        #endregion
        #endregion
        #region サポートメソッド

        /// <summary>
        /// キューの初期化
        /// </summary>
        void resetQueue(){
            // New queues drop any requests still pending, without invoking their callbacks.
            this._CmdResSeqDataQueue = new ConcurrentQueue<CommandResponseSequenceDataModel>();
            this._CmdOnlySeqDataQueue = new ConcurrentQueue<CommandOnlySequenceDataModel>();
        }
        #endregion
    }
}
