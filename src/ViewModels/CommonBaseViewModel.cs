/*
 * Backs the shared frame of the app windows: it owns the function-selection view model, relays the
 * service's lock flag as its own IsLockStatus change, and offers commands for the version dialog
 * and three CSV exports. Each CSV command picks a file through a save dialog owned by the app
 * window and hands the path to the matching model's SaveFile; an exception there is logged with
 * its stack trace and shown as an error box. ClearData and SetDisplay only forward to
 * SelectFunctionVM.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

using WX_CX200.Models;
using WX_CX200.Modules;
using WX_CX200.Views;

namespace WX_CX200.ViewModels
{
    /// <summary>
    /// WX-CX200Window共通のViewModel
    /// </summary>
    public class CommonBaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// 機能選択 (各画面のViewModelを保持する)
        /// </summary>
        public CommonSelectFunctionViewModel SelectFunctionVM { get; private set; }

        /// <summary>
        /// 処理中ロック状態 (trueの間は画面操作不可)
        /// </summary>
        public bool IsLockStatus
        {
            // Read through to the service on each get; bindings learn of changes only via
            // evtServicePropertyChanged.
            get { return WX_CX200ServiceModel.Instance.IsLockStatus; }
        }

        #region コマンド

        public ICommand ShowVersionInfoCmd { get; set; }

        public ICommand SaveIncomCSVFileCmd { get; set; }

        public ICommand SaveCSCSVFileCmd { get; set; }

        public ICommand SaveSysSettingCSVFileCmd { get; set; }

        #endregion

        /// <summary>
        /// Made once for the whole run; every WX-CX200Window reuses this instance and its screens.
        /// </summary>
        public CommonBaseViewModel()
        {
            this.SelectFunctionVM = new CommonSelectFunctionViewModel();

            // Each handler is bound once here; the commands themselves always report CanExecute as
            // true.
            ShowVersionInfoCmd          = new DelegateCommand(this.onShowVersionInfoCmd);
            SaveIncomCSVFileCmd         = new DelegateCommand(this.onSaveIncomCSVFileCmd);
            SaveCSCSVFileCmd            = new DelegateCommand(this.onSaveCSCSVFileCmd);
            SaveSysSettingCSVFileCmd    = new DelegateCommand(this.onSaveSysSettingCSVFileCmd);

            WX_CX200ServiceModel.Instance.PropertyChanged += evtServicePropertyChanged;
        }

        ~CommonBaseViewModel()
        {
            WX_CX200ServiceModel.Instance.PropertyChanged -= evtServicePropertyChanged;
        }

        public void ClearData()
        {
            SelectFunctionVM.ClearData();
        }

        public void SetDisplay()
        {
            SelectFunctionVM.SetDisplay();
        }

        private void evtServicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsLockStatus is passed on; other service property changes are ignored.
            if (e.PropertyName == "IsLockStatus")
            {
                this.OnPropertyChanged("IsLockStatus");
            }
        }

        #region コマンド処理

        /// <summary>
        /// バージョン情報表示
        /// </summary>
        private void onShowVersionInfoCmd()
        {
            VersionInfoWindow window = new VersionInfoWindow();
            VersionInfoViewModel vm = new VersionInfoViewModel();
            vm.OwnerWnd = window;
            window.DataContext = vm;
            // The owner must be set before ShowDialog for CenterOwner to take effect; it is the
            // open app window if one exists.
            window.Owner = Utils.GetAppWindowHandler();
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // ShowDialog blocks until the dialog closes, so the UnregEvents after it runs for
            // every way of closing.
            window.ShowDialog();
            // Closing by the title bar skips OkCmd, so the subscription is also removed here.
            vm.UnregEvents();
        }

        private void onSaveIncomCSVFileCmd()
        {
            // The save commands differ only in the dialog title resource and the model's static
            // SaveFile passed as the save action.
            saveCSVFile(WX_CX200.Properties.Resources.CSV_Caption_0011, IncomCSVFileModel.SaveFile);
        }

        private void onSaveCSCSVFileCmd()
        {
            saveCSVFile(WX_CX200.Properties.Resources.CSV_Caption_0009, CsCSVFileModel.SaveFile);
        }

        private void onSaveSysSettingCSVFileCmd()
        {
            saveCSVFile(WX_CX200.Properties.Resources.CSV_Caption_0010, SysSettingCSVFileModel.SaveFile);
        }

        /// <summary>
        /// CSVファイル保存 (保存先をダイアログで選択し、保存処理に渡す)
        /// </summary>
        private void saveCSVFile(string title, Action<string> save)
        {
            Microsoft.Win32.SaveFileDialog fd = new Microsoft.Win32.SaveFileDialog();
            fd.Title = title;
            fd.CheckPathExists = true;
            // DefaultExt adds ".csv" when the user types a name without one; the dialog opens in
            // the user's Documents folder.
            fd.DefaultExt = "csv";
            fd.Filter = "CSV (*.csv)|*.csv";
            fd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // ShowDialog returns bool?, so false and null both count as cancel and nothing is
            // saved.
            if (fd.ShowDialog(Utils.GetAppWindowHandler()) == true && !string.IsNullOrEmpty(fd.FileName))
            {
                try
                {
                    save(fd.FileName);
                }
                catch (Exception ex)
                {
                    // Same message as the maintenance log export, instead of an unhandled exception.
                    DebugLogger.Instance.WriteErrorLog(ex.StackTrace);
                    // The log gets the stack trace, the user a fixed message from resources.
                    MessageBox.Show(WX_CX200.Properties.Resources.Message_Message_0005,
                        WX_CX200.Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        #endregion

        #region イベント

        /// <summary>
        /// PropertyChangedイベントハンドラ
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
