/*
 * Keeps the application's settings in one shared object that is serialized to and from an XML file
 * under the application setting folder. The static instance field starts as a default-built
 * object. LoadSettingFile replaces it with the deserialized file when that works; otherwise it
 * deletes any unreadable file and writes the current instance back out. SaveSettingFile serializes
 * the static instance whichever object it is called on, so callers read and change settings
 * through Instance and then save.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using WX_CX200.Modules;
using Enum = WX_CX200.Modules.EnumValue;

namespace WX_CX200.Models
{
    //=========================================================================
    /// <summary>
    /// アプリ設定情報保存データ
    /// </summary>
    [Serializable]
    [XmlRootAttribute(ElementName = "AppConfig")]
    public class AppConfigModel
    {
        //=====================================================================
        /// <summary>唯一のインスタンス</summary>
        public static AppConfigModel Instance
        {
            get
            {
                // Returns the static field, which LoadSettingFile may swap for a new object; a
                // reference taken before loading keeps the old values.
                return instance;
            }
        }

        /// <summary>メンテナンス中フラグ</summary>
        public bool Maintenance { get; set; }

        /// <summary>最大何ミリ秒シーケンスを中止するまで待つか</summary>
        public int WaitSequenceTaskStop { get; set; }

        /// <summary>接続確認間隔 [msec]</summary>
        public int ConnectionCheckInterval { get; set; }

        /// <summary>初期化時のSyncを投げない設定</summary>
        public bool SkipInitSequence { get; set; }

        /// <summary>設定ファイルに記載されている、接続先</summary>
        public string ComType { get; set; }

        /// <summary>接続先IPアドレス</summary>
        public string DebugEthernetHost { get; set; }

        /// <summary>接続先ポート番号</summary>
        public int DebugEthernetPort { get; set; }

        /// <summary>接続先シリアルポート</summary>
        public string DebugSerialPort { get; set; }

        /// <summary>バージョンアップで受信待ちタイムアウト [msec] 0:タイムアウト無し</summary>
        public int VerupWaitResponseTimer { get; set; }

        /// <summary>バージョンアップで通知待ちタイムアウト [msec] 0:タイムアウト無し</summary>
        public int VerupWaitNotificationTimer { get; set; }
        /// <summary>
        /// This is a public field rather than a property. It is initialized here to WARN, and the
        /// constructor leaves it alone.
        /// </summary>
        public DebugLogger.LogLevel LogLevel = DebugLogger.LogLevel.WARN;
        //=====================================================================

        //--------------------------------------------------
        /// <summary>
        /// 初期化
        /// </summary>
        //--------------------------------------------------
        private AppConfigModel()
        {
            Maintenance = false;
            // Defaults used when no file is loaded: wait up to 10000 ms (10 s) for a sequence to
            // stop, and check the connection every 5000 ms (5 s).
            WaitSequenceTaskStop = 10000;
            ConnectionCheckInterval = 5000;
            ComType = "USB";
            DebugEthernetHost = "127.0.0.1";
            DebugEthernetPort = 12000;
            DebugSerialPort = "COM8";
            // Both version-up timers default to the shared constants in Define, which are 15000 ms
            // each.
            VerupWaitResponseTimer = Define.VUP_RSP_TIMER;
            VerupWaitNotificationTimer = Define.VUP_STANDBY_TIMER;

        }

        //--------------------------------------------------
        /// <summary>
        /// 設定ファイル名取得
        /// </summary>
        /// <returns>設定ファイル名</returns>
        //--------------------------------------------------
        public string GetConfigFileName()
        {
            return Path.Combine(Utils.GetAppSettingFilePath(), Define.MAINTENANCE_FILENAME);
        }

        //--------------------------------------------------
        /// <summary>
        /// 設定ファイルの読み込み
        /// </summary>
        /// <returns>読み込み結果 true:成功 false:失敗</returns>
        //--------------------------------------------------
        public bool LoadSettingFile()
        {
            string filename = GetConfigFileName();
            bool ret = false;
            // A missing file skips straight to the recreate path below with ret still false.
            if (File.Exists(filename))
            {
                // 設定ファイルがある場合は、設定情報を読み込む
                // 読み込み
                AppConfigModel set = null;
                try
                {
                    // Any failure while reading is logged and leaves set null, which is then
                    // handled the same way as a missing file.
                    set = Utils.DeserializeFromXML(filename, typeof(AppConfigModel), 1) as AppConfigModel;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }

                // 設定ファイルを持っているか？	
                if (set != null)
                {
                    // アプリ設定ファイル読み込み
                    instance = set;
                    // From here on, Instance returns the loaded object instead of the default one.
                    ret = true;
                }
            }

            // 設定ファイルが壊れている場合
            if (ret == false)
            {
                // 設定ファイルがある場合は、壊れているので削除する
                if (File.Exists(filename) == true)
                {
                    // A failed delete is only logged, and the save below still tries to write the
                    // file.
                    try
                    {
                        File.Delete(filename);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex);
                    }
                }

                // 設定ファイルを作る
                if (SaveSettingFile() == false)
                {
                    // 読み込みに失敗したらデフォルトの値で始める
                    Trace.WriteLine("設定ファイル読み込みと書き込み失敗。デフォルトで動作開始");
                    // Even when the write also fails, the method reports success and the program
                    // runs on the values already in the current instance.
                    ret = true;
                }
                else
                {
                    ret = true;
                }
            }

            // This is always true, because every path above that leaves ret false sets it to true
            // before reaching here.
            return ret;
        }

        //--------------------------------------------------
        /// <summary>
        /// 設定ファイルの保存
        /// </summary>
        /// <returns>保存結果 true:成功 false:失敗</returns>
        //--------------------------------------------------
        public bool SaveSettingFile()
        {
            string filename = GetConfigFileName();
            bool ret = false;

            try
            {
                // ダイレクトリがなければ作成
                string dirname = Path.GetDirectoryName(filename);
                // Creates the setting folder on first run so the serializer has a place to write.
                if (!Directory.Exists(dirname))
                {
                    Directory.CreateDirectory(dirname);
                }
                // Writes the static instance, not this object. Any exception is logged and false
                // is returned.
                ret = Utils.SerializeToXML(filename, instance, typeof(AppConfigModel), FileShare.Write);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }

            return ret;
        }

        //=====================================================================
        /// <summary>唯一のインスタンス</summary>
        private static AppConfigModel instance = new AppConfigModel();
        //=====================================================================
    }
}
