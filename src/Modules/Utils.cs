/*
 * Stateless helpers for byte buffers, version text, Shift_JIS checks, XML files and dialog owners.
 * Failures are handled per helper: XML loading retries read errors and then throws, XML saving
 * reports to Trace and returns false, and deleting only logs through DebugLogger.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using System.Windows;

using WX_CX200.Models;

namespace WX_CX200.Modules
{
    /// <summary>
    /// 共通処理
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Copies count bytes of src from offset into a new array.
        /// </summary>
        public static byte[] BufCopy(byte[] src, int offset, int count)
        {
            byte[] dst = new byte[count];
            // No clamping: Array.Copy throws when offset + count runs past src, e.g. 8 + 4 on a
            // 10-byte array.
            Array.Copy(src, offset, dst, 0, count);
            return dst;
        }

        /// <summary>
        /// 3byteのバージョンを "x.y.z" にする (未取得は空文字)
        /// </summary>
        public static string GetVersionStr(byte[] ver)
        {
            if (ver == null || ver.Length < 3)
            {
                return string.Empty;
            }
            // Bytes print as unpadded decimals, so {1, 10, 255} gives "1.10.255"; bytes past the
            // third are ignored.
            return string.Format("{0:d}.{1:d}.{2:d}", ver[0], ver[1], ver[2]);
        }

        /// <summary>
        /// Shift_JIS として文字列に変換できるか
        /// </summary>
        public static bool CheckConvByteAryToString(byte[] data)
        {
            try
            {
                // ExceptionFallback makes an invalid byte sequence throw instead of becoming '?';
                // the decoded text is discarded. A null array throws ArgumentNullException, which
                // is not caught.
                Encoding.GetEncoding("SHIFT_JIS", EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback).GetString(data);
                return true;
            }
            catch (DecoderFallbackException)
            {
                return false;
            }
        }

        /// <summary>
        /// 設定ファイルの格納フォルダ
        /// </summary>
        public static string GetAppSettingFilePath()
        {
            return Path.Combine(Define.USR_DATA_PATH, Define.CONFIG_PATH);
        }

        /// <summary>
        /// XMLファイルから読み込む。読み込めない間は retryCount 回まで試す。
        /// </summary>
        public static object DeserializeFromXML(string path, Type type, int retryCount)
        {
            // i counts attempts. An IOException is retried after 100 ms while i < retryCount; on
            // attempt retryCount the filter fails and it propagates, so retryCount 3 means at most
            // three tries and 1 or less means no retry. FileNotFoundException is an IOException
            // and is retried too; XML errors are not and throw at once.
            for (int i = 1; ; i++)
            {
                try
                {
                    using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        return new XmlSerializer(type).Deserialize(stream);
                    }
                }
                catch (IOException) when (i < retryCount)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// XMLファイルに書き込む
        /// </summary>
        public static bool SerializeToXML(string path, object obj, Type type, FileShare share)
        {
            try
            {
                // FileMode.Create truncates an existing file; share sets what others may do while
                // it is written.
                using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write, share))
                {
                    new XmlSerializer(type).Serialize(stream, obj);
                }
                return true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
                return false;
            }
        }

        /// <summary>
        /// ファイル削除 (失敗はログのみ)
        /// </summary>
        public static void DeleteFile(string path)
        {
            try
            {
                // File.Delete does not throw for a missing file; other failures only reach the
                // error log.
                File.Delete(path);
            }
            catch (Exception ex)
            {
                DebugLogger.Instance.WriteErrorLog(ex.Message);
            }
        }

        /// <summary>
        /// ダイアログのオーナにするウィンドウ: 表示中のWX-CX200Window、無ければメインウィンドウ
        /// </summary>
        /// <remarks>The only member here that touches WPF; call it on the UI thread.</remarks>
        public static Window GetAppWindowHandler()
        {
            foreach (Window window in Application.Current.Windows)
            {
                if (window is WX_CX200AppWindow)
                {
                    return window;
                }
            }
            return Application.Current.MainWindow;
        }
    }
}
