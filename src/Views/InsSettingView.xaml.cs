/*
 * Loads the InsSettingView layout through InitializeComponent; the control has no code-behind
 * logic.
 */
using System.Windows.Controls;

namespace WX_CX200.Views
{
    /// <summary>
    /// InsSettingView.xaml の相互作用ロジック
    /// </summary>
    public partial class InsSettingView : UserControl
    {
        public InsSettingView()
        {
            InitializeComponent();
        }
    }
}
