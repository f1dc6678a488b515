using System;
using WX_CX200.Models;
using WX_CX200.Properties;
using Xunit;

namespace WX_CX200.Tests
{
    [Collection("Service")]
    public class RowModelTests
    {
        [Fact]
        public void ActLogRowShowsDateTimeTypeAndTextsOfItsRecord()
        {
            // Counter 1 day + 1:02:03 after 2000-01-01 (a downloaded log), LogID 0x23, unit 4.
            var counter = BitConverter.GetBytes((uint)(86400 + 3723));
            var data = new byte[16];
            Array.Copy(counter, data, 4);
            data[4] = 0x23;
            data[5] = 4;
            var record = new LogDebugLogDataModel();
            Assert.True(record.ParseData(data));
            try
            {
                LogDataModel.Instance.Initialize();
                LogDataModel.Instance.DebugLog.Add(new LogDebugLogDataModel());
                LogDataModel.Instance.DebugLog.Add(record);

                var row = new MntActLogDataModel { LogNo = 2 };

                Assert.Equal("2000/01/02", row.DateStr);
                Assert.Equal("01:02:03", row.TimeStr);
                Assert.Equal("1", row.LogTypeStr);
                Assert.Equal("WARNING", row.LogTypeStrName);
                Assert.Equal(string.Format(Resources.ActLog_Caption_0003, (byte)4), row.UnitTypeStr);
                Assert.Equal(Resources.ActLog_ErrorMsg_Label_0023, row.Description);
                Assert.Equal(LogConverterDataModel.GetLogMemo(0x23, record.Param), row.Memo);
            }
            finally
            {
                LogDataModel.Instance.Initialize();
            }
        }

        [Fact]
        public void HandsetRowShowsGroupByModeAndCallFromVoiceCallList()
        {
            var setting = SettingDataModel.Instance;
            var savedSystem = setting.SystemSetting;
            try
            {
                setting.SystemSetting = new SetSystemSettingDataModel { Mode = (byte)GroupOperationMode.Hierarchy };
                var incom = new SetIncomInfoDataModel { Group = 2 };
                var row = new CMIncomStatusDataModel
                {
                    UnitType = 1,
                    IncomCMNo = 5,
                    SetIncomInfo = incom,
                    MngIncomInfo = new MngIncomInfoDataModel()
                };
                var cm = new CMIncomStatusDataModel { MngCMInfo = new MngCMInfoDataModel { CMStatus = 1, SelectMonitor = 1 } };

                Assert.Equal(Resources.SysSetting_Grid_0010, row.Group);
                Assert.Equal(Resources.SysSetting_Grid_0009, cm.Group);
                incom.Group = 1;
                Assert.Equal(Resources.SysSetting_Grid_0009, row.Group);
                setting.SystemSetting.Mode = (byte)GroupOperationMode.None;
                Assert.Equal(string.Empty, row.Group);

                Assert.False(row.IsCalling);
                Assert.Equal(string.Empty, row.VoiceCallTypeStr);
                ManagementDataModel.Instance.VoiceCallInfoLst.Add(new MngVoiceCallInfoDataModel { UnitNo = 5, VoiceCallType = 3 });
                Assert.True(row.IsCalling);
                Assert.Equal("3", row.VoiceCallTypeStr);
                Assert.False(cm.IsCalling);
            }
            finally
            {
                setting.SystemSetting = savedSystem;
                ManagementDataModel.Instance.Initialize();
            }
        }
    }
}
