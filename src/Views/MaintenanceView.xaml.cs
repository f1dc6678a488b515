using System.Windows.Controls;

namespace WX_CX200.Views
{
    /// <summary>
    /// MaintenanceView.xaml の相互作用ロジック
    /// </summary>
    public partial class MaintenanceView : UserControl
    {
        public MaintenanceView()
        {
            InitializeComponent();
        }
    }
}
