/*
 * Shows the splash screen first, then builds the tool window and hands itself to its view model.
 */
using System.Windows;
using System.Windows.Controls;
using WX_CX200.ViewModels;

namespace WX_CX200
{
    /// <summary>
    /// ToolManagementWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class ToolManagementWindow : Window
    {
        public ToolManagementWindow()
        {
            SplashScreenWindow SW = new SplashScreenWindow();
            // ShowDialog blocks until the splash closes itself, so this window only initializes
            // afterwards.
            SW.ShowDialog();

            InitializeComponent();
            this.Title = Properties.Resources.Common_Title_0001;

            ToolManagementViewModel VM = new ToolManagementViewModel(this);
            this.DataContext = VM;
        }
    }
}
