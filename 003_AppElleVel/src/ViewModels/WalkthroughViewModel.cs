/*
 * Keeps a bindable Position that starts at 4 and notifies only when it changes, alongside a Dots
 * list.
 */
using System.Collections.Generic;

namespace App_ElleVel.ViewModels
{
    /// <summary>
    /// ViewModel del Walktrough
    /// </summary>
    public class WalkthroughViewModel : BaseViewModel
    {
        /// <summary>
        /// Dots holds a single element, the number 4. Because it is a field, it raises no change
        /// notification.
        /// </summary>
        public List<int> Dots = new List<int> { 4 }; 
        int _position;

      
        public int Position
        {
            get { return _position; }

            set
            {
                if (_position != value)
                {
                    _position = value;
                    RaisePropertyChanged(() => Position);
                }
            }
        }
        public WalkthroughViewModel()
        {
            Position = 4;
        }
    }
}
