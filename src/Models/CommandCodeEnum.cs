using System;

namespace WX_CX200.Models
{
    /// <summary>
    /// Communication Unit Operation Mode
    /// </summary>
    public enum CUMode : byte
    {
        /// <summary>
        /// Boot is 0 and Appli is 1, because byte enum members without explicit values count up
        /// from zero.
        /// </summary>
        Boot,
        Appli
    };

    /// <summary>
    /// MonitorType
    /// </summary>
    public enum MonitorType : byte
    {
        /// <summary>
        /// SlotStatus, IncomRSSI and Spectrum take 0, 1 and 2 implicitly, so reordering these three
        /// changes their byte values.
        /// </summary>
        SlotStatus,
        IncomRSSI,
        Spectrum,
        /// <summary>
        /// None is 0xFF, outside the implicit range, so it cannot collide with a real monitor type.
        /// </summary>
        None = 0xFF
    };

    /// <summary>Status of WX-CX200Service</summary>
    public enum WX_CX200ServiceStatus
    {
        /// <summary>Initial State</summary>
        Initial            = 0x0000,
        /// <summary>Confirming the connection with CU Application</summary>
        ConnectChecking    = 0x0001,
        /// <summary>Synchronizing information between (BaseStation/Management App) and WX-CX200Service</summary>
        Synchronization    = 0x0002,
        /// <summary>Performing CU Recovery (Boot-APL Version Up)</summary>
        Recovery           = 0x0003,
        /// <summary>The CU State is NOT CU-boot Mode, Termination Recovery, and Finished Synchronizing Proccess</summary>
        SyncComplete       = 0x0004,
        /// <summary>Waiting for CU Reboot operation after Versionup to App in Management App</summary>
        WaitReboot         = 0x0005,
        /// <summary>Finish Service</summary>
        Finalize           = 0x0006
    };

    /// <summary>
    /// Get Group Unit Type
    /// </summary>
    public enum IncomGroupType : byte
    {
        /// <summary>Unit/Test Speaker Group 01</summary>
        G1 = 0x01,
        /// <summary>Test Speaker Group 02</summary>
        G2 = 0x02
    };

    /// <summary>
    /// Get Group Operation Mode Type
    /// </summary>
    public enum GroupOperationMode : byte
    {
        /// <summary>Separation Mode</summary>
        Separation = 0x01,
        /// <summary>Hierarchy Mode</summary>
        Hierarchy,
        /// <summary>None</summary>
        None = 0x03
    };

    /// <summary>Target unit type of upgrade</summary>
    public enum VersionupTargetUnit : byte
    {
        /// <summary>Not selected</summary>
        NONE = 0,
        /// <summary>
        /// CS is fixed at 1, and CU and CM follow as 2 and 3; inserting a member before CM shifts
        /// the values after it.
        /// </summary>
        CS = 1,
        CU,
        CM,
    }

    /// <summary>
    /// Result of Sending or Validation reception data in Common Model
    /// </summary>
    public enum CommunicationResult : int
    {
        /// <summary>Success Communication</summary>
        Success = 0,
        /// <summary>Failure of Sent</summary>
        SendFailure = -1,
        /// <summary>Validation Error</summary>
        ValidateError = -2,
        /// <summary>Communication time-out</summary>
        Timeout = -3
    }

    /// <summary>target device of version up</summary>
    public enum VersionupTarget : byte
    {
        /// <summary>Not selected</summary>
        NONE = 0,
        /// <summary>CPU</summary>
        CPU = 1,
        /// <summary>FPGA</summary>
        FPGA,
        /// <summary>DSP</summary>
        DSP,
        /// <summary>APL</summary>
        APL
    }
}
