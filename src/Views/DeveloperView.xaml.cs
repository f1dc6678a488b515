/*
 * Loads the DeveloperView layout through InitializeComponent; the control has no code-behind
 * logic.
 */
using System.Windows.Controls;

namespace WX_CX200.Views
{
    /// <summary>
    /// DeveloperView.xaml の相互作用ロジック
    /// </summary>
    public partial class DeveloperView : UserControl
    {
        public DeveloperView()
        {
            InitializeComponent();
        }
    }
}
