/*
 * Runs the WPF application's startup and shutdown. Startup goes ahead only when the settings file
 * loads and no other process holds the named mutex. It then prepares the log folder, applies the
 * configured log level, starts logging and opens the tool management window. On exit it logs,
 * closes the mutex handle and stops logging.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

using WX_CX200.Models;
using WX_CX200.Modules;
using System.Diagnostics;
using System.Threading;
using WX_CX200.Properties;

namespace WX_CX200
{
    public partial class App : Application
    {
        /// <summary>
        /// Kept in a field for the whole run so the single-instance mutex stays with this process
        /// until OnExit closes it.
        /// </summary>
        private System.Threading.Mutex appMutex;
        private const string MUTEX_NAME = "WX-CX200 PCApp";

        protected override void OnStartup(StartupEventArgs e)
        {

            try
            {
                // The && short-circuits, so if the settings file fails to load, IsBootable is not
                // called and no mutex is created.
                if (AppConfigModel.Instance.LoadSettingFile() && IsBootable())
                {
                    // ログ出力を開始
                    var logPath = Define.LOG_ROOTPATH;
                    if(!Directory.Exists(logPath))
                    {
                        Directory.CreateDirectory(logPath);
                    }

                    DebugLogger.Instance.LoggingRootPath = logPath;
                    // Must come after LoadSettingFile, because the level is read from the loaded
                    // configuration.
                    DebugLogger.Instance.SetLogLevel(AppConfigModel.Instance.LogLevel);
                    DebugLogger.Instance.LoggingStart();

                    DebugLogger.Instance.WriteInfoLog("アプリ起動");

                    base.OnStartup(e);

                    new ToolManagementWindow().Show();
                }
                else
                {
                    DebugLogger.Instance.WriteInfoLog("アプリ起動失敗");
                    Application.Current.Shutdown();
                }

            }
            catch (Exception ex)
            {
                // Any exception during startup ends the application instead of leaving it running
                // without a window.
                Trace.WriteLine(ex.StackTrace);
                Application.Current.Shutdown();
            }
        }


        protected override void OnExit(ExitEventArgs e)
        {
            string originName = this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name;
            DebugLogger.Instance.WriteLog(DebugLogger.LogLevel.INFO, originName, "アプリ終了");

            // Mutexの解放
            if (appMutex != null)
            {
                appMutex.Close();
                appMutex = null;
            }

            DebugLogger.Instance.LoggingStop();

            base.OnExit(e);
        }



        /// <summary>
        /// Creates the named mutex without taking it, then tries to acquire it with a zero timeout
        /// so the call returns at once. If that fails, another instance owns the mutex, so a
        /// warning is shown and false stops startup.
        /// </summary>
        private bool IsBootable()
        {

            string originName = this.GetType().Name + "." + MethodBase.GetCurrentMethod().Name;
            DebugLogger.Instance.WriteLog(DebugLogger.LogLevel.DEBUG, originName, "");

            // ミューテックスの初期化
            this.appMutex = new Mutex(false, MUTEX_NAME);

            // アプリケーションの多重起動の確認
            if (!this.appMutex.WaitOne(0, false))
            {
                // メッセージ表示
                MessageBox.Show(
                    WX_CX200.Properties.Resources.Message_Message_0028,
                    WX_CX200.Properties.Resources.Common_Title_0001,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    MessageBoxResult.None
                );

                //起動処理を中止
                return false;
            }

            return true;
        }
    }
}
