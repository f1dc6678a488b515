using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace WX_CX200.Tests
{
    internal static class TestSetup
    {
        /// <summary>
        /// Runs once before any test: Shift_JIS is built into .NET Framework but needs the
        /// code-pages provider here, and the per-user settings folder (ApplicationData) is
        /// pointed at a fresh temporary folder so that no test touches the real one.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            var home = Path.Combine(Path.GetTempPath(), "wx_cx200_tests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
        }
    }
}
