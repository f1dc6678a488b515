/*
 * Holds one slot's display mark and notifies bindings on every State assignment, even an unchanged
 * one.
 */
using System.ComponentModel;

namespace WX_CX200.Models
{
    /// <summary>
    /// One slot's mark ("", "●" or "×") on the slot-status display.
    /// </summary>
    public class SlotStateItemDataModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts empty, so a slot that was never set shows no mark.
        /// </summary>
        private string _State = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        public string State
        {
            get { return _State; }
            set
            {
                _State = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("State"));
            }
        }
    }
}
