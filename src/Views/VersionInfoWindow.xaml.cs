/*
 * Loads the VersionInfoWindow layout through InitializeComponent; the window has no code-behind
 * logic.
 */
using System.Windows;

namespace WX_CX200.Views
{
    /// <summary>
    /// VersionInfoWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class VersionInfoWindow : Window
    {
        public VersionInfoWindow()
        {
            InitializeComponent();
        }
    }
}
