/*
 * Talks to a device over USB through a native library loaded at run time, providing Open, Close,
 * Send and Receive for ICommunicationDeviceModel. The library handle and its four entry points are
 * static and shared by all instances. The first constructor loads the library and the finalizer of
 * the last remaining instance frees it, with a lock around the count. Open must succeed before
 * Send or Receive move data: until then Send returns 0 and Receive returns -1. Send splits data
 * into 64-byte chunks, and Receive reads at most one 64-byte chunk per call.
 */
using System;

using System.Diagnostics;
using System.Runtime.InteropServices;

using WX_CX200.Modules;

namespace WX_CX200.Models
{
    class USBCommunicationDeviceModel : ICommunicationDeviceModel
    {
        // USBインターフェースディスクリプタ
        static IntPtr interfaceHandle = IntPtr.Zero;

        // dllハンドル
        static IntPtr hDll = IntPtr.Zero;
        // dllを使うインスタンス数
        static int instanceCount = 0;
        /// <summary>
        /// Guards instanceCount so that construction and finalization on different threads agree on
        /// which instance loads the library and which frees it.
        /// </summary>
        static readonly object instanceLock = new object();
        // データバッファサイズ(byte)
        const int BUFFERSIZE = 64;

        // Delegateの登録
        #region Delegateの登録
        private delegate int InitDelegate();
        /// <summary>
        /// Stays null until Load resolves the export. If Open runs without a successful Load,
        /// calling the null delegate throws, and Open catches that and returns false.
        /// </summary>
        private static InitDelegate LibInit = null;

        private delegate int FinishDelegate();
        private static FinishDelegate LibFinish = null;

        /// <summary>
        /// Takes a pointer to unmanaged memory and a byte count. Send treats a return of zero or
        /// less as failure.
        /// </summary>
        private delegate int WriteDelegate(IntPtr writeData, int writeSize);
        private static WriteDelegate LibWrite = null;

        /// <summary>
        /// Fills up to readMax bytes and returns a count, which Receive passes back to its caller
        /// unchanged.
        /// </summary>
        private delegate int ReadDelegate(IntPtr readDatas, int readMax);
        private static ReadDelegate LibRead = null;
        #endregion

        // dllのロード
        #region dllのロード関数
        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        internal static extern IntPtr LoadLibrary(string lpFileName);

        [DllImport("kernel32", SetLastError = true)]
        internal static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Ansi)]
        internal static extern IntPtr GetProcAddress(IntPtr hModule, String lpProcName);
        #endregion

        /// <summary>
        /// Resolves Init, Finish, Write and Read in that order and returns false at the first
        /// missing export. The library handle stays set in that case, so Free still releases it.
        /// </summary>
        public static bool Load(string libPath)
        {
            // Releasing any handle from an earlier Load first means repeated calls do not leave an
            // extra module reference behind.
            Free();

            hDll = LoadLibrary(libPath);
            if (hDll == IntPtr.Zero)
            {
                DebugLogger.Instance.WriteErrorLog("Library Load Error");
                return (false);
            }

            IntPtr ip = IntPtr.Zero;

            ip = GetProcAddress(hDll, "Init");
            if (ip != IntPtr.Zero)
                LibInit = Marshal.GetDelegateForFunctionPointer(ip, typeof(InitDelegate)) as InitDelegate;
            else
                return (false);

            ip = GetProcAddress(hDll, "Finish");
            if (ip != IntPtr.Zero)
                LibFinish = Marshal.GetDelegateForFunctionPointer(ip, typeof(FinishDelegate)) as FinishDelegate;
            else
                return (false);

            ip = GetProcAddress(hDll, "Write");
            if (ip != IntPtr.Zero)
                LibWrite = Marshal.GetDelegateForFunctionPointer(ip, typeof(WriteDelegate)) as WriteDelegate;
            else
                return (false);

            ip = GetProcAddress(hDll, "Read");
            if (ip != IntPtr.Zero)
                LibRead = Marshal.GetDelegateForFunctionPointer(ip, typeof(ReadDelegate)) as ReadDelegate;
            else
                return (false);

            return (true);
        }

        /// <summary>
        /// Only the handle is cleared. The delegates keep their values, so they must not be called
        /// after Free until Load runs again.
        /// </summary>
        public static void Free()
        {
            if (hDll != IntPtr.Zero)
            {
                FreeLibrary(hDll);
                hDll = IntPtr.Zero;
            }
        }

        public USBCommunicationDeviceModel()
        {
            // Only the first instance loads the library, so a later one leaves it as it is. The
            // result of Load is ignored here, so a failed load shows up later, when Open calls
            // LibInit.
            lock (instanceLock)
            {
                // The post-increment tests the old count. The first instance takes it from 0 to 1
                // and loads the library, and each later one only raises it.
                if (instanceCount++ == 0)
                {
                    Load("CUCOMLib.dll");
                }
            }
        }

        /// <summary>
        /// The finalizer unloads the shared library once no other instance is left to use it.
        /// </summary>
        ~USBCommunicationDeviceModel()
        {
            lock (instanceLock)
            {
                // The pre-decrement tests the new count. With two instances alive, the first
                // finalizer takes the count from 2 to 1 and keeps the library, and the second
                // takes it to 0 and frees it.
                if (--instanceCount == 0)
                {
                    Free();
                }
            }
        }

        #region USB Functions
        /// <summary>
        /// USB接続オープン処理
        /// </summary>
        bool _IsConnected = false;
        /// <summary>
        /// Succeeds only when Init returns 0. Any other value, or an exception such as an unloaded
        /// library, leaves this instance unconnected. The connected flag belongs to each instance,
        /// while the library is shared.
        /// </summary>
        public bool Open()
        {
            try
            {
                int result = LibInit();
                if (result != 0)
                {
                    Trace.WriteLine("Init Failed. result=" + result);
                    return false;
                }

                _IsConnected = true;

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// SM-USB Close処理
        /// </summary>
        public void Close()
        {
            // Finish is called only after a successful Open, so closing twice or without opening
            // does not call it.
            if (_IsConnected)
            {
                LibFinish();
            }

            _IsConnected = false;
        }

        /// <summary>
        /// SM-USB送信処理
        /// </summary>
        /// <param name="_data">送信データ</param>
        /// <returns>送信バイト数</returns>
        public int Send(byte[] _data)
        {
            // 格納メモリ
            int retSendSize = 0;

            // The whole array is logged before the connection check, so it is logged even when
            // nothing is sent. A null array throws here.
            DebugLogger.Instance.WriteDebugLog(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "SendData:" + BitConverter.ToString(_data));

            if (_IsConnected)
            {
                int dataSize = _data.Length;
                // For example, 150 bytes go out as 64, 64 and 22. retSendSize also serves as the
                // offset into _data for each chunk.
                while (dataSize > 0)
                {
                    int sendLen = 0;
                    if (dataSize >= BUFFERSIZE)
                    {
                        sendLen = BUFFERSIZE;
                    }
                    else
                    {
                        sendLen = dataSize;
                    }

                    // The native Write takes a pointer, so each chunk is copied into fresh
                    // unmanaged memory, which is freed right after the call.
                    IntPtr writeData = Marshal.AllocCoTaskMem(sendLen);
                    Marshal.Copy(_data, retSendSize, writeData, sendLen);

                    // send
                    int ret = LibWrite(writeData, sendLen);
                    Marshal.FreeCoTaskMem(writeData);

                    // error check
                    if (ret <= 0)
                    {
                        // The loop stops and returns the bytes sent so far, so a short count shows
                        // where sending stopped. A failed first chunk returns 0.
                        break;  // error
                    }

                    retSendSize += sendLen;
                    dataSize -= sendLen;
                }
            }

            return retSendSize;
        }

        /// <summary>
        /// SM-USB受信処理
        /// </summary>
        /// <param name="_data">受信したデータを受け取る配列</param>
        /// <returns>受信したバイト数</returns>
        public int Receive(ref byte[] _data)
        {
            // -1 means not connected or an exception. Otherwise the value is whatever Read
            // returned.
            int recvLen = -1;

            try
            {
                if (_IsConnected)
                {
                    IntPtr readData = Marshal.AllocCoTaskMem(BUFFERSIZE);

                    try
                    {
                        // 受信データ
                        recvLen = LibRead(readData, BUFFERSIZE);
                        // All 64 bytes are copied whatever recvLen is. _data must hold at least 64
                        // bytes, or Copy throws and Receive returns -1. Bytes past recvLen are
                        // whatever the unmanaged buffer held.
                        Marshal.Copy(readData, _data, 0, BUFFERSIZE);
                    }
                    finally
                    {
                        Marshal.FreeCoTaskMem(readData);
                    }

                    // Only a positive count is logged, and only that many bytes of the array.
                    if (recvLen > 0)
                    {
                        DebugLogger.Instance.WriteDebugLog(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + "RecvData:" + BitConverter.ToString(_data, 0, recvLen));
                    }
                }
            }
            catch
            {
                recvLen = -1;
            }
            return recvLen;
        }

        #endregion
    }
}
