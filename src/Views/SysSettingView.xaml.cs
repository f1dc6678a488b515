/*
 * Loads the SysSettingView layout through InitializeComponent; the control has no code-behind
 * logic.
 */
using System.Windows.Controls;

namespace WX_CX200.Views
{
    /// <summary>
    /// SysSettingView.xaml の相互作用ロジック
    /// </summary>
    public partial class SysSettingView : UserControl
    {
        public SysSettingView()
        {
            InitializeComponent();
        }
    }
}
