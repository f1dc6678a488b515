/*
 * Backs a modal dialog that picks group G1 or G2: the two bool properties are radio-style views of
 * one GroupSelect byte, read by the caller after the window closes. Window_Closing decides the
 * outcome, because only OnOkCmd sets _IsCloseOK; Cancel, the title-bar close and any other close
 * leave GroupSelect at 0xFF.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace WX_CX200.ViewModels
{
    public class SysAllChangeGroupViewModel : INotifyPropertyChanged
    {
        //GROUP
        public byte GroupSelect { get; set; }
        public bool AllG1Select
        {
            get { return GroupSelect == (byte)Models.IncomGroupType.G1; }
            // A false value leaves GroupSelect as it is, so clearing one button cannot clear the
            // choice; only the property being set raises PropertyChanged.
            set { if (value) GroupSelect = (byte)Models.IncomGroupType.G1;
                OnPropertyChanged("AllG1Select");
            }
        }
        public bool AllG2Select
        {
            get { return GroupSelect == (byte)Models.IncomGroupType.G2; }
            set { if (value) GroupSelect = (byte)Models.IncomGroupType.G2;
                OnPropertyChanged("AllG2Select");
            }
        }
        public ICommand OkCmd { get; set; }
        public ICommand CancelCmd { get; set; }
        /// <summary>
        /// Stays false unless OK was pressed and is never reset, so one instance serves one dialog.
        /// </summary>
        private bool _IsCloseOK = false;
        private Window _WndHdl;
        public SysAllChangeGroupViewModel(Window _wnd)
        {
            // Group one is preselected when the dialog opens.
            GroupSelect = (byte)Models.IncomGroupType.G1;
            OkCmd = new Modules.DelegateCommand(OnOkCmd);
            CancelCmd = new Modules.DelegateCommand(OnCancelCmd);
            _WndHdl = _wnd;
            // Each instance hooks Closing once; Window_Closing removes it again.
            _WndHdl.Closing += Window_Closing;
        }
        ~SysAllChangeGroupViewModel()
        {
            OkCmd = null;
            CancelCmd = null;
            _WndHdl = null;
        }
        public void OnOkCmd()
        {
            // Must be set before Close, because Close raises Closing and the handler would
            // otherwise overwrite the chosen group with 0xFF.
            _IsCloseOK = true;
            if (_WndHdl != null)
                _WndHdl.Close();
        }
        public void OnCancelCmd()
        {
            // 0xFF marks no choice; Window_Closing would set it anyway, since _IsCloseOK stays
            // false.
            GroupSelect = 0xFF;
            if (_WndHdl != null)
                _WndHdl.Close();
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!_IsCloseOK)
                GroupSelect = 0xFF;
            // Detached here, on the window's thread; a finalizer may not touch the window.
            _WndHdl.Closing -= Window_Closing;
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
