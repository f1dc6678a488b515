/*
 * Loads the StatusView layout through InitializeComponent; the control has no code-behind logic.
 */
using System.Windows.Controls;

namespace WX_CX200.Views
{
    /// <summary>
    /// StatusView.xaml の相互作用ロジック
    /// </summary>
    public partial class StatusView : UserControl
    {
        public StatusView()
        {
            InitializeComponent();
        }
    }
}
