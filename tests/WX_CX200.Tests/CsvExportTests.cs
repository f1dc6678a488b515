using System;
using System.IO;
using System.Text;
using CUDevice;
using WX_CX200.Models;
using WX_CX200.Properties;
using Xunit;

namespace WX_CX200.Tests
{
    /// <summary>
    /// The three CSV exports of the app window's menu, from models synced from the stand-in,
    /// through the SaveFile that each command hands the chosen path to.
    /// </summary>
    [Collection("Service")]
    public class CsvExportTests
    {
        private readonly ServiceFixture _F;

        public CsvExportTests(ServiceFixture fixture)
        {
            _F = fixture;
        }

        private static string Export(Action<string> save)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            try
            {
                save(path);
                return File.ReadAllText(path, Encoding.GetEncoding("SHIFT_JIS")).Replace("\r\n", "\n");
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ExportsListTheSyncedUnitsAndSettings()
        {
            try
            {
                lock (_F.Device.State)
                {
                    var cu = _F.Device.State;
                    cu.Incom[0].Name = CUState.Name32("CSVTEST");
                    cu.Incom[0].Group = 2;
                    cu.CS[3].Name = CUState.Name32("BACKSTAGE");
                    cu.CS[3].TxPower = 2;
                    cu.Mode = 2;
                }
                _F.ReconnectLog();

                var incom = Export(IncomCSVFileModel.SaveFile);
                Assert.StartsWith(Resources.CSV_Incom_0001, incom);
                Assert.Contains("\n,1,CSVTEST,2.1.0,0102030401\n", incom);
                Assert.DoesNotContain("\n,7,", incom);

                var cs = Export(CsCSVFileModel.SaveFile);
                Assert.Contains("\n,4,BACKSTAGE,1.0.4,1.1.0,1020304004\n,5,CS05,,,\n", cs);

                var sys = Export(SysSettingCSVFileModel.SaveFile);
                Assert.Contains(string.Format(",{0},{1}", Resources.CSV_SysSetting_0012, Resources.SysSetting_Radio_0003), sys);
                Assert.Contains(string.Format(",,1,CSVTEST,{0}", Resources.SysSetting_Grid_0010), sys);
                Assert.Contains(string.Format(",,4,BACKSTAGE,{0}", Resources.SysSetting_Radio_0005), sys);
            }
            finally
            {
                _F.ResetDevice();
            }
        }
    }
}
