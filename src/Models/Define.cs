using System;
using System.IO;
using WX_CX200.Modules;
using Enum = WX_CX200.Modules.EnumValue;

namespace WX_CX200.Models
{
    /// <summary>
    /// データインプットで使用するデータ
    /// </summary>
    public class Define
    {
        /// <summary>
        /// アプリケーション名称
        /// </summary>
        public static readonly string SYSTEM_NAME = "WX-CX200";
        /// <summary>
        /// 会社名称
        /// </summary>
        public static readonly string COMPANY_NAME = "Lorvolin";
        /// <summary>
        /// ユーザーデータ保存 ベースパス
        /// </summary>
        public static readonly string USR_DATA_PATH = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        /// <summary>
        /// 各設定ファイルの格納位置
        /// </summary>
        public static readonly string CONFIG_PATH = @"Lorvolin\WX-CX200";
        /// <summary>
        /// ツール設定ファイル名
        /// </summary>
        public static readonly string MAINTENANCE_FILENAME = "CX200_AppConfig.xml";
        /// <summary>
        /// デバッグログパス
        /// </summary>
        public static readonly string LOG_ROOTPATH = Path.Combine(USR_DATA_PATH, COMPANY_NAME, SYSTEM_NAME);
        /// <summary>
        /// デバッグログディレクトリ
        /// </summary>
        public static readonly string LOG_DIR = "Logs";
        /// <summary>最小インカムNo</summary>
        public static readonly byte INCOM_MIN_ID = 1;
        /// <summary>最大インカム数</summary>
        public static readonly byte INCOM_MAX_ID = 100;
        /// <summary>最小CSNo</summary>
        public static readonly byte CS_MIN_ID = 1;
        /// <summary>最大CS数</summary>
        public static readonly byte CS_MAX_ID = 12;

        /// <summary> バージョンアップで受信待ちタイムアウト [msec]</summary>
        public static readonly int VUP_RSP_TIMER = 15000;

        /// <summary> バージョンアップで通知待ちタイムアウト [msec]</summary>
        public static readonly int VUP_STANDBY_TIMER = 15000;

        /// <summary>
        /// 登録状態（MngSystemInfoDataModel.RegisteredStatus と byte のまま比較するため定数）
        /// </summary>
        public static class RegisteredStatus
        {
            /// <summary>登録受付中（0 = 受付停止）</summary>
            public const byte RegistrationReception = 1;
        }

        /// <summary>
        /// PHS検出状態（MngCSInfoDataModel.PHSDetectionStatus の値）
        /// </summary>
        public enum PHSDetectionStatus : byte
        {
            /// <summary>検出なし</summary>
            Off = 0,
            /// <summary>検出あり</summary>
            On = 1
        }
    }
}
