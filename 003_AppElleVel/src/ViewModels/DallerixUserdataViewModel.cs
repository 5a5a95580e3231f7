using App_ElleVel.Common;

namespace App_ElleVel.ViewModels
{
    /// <summary>
    /// Wraps a DallerixIdUserData so a view can bind to it and be notified when the whole object is
    /// swapped.
    /// </summary>
    public class DallerixUserdataViewModel : BaseViewModel
    {
        private DallerixIdUserData _userData;

        public DallerixIdUserData UserData
        {
            get
            {
                return _userData;
            }

            set 
            {
                // Only a different reference raises PropertyChanged; edits inside the same object
                // do not.
                if (_userData != value)
                {
                    _userData = value;
                    RaisePropertyChanged(() => UserData);
                }
            }
        }

        public DallerixUserdataViewModel(DallerixIdUserData userdata)
        {
            UserData = userdata;
        }
    }
}
