using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CUDevice;
using WX_CX200.Models;
using Xunit;

namespace WX_CX200.Tests
{
    /// <summary>
    /// The service is a singleton with one main loop for the whole run: every test that touches
    /// it, or the models and settings it uses, runs in this collection, one at a time.
    /// </summary>
    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }

    /// <summary>
    /// Starts the CU stand-in on a free port and the real service against it (ComType "Ether"),
    /// as ToolManagementViewModel starts it, and records what the service raises.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        public CUDeviceServer Device { get; }
        public WX_CX200ServiceModel Service => WX_CX200ServiceModel.Instance;

        /// <summary>Everything raised, in order: "Event" or "Update:Type:payload".</summary>
        public ConcurrentQueue<string> Log { get; } = new ConcurrentQueue<string>();

        public ServiceFixture()
        {
            Device = new CUDeviceServer(0);
            Device.Start();
            ApplySettings();
            var s = Service;
            s.ChangeSynchronizationStateEvent += () => Log.Enqueue("Synchronization");
            s.ChangeSyncCompleteStateEvent += () => Log.Enqueue("SyncComplete");
            s.ChangeRecoveryStateEvent += () => Log.Enqueue("Recovery");
            s.ChangeWaitRebootStateEvent += () => Log.Enqueue("WaitReboot");
            // As the tool window does: show the error, then ask for recovery.
            s.CommunicationErrorEvent += r =>
            {
                Log.Enqueue("CommunicationError:" + r);
                s.ReqServiceStatusRecovery();
            };
            s.UpdateDataEvent += (t, o) => Log.Enqueue("Update:" + t + ":" + o);
            Task.Run(new Action(s.StartCommunication));
            WaitFor(() => Log.Contains("SyncComplete"), 20000);
        }

        /// <summary>The settings file as the tests need it: the stand-in, quick link checks.</summary>
        public void ApplySettings()
        {
            AppConfigModel.Instance.LoadSettingFile();
            AppConfigModel.Instance.ComType = "Ether";
            AppConfigModel.Instance.DebugEthernetHost = "127.0.0.1";
            AppConfigModel.Instance.DebugEthernetPort = Device.Port;
            AppConfigModel.Instance.ConnectionCheckInterval = 300;
        }

        /// <summary>Forgets what was recorded so far.</summary>
        public void Mark()
        {
            while (Log.TryDequeue(out _)) { }
        }

        public static void WaitFor(Func<bool> condition, int milliseconds = 15000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                {
                    throw new TimeoutException("condition not met in " + milliseconds + " ms");
                }
                Thread.Sleep(20);
            }
        }

        /// <summary>Waits for a result event's values.</summary>
        public static T Result<T>(TaskCompletionSource<T> result, int milliseconds = 15000)
        {
            Assert.True(result.Task.Wait(milliseconds), "no result event");
            return result.Task.Result;
        }

        /// <summary>Waits for an entry and returns the entries up to it.</summary>
        public string[] WaitForLog(string entry, int milliseconds = 15000)
        {
            WaitFor(() => Log.Contains(entry), milliseconds);
            return Log.TakeWhile(e => e != entry).Append(entry).ToArray();
        }

        /// <summary>
        /// Has the service reconnect and sync again, waits for it, and returns what it raised.
        /// </summary>
        public string[] ReconnectLog()
        {
            Mark();
            Service.ReqServiceStatusRecovery();
            return WaitForLog("SyncComplete", 20000);
        }

        /// <summary>Puts the stand-in's units and settings back as they were at start, and syncs.</summary>
        public void ResetDevice()
        {
            var fresh = new CUState();
            var cu = Device.State;
            lock (cu)
            {
                Array.Copy(fresh.Incom, cu.Incom, fresh.Incom.Length);
                Array.Copy(fresh.CS, cu.CS, fresh.CS.Length);
                cu.VoiceCalls.Clear();
                cu.VoiceCalls.AddRange(fresh.VoiceCalls);
                cu.ResetSettings();
            }
            ReconnectLog();
        }

        public void Dispose()
        {
            Device.Dispose();
        }
    }
}
