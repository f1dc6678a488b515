/*
 * Drives the maintenance screen. It builds debug-log rows and exports them to a Shift_JIS CSV,
 * keeps two per-CS settings lists in step with connection notices, and lets the user pick CU, CS
 * or CM as the target, each with its own update file and update type. Commands call into the
 * WX_CX200ServiceModel singleton, whose result events and evtUpdateData notices are moved onto the
 * UI dispatcher before collections change or message boxes appear. An update runs in order:
 * onExecuteVerUpCmd confirms, ShowVersionupProgressDialog opens a modal dialog, its load event
 * calls onLoadedVerupDialog to start the update, and a completion or failure notice closes it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WX_CX200.Modules;
using WX_CX200.Models;
using WX_CX200.Views;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;

namespace WX_CX200.ViewModels
{
    /// <summary>
    /// メンテナンス画面ビジネスロジッククラス
    /// </summary>
    public class MaintenanceViewModel : BaseViewModel
    {
        /// <summary>
        /// Debugログ リストビュー カラム番号
        /// </summary>
        private enum ColumnInfo {
            /// <summary>
            /// These values are what SortColumnNumber holds, and both SortActLog and
            /// GetSortDirectionStr switch on them. No is the column the constructor sets as the
            /// default sort.
            /// </summary>
            No      = 0,            // No
            Date    = 1,            // 年月日
            Time    = 2,            // 時分
            LogType = 3,            // ログタイプ
            UnitType = 4,           // ユニット
            Description = 5,        // ログ内容
            Memo    = 6,            // 備考
        };

        /// <summary>
        /// UnitType Selected Vervup Type
        /// </summary>
        private const byte CU_SELECT_CPU = 0;
        /// <summary>
        /// CU types use 0 to 2, while the CS and CM types reuse 0 and 1. A type byte therefore
        /// means nothing without _CurrentTargetDev, which both update methods read first to choose
        /// which byte to look at.
        /// </summary>
        private const byte CU_SELECT_FPGA = 1;
        private const byte CU_SELECT_DSP = 2;
        private const byte CS_SELECT_CPU = 0;
        private const byte CS_SELECT_FPGA = 1;
        private const byte CM_SELECT_APL = 0;
        private const byte CM_SELECT_IPL = 1;

        /// <summary>
        /// 他プロセス使用中エラー
        /// </summary>
        private const uint ERR_USE_ANOTHERPROC = 0x80070020u;

        /// <summary>
        /// Debugログデータコレクション
        /// </summary>
        private ObservableCollection<MntActLogDataModel> _actLog = new ObservableCollection<MntActLogDataModel>();
        /// <summary>
        /// Debugログデータコレクション
        /// </summary>
        public ObservableCollection<MntActLogDataModel> ActLog { get { return _actLog; } }

        /// <summary>
        /// 開発者用ViewModel
        /// </summary>
        public DeveloperViewModel DevelopVM { get; set; }


        /// <summary>
        /// ターゲット選択種別
        /// </summary>
        private enum ViewTargetDevice
        {
            CenterUnit      = 0,    // CU
            AntennaStation  = 1,    // CS
            CenterMike      = 2     // CM
        }
        /// <summary>
        /// This is set only through SelectedDeviceIndex, which SelectedDevice's setter calls. It is
        /// read by both update methods, the IsShow properties and evtEndVersionupResult. Its
        /// default of 0 is CenterUnit.
        /// </summary>
        ViewTargetDevice _CurrentTargetDev;

        // Verionup
        private WX_CX200.Views.VersionupProgressDialog _VersionupProgressDialogHandler;
        /// <summary>
        /// Both dialog fields are non-null only while the modal dialog is open. The handler field
        /// also serves as the guard against a second dialog and as the flag that
        /// CloseVersionupProgressDialog checks.
        /// </summary>
        private VersionupProgressDialogViewModel _progDlgVM;

        #region "バージョンアップ ProgressDialog 管理"

        /// <summary>
        /// バージョンアップ進捗ダイアログ表示
        /// </summary>
        public void ShowVersionupProgressDialog()
        {
            // This is the re-entry guard. While a dialog is shown, ShowDialog below has not
            // returned and the handler is still set, so any further call returns at once.
            if (_VersionupProgressDialogHandler != null) {
                return;
            }

            // A fresh view model is made each time. Unit and Target both start at NONE, so a
            // device or type byte with no matching case leaves them NONE and the dialog is
            // skipped.
            _progDlgVM = new VersionupProgressDialogViewModel();
            _progDlgVM.Target = VersionupTarget.NONE;    // 初期値
            _progDlgVM.Unit = VersionupTargetUnit.NONE;    // 初期値

            // ターゲット機器 選択
            switch (_CurrentTargetDev) {
                // The selected device and its type byte are mapped to Unit and Target. For
                // example, AntennaStation with _verUpTypeCS = 1 gives Unit CS and Target FPGA, and
                // CenterUnit with _VerupTypeCU = 2 gives Unit CU and Target DSP.
                case ViewTargetDevice.CenterUnit:
                    _progDlgVM.Unit = VersionupTargetUnit.CU;
                    switch (_VerupTypeCU) {
                        case (CU_SELECT_CPU):
                            _progDlgVM.Target = VersionupTarget.CPU;
                            break;
                        case (CU_SELECT_FPGA):
                            _progDlgVM.Target = VersionupTarget.FPGA;
                            break;
                        case (CU_SELECT_DSP):
                            _progDlgVM.Target = VersionupTarget.DSP;
                            break;
                        default:
                            break;
                    }
                    break;

                case ViewTargetDevice.AntennaStation:
                    _progDlgVM.Unit = VersionupTargetUnit.CS;
                    switch (_verUpTypeCS) {
                        case (CS_SELECT_CPU):
                            _progDlgVM.Target = VersionupTarget.CPU;
                            break;
                        case (CS_SELECT_FPGA):
                            _progDlgVM.Target = VersionupTarget.FPGA;
                            break;
                        default:
                            break;
                    }
                    break;

                // For CM only the APL byte maps to a target. With the IPL byte selected, Target
                // stays NONE, the else branch below runs, and no dialog opens.
                case ViewTargetDevice.CenterMike:
                    _progDlgVM.Unit = VersionupTargetUnit.CM;
                    switch (_verUpTypeCM) {
                        case (CM_SELECT_APL):
                            _progDlgVM.Target = VersionupTarget.APL;
                            break;
                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }

            try {
                // The dialog is built only when both a unit and a target were found. Otherwise the
                // fields are cleared and nothing is shown.
                if ((_progDlgVM.Unit != VersionupTargetUnit.NONE) && (_progDlgVM.Target != VersionupTarget.NONE)) {
                    // The handler is subscribed before ShowDialog because ShowDialog blocks until
                    // the dialog closes. Any LoadedVersionupDialog raised while the dialog is
                    // shown reaches onLoadedVerupDialog, which starts the update.
                    _progDlgVM.LoadedVersionupDialog += onLoadedVerupDialog;

                    _VersionupProgressDialogHandler = new VersionupProgressDialog();
                    _VersionupProgressDialogHandler.DataContext = _progDlgVM;
                    _VersionupProgressDialogHandler.Owner = Utils.GetAppWindowHandler();
                    _VersionupProgressDialogHandler.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                    // This is a modal call and blocks here. The dialog closes through
                    // CloseVersionupProgressDialog, after a failed start in onLoadedVerupDialog, a
                    // completion notice or an error notice. Only then does the cleanup below run.
                    _VersionupProgressDialogHandler.ShowDialog();

                    // The handler is unsubscribed and both fields are cleared so that the next
                    // call passes the guard above and builds a new dialog with a new view model.
                    _progDlgVM.LoadedVersionupDialog -= onLoadedVerupDialog;
                    _progDlgVM = null;
                    _VersionupProgressDialogHandler = null;
                }
                else {
                    // In this branch no handler was added and no dialog was made. Clearing both
                    // fields keeps the guard open for the next attempt.
                    if (_progDlgVM != null) {
                        _progDlgVM.LoadedVersionupDialog -= onLoadedVerupDialog;
                    }
                    _progDlgVM = null;
                    _VersionupProgressDialogHandler = null;
                }
            } catch (Exception ex) {
                // An exception from building or showing the dialog is logged by its stack trace,
                // and both fields are cleared so a failed open does not block later calls.
                DebugLogger.Instance.WriteErrorLog(ex.StackTrace.ToString());
                _progDlgVM = null;
                _VersionupProgressDialogHandler = null;
            }
        }

        /// <summary>
        /// バージョンアップ進捗ダイアログ 非表示
        /// </summary>
        public void CloseVersionupProgressDialog()
        {
            // This does nothing unless ShowVersionupProgressDialog has built a dialog and has not
            // yet reached its cleanup.
            if (_VersionupProgressDialogHandler != null) {
                // ダイアログ表示中であれば、可能なら閉じてしまう。
                var window = System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().FirstOrDefault(w => w is VersionupProgressDialog);
                // The application's windows are searched for any VersionupProgressDialog before
                // DialogClose is called on the held instance. If none is found, for example
                // because it is not yet shown or is already gone, nothing happens.
                if (window != null) {
                    _VersionupProgressDialogHandler.DialogClose();
                }
            }
        }

        /// <summary>
        /// ダイアログ ロード完了処理（バージョンアップ実行）
        /// </summary>
        public void onLoadedVerupDialog()
        {
            // retval stays -1 when no start request is made. That value falls to the default case
            // below, which shows the generic error message and closes the dialog.
            int retval = -1;     // ACK値

            string filePath = string.Empty;
            VersionupTargetUnit unit = VersionupTargetUnit.NONE;
            VersionupTarget target = VersionupTarget.NONE;

            // ターゲットパス 選択
            switch (this._CurrentTargetDev) {
                // This repeats the unit and target mapping from ShowVersionupProgressDialog and
                // also picks that device's file path. The two switches must stay in step, or the
                // dialog would show one target while another is started.
                case ViewTargetDevice.CenterUnit:
                    filePath = this._verUpFilePathCU;
                    unit = VersionupTargetUnit.CU;
                    switch (_VerupTypeCU) {
                        case (CU_SELECT_CPU):
                            target = VersionupTarget.CPU;
                            break;
                        case (CU_SELECT_FPGA):
                            target = VersionupTarget.FPGA;
                            break;
                        case (CU_SELECT_DSP):
                            target = VersionupTarget.DSP;
                            break;
                        default:
                            break;
                    }
                    break;

                case ViewTargetDevice.AntennaStation:
                    filePath = this._verUpFilePathCS;
                    unit = VersionupTargetUnit.CS;
                    switch (_verUpTypeCS) {
                        case (CS_SELECT_CPU):
                            target = VersionupTarget.CPU;
                            break;
                        case (CS_SELECT_FPGA):
                            target = VersionupTarget.FPGA;
                            break;
                        default:
                            break;
                    }
                    break;

                case ViewTargetDevice.CenterMike:
                    filePath = this._verUpFilePathCM;
                    unit = VersionupTargetUnit.CM;
                    // For CM the target is preset to APL before the type switch, so this branch
                    // can never leave target at NONE.
                    target = VersionupTarget.APL;
                    switch (_verUpTypeCM) {
                        case (CM_SELECT_APL):
                            target = VersionupTarget.APL;
                            break;
                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }

            // バージョンアップ開始要求
            if ((unit != VersionupTargetUnit.NONE) || (target != VersionupTarget.NONE)) {
                // The returned value drives the switch below. A value of 0 means the update
                // started and the dialog stays open for the completion notice. The values -3, -2
                // and 1 each have their own message, and any other value uses the generic error
                // message.
                retval = WX_CX200ServiceModel.Instance.StartVersionup(filePath, unit, target);
            }

            // バージョンアップ開始したら、状態確認ダイアログは閉じる。
            switch (retval) {
                case -3:
                    // Message_Message_0006 is passed through String.Format with no arguments, so
                    // it is shown unchanged unless it contains braces.
                    System.Windows.MessageBox.Show(String.Format(WX_CX200.Properties.Resources.Message_Message_0006), WX_CX200.Properties.Resources.Message_Title_0001, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    break;

                case -2:
                    // The unit and type names come from the dialog's view model. This relies on
                    // _progDlgVM still being set, which holds while ShowDialog is blocking in
                    // ShowVersionupProgressDialog.
                    string unitTypeStr = this._progDlgVM.UnitStr;
                    string verupTypeStr = this._progDlgVM.TargetStr;
                    System.Windows.MessageBox.Show(String.Format(WX_CX200.Properties.Resources.Message_Message_0020, unitTypeStr, verupTypeStr), WX_CX200.Properties.Resources.Message_Title_0001, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    break;

                case 1:
                    System.Windows.MessageBox.Show(WX_CX200.Properties.Resources.Message_Message_0052, WX_CX200.Properties.Resources.Message_Title_0003, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                    break;

                case 0:
                    break;

                default:
                    System.Windows.MessageBox.Show(WX_CX200.Properties.Resources.Message_Message_0019, WX_CX200.Properties.Resources.Message_Title_0001, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    break;
            }

            // Any non-zero result closes the dialog. The close is queued with BeginInvoke rather
            // than run inline, so it happens after this handler has returned.
            if (retval != 0) {
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    CloseVersionupProgressDialog();
                }));
            }
        }
        #endregion

        #region " バージョンアップ 完了エベント処理"

        // バージョンアップ完了
        private void evtEndVersionupResult()
        {
            // This is raised by the service model. The whole body is posted to the application
            // dispatcher because it closes a window and shows message boxes, and WPF requires both
            // to run on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                CloseVersionupProgressDialog();

                // CU and CS get one completion message and, when the service status is
                // SyncComplete, a move to WaitReboot. CM gets a different message and no status
                // change.
                if ((_CurrentTargetDev == ViewTargetDevice.CenterUnit) ||
                    (_CurrentTargetDev == ViewTargetDevice.AntennaStation)) {
                    System.Windows.MessageBox.Show(Utils.GetAppWindowHandler(), WX_CX200.Properties.Resources.Message_Message_0021, WX_CX200.Properties.Resources.Message_Title_0003, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);

                    // CU/CS バージョン情報要求状態から、CUリーブート要求へ
                    if (WX_CX200ServiceModel.Instance.CurrentServiceStatus == WX_CX200ServiceStatus.SyncComplete) {
                        // Only the SyncComplete state is advanced to WaitReboot. Any other current
                        // status is left as it is.
                        WX_CX200ServiceModel.Instance.CurrentServiceStatus = WX_CX200ServiceStatus.WaitReboot;
                    }
                }
                else {
                    System.Windows.MessageBox.Show(Utils.GetAppWindowHandler(), WX_CX200.Properties.Resources.Message_Message_0022, WX_CX200.Properties.Resources.Message_Title_0003, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                }
            }));
        }

        // バージョンアップ異常終了
        private void ErrorVersionupResult()
        {
            // evtUpdateData calls this through Dispatcher.Invoke, so it runs on the UI thread. The
            // notifying thread waits until the dialog is closed and the message box is dismissed.
            CloseVersionupProgressDialog();
            System.Windows.MessageBox.Show(Utils.GetAppWindowHandler(), WX_CX200.Properties.Resources.Message_Message_0053, WX_CX200.Properties.Resources.Message_Title_0001, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
        }

        #endregion



        #region メンテナンスタブ

        /// <summary>
        /// バージョン情報（CU CPU）表示文字列
        /// </summary>
        public string CUCPUVersionStr { get { return ManagementDataModel.Instance.CUInfo.CPUVersionStr; } }

        /// <summary>
        /// バージョン情報（CU FPGA）表示文字列
        /// </summary>
        public string CUFPGAVersionStr { get { return ManagementDataModel.Instance.CUInfo.FPGAVersionStr; } }

        /// <summary>
        /// バージョン情報（CU DSP）表示文字列
        /// </summary>
        public string CUDSPVersionStr { get { return ManagementDataModel.Instance.CUInfo.DSPVersionStr; } }

        /// <summary>
        /// バージョン情報（CM ALP）表示文字列
        /// </summary>
        public string CMAPLVersionStr { get { return ManagementDataModel.Instance.CMInfo.APLVersionStr; } }

        /// <summary>
        /// バージョン情報（CM IPL）表示文字列
        /// </summary>
        public string CMIPLVersionStr { get { return ManagementDataModel.Instance.CMInfo.IPLVersionStr; } }


        /// <summary>
        /// CS設定データモデルリスト（一覧）
        /// </summary>
        private ObservableCollection<MntCSSettingDataModel> _CSSettings = new ObservableCollection<MntCSSettingDataModel>();
        /// <summary>
        /// CS設定データモデルリスト（一覧）
        /// </summary>
        public ObservableCollection<MntCSSettingDataModel> CSSettings
        {
            get { return _CSSettings; }
            set
            {
                _CSSettings = value;
                // Replacing the whole list sets IsCSFileSelected to false. VerUpFilePathCS keeps
                // its value, so the flag can read false while a CS path is still stored.
                IsCSFileSelected = false;
                this.OnPropertyChanged("CSSettings");
            }
        }

        /// <summary>
        /// CS設定データモデルリスト（位相）
        /// </summary>
        private ObservableCollection<MntCSSettingDataModel> _CSPhsSettings = new ObservableCollection<MntCSSettingDataModel>();
        /// <summary>
        /// CS設定データモデルリスト（位相）
        /// </summary>
        public ObservableCollection<MntCSSettingDataModel> CSPhsSettings
        {
            get { return _CSPhsSettings; }
            set
            {
                _CSPhsSettings = value;
                // Like the CSSettings setter, replacing this list also sets IsCSFileSelected to
                // false.
                IsCSFileSelected = false;
                this.OnPropertyChanged("CSPhsSettings");
            }
        }

        /// <summary>
        /// Target Device Combobox
        /// </summary>
        public List<string> TargetDevices
        {
            get
            {
                // The list is rebuilt on every read. The CU entry always comes first, then the CS
                // entry if any CS is connected, then the CM entry if CMStatus is above zero.
                // evtUpdateData raises the change notices that make the view read it again.
                List<string> retVal = new List<string>();
                retVal.Add(WX_CX200.Properties.Resources.Maintenance_CmbBox_0001);
                if (IsConnectedCS) {
                    retVal.Add(WX_CX200.Properties.Resources.Maintenance_CmbBox_0002);
                }
                if (IsConnectedCM) {
                    retVal.Add(WX_CX200.Properties.Resources.Maintenance_CmbBox_0003);
                }
                // 必ず選択状態にする
                if (retVal.FindIndex(x => x == SelectedDevice) < 0) {
                    // If the current selection is no longer in the list, for example because the
                    // last connected CS went away, the selection falls back to the CU entry.
                    // Through SelectedDevice's setter this also resets _CurrentTargetDev to
                    // CenterUnit.
                    SelectedDevice = WX_CX200.Properties.Resources.Maintenance_CmbBox_0001;
                }
                return retVal;
            }
        }

        /// <summary>
        /// 選択中装置 調整
        /// </summary>
        private bool IsConnectedCS { get { return ManagementDataModel.Instance.CSInfoLst.FindIndex(x => x.CSStatus == (byte)CSConnect.Connected) >= 0; } }
        /// <summary>
        /// IsConnectedCS holds when at least one CSInfoLst entry has Connected status.
        /// IsConnectedCM holds when CMStatus is above zero.
        /// </summary>
        private bool IsConnectedCM { get { return ManagementDataModel.Instance.CMInfo.CMStatus > 0; } }

        /// <summary>
        /// This starts at the CU entry, which matches the CenterUnit default of _CurrentTargetDev.
        /// </summary>
        private string _SelectedDevice = WX_CX200.Properties.Resources.Maintenance_CmbBox_0001;
        public string SelectedDevice {
            get { return _SelectedDevice; }
            set {
                _SelectedDevice = value;
                OnPropertyChanged("SelectedDevice");

                // The display string, not an index, picks the device. The CS and CM resource
                // strings map to their enum values, and any other string, including null, maps to
                // CenterUnit.
                if (value == WX_CX200.Properties.Resources.Maintenance_CmbBox_0002) {
                    SelectedDeviceIndex = (int)ViewTargetDevice.AntennaStation;
                } else if (value == WX_CX200.Properties.Resources.Maintenance_CmbBox_0003) {
                    SelectedDeviceIndex = (int)ViewTargetDevice.CenterMike;
                } else {
                    SelectedDeviceIndex = (int)ViewTargetDevice.CenterUnit;
                }
            }
        }
        /// <summary>
        /// This is a private bridge from an int to _CurrentTargetDev, and values outside the enum
        /// fall back to CenterUnit. Every set raises the three IsShow notices, even when the device
        /// has not changed.
        /// </summary>
        private int SelectedDeviceIndex
        {
            get { return (int)_CurrentTargetDev; }
            set
            {
                switch (value) {
                    case (int)ViewTargetDevice.CenterUnit:
                        _CurrentTargetDev = ViewTargetDevice.CenterUnit;
                        break;
                    case (int)ViewTargetDevice.AntennaStation:
                        _CurrentTargetDev = ViewTargetDevice.AntennaStation;
                        break;
                    case (int)ViewTargetDevice.CenterMike:
                        _CurrentTargetDev = ViewTargetDevice.CenterMike;
                        break;
                    default:
                        _CurrentTargetDev = ViewTargetDevice.CenterUnit;
                        break;
                }
                changeFunctionView();
            }
        }


        /// <summary>
        /// CU選択
        /// </summary>
        public bool IsSelectedCUCPU { get { return (_VerupTypeCU == CU_SELECT_CPU); } set { if (value) { _VerupTypeCU = CU_SELECT_CPU; OnPropertyChanged("IsSelectedCUCPU"); OnPropertyChanged("IsSelectedCUFPGA"); OnPropertyChanged("IsSelectedCUDSP"); } } }
        /// <summary>
        /// The three CU flags act as a radio group over one byte. Setting any of them to true
        /// stores its constant and notifies all three. Setting one to false is ignored, so a type
        /// is left only by choosing another.
        /// </summary>
        public bool IsSelectedCUFPGA { get { return (_VerupTypeCU == CU_SELECT_FPGA); } set { if (value) { _VerupTypeCU = CU_SELECT_FPGA; OnPropertyChanged("IsSelectedCUCPU"); OnPropertyChanged("IsSelectedCUFPGA"); OnPropertyChanged("IsSelectedCUDSP"); } } }
        public bool IsSelectedCUDSP { get { return (_VerupTypeCU == CU_SELECT_DSP); } set { if (value) { _VerupTypeCU = CU_SELECT_DSP; OnPropertyChanged("IsSelectedCUCPU"); OnPropertyChanged("IsSelectedCUFPGA"); OnPropertyChanged("IsSelectedCUDSP"); } } }

        /// <summary>
        /// CU バージョンアップ種別
        /// </summary>
        private byte _VerupTypeCU;
        /// <summary>
        /// CS バージョンアップ種別
        /// </summary>
        private byte _verUpTypeCS;
        /// <summary>
        /// CM バージョンアップ種別
        /// </summary>
        private byte _verUpTypeCM;

        /// <summary>
        /// CS選択状態
        /// </summary>
        /// <remarks>
        /// 画面初期化処理中の一時的なことを考慮し、false=未選択状態とする。
        /// </remarks>
        public bool IsSelectedCSCPU { get { return (_verUpTypeCS == CS_SELECT_CPU); } set { if (value) { _verUpTypeCS = CS_SELECT_CPU; OnPropertyChanged("IsSelectedCSCPU"); OnPropertyChanged("IsSelectedCSFPGA"); } } }
        /// <summary>
        /// This is the same radio-group pattern over _verUpTypeCS, with two choices that notify
        /// each other.
        /// </summary>
        public bool IsSelectedCSFPGA { get { return (_verUpTypeCS == CS_SELECT_FPGA); } set { if (value) { _verUpTypeCS = CS_SELECT_FPGA; OnPropertyChanged("IsSelectedCSCPU"); OnPropertyChanged("IsSelectedCSFPGA"); } } }

        /// <summary>
        /// CM選択状態
        /// </summary>
        public bool IsSelectedCMAPL { get { return (_verUpTypeCM == CM_SELECT_APL); } set { if (value) { _verUpTypeCM = CM_SELECT_APL; OnPropertyChanged("IsSelectedCMIPL"); OnPropertyChanged("IsSelectedCMAPL"); } } }
        /// <summary>
        /// This is the same pattern for CM: APL and IPL share _verUpTypeCM, and either setter
        /// notifies both flags.
        /// </summary>
        public bool IsSelectedCMIPL { get { return (_verUpTypeCM == CM_SELECT_IPL); } set { if (value) { _verUpTypeCM = CM_SELECT_IPL; OnPropertyChanged("IsSelectedCMIPL"); OnPropertyChanged("IsSelectedCMAPL"); } } }

        /// <summary>
        /// バージョンアップファイルパスCUリスト
        /// </summary>
        private string _verUpFilePathCU = String.Empty;
        /// <summary>
        /// バージョンアップファイルパスCU
        /// </summary>
        public string VerUpFilePathCU
        {
            get { return this._verUpFilePathCU; }
            set
            {
                this._verUpFilePathCU = value;
                // The selected flag is derived from the path, so a null or empty value clears it.
                // The setter is also how the constructor resets the flag.
                this.IsCUFileSelected = !string.IsNullOrEmpty(this._verUpFilePathCU);
                this.OnPropertyChanged("VerUpFilePathCU");
            }
        }

        /// <summary>
        /// バージョンアップファイルパスCSリスト
        /// </summary>
        private string _verUpFilePathCS = String.Empty;
        /// <summary>
        /// バージョンアップファイルパスCS
        /// </summary>
        public string VerUpFilePathCS
        {
            get { return this._verUpFilePathCS; }
            set
            {
                this._verUpFilePathCS = value;
                // The CSSettings and CSPhsSettings setters also set this flag to false, so it can
                // differ from what the path alone would give.
                this.IsCSFileSelected = !string.IsNullOrEmpty(this._verUpFilePathCS);
                this.OnPropertyChanged("VerUpFilePathCS");
            }
        }

        /// <summary>
        /// バージョンアップファイルパスCMリスト
        /// </summary>
        private string _verUpFilePathCM = String.Empty;
        /// <summary>
        /// バージョンアップファイルパスCM
        /// </summary>
        public string VerUpFilePathCM
        {
            get { return this._verUpFilePathCM; }
            set
            {
                this._verUpFilePathCM = value;
                // Like the CU and CS paths, the CM flag follows whether the path is empty.
                this.IsCMFileSelected = !string.IsNullOrEmpty(this._verUpFilePathCM);
                this.OnPropertyChanged("VerUpFilePathCM");
            }
        }

        /// <summary>
        /// バージョンアップファイル選択状態 CU
        /// </summary>
        private bool _isCUFileSelected;
        /// <summary>
        /// バージョンアップファイル選択状態 CU
        /// </summary>
        public bool IsCUFileSelected
        {
            get { return this._isCUFileSelected; }
            set
            {
                this._isCUFileSelected = value;
                this.OnPropertyChanged("IsCUFileSelected");
            }
        }

        /// <summary>
        /// バージョンアップファイル選択状態 CS
        /// </summary>
        private bool _isCSFileSelected;
        /// <summary>
        /// バージョンアップファイル選択状態 CS
        /// </summary>
        public bool IsCSFileSelected
        {
            get { return this._isCSFileSelected; }
            set
            {
                this._isCSFileSelected = value;
                this.OnPropertyChanged("IsCSFileSelected");
            }
        }

        /// <summary>
        /// バージョンアップファイル選択状態 CM
        /// </summary>
        private bool _isCMFileSelected;
        /// <summary>
        /// バージョンアップファイル選択状態 CM
        /// </summary>
        public bool IsCMFileSelected
        {
            get { return this._isCMFileSelected; }
            set
            {
                this._isCMFileSelected = value;
                this.OnPropertyChanged("IsCMFileSelected");
            }
        }


        /// <summary>
        /// CSV保存ファイルパス
        /// </summary>
        public string CSVFilePath { get; set; }


        /// <summary>
        /// メンテナンスモード
        /// </summary>
        private bool _IsMaintenanceMode;
        /// <summary>
        /// メンテナンスモード
        /// </summary>
        public bool IsMaintenanceMode
        {
            get { return _IsMaintenanceMode; }
            set
            {
                // The constructor seeds this from AppConfigModel.Instance.Maintenance. Nothing
                // else in this class changes it.
                _IsMaintenanceMode = value;
                OnPropertyChanged("IsMaintenanceMode");
            }
        }

        #endregion

        #region コマンド・表示状態


        /// <summary>
        /// 更新ボタンコマンドを取得または設定
        /// </summary>
        public ICommand UpdateLogCmd { get; set; }

        /// <summary>
        /// CSVファイルへ保存コマンドを取得または設定
        /// </summary>
        public ICommand SaveCSVFileCmd { get; set; }

        /// <summary>
        /// バージョンアップファイルファイル選択コマンドを取得または設定
        /// </summary>
        public ICommand LoadCUVerUpFileCmd { get; set; }
        /// <summary>
        /// Each device has its own file command and handler, because each picker offers its own
        /// file filter and stores into its own path property.
        /// </summary>
        public ICommand LoadCSVerUpFileCmd { get; set; }
        public ICommand LoadCMVerUpFileCmd { get; set; }

        /// <summary>
        /// バージョンアップ実行コマンドを取得または設定
        /// </summary>
        public ICommand ExecuteCUVerUpCmd { get; set; }
        /// <summary>
        /// All three execute commands go to the same handler. What gets updated is decided by
        /// _CurrentTargetDev and that device's type byte, not by which command fired.
        /// </summary>
        public ICommand ExecuteCSVerUpCmd { get; set; }
        public ICommand ExecuteCMVerUpCmd { get; set; }

        /// <summary>
        /// 設定初期化実行コマンドを取得または設定
        /// </summary>
        public ICommand InitializeSettingCmd { get; set; }

        /// <summary>
        /// 工場出荷状態に戻す（ファクトリーリセット）実行コマンドを取得または設定
        /// </summary>
        public ICommand FactoryResetCmd { get; set; }

        /// <summary>
        /// ログデータ有無
        /// </summary>
        public bool HasData { get { return (LogDataModel.Instance.DebugLog.Count() > 0); } }


        /// <summary>
        /// デバッグログ 昇順・降順
        /// </summary>
        public ListSortDirection ActLogSortDirection { get; set; }

        /// <summary>
        /// デバッグログ 列番号
        /// </summary>
        public int SortColumnNumber { get; set; }

        /// <summary>
        /// 処理表示状態（CU）
        /// </summary>
        public bool IsShowCenterUnit { get { return judgeCurrentTargetDevice(ViewTargetDevice.CenterUnit); } }

        /// <summary>
        /// 処理表示状態（CS）
        /// </summary>
        public bool IsShowAntennaStation { get { return judgeCurrentTargetDevice(ViewTargetDevice.AntennaStation); } }

        /// <summary>
        /// 処理表示状態（CM）
        /// </summary>
        public bool IsShowCenterMike { get { return judgeCurrentTargetDevice(ViewTargetDevice.CenterMike); } }

        #endregion
        #region 処理

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MaintenanceViewModel()
        {
            // Each button command is wired to its private handler before any state below is set.
            this.UpdateLogCmd = new DelegateCommand(onUpdateLogCmd);
            this.SaveCSVFileCmd = new DelegateCommand(OnSaveCSVFileCmdClick);
            this.LoadCUVerUpFileCmd = new DelegateCommand(onLoadCUVerupFileCmd);
            this.LoadCSVerUpFileCmd = new DelegateCommand(onLoadCSVerupFileCmd);
            this.LoadCMVerUpFileCmd = new DelegateCommand(onLoadCMVerupFileCmd);
            this.ExecuteCUVerUpCmd = new DelegateCommand(onExecuteVerUpCmd);
            this.ExecuteCSVerUpCmd = new DelegateCommand(onExecuteVerUpCmd);
            this.ExecuteCMVerUpCmd = new DelegateCommand(onExecuteVerUpCmd);
            this.InitializeSettingCmd = new DelegateCommand(onInitializeSettingCmd);
            this.FactoryResetCmd = new DelegateCommand(onFactoryResetCmd);

            // The developer view model is kept here because IsModifyCheck and onPreviewTabChange
            // ask it about unsaved edits on tab 6.
            this.DevelopVM = new WX_CX200.ViewModels.DeveloperViewModel();

            // Targetの初期化
            SelectedDevice = WX_CX200.Properties.Resources.Maintenance_CmbBox_0001;

            // Log rows are built from the shared LogDataModel. The sort settings set next are used
            // only when the rows are exported to CSV.
            InitializeActLog();
            this.SortColumnNumber = (int)ColumnInfo.No;
            this.ActLogSortDirection = ListSortDirection.Ascending;

            // Both CS lists are filled from the current management data. Later SyncData and CS
            // notices rebuild or adjust them.
            InitializeCS();

            // These values are set through the properties so that each type byte gets its first
            // constant and raises notices. Setting the paths through their setters to empty also
            // clears all three file-selected flags.
            IsSelectedCUCPU = true;
            IsSelectedCSCPU = true;
            IsSelectedCMAPL = true;
            VerUpFilePathCU = string.Empty;
            VerUpFilePathCS = string.Empty;
            VerUpFilePathCM = string.Empty;

            CSVFilePath = string.Empty;

            IsMaintenanceMode = AppConfigModel.Instance.Maintenance;

            // The service singleton's events are subscribed here. Each handler posts its UI work
            // to the application dispatcher rather than touching windows directly.
            WX_CX200ServiceModel.Instance.EndVersionupResult += evtEndVersionupResult;
            WX_CX200ServiceModel.Instance.ResetSettingResult += evtInitializeSettinResult;
            WX_CX200ServiceModel.Instance.FactoryResetResult += evtFactoryResetResult;
            WX_CX200ServiceModel.Instance.UpdateLogResult += evtUpdateLogResult;
        }

        /// <summary>
        /// The finalizer drops the dialog references and unsubscribes the same four handlers that
        /// the constructor added.
        /// </summary>
        ~MaintenanceViewModel()
        {
            _VersionupProgressDialogHandler = null;
            _progDlgVM = null;
            WX_CX200ServiceModel.Instance.EndVersionupResult -= evtEndVersionupResult;
            WX_CX200ServiceModel.Instance.ResetSettingResult -= evtInitializeSettinResult;
            WX_CX200ServiceModel.Instance.FactoryResetResult -= evtFactoryResetResult;
            WX_CX200ServiceModel.Instance.UpdateLogResult -= evtUpdateLogResult;
        }


        #region メンテナンスタブ
        /// <summary>
        /// 更新ボタン押下
        /// </summary>
        private void onUpdateLogCmd()
        {
            // The shown rows are cleared first, then a fresh log is requested and the lock flag is
            // set. The flag is released on failure in evtUpdateLogResult, or when a SyncData or
            // ReceiveLogTimeOut notice rebuilds the rows.
            ActLog.Clear();
            WX_CX200ServiceModel.Instance.UpdateLog();
            WX_CX200ServiceModel.Instance.IsLockStatus = true;
        }

        /// <summary>
        /// 更新処理結果通知
        /// </summary>
        /// <param name="_resRet">更新処理レスポンス</param>
        private void evtUpdateLogResult(ResponseResult _resRet)
        {
            // Success does nothing here because the rows are rebuilt when a later update notice
            // arrives. Failure, or any other value, releases the lock and shows a warning on the
            // UI thread.
            switch (_resRet)
            {
                case ResponseResult.Success:
                    break;

                case ResponseResult.Failure:
                default:
                    WX_CX200ServiceModel.Instance.IsLockStatus = false;
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        System.Windows.MessageBox.Show(WX_CX200.Modules.Utils.GetAppWindowHandler(),
                            WX_CX200.Properties.Resources.Message_Message_0043, WX_CX200.Properties.Resources.Message_Title_0001,
                            System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    }));
                    break;
            }
        }

        /// <summary>
        /// 設定初期化ボタン押下
        /// </summary>
        private void onInitializeSettingCmd()
        {
            // Only an OK answer sends the request. Its result comes back through
            // evtInitializeSettinResult and the ResetSettingResultRsp notice in evtUpdateData.
            if (MessageBox.Show(WX_CX200.Properties.Resources.Message_Message_0023,
                WX_CX200.Properties.Resources.Message_Title_0002, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
            {
                WX_CX200ServiceModel.Instance.ResetSetting();
            }
        }

        /// <summary>
        /// 設定初期化発信
        /// </summary>
        /// <param name="_resRet"></param>
        private void evtInitializeSettinResult(ResponseResult _resRet)
        {
            // Only non-success results are reported here. On success, the ResetSettingResultRsp
            // notice clears the shared log through ResetData.
            switch (_resRet)
            {
                case ResponseResult.Success:
                    break;

                default:
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        System.Windows.MessageBox.Show(WX_CX200.Modules.Utils.GetAppWindowHandler(),
                            WX_CX200.Properties.Resources.Message_Message_0045, WX_CX200.Properties.Resources.Message_Title_0001,
                            System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }));
                    break;
            }
        }

        /// <summary>
        /// 更新データリセット
        /// </summary>
        private void ResetData()
        {
            // This clears the shared LogDataModel debug log, not _actLog. The shown rows change
            // only when InitializeActLog runs again.
            if (this.HasData)
            {
                LogDataModel.Instance.DebugLog.Clear();
            }
        }

        /// <summary>
        /// 工場出荷状態に戻すボタン押下
        /// </summary>
        private void onFactoryResetCmd()
        {
            // Works like the initialize-setting command: only OK sends the request, and failures
            // come back through evtFactoryResetResult.
            if (MessageBox.Show(WX_CX200.Properties.Resources.Message_Message_0024,
                WX_CX200.Properties.Resources.Message_Title_0002, MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK)
            {
                WX_CX200ServiceModel.Instance.FactoryReset();
            }
        }

        /// <summary>
        /// 工場出荷状態に戻す実行要求
        /// </summary>
        /// <param name="_resRet"></param>
        private void evtFactoryResetResult(ResponseResult _resRet)
        {
            // Only non-success results show an error. On success, the FactoryResetResultRsp notice
            // clears the shared log.
            switch (_resRet)
            {
                case ResponseResult.Success:
                    break;

                default:
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        System.Windows.MessageBox.Show(WX_CX200.Modules.Utils.GetAppWindowHandler(),
                            WX_CX200.Properties.Resources.Message_Message_0044, WX_CX200.Properties.Resources.Message_Title_0001,
                            System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }));
                    break;
            }
        }

        /// <summary>
        /// 動作ログデータを初期化します。
        /// </summary>
        private void InitializeActLog()
        {
            // Rows are rebuilt from the shared debug log. Each entry before the first one whose
            // Counter is UInt32.MaxValue becomes a row numbered from 1. For example, counters 5,
            // 9, MaxValue, 3 give two rows, LogNo 1 and 2, and the entry after the marker is never
            // read.
            _actLog.Clear();
            for (int i = 0; i < LogDataModel.Instance.DebugLog.Count; i++)
            {
                // The UInt32.MaxValue counter ends the loop, not just that one entry. An empty log
                // gives no rows.
                if (LogDataModel.Instance.DebugLog[i].Counter == UInt32.MaxValue)
                {
                    break;
                }

                var item = new MntActLogDataModel();
                item.LogNo = i + 1;
                _actLog.Add(item);
            }
        }

        /// <summary>
        /// CS設定初期化
        /// </summary>
        private void InitializeCS()
        {
            // Both lists are rebuilt from scratch for IDs 1 to CS_MAX_ID. They differ only in what
            // AddCS filters out.
            this.CSSettings.Clear();
            this.CSPhsSettings.Clear();
            for (int i = 0; i < Define.CS_MAX_ID; i++)
            {
                // The ids are 1-based. AddCS and InitCSData index CSInfoLst with id - 1.
                AddCS((byte)(i + 1));
                AddCSPhs((byte)(i + 1));
            }
        }

        /// <summary>
        /// CSの追加
        /// </summary>
        /// <param name="id">CS番号</param>
        private void AddCS(byte id)
        {
            //CS番号を振っていない場合は処理を行わない
            if (ManagementDataModel.Instance.CSInfoLst[id - 1].IsDectIdEmpty == true)
            {
                return;
            }
            // 未接続状態では追加しない
            if (ManagementDataModel.Instance.CSInfoLst[id - 1].CSStatus != (byte)CSConnect.Connected)
            {
                return;
            }
            //リスト上CSの部分にCSを追加
            MntCSSettingDataModel model = InitCSData(id);
            // The two checks above keep CSSettings to CS that have an ID and are Connected.
            // AddCSPhs has no such checks and takes every id that InitCSData accepts.
            if (model != null)
            {
                // The list is kept sorted by CSNo with no duplicates. The loop stops on an equal
                // id, inserts before the first larger one, and otherwise appends. For example,
                // with CSNo 1, 3, 4 and id 2 it inserts at index 1. With id 3 it returns
                // unchanged, and with id 5 it appends.
                for (int i = 0; i < _CSSettings.Count; i++)
                {
                    if (_CSSettings[i].CSNo == id)
                    {
                        return;
                    }
                    else if (_CSSettings[i].CSNo >= id)
                    {
                        _CSSettings.Insert(i, model);
                        return;
                    }
                }
                _CSSettings.Add(model);
            }
        }

        /// <summary>
        /// CS位相の追加
        /// </summary>
        /// <param name="id">CS番号</param>
        private void AddCSPhs(byte id)
        {
            MntCSSettingDataModel model = InitCSData(id);
            if (model != null)
            {
                // This is the same sorted, duplicate-free insert as in AddCS, applied to the phase
                // list, with no ID or connection filter.
                for (int i = 0; i < _CSPhsSettings.Count; i++)
                {
                    if (_CSPhsSettings[i].CSNo == id)
                    {
                        return;
                    }
                    else if (_CSPhsSettings[i].CSNo >= id)
                    {
                        _CSPhsSettings.Insert(i, model);
                        return;
                    }
                }
                _CSPhsSettings.Add(model);
            }
        }

        /// <summary>
        /// CSの削除
        /// </summary>
        /// <param name="id">CS番号</param>
        private void DeleteCS(byte id)
        {
            // Only the first entry with this CSNo is examined. It is removed when its management
            // status is Unconnected or the raw value 2 or 3, and any other status keeps it. The
            // phase list is not touched here.
            for (int i = 0; i < _CSSettings.Count; i++)
            {
                if (_CSSettings[i].CSNo == id)
                {
                    if ((ManagementDataModel.Instance.CSInfoLst[id - 1].CSStatus == (byte)CSConnect.Unconnected)
                     || (ManagementDataModel.Instance.CSInfoLst[id - 1].CSStatus == 2)
                     || (ManagementDataModel.Instance.CSInfoLst[id - 1].CSStatus == 3))
                    {
                        _CSSettings.Remove(_CSSettings[i]);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// CSデータの初期化
        /// </summary>
        /// <param name="_CSNo">CS番号</param>
        /// <returns>CS設定データモデル</returns>
        private MntCSSettingDataModel InitCSData(int _CSNo)
        {
            // Ids outside CS_MIN_ID to CS_MAX_ID are logged and give null. AddCS and AddCSPhs then
            // add nothing.
            if ((_CSNo < Define.CS_MIN_ID) || (Define.CS_MAX_ID < _CSNo))
            {
                DebugLogger.Instance.WriteDebugLog("InitCSData Index Error");
                return null;
            }
            MntCSSettingDataModel model = new MntCSSettingDataModel();
            model.CSNo = (byte)_CSNo;
            // The model is given the entries at index CSNo - 1 from both the setting list and the
            // management list.
            model.SetCSInfo = SettingDataModel.Instance.CSInfoLst[model.CSNo - 1];
            model.MngCSInfo = ManagementDataModel.Instance.CSInfoLst[model.CSNo - 1];
            return model;
        }

        /// <summary>
        /// CSVファイル保存コマンドの実行
        /// </summary>
        private void OnSaveCSVFileCmdClick()
        {
            Microsoft.Win32.SaveFileDialog fd = new Microsoft.Win32.SaveFileDialog();
            fd.Title = WX_CX200.Properties.Resources.Common_Menu_0003;
            fd.CheckPathExists = true;
            fd.DefaultExt = "csv";
            fd.Filter = WX_CX200.Properties.Resources.CSV_Caption_0001;
            // OverwritePrompt is off because this method asks its own Yes/No question below when
            // the chosen file already exists.
            fd.OverwritePrompt = false;
            bool error = false;
            // The last saved path, if any, seeds the folder and the file name. Otherwise the
            // dialog opens in the Personal folder with a fixed default name.
            if (string.IsNullOrEmpty(this.CSVFilePath))
            {
                fd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                fd.FileName = "logfile.csv";
            }
            else
            {
                fd.InitialDirectory = Path.GetDirectoryName(this.CSVFilePath);
                fd.FileName = Path.GetFileName(this.CSVFilePath);
            }

            if (fd.ShowDialog() == true && !string.IsNullOrEmpty(fd.FileName))
            {
                // Answering No cancels without writing anything, and CSVFilePath keeps its
                // previous value.
                if (File.Exists(fd.FileName))
                {
                    if (MessageBox.Show(WX_CX200.Properties.Resources.Message_Message_0003,
                        WX_CX200.Properties.Resources.Message_Title_0002, MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.No){
                        return;
                    }
                }
                // The path is stored before writing, so the next dialog opens at this path even if
                // the write fails.
                this.CSVFilePath = fd.FileName;

                try
                {
                    this.writeCSVLog(fd);
                }
                catch (IOException ex)
                {
                    // An IOException carrying the in-use HRESULT gets its own message, and error
                    // stays false, so the file is left alone. Other IO errors and any other
                    // exception set error, so the written file is deleted below.
                    if ((uint)ex.HResult == ERR_USE_ANOTHERPROC) {
                        MessageBox.Show(WX_CX200.Properties.Resources.Message_Message_0004,
                            WX_CX200.Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                    else {
                        MessageBox.Show(WX_CX200.Properties.Resources.Message_Message_0005,
                            WX_CX200.Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Error);
                        error = true;
                    }
                    DebugLogger.Instance.WriteErrorLog(ex.StackTrace.ToString());
                }
                catch (Exception ex)
                {
                    MessageBox.Show(WX_CX200.Properties.Resources.Message_Message_0005,
                        WX_CX200.Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Error);
                    error = true;
                    DebugLogger.Instance.WriteErrorLog(ex.StackTrace.ToString());
                }
                if (error)
                {
                    // The file is deleted only after writeCSVLog has left its using block, so the
                    // stream is already disposed.
                    Utils.DeleteFile(fd.FileName);
                }
            }
        }

        /// <summary>
        /// CSVファイルに保存
        /// </summary>
        /// <param name="fd">保存ダイアログ</param>
        private void writeCSVLog(Microsoft.Win32.SaveFileDialog fd)
        {
            // The export follows SortColumnNumber and ActLogSortDirection, which the constructor
            // sets to No and ascending.
            List<MntActLogDataModel> sortList = this.SortActLog(this.SortColumnNumber, this.ActLogSortDirection);
            // The stream from the dialog is written as Shift_JIS. The using block disposes it even
            // when a write throws, before the caller's error path runs.
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fd.OpenFile(), System.Text.Encoding.GetEncoding("SHIFT_JIS")))
            {
                //CSVファイル書き込み
                string[] outputKeyItems = { "", WX_CX200.Properties.Resources.CSV_Caption_0003 };
                // Three summary lines are written, each with an empty first cell: a key caption,
                // the sort column name, and the row count taken from ActLog, which holds the same
                // rows as sortList.
                string[] outputConditionItems = { "", WX_CX200.Properties.Resources.CSV_Caption_0004, GetSortDirectionStr(this.SortColumnNumber) };
                string[] outputRecordItems = { "", WX_CX200.Properties.Resources.CSV_Caption_0006, this.ActLog.Count.ToString() + WX_CX200.Properties.Resources.CSV_Caption_0007 };
                sw.WriteLine(String.Join(",", outputKeyItems));
                sw.WriteLine(String.Join(",", outputConditionItems));
                sw.WriteLine(String.Join(",", outputRecordItems));
                sw.WriteLine();
                string[] outputTitleItems = { "", WX_CX200.Properties.Resources.CSV_Caption_0008 };
                sw.WriteLine(String.Join(",", outputTitleItems));
                //ログ表部分書き込み
                string[] headerColumnItems = { "", "", WX_CX200.Properties.Resources.Maintenance_Grid_0001, WX_CX200.Properties.Resources.Maintenance_Grid_0002, WX_CX200.Properties.Resources.Maintenance_Grid_0003, WX_CX200.Properties.Resources.Maintenance_Grid_0004, WX_CX200.Properties.Resources.Maintenance_Grid_0011, WX_CX200.Properties.Resources.Maintenance_Grid_0005, WX_CX200.Properties.Resources.Maintenance_Grid_0006 };
                // The header and every record start with two empty cells. The data columns follow
                // in the same order as ColumnInfo.
                sw.WriteLine(String.Join(",", headerColumnItems));
                for (int i = 0; i < sortList.Count(); i++)
                {
                    string[] recordItems = { "", "",sortList[i].LogNo.ToString(), sortList[i].DateStr, sortList[i].TimeStr, sortList[i].LogTypeStrName, sortList[i].UnitTypeStr, sortList[i].Description, sortList[i].Memo };
                    sw.WriteLine(String.Join(",", recordItems));
                }
                sw.Close();
            }
        }

        /// <summary>
        /// CSV出力する並び順文言を生成
        /// </summary>
        /// <param name="sortColNo">ソートした項目の列番号</param>
        /// <returns>指定した列番号の項目名</returns>
        private string GetSortDirectionStr(int sortColNo)
        {
            //ソートされていない場合は「--」をセット
            string retStr = WX_CX200.Properties.Resources.CSV_Caption_0005;

            // The sort column is mapped to its grid header text. Any number outside ColumnInfo
            // keeps the default caption set above.
            switch (sortColNo)
            {
                case (int)ColumnInfo.No:
                    retStr = WX_CX200.Properties.Resources.Maintenance_Grid_0001;
                    break;
                case (int)ColumnInfo.Date:
                    retStr = WX_CX200.Properties.Resources.Maintenance_Grid_0002;
                    break;
                case (int)ColumnInfo.Time:
                    retStr = WX_CX200.Properties.Resources.Maintenance_Grid_0003;
                    break;
                case (int)ColumnInfo.LogType:
                    retStr = WX_CX200.Properties.Resources.Maintenance_Grid_0004;
                    break;
                case (int)ColumnInfo.UnitType:
                    retStr = WX_CX200.Properties.Resources.Maintenance_Grid_0011;
                    break;
                case (int)ColumnInfo.Description:
                    retStr = WX_CX200.Properties.Resources.Maintenance_Grid_0005;
                    break;
                case (int)ColumnInfo.Memo:
                    retStr = WX_CX200.Properties.Resources.Maintenance_Grid_0006;
                    break;
            }
            return retStr;
        }

        /// <summary>
        /// 動作ログ　リストビューコントロールのソートイベント時の説明文
        /// </summary>
        /// <see cref="https://msdn.microsoft.com/ja-jp/library/ms752251.aspx"/>
        /// <param name="sortColNo"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        private List<MntActLogDataModel> SortActLog(int sortColNo, ListSortDirection direction)
        {
            List<MntActLogDataModel> newList = new List<MntActLogDataModel>();
            // Each case orders _actLog by the property shown in that column. Unknown column
            // numbers, like No itself, fall back to LogNo.
            switch (sortColNo)
            {
                case (int)ColumnInfo.Date:
                    foreach (var elem in _actLog.OrderBy(x => x.DateStr)) { newList.Add(elem); }
                    break;
                case (int)ColumnInfo.Time:
                    foreach (var elem in _actLog.OrderBy(x => x.TimeStr)) { newList.Add(elem); }
                    break;
                case (int)ColumnInfo.LogType:
                    foreach (var elem in _actLog.OrderBy(x => x.LogTypeStr)) { newList.Add(elem); }
                    break;
                case (int)ColumnInfo.UnitType:
                    foreach (var elem in _actLog.OrderBy(x => x.UnitTypeStr)) { newList.Add(elem); }
                    break;
                case (int)ColumnInfo.Description:
                    foreach (var elem in _actLog.OrderBy(x => x.Description)) { newList.Add(elem); }
                    break;
                case (int)ColumnInfo.Memo:
                    foreach (var elem in _actLog.OrderBy(x => x.Memo)) { newList.Add(elem); }
                    break;
                default:
                    foreach (var elem in _actLog.OrderBy(x => x.LogNo)) { newList.Add(elem); }
                    break;
            }
            // Descending order is made by reversing the ascending result. Rows with equal keys
            // therefore also reverse their relative order.
            if (direction == ListSortDirection.Descending) { newList.Reverse(); }
            return newList;
        }

        /// <summary>
        /// バージョンアップファイル選択
        /// </summary>
        private void onLoadCUVerupFileCmd()
        {
            // All three pickers share these settings: a single existing file on an existing path.
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.ShowReadOnly = true;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.Multiselect = false;
            // The filter depends on the CU type selected when the picker opens: CPU offers hex,
            // FPGA bin and DSP ldr, each paired with a second entry. Changing the type later does
            // not clear the chosen path.
            switch (_VerupTypeCU)
            {
                case (CU_SELECT_CPU):    // CPU:hex
                    dlg.DefaultExt = "hex";
                    dlg.Filter = WX_CX200.Properties.Resources.Version_Caption_0001 + "|" + WX_CX200.Properties.Resources.Version_Caption_0005;
                    break;
                case (CU_SELECT_FPGA):    // FPGA:bin
                    dlg.DefaultExt = "bin";
                    dlg.Filter = WX_CX200.Properties.Resources.Version_Caption_0003 + "|" + WX_CX200.Properties.Resources.Version_Caption_0005;
                    break;
                case (CU_SELECT_DSP):    // DSP:ldr
                    dlg.DefaultExt = "ldr";
                    dlg.Filter = WX_CX200.Properties.Resources.Version_Caption_0002 + "|" + WX_CX200.Properties.Resources.Version_Caption_0005;
                    break;
                // This is reached only if _VerupTypeCU holds a value outside the three constants.
                // It offers all three type filters plus the extra entry.
                default:
                    dlg.DefaultExt = "hex";
                    dlg.Filter = WX_CX200.Properties.Resources.Version_Caption_0001 + "|" + WX_CX200.Properties.Resources.Version_Caption_0002 + "|" + WX_CX200.Properties.Resources.Version_Caption_0003 + "|" + WX_CX200.Properties.Resources.Version_Caption_0005;
                    break;
            }

            // The picker reopens in the previous file's folder with its name preselected, or in
            // the Personal folder when no path is set.
            if (string.IsNullOrEmpty(this.VerUpFilePathCU))
            {
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            else
            {
                dlg.InitialDirectory = Path.GetDirectoryName(this.VerUpFilePathCU);
                dlg.FileName = Path.GetFileName(this.VerUpFilePathCU);
            }

            // The path is assigned through the property so that IsCUFileSelected updates.
            // Cancelling keeps the old path.
            if (dlg.ShowDialog() == true && !string.IsNullOrEmpty(dlg.FileName))
            {
                this.VerUpFilePathCU = dlg.FileName;
            }
        }

        private void onLoadCSVerupFileCmd()
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.ShowReadOnly = true;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.Multiselect = false;

            // The CS picker has a single bin filter, whatever CS type is selected.
            dlg.DefaultExt = "bin";
            dlg.Filter = WX_CX200.Properties.Resources.Version_Caption_0003 + "|" + WX_CX200.Properties.Resources.Version_Caption_0005;

            if (string.IsNullOrEmpty(this.VerUpFilePathCS)){
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            else {
                dlg.InitialDirectory = Path.GetDirectoryName(this.VerUpFilePathCS);
                dlg.FileName = Path.GetFileName(this.VerUpFilePathCS);
            }

            if (dlg.ShowDialog() == true && !string.IsNullOrEmpty(dlg.FileName))
            {
                this.VerUpFilePathCS = dlg.FileName;
            }
        }

        private void onLoadCMVerupFileCmd()
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.ShowReadOnly = true;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.Multiselect = false;

            // The CM picker has a single mot filter, whether APL or IPL is selected.
            dlg.DefaultExt = "mot";
            dlg.Filter = WX_CX200.Properties.Resources.Version_Caption_0004 + "|" + WX_CX200.Properties.Resources.Version_Caption_0005;

            if (string.IsNullOrEmpty(this.VerUpFilePathCM))
            {
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            else
            {
                dlg.InitialDirectory = Path.GetDirectoryName(this.VerUpFilePathCM);
                dlg.FileName = Path.GetFileName(this.VerUpFilePathCM);
            }

            if (dlg.ShowDialog() == true && !string.IsNullOrEmpty(dlg.FileName))
            {
                this.VerUpFilePathCM = dlg.FileName;
            }
        }

        /// <summary>
        /// バージョンアップ実行
        /// </summary>
        private void onExecuteVerUpCmd()
        {
            // Anything but OK returns before a dialog is built or an update is started.
            var result = MessageBox.Show(WX_CX200.Properties.Resources.Message_Message_0018,
                WX_CX200.Properties.Resources.Message_Title_0002, MessageBoxButton.OKCancel, MessageBoxImage.Question);
            if (MessageBoxResult.OK != result) {
                return;
            }

            ShowVersionupProgressDialog();
        }

        /// <summary>
        /// ターゲットデバイスに基づき、対応画面の表示を行う
        /// </summary>
        private void changeFunctionView(){
            // Only notices are raised here. The three IsShow getters compare their device with
            // _CurrentTargetDev, so exactly one reads true.
            OnPropertyChanged("IsShowCenterUnit");
            OnPropertyChanged("IsShowAntennaStation");
            OnPropertyChanged("IsShowCenterMike");
        }

        /// <summary>
        /// ターゲットデバイスの判定処理
        /// </summary>
        /// <param name="targetDev"></param>
        /// <returns></returns>
        private bool judgeCurrentTargetDevice(ViewTargetDevice targetDev){
            bool retVal = false;
            if (targetDev == this._CurrentTargetDev) {
                retVal = true;
            }
            return retVal;
        }

        public bool IsModifyCheck()
        {
            // Unsaved edits are reported only while tab 6 is selected and the developer view model
            // reports line changes.
            if ((SelectedTabIndex == 6) && DevelopVM.IsLineModify) { return true; }
            return false;
        }


        /// <summary>
        /// 選択中タブ番号
        /// </summary>
        private int _SelectedTabIndex;
        /// <summary>
        /// 選択中タブ番号
        /// </summary>
        public int SelectedTabIndex
        {
            get { return _SelectedTabIndex; }
            set
            {
                // The tab change happens in two steps. The new index is stored and announced at
                // once; a queued callback then restores the old index, asks onPreviewTabChange,
                // and re-applies the new one only if allowed. For example, moving from 4 to 2
                // while monitoring puts the index back to 4 and leaves it there.
                var oldval = _SelectedTabIndex;
                if (_SelectedTabIndex != value)
                {
                    _SelectedTabIndex = value;
                    OnPropertyChanged("SelectedTabIndex");

                    // The callback is queued on the dispatcher of the thread running this setter.
                    // It runs later, after this setter and the caller that set it have returned.
                    Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
                    {
                        int nv = _SelectedTabIndex;
                        // The old index must be back in place before onPreviewTabChange runs,
                        // because that method reads SelectedTabIndex as the tab being left.
                        _SelectedTabIndex = oldval;
                        OnPropertyChanged("SelectedTabIndex");

                        if (onPreviewTabChange(nv))
                        {
                            _SelectedTabIndex = nv;
                            OnPropertyChanged("SelectedTabIndex");
                        }
                    }));
                }
            }
        }

        // 編集中判定
        private bool onPreviewTabChange(int nextidx) 
        {
            // バイタルデータを測定中の場合には、別タブに移動できない。
            if ((4 == SelectedTabIndex) && (4 != nextidx) && (WX_CX200ServiceModel.Instance.MonitoringState != MonitorType.None)) { return false; }
            // 測定データ編集中の場合には、別タブに移動できない。（ロールバックダイアログでキャンセルを押した場合も同様。）
            if ((6 == SelectedTabIndex) && (6 != nextidx) && (!DevelopVM.CheckRollbackEdit())) { return false; }
            // Leaving tab 4 is refused while MonitoringState is not None. Leaving tab 6 is refused
            // when DevelopVM.CheckRollbackEdit returns false. Every other move is allowed.
            return true;
        }

        /// <summary>
        /// テストWICS画面より遷移したため、該当画面を開く。
        /// </summary>
        public void SetDisplay()
        {
            // Tab 1 is set through the property, so this goes through the same deferred check as a
            // user tab change. It then selects the CU CPU type.
            SelectedTabIndex = 1;
            IsSelectedCUCPU = true;
        }

        #endregion

        #region データ更新

        /// <summary>
        /// CS名称を変更
        /// </summary>
        /// <param name="id">CS番号</param>
        private void UpdateCSName(byte id)
        {
            // In each list, the name is updated on the first entry with this CSNo. A list without
            // that id is left unchanged.
            for (int i = 0; i < _CSSettings.Count; i++)
            {
                if (_CSSettings[i].CSNo == id)
                {
                    _CSSettings[i].UpdateName();
                    break;
                }
            }
            for (int i = 0; i < _CSPhsSettings.Count; i++)
            {
                if (_CSPhsSettings[i].CSNo == id)
                {
                    _CSPhsSettings[i].UpdateName();
                    break;
                }
            }
        }

        /// <summary>
        /// CSを更新
        /// </summary>
        /// <param name="id">CS番号</param>
        private void UpdateCSConnect(byte id)
        {
            // The existing CSSettings entry is refreshed first. AddCS and DeleteCS then add or
            // remove it to match the current status.
            bool find = false;
            for (int i = 0; i < _CSSettings.Count; i++)
            {
                if (_CSSettings[i].CSNo == id)
                {
                    _CSSettings[i].Update();
                    find = true;
                    break;
                }
            }
            // AddCS adds only a Connected CS that has an ID, and DeleteCS removes only an
            // Unconnected CS or one with status 2 or 3. Their conditions never both hold for one
            // status, so the order of the two calls does not matter.
            this.AddCS(id);
            this.DeleteCS(id);
            for (int i = 0; i < _CSPhsSettings.Count; i++)
            {
                if (_CSPhsSettings[i].CSNo == id)
                {
                    _CSPhsSettings[i].Update();
                    find = true;
                    break;
                }
            }
            if (!find)
            {
                this.AddCSPhs(id);
            }
        }
        #endregion


        /// <summary>
        /// データ更新コールバック
        /// </summary>
        /// <param name="_type"></param>
        /// <param name="_obj"></param>
        protected override void evtUpdateData(UpdateType _type, object _obj)
        {
            // Collection and log changes are posted to the application dispatcher, while
            // property-change notices are raised directly on the calling thread.
            switch (_type) {
                case UpdateType.SyncData:           // -- CU ⇒ CT  CU内動作情報 応答
                    // For SyncData, the CS lists and log rows are rebuilt and the lock set by
                    // onUpdateLogCmd is released. The two BeginInvoke posts share a priority and
                    // run in queue order, so the CS lists are rebuilt before the log rows.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        InitializeCS();
                    }));

                    OnPropertyChanged("CUCPUVersionStr");
                    OnPropertyChanged("CUFPGAVersionStr");
                    OnPropertyChanged("CUDSPVersionStr");
                    OnPropertyChanged("CMAPLVersionStr");
                    OnPropertyChanged("CMIPLVersionStr");
                    OnPropertyChanged("TargetDevices");

                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        InitializeActLog();
                        WX_CX200ServiceModel.Instance.IsLockStatus = false;
                    }));
                    break;

                case UpdateType.CSConnectNtf:       // -- CU ⇒ CT  CS接続状態 通知
                    if (_obj != null)
                    {
                        // The payload must be a boxed byte holding the CS number, because unboxing
                        // to byte throws for any other boxed type.
                        byte resCSNo = (byte)_obj;
                        Application.Current.Dispatcher.BeginInvoke(new Action<byte>(UpdateCSConnect), new object[] { resCSNo });
                        // TargetDevices is re-read from management data, not from the lists. Its
                        // getter may reset SelectedDevice if the CS entry no longer applies.
                        OnPropertyChanged("TargetDevices");
                    }
                    break;

                case UpdateType.CSManagementInfoNtf:    // -- CU ⇒ CT  CS内動作情報 通知
                    if (_obj != null)
                    {
                        byte resCSNo = (byte)_obj;
                        Application.Current.Dispatcher.BeginInvoke(new Action<byte>(UpdateCSConnect), new object[] { resCSNo });
                        OnPropertyChanged("TargetDevices");
                    }
                    break;

                case UpdateType.CMConnectNtf:        // -- CU ⇒ CT  CM接続状態 通知
                    OnPropertyChanged("CMAPLVersionStr");
                    OnPropertyChanged("CMIPLVersionStr");
                    OnPropertyChanged("TargetDevices");
                    break;

                // On a log timeout, the rows are rebuilt from what the shared log holds and the
                // lock is released, as after SyncData.
                case UpdateType.ReceiveLogTimeOut:  //※アクテレ
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        InitializeActLog();
                        WX_CX200ServiceModel.Instance.IsLockStatus = false;
                    }));
                    break;

                case UpdateType.ChangeCSNameResultRsp:  // -- CU ⇒ CT  CS呼出名称設定
                    if (_obj != null)
                    {
                        byte resCSNo = (byte)_obj;
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UpdateCSName(resCSNo);
                        }));
                    }
                    break;

                case UpdateType.ResetSettingResultRsp:  // -- CU ⇒ CT  設定初期化 応答
                case UpdateType.FactoryResetResultRsp:  // -- CU ⇒ CT  工場出荷状態へリセット 応答
                    // Both reset responses clear the shared debug log on the UI thread. The shown
                    // rows stay until the next rebuild.
                    Application.Current.Dispatcher.BeginInvoke(new Action(ResetData));
                    break;

                case UpdateType.VersionUpSequenceFailured:  // -- CT ⇒ CU  バージョンアップ要求 応答ﾀｲﾑｱｳﾄ
                    // バージョンアップ失敗メッセージ画面に移行。
                    Application.Current.Dispatcher.Invoke((Action)(ErrorVersionupResult));
                    break;
            }
        }

        #endregion
    }
}
