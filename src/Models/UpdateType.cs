/*
 * Enumerates update kinds: SyncData, then the entries ending in Ntf, then those ending in Rsp,
 * with a log timeout and a version-up failure entry among them.
 */
namespace WX_CX200.Models
{
    /// <summary>
    /// Update type.
    /// </summary>
    public enum UpdateType
    {
        /// <summary>
        /// Values are implicit, starting at 0 here and rising by one per entry, so inserting or
        /// reordering entries shifts every later number.
        /// </summary>
        SyncData,
        IncomManagementInfoNtf,
        CSManagementInfoNtf,
        AbortMonitorNtf,
        IncomRegistrationNtf,
        IncomConnectNtf,
        IncomChangeGroupNtf,
        VoiceCallStatusNtf,
        CSConnectNtf,
        ErrorNtf,
        LogNtf,
        SelectMonitorGroupNtf,
        IncomDisconnectNtf,
        RegistrationModeNtf,
        CMConnectNtf,
        IncomEndLivingCheckNtf,
        CSEndLivingCheckNtf,

        /// <summary>
        /// Worked value: this entry is 17, and FactoryResetResultRsp ends at 32.
        /// </summary>
        IncomDeleteRsp,
        IncomRegistrationResultRsp,
        IncomRegistratedResultRsp,
        ChangeIncomNameResultRsp,

        ChangeCSNameResultRsp,
        OperationModeSettingResultRsp,
        IncomGroupSettingResultRsp,

        LineInOutSettingResultRsp,
        ChangeToneVolumeResultRsp,

        DNRSettingResultRsp,
        CSTxPowerSettingResultRsp,

        IncomReleaseTalkingResultRsp,

        ReceiveLogTimeOut,

        VersionUpSequenceFailured,

        ResetSettingResultRsp,
        FactoryResetResultRsp,
    };
}
