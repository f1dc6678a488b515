/*
 * Main window that takes its title from resources and exposes the given view model through BaseVM.
 */
using System.Windows;
using System.Windows.Controls;
using WX_CX200.ViewModels;

namespace WX_CX200
{
    /// <summary>
    /// WX_CX200AppWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class WX_CX200AppWindow : Window
    {
        public CommonBaseViewModel BaseVM { get; set; }

        public WX_CX200AppWindow(CommonBaseViewModel _vm)
        {
            InitializeComponent();
            this.Title = Properties.Resources.Common_Title_0001;
            this.BaseVM = _vm;
            // Because the window itself is the data context, XAML bindings must reach the view
            // model through BaseVM.
            this.DataContext = this;
        }
    }
}
