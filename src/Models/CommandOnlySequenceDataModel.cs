using System;
using System.Runtime.CompilerServices;
using Enum = WX_CX200.Modules.EnumValue;

namespace WX_CX200.Models
{
    //=========================================================================
    /// <summary>
    /// シーケンス実行で使われるデータ
    /// </summary>
    public class CommandOnlySequenceDataModel
    {
        //=====================================================================
        /// <summary>シーケンスの処理結果</summary>
        public CommunicationResult Result { get; set; }
        /// <summary>実行後に毎回の応答を受け取るコールバック</summary>
        public Action<CommandOnlySequenceDataModel> Callback { get; set; }
        /// <summary>送信コマンド</summary>
        public ICommandModel SendCommand { get; set; }
        //=====================================================================
    }
}
