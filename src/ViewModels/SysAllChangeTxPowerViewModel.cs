/*
 * Backs a dialog that picks one of three TX power levels, held in TxPowerSelect as 1, 2 or 3 and
 * starting at 2. Three bool properties bind as a radio group onto that one byte. OK marks the
 * close as accepted and then closes the window. Cancel, or any close not preceded by OK, leaves
 * TxPowerSelect at 0xFF, so the caller reads it after the window closes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace WX_CX200.ViewModels
{
    public class SysAllChangeTxPowerViewModel : INotifyPropertyChanged
    {
        //TX POWER
        public byte TxPowerSelect { get; set; }
        /// <summary>
        /// Assigning false leaves TxPowerSelect as it is, so only the checked button moves the
        /// value; the change event is raised for this property alone.
        /// </summary>
        public bool AllTx1Select
        {
            get { return TxPowerSelect == 1; }
            set { if (value) TxPowerSelect = 1; 
                OnPropertyChanged("AllTx1Select");
            }
        }
        public bool AllTx2Select
        {
            get { return TxPowerSelect == 2; }
            set { if (value) TxPowerSelect = 2;
                OnPropertyChanged("AllTx2Select");
            }
        }
        public bool AllTx3Select
        {
            get { return TxPowerSelect == 3; }
            set { if (value) TxPowerSelect = 3;
                OnPropertyChanged("AllTx3Select");
            }
        }
        public ICommand OkCmd { get; set; }
        public ICommand CancelCmd { get; set; }
        /// <summary>
        /// Set only by OnOkCmd; Window_Closing reads it to tell an accepted close from any other.
        /// </summary>
        private bool _IsCloseOK = false;
        private Window _WndHdl;
        public SysAllChangeTxPowerViewModel(Window _wnd)
        {
            TxPowerSelect = 2;
            OkCmd = new Modules.DelegateCommand(OnOkCmd);
            CancelCmd = new Modules.DelegateCommand(OnCancelCmd);
            _WndHdl = _wnd;
            // Hooked so a close from the title bar is handled like Cancel.
            _WndHdl.Closing += Window_Closing;
        }
        ~SysAllChangeTxPowerViewModel()
        {
            OkCmd = null;
            CancelCmd = null;
            _WndHdl = null;
        }
        public void OnOkCmd()
        {
            _IsCloseOK = true;
            if (_WndHdl != null)
                _WndHdl.Close();
        }
        public void OnCancelCmd()
        {
            TxPowerSelect = 0xFF;
            if (_WndHdl != null)
                _WndHdl.Close();
        }
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (!_IsCloseOK)
                TxPowerSelect = 0xFF;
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
