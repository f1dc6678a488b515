/*
 * Supplies the versions shown in a version information window. These are this program's file
 * version, plus CPU, DSP and FPGA versions of the CU and IPL and APL versions of the CM, read from
 * the ManagementDataModel singleton. The getters do not cache, so the view shows new values only
 * after evtUpdateData raises PropertyChanged for them following a model update. The OK command
 * closes the owner window, if one was set, and then calls UnregEvents.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using WX_CX200.Models;
using WX_CX200.Modules;
using Enum = WX_CX200.Modules.EnumValue;

namespace WX_CX200.ViewModels
{
    //=========================================================================
    /// <summary>
    /// バージョン情報のビューモデルクラス
    /// </summary>
    public class VersionInfoViewModel : BaseViewModel
    {
        //=====================================================================
        // パブリック変数
        //
        /// <summary>ウィンドウのオーナ</summary>
        public Window OwnerWnd;
        //
        //=====================================================================
        // プロパティ
        //
        /// <summary>本体ソフトウェアバージョン</summary>
        public string PC_SoftVersion
        {
            // Read from the file version resource of the executing assembly's file on each access.
            // No PropertyChanged is raised for it in evtUpdateData.
            get
            {
                // このアプリケーションのソフトバージョンを取得する
                return FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion;
            }
        }

        /// <summary>親機CPUバージョン</summary>
        public string CU_CPUVersion
        {
            get
            {
                // Each getter reads the shared model at the moment it is called; the view
                // refreshes only through the notifications in evtUpdateData.
                return ManagementDataModel.Instance.CUInfo.CPUVersionStr;
            }
        }

        /// <summary>親機DSPバージョン</summary>
        public string CU_DSPVersion
        {
            get
            {
                return ManagementDataModel.Instance.CUInfo.DSPVersionStr;
            }
        }

        /// <summary>親機FPGAバージョン</summary>
        public string CU_FPGAVersion
        {
            get
            {
                return ManagementDataModel.Instance.CUInfo.FPGAVersionStr;
            }
        }

        /// <summary>親機CMバージョン</summary>
        public string CM_IPLVersion
        {
            get
            {
                return ManagementDataModel.Instance.CMInfo.IPLVersionStr;
            }
        }

        /// <summary>親機CMバージョン</summary>
        public string CM_APLVersion
        {
            get
            {
                return ManagementDataModel.Instance.CMInfo.APLVersionStr;
            }
        }

        /// <summary>[OK] をクリックしたときにディスパッチされるコマンド</summary>
        public ICommand OkCmd { get; set; }
        //
        //=====================================================================

        //--------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        //--------------------------------------------------
        public VersionInfoViewModel()
        {
            // OK is bound to onOkCmd when the object is built, so the command exists before the
            // view binds to it.
            OkCmd = new DelegateCommand(this.onOkCmd);
        }

        //--------------------------------------------------
        /// <summary>
        /// デストラクタ
        /// </summary>
        //--------------------------------------------------
        ~VersionInfoViewModel()
        {
            OkCmd = null;
        }

        #region イベント設定

        //--------------------------------------------------
        /// <summary>
        /// [OK] をクリックしたときにディスパッチされるコマンドのイベント
        /// </summary>
        //--------------------------------------------------
        private void onOkCmd()
        {
            // OwnerWnd is a public field that the creator sets. When it is null, closing is
            // skipped but events are still unregistered.
            if (OwnerWnd != null)
            {
                OwnerWnd.Close();
            }

            // This runs after the close on every OK, whether or not a window was attached.
            UnregEvents();
        }

        #endregion

        #region デリゲート呼び出し

        //--------------------------------------------------
        /// <summary>
        /// モデルからの通知を受け取る
        /// </summary>
        /// <param name="_type">更新項目タイプ</param>
        /// <param name="_obj">データ</param>
        //--------------------------------------------------
        // 継承元の実装をオーバーライド
        protected override void evtUpdateData(UpdateType _type, object _obj)
        {
            // Property names are passed as strings and must match exactly; a renamed property
            // would stop refreshing with no compile error.
            switch (_type)
            {
                // Sync取得時
                case UpdateType.SyncData:
                    // ビューに値変更通知を送る
                    OnPropertyChanged("CU_CPUVersion");
                    // A sync updates all five device version strings, so each one is re-read by
                    // the view.
                    OnPropertyChanged("CU_DSPVersion");
                    OnPropertyChanged("CU_FPGAVersion");
                    OnPropertyChanged("CM_IPLVersion");
                    OnPropertyChanged("CM_APLVersion");

                    break;
                // 親機CM接続通知受信時
                case UpdateType.CMConnectNtf:
                    // ビューに値変更通知を送る
                    OnPropertyChanged("CM_IPLVersion");
                    // A CM connect notice refreshes only the two CM versions and leaves the CU
                    // values as they were.
                    OnPropertyChanged("CM_APLVersion");
                    break;
                // Other update types change nothing shown in this window.
                default:
                    break;
            }
        }
        #endregion

    }
}
