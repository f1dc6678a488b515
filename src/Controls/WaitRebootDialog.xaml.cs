/*
 * Window that lets the caller tell how it closed: IsReqExit stays false after DialogClose and is
 * true after the exit button.
 */
using System.Windows;

namespace WX_CX200.Controls
{
    /// <summary>
    /// WaitRebootDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class WaitRebootDialog : Window
    {
        /// <summary>
        /// 終了要求 (true = ユーザが終了を選択)
        /// </summary>
        public bool IsReqExit { get; private set; }

        public WaitRebootDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ダイアログを閉じる (復旧・再接続時に呼ばれる)
        /// </summary>
        public void DialogClose()
        {
            this.Close();
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before Close so a caller reading IsReqExit after the dialog closes sees the
            // user's choice.
            IsReqExit = true;
            this.Close();
        }
    }
}
