/*
 * Collects the fields of a new-account form for two-way binding: credentials, password
 * confirmation, contact data, customer code, PIN, marketing consent and a nested
 * DallerixUserdataRegisterViewModel. Every setter notifies only on an actual change. Changing
 * Password clears the confirmation, so a confirmation typed for an earlier password is discarded.
 */
using App_ElleVel.Common;
using App_ElleVel.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.ViewModels.Registration
{
    public class NewAccountViewModel : BaseViewModel
    {
        /// <summary>
        /// Like the other string fields, this starts as null until the view writes to it.
        /// </summary>
        private string _username;
        public string Username
        {
            get
            {
                return _username;
            }

            set
            {
                if (_username != value)
                {
                    _username = value;
                    RaisePropertyChanged(() => Username);
                }
            }
        }

        private string _password;
        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                if (_password != value)
                {
                    _password = value;
                    // Clearing happens before Password's own notification, so views first see the
                    // empty RPassword and then the new Password. Setting the same password again
                    // leaves the confirmation untouched.
                    RPassword = "";
                    RaisePropertyChanged(() => Password);
                }
            }
        }

        private string _rpassword;
        /// <summary>
        /// Holds the repeated password. It starts as null but becomes an empty string after the
        /// first Password change.
        /// </summary>
        public string RPassword
        {
            get
            {
                return _rpassword;
            }

            set
            {
                if (_rpassword != value)
                {
                    _rpassword = value;
                    RaisePropertyChanged(() => RPassword);
                }
            }
        }

        private string _phoneNumber;
        public string PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }

            set
            {
                if (_phoneNumber != value)
                {
                    _phoneNumber = value;
                    RaisePropertyChanged(() => PhoneNumber);
                }
            }
        }

        private string _email;
        public string Email
        {
            get
            {
                return _email;
            }

            set
            {
                if (_email != value)
                {
                    _email = value;
                    RaisePropertyChanged(() => Email);
                }
            }
        }

        private string _customerCode;
        public string CustomerCode
        {
            get
            {
                return _customerCode;
            }

            set
            {
                if (_customerCode != value)
                {
                    _customerCode = value;
                    RaisePropertyChanged(() => CustomerCode);
                }
            }
        }

        private string _pin;
        public string Pin
        {
            get
            {
                return _pin;
            }

            set
            {
                if (_pin != value)
                {
                    _pin = value;
                    RaisePropertyChanged(() => Pin);
                }
            }
        }

        private bool _marketing;
        /// <summary>
        /// Defaults to false, so marketing consent stays off until the user changes it.
        /// </summary>
        public bool Marketing
        {
            get
            {
                return _marketing;
            }

            set
            {
                if (_marketing != value)
                {
                    _marketing = value;
                    RaisePropertyChanged(() => Marketing);
                }
            }
        }

        private DallerixUserdataRegisterViewModel _dallerixUserdataRegisterViewModel;
        /// <summary>
        /// Swapping the whole nested view model raises a change here; edits to its UserData do not
        /// raise a change on this property.
        /// </summary>
        public DallerixUserdataRegisterViewModel DallerixUserdataRegisterViewModel
        {
            get
            {
                return _dallerixUserdataRegisterViewModel;
            }

            set
            {
                if (_dallerixUserdataRegisterViewModel != value)
                {
                    _dallerixUserdataRegisterViewModel = value;
                    // The this. prefix makes the lambda name the property, since the property
                    // shares its name with its type.
                    RaisePropertyChanged(() => this.DallerixUserdataRegisterViewModel);
                }
            }
        }

        public NewAccountViewModel()
        {
            // Starts with an empty DallerixIdUserData so bindings to the nested data have an
            // object from the beginning.
            DallerixUserdataRegisterViewModel = new DallerixUserdataRegisterViewModel(new DallerixIdUserData());
        }
    }
}
