/*
 * Loads the SysAllChangeGroupWindow layout through InitializeComponent; the window has no
 * code-behind logic.
 */
using System.Windows;

namespace WX_CX200.Views
{
    /// <summary>
    /// SysAllChangeGroupWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SysAllChangeGroupWindow : Window
    {
        public SysAllChangeGroupWindow()
        {
            InitializeComponent();
        }
    }
}
