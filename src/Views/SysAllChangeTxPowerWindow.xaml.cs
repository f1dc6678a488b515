/*
 * Loads the SysAllChangeTxPowerWindow layout through InitializeComponent; the window has no
 * code-behind logic.
 */
using System.Windows;

namespace WX_CX200.Views
{
    /// <summary>
    /// SysAllChangeTxPowerWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SysAllChangeTxPowerWindow : Window
    {
        public SysAllChangeTxPowerWindow()
        {
            InitializeComponent();
        }
    }
}
