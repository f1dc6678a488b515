/*
 * Window shown while the CU connection is restored; it closes when the owner calls DialogClose or
 * when the user presses exit, and IsReqExit tells the two apart.
 */
using System.Windows;

namespace WX_CX200.Controls
{
    /// <summary>
    /// RestorationCUCommunicationDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class RestorationCUCommunicationDialog : Window
    {
        /// <summary>
        /// 終了要求 (true = ユーザが終了を選択)
        /// </summary>
        public bool IsReqExit { get; private set; }

        public RestorationCUCommunicationDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ダイアログを閉じる (再接続完了時に呼ばれる)
        /// </summary>
        public void DialogClose()
        {
            this.Close();
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // Set before Close so a caller reading IsReqExit afterwards sees the exit choice;
            // DialogClose leaves it false.
            IsReqExit = true;
            this.Close();
        }
    }
}
