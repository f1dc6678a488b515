namespace WX_CX200.Modules
{
    /// <summary>
    /// Telegram codes and receive offsets that the command, response and notification models
    /// read by name. The codes are the ones each model's header comment states; an offset counts
    /// from the code byte at 0.
    /// </summary>
    public class EnumValue
    {
        /// <summary>コマンドコード (PC -> CU)</summary>
        public enum eCommandCode : byte
        {
            ChgRegistration = 0x81,
            ConnectionRequestEx = 0x86,
            IncomNameChange = 0x8B,
            CSNameChange = 0x8C,
            Sync = 0x91,
            ToneChange = 0x97,
            VersionUpDataSend = 0x9B,
            EndVersionUp = 0x9C,
        }

        /// <summary>レスポンスコード (CU -> PC)</summary>
        public enum eResponseCode : byte
        {
            ChgRegistration = 0xB2,
            Sync = 0xB9,
            ToneChange = 0xBF,
            ChangedRegistration = 0xC9,
            IncomNameChange = 0xCD,
            CSNameChange = 0xCE,
            ConnectionRequestEx = 0xD1,
            VersionUpDataSend = 0xD2,
            EndVersionUp = 0xD4,
        }

        /// <summary>通知コード (CU -> PC)</summary>
        public enum eNotificationCode : byte
        {
            VoiceCallStatusDisp = 0xA8,
            AbortMonitorXXX = 0xAC,
            SyncData = 0xB8,
            CSEndLivingCheckNoticeXXX = 0xCF,
            IncomEndLivingCheck_Urgency = 0xD0,
            StartVersionUp = 0xD3,
        }

        /// <summary>受信データ内の位置</summary>
        public enum eResponsePos : int
        {
            ConnectionRequest_Mode = 1,
            ChgRegistration_Status = 1,
            ChgRegistration_Result = 2,
            ChangedRegistration_Result = 1,
            IncomNameChange_Result = 1,
            CSNameChange_Result = 1,
            VersionUpDataSend_Result = 1,
            EndVersionUp_Result = 1,
            StartVersionUp_Result = 1,
            ToneChange_Result = 1,
            AbortMonitor_CSNo = 1,
            AbortMonitor_Reason = 2,
            VoiceCallStatusU2PDisplay_CSNo = 1,
            VoiceCallStatusU2PDisplay_IncomNo = 2,
            VoiceCallStatusU2PDisplay_VoiceCallStatus = 3,
            VoiceCallStatusU2PDisplay_ChannelNo = 4,
            VoiceCallStatusU2PDisplay_SlotNo = 5,
        }
    }
}
