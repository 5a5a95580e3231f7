/*
 * Holds the DallerixIdUserData edited during registration and notifies bound views only when a
 * different object is assigned. The constructor goes through the property, so a non-null initial
 * object also raises a notification.
 */
using App_ElleVel.Common;

namespace App_ElleVel.ViewModels
{
    public class DallerixUserdataRegisterViewModel : BaseViewModel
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
                if (_userData != value)
                {
                    _userData = value;
                    RaisePropertyChanged(() => UserData);
                }
            }
        }

        public DallerixUserdataRegisterViewModel(DallerixIdUserData userdata)
        {
            UserData = userdata;
        }
    }
}
