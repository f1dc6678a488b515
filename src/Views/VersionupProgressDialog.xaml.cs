using System.Windows;
using WX_CX200.ViewModels;

namespace WX_CX200.Views
{
    /// <summary>
    /// VersionupProgressDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class VersionupProgressDialog : Window
    {
        public VersionupProgressDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ダイアログを閉じる (バージョンアップ終了時に呼ばれる)
        /// </summary>
        public void DialogClose()
        {
            this.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The version-up starts from here: the view model raises LoadedVersionupDialog.
            VersionupProgressDialogViewModel vm = this.DataContext as VersionupProgressDialogViewModel;
            if (vm != null)
            {
                vm.OnLoadedDialog();
            }
        }
    }
}
