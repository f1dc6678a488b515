/*
 * Shows a window that binds to its own version text and closes itself about three seconds after it
 * is built, using a dispatcher timer started in the constructor.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WX_CX200.ViewModels;

namespace WX_CX200
{
    /// <summary>
    /// SplashScreenWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class SplashScreenWindow : Window
    {
        public string VersionInfo
        {
            get
            {
                return "Ver " + Assembly.GetExecutingAssembly().GetName().Version;
            }
        }

        private DispatcherTimer _CloseTim = new DispatcherTimer();

        public SplashScreenWindow()
        {
            InitializeComponent();

            // Binding to itself lets the XAML read VersionInfo.
            this.DataContext = this;

            _CloseTim.Interval = new TimeSpan(0, 0, 3);
            _CloseTim.Tick += onCloseTick;
            _CloseTim.Start();
        }

        /// <summary>
        /// Close用タイマー
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onCloseTick(object sender, EventArgs e)
        {
            // Detaching and stopping first keeps the timer from ticking again into an already
            // closed window.
            _CloseTim.Tick -= onCloseTick;
            _CloseTim.Stop();

            this.Close();
        }
    }
}
