/*
 * Window with no logic beyond loading its layout; other code closes it through DialogClose when it
 * is no longer needed.
 */
using System.Windows;

namespace WX_CX200.Controls
{
    /// <summary>
    /// ConnectingCUDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ConnectingCUDialog : Window
    {
        public ConnectingCUDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ダイアログを閉じる (同期完了・復旧時に呼ばれる)
        /// </summary>
        public void DialogClose()
        {
            this.Close();
        }
    }
}
