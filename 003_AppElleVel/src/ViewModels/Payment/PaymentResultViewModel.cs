/*
 * Holds the title and closing message of a payment result screen for binding. Each setter raises
 * PropertyChanged only when the new string differs, so assigning the same text twice notifies
 * once.
 */
namespace App_ElleVel.ViewModels.Payment
{
    public class PaymentResultViewModel : BaseViewModel
    {
        private string _finalMessage;
        public string FinalMessage
        {
            get
            {
                return _finalMessage;
            }

            set
            {
                if (_finalMessage != value)
                {
                    _finalMessage = value;
                    RaisePropertyChanged(() => FinalMessage);
                }
            }
        }

        private string _title;
        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                if (_title != value)
                {
                    _title = value;
                    RaisePropertyChanged(() => Title);
                }
            }
        }

    }
}
