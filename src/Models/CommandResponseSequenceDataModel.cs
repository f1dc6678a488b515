using System;

namespace WX_CX200.Models
{
    /// <summary>
    /// Work item for one command that expects a reply; the sequence loop fills Result and
    /// RecvResponse, then invokes Callback.
    /// </summary>
    public class CommandResponseSequenceDataModel
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommandResponseSequenceDataModel()
        {
            // Default wait of 10000 ms; the loop compares it with elapsed milliseconds since a
            // successful send, checked about every 100 ms.
            Timeout = 10000; // レスポンス受信最大待機時間
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 実行結果
        /// </summary>
        /// <value></value>
        public CommunicationResult Result { set; get; }

        /// <summary>
        /// コールバック
        /// </summary>
        /// <value></value>
        public Action<CommandResponseSequenceDataModel> Callback { set; get; }

        /// <summary>
        /// 送信コマンド
        /// </summary>
        /// <value></value>
        public ICommandModel SendCommand { set; get; }

        /// <summary>
        /// 受信レスポンス
        /// </summary>
        /// <value></value>
        public IResponseModel RecvResponse { set; get; }

        /// <summary>
        /// レスポンス受信最大待機時間
        /// </summary>
        /// <value></value>
        public int Timeout { set; get; }

        #endregion
    }

    /// <summary>
    /// Passed to Start, which does not read it.
    /// </summary>
    public class CommunicationDeviceParameterModel
    {
        #region プロパティ

        /// <summary>
        /// 通信リトレーオーバーフラグ
        /// </summary>
        /// <value></value>
        public int Retrayover { set; get; }
        #endregion
    }
}
