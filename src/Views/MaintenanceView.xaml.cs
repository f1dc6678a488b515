using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using WX_CX200.ViewModels;

namespace WX_CX200.Views
{
    /// <summary>
    /// MaintenanceView.xaml の相互作用ロジック
    /// </summary>
    public partial class MaintenanceView : UserControl
    {
        /// <summary>Sort keys of the log columns, in MaintenanceViewModel.ColumnInfo order.</summary>
        private static readonly string[] ActLogSortKeys = { "LogNo", "DateStr", "TimeStr", "LogTypeStr", "UnitTypeStr", "Description", "Memo" };

        public MaintenanceView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// ログ列ヘッダクリック: sorts by that column (again: the other way), and keeps the order in
        /// the view model, whose CSV save writes the log in the same order.
        /// </summary>
        private void ActLogHeader_Click(object sender, RoutedEventArgs e)
        {
            var header = e.OriginalSource as GridViewColumnHeader;
            var list = (ListView)sender;
            var vm = this.DataContext as MaintenanceViewModel;
            if (header == null || header.Column == null || vm == null)
            {
                return;
            }
            int column = ((GridView)list.View).Columns.IndexOf(header.Column);
            vm.ActLogSortDirection = (column == vm.SortColumnNumber && vm.ActLogSortDirection == ListSortDirection.Ascending)
                ? ListSortDirection.Descending : ListSortDirection.Ascending;
            vm.SortColumnNumber = column;

            ICollectionView view = CollectionViewSource.GetDefaultView(list.ItemsSource);
            view.SortDescriptions.Clear();
            view.SortDescriptions.Add(new SortDescription(ActLogSortKeys[column], vm.ActLogSortDirection));
        }
    }
}
