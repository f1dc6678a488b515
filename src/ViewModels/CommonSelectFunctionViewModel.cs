/*
 * Tracks which of five function screens (status, instrument settings, system settings,
 * maintenance, developer) is current and exposes one boolean per screen for the view to bind.
 * Setting one of those booleans goes through setCurrentFunctionView, which may refuse to leave the
 * current screen: unsaved edits ask for confirmation, and maintenance is also held while the
 * service is monitoring. The Show commands skip those checks and switch directly. Every switch
 * raises PropertyChanged for all five booleans, so each bound panel re-reads its state.
 */
namespace WX_CX200.ViewModels
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.ComponentModel;

    using WX_CX200.Properties;
    using WX_CX200.Modules;
    using WX_CX200.Models;



    /// <summary>
    /// SelectFunctionクラス
    /// </summary>
    public class CommonSelectFunctionViewModel : INotifyPropertyChanged
    {
        public StatusViewModel StatusVM { get; set; }

        /// <summary>
        /// 器具設定
        /// </summary>
        public InsSettingViewModel InsSetVM { get; set; }

        public SysSettingViewModel SysSetVM { get; set; }

        public MaintenanceViewModel MainteVM { get; set; }

        /// <summary>
        /// 状態表示
        /// </summary>
        public Boolean IsShowStatusView {
            get
            {
                // True only while Status is the current screen; the other IsShow getters work the
                // same way for their own screen.
                return judgeCurrentFunctionView( ViewFunction.Status ); 
            }
            set
            {
                // The assigned value is not read: any assignment while another screen is current
                // requests a switch to Status, and an assignment while Status is already current
                // does nothing.
                if ( _CurrentFunctionView != ViewFunction.Status ) {
                    setCurrentFunctionView( ViewFunction.Status );
                }
            } 
        }

        /// <summary>
        /// 器具設定
        /// </summary>
        public Boolean IsShowInsSettingView
        {
            get
            {
                return judgeCurrentFunctionView( ViewFunction.InsSetting );
            }
            set
            {
                if ( _CurrentFunctionView != ViewFunction.InsSetting ) {
                    setCurrentFunctionView( ViewFunction.InsSetting );
                }
            }
        }

        public Boolean IsShowSysSettingView
        {
            get
            {
                return judgeCurrentFunctionView( ViewFunction.SysSetting );
            }
            set
            {
                if ( _CurrentFunctionView != ViewFunction.SysSetting ) {
                    setCurrentFunctionView( ViewFunction.SysSetting );
                }
            }
        }

        public Boolean IsShowMaintenanceView
        {
            get
            {
                return judgeCurrentFunctionView( ViewFunction.Maintenance );
            }
            set
            {
                if ( _CurrentFunctionView != ViewFunction.Maintenance ) {
                    setCurrentFunctionView( ViewFunction.Maintenance );
                }
            }
        }

        public Boolean IsShowDevelopperView
        {
            get
            {
                return judgeCurrentFunctionView( ViewFunction.Developper );
            }
            set
            {
                if ( _CurrentFunctionView != ViewFunction.Developper ) {
                    setCurrentFunctionView( ViewFunction.Developper );
                }
            }
        }

        /// <summary>
        /// 保守モード
        /// </summary>
        public Boolean IsMaintenanceMode
        {
            get
            {
                // The value comes from the application configuration singleton, and the empty
                // setter below ignores assignments.
                return AppConfigModel.Instance.Maintenance;
            }
            set
            {
            }
        }

        #region コマンド

        public ICommand ShowStatusCommand { get; set; }

        public ICommand ShowInsSettingCommand { get; set; }

        public ICommand ShowSysSettingCommand { get; set; }

        public ICommand ShowMaintenanceCommand { get; set; }

        public ICommand ShowDevelopperCommand { get; set; }

        #endregion

        /// <summary>
        /// 画面(列挙体)
        /// </summary>
        public enum ViewFunction
        {
            Status,
            InsSetting,
            SysSetting,
            Maintenance,
            Developper
        }

        /// <summary>
        /// 画面(データ)格納位置
        /// </summary>
        private ViewFunction _CurrentFunctionView = ViewFunction.InsSetting;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CommonSelectFunctionViewModel()
        {
            // The child view models are created once here, so their edited data stays in these
            // same instances across screen switches until InitializeData or InitData resets it.
            this.StatusVM = new StatusViewModel();
            this.InsSetVM = new InsSettingViewModel();
            this.SysSetVM = new SysSettingViewModel();
            this.MainteVM = new MaintenanceViewModel();

            // These handlers assign the current screen directly and never call
            // setCurrentFunctionView, so they show no unsaved-changes prompt and no monitoring
            // check.
            ShowStatusCommand       = new DelegateCommand( this.onShowStatusCommand );
            ShowInsSettingCommand   = new DelegateCommand( this.onShowInsSetting );
            ShowSysSettingCommand   = new DelegateCommand( this.onShowSysSetting );
            ShowMaintenanceCommand  = new DelegateCommand( this.onShowMaintenance );
            ShowDevelopperCommand   = new DelegateCommand( this.onShowDevelopper );
        }


        /// <summary>
        /// 画面用
        /// </summary>
        private Boolean judgeCurrentFunctionView(ViewFunction targetView)
        {
            return targetView == _CurrentFunctionView;
        }

        private void setCurrentFunctionView(ViewFunction targetView )
        {
            // The switch is on the screen being left, not the target; leaving Status or Developper
            // has no case, so it always succeeds.
            switch ( _CurrentFunctionView ) {
            // 器具設定
            case ViewFunction.InsSetting:
                // For example, leaving instrument settings with modified data: No returns early,
                // the screen stays InsSetting and no notification is raised; Yes reloads the data,
                // discarding the edits, and the switch goes on.
                if ( InsSetVM.IsModifyCheck() ) {
                    if ( MessageBox.Show( Resources.Message_Message_0008, Resources.Message_Title_0002,
                        MessageBoxButton.YesNo,MessageBoxImage.Question ) == MessageBoxResult.Yes ) {
                        InsSetVM.InitializeData();
                    }
                    else return;
                }
                break;
            // システム設定
            case ViewFunction.SysSetting:
                if ( SysSetVM.IsModifyCheck() ) {
                    if ( MessageBox.Show( Resources.Message_Message_0008, Resources.Message_Title_0002,
                        MessageBoxButton.YesNo, MessageBoxImage.Question ) == MessageBoxResult.Yes ) {
                        SysSetVM.InitData();
                    }
                    else return;
                }
                break;
            // 保守
            case ViewFunction.Maintenance:
                if ( MainteVM.IsModifyCheck() ) {
                    // For maintenance, the confirmation is left to CheckRollbackEdit; a false
                    // result keeps the current screen.
                    if ( MainteVM.DevelopVM.CheckRollbackEdit() == false ) return;
                }
                // Even with no edits, maintenance cannot be left while the service's monitoring
                // state is anything other than None.
                if ( WX_CX200ServiceModel.Instance.MonitoringState != MonitorType.None ) return;
                break;
            }

            // Reached only after every check for the old screen passes, so a refused switch leaves
            // both the field and the bound booleans unchanged.
            _CurrentFunctionView = targetView;
            changeFunctionView();
        }

        private void changeFunctionView()
        {
            // All five are raised because both the old and the new screen's boolean change. The
            // names are plain strings and must match the property names exactly, or the binding
            // will not refresh.
            this.OnPropertyChanged( "IsShowStatusView" );
            this.OnPropertyChanged( "IsShowInsSettingView" );
            this.OnPropertyChanged( "IsShowSysSettingView" );
            this.OnPropertyChanged( "IsShowMaintenanceView" );
            this.OnPropertyChanged( "IsShowDevelopperView" );
        }

        public void SetDisplay()
        {
            if ( WX_CX200ServiceModel.Instance.IsLoaderMode ) {
                // Goes through the property setter, so leaving the current screen can still be
                // refused; MainteVM.SetDisplay runs either way.
                IsShowMaintenanceView = true;
                MainteVM.SetDisplay();
            }
        }

        public void ClearData()
        {
            // Clears only the maintenance action log and the developer console log; the settings
            // screens' data is left as it is.
            MainteVM.ActLog.Clear();
            MainteVM.DevelopVM.InitializeConsoleLog();
        }


        #region コマンド処理
        private void onShowStatusCommand()
        {
            // Unlike the property setters, this raises notifications even when Status is already
            // current.
            _CurrentFunctionView = ViewFunction.Status;
            changeFunctionView();
        }

        private void onShowInsSetting()
        {
            _CurrentFunctionView = ViewFunction.InsSetting;
            changeFunctionView();
        }

        private void onShowSysSetting() 
        {
            _CurrentFunctionView = ViewFunction.SysSetting;
            changeFunctionView();
        }

        private void onShowMaintenance() 
        {
            _CurrentFunctionView = ViewFunction.Maintenance;
            changeFunctionView();
        }

        private void onShowDevelopper()
        {
            _CurrentFunctionView = ViewFunction.Developper;
            changeFunctionView();
        }

        #endregion

        #region イベント

        /// <summary>
        /// PropertyChangedイベントハンドラ
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged( string name )
        {
            // Nothing is raised when no handler has subscribed yet.
            if ( PropertyChanged != null ) {
                PropertyChanged( this, new PropertyChangedEventArgs( name ) );
            }
        }

        #endregion
    }
}
