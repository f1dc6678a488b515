using System;
using System.IO;
using System.Linq;
using WX_CX200.Models;
using WX_CX200.Modules;
using Xunit;

namespace WX_CX200.Tests
{
    public class TelegramBufferTests
    {
        private static byte[] ReadAll(ReceiveTelegramBufferModel recv, byte[] frames, out int count)
        {
            // One read delivers every block at once.
            count = recv.SetReciveData(frames.Length, frames);
            return recv.GetTelegData();
        }

        [Fact]
        public void ShortTelegramIsFramedAndReadBack()
        {
            var frame = new SendTelegramBufferModel().SetSendData(new byte[] { 0x91 });
            Assert.Equal(new byte[] { 0x04, 0x00, 0x01, 0x01, 0x91, 0x95 }, frame);
            Assert.Equal(new byte[] { 0x91 }, ReadAll(new ReceiveTelegramBufferModel(), frame, out _));
        }

        [Fact]
        public void LongTelegramIsSplitIntoBlocksAndJoinedAgain()
        {
            var data = Enumerable.Range(0, 2500).Select(i => (byte)(i * 7)).ToArray();
            var frames = new SendTelegramBufferModel().SetSendData(data);
            Assert.Equal(2500 + 3 * 5, frames.Length);
            Assert.Equal(3, frames[3]);
            Assert.Equal(data, ReadAll(new ReceiveTelegramBufferModel(), frames, out int count));
            Assert.Equal(1, count);
        }

        [Fact]
        public void NoiseAndTwoFramesInOneReadAreAllTaken()
        {
            var send = new SendTelegramBufferModel();
            var read = new byte[] { 0xFF }.Concat(send.SetSendData(new byte[] { 0xCE, 0x00 }))
                .Concat(send.SetSendData(new byte[] { 0xCD, 0x01 })).ToArray();
            var recv = new ReceiveTelegramBufferModel();
            Assert.Equal(2, recv.SetReciveData(read.Length, read));
            Assert.Equal(new byte[] { 0xCE, 0x00 }, recv.GetTelegData());
            Assert.Equal(new byte[] { 0xCD, 0x01 }, recv.GetTelegData());
        }

        [Fact]
        public void FrameWithBadXorIsDropped()
        {
            var bad = new SendTelegramBufferModel().SetSendData(new byte[] { 0xCE, 0x00 });
            bad[bad.Length - 1] ^= 0xFF;
            Assert.Null(ReadAll(new ReceiveTelegramBufferModel(), bad, out int count));
            Assert.Equal(0, count);
        }
    }

    public class SerialDeviceTests
    {
        [Fact]
        public void SendOnAClosedPortReportsNothingSent()
        {
            var serial = new SerialCommunicationDeviceModel();
            serial.Close();
            Assert.Equal(0, serial.Send(new byte[] { 0x04, 0x00, 0x01, 0x01, 0x91, 0x95 }));
        }
    }

    [Collection("Service")]
    public class AppConfigTests
    {
        private readonly ServiceFixture _Fixture;

        public AppConfigTests(ServiceFixture fixture)
        {
            _Fixture = fixture;
        }

        [Fact]
        public void MissingFileIsWrittenWithDefaultsAndCorruptFileIsReplaced()
        {
            var file = AppConfigModel.Instance.GetConfigFileName();
            try
            {
                // With no file (or a broken one) the settings in use are written out.
                File.Delete(file);
                Assert.True(AppConfigModel.Instance.LoadSettingFile());
                Assert.Contains("<ComType>Ether</ComType>", File.ReadAllText(file));

                File.WriteAllText(file, "<AppConfig><ComType>");
                Assert.True(AppConfigModel.Instance.LoadSettingFile());
                Assert.Contains("<ComType>Ether</ComType>", File.ReadAllText(file));

                File.WriteAllText(file, File.ReadAllText(file).Replace("<ComType>Ether</ComType>", "<ComType>Serial</ComType>"));
                Assert.True(AppConfigModel.Instance.LoadSettingFile());
                Assert.Equal("Serial", AppConfigModel.Instance.ComType);
                Assert.Equal(DebugLogger.LogLevel.WARN, AppConfigModel.Instance.LogLevel);
            }
            finally
            {
                // Loading replaced the settings the running service reads.
                _Fixture.ApplySettings();
            }
        }
    }

    public class DebugLoggerTests
    {
        [Fact]
        public void WritesOnlyAtOrAboveTheSetLevel()
        {
            var root = Path.Combine(Path.GetTempPath(), "wx_cx200_log_" + Guid.NewGuid().ToString("N"));
            var log = DebugLogger.Instance;
            log.LoggingRootPath = root;
            log.SetLogLevel(DebugLogger.LogLevel.WARN);
            log.LoggingStart();
            log.WriteDebugLog("debug-line");
            log.WriteInfoLog("info-line");
            log.WriteLog(DebugLogger.LogLevel.WARN, "Origin.Method", "warn-line");
            log.WriteErrorLog("error-line");
            log.LoggingStop();
            log.WriteErrorLog("after-stop");

            var text = string.Concat(Directory.GetFiles(Path.Combine(root, Define.LOG_DIR)).Select(File.ReadAllText));
            Assert.DoesNotContain("debug-line", text);
            Assert.DoesNotContain("info-line", text);
            Assert.Contains("[WARN] Origin.Method warn-line", text);
            Assert.Contains("[ERROR]", text);
            Assert.DoesNotContain("after-stop", text);
        }
    }
}
