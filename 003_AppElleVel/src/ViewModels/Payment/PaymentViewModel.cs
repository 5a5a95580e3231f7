/*
 * Exposes a list of bills to pay together with their total, which is recomputed from the bills
 * whenever a different collection is assigned.
 */
using App_ElleVel.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace App_ElleVel.ViewModels.Payment
{
    public class PaymentViewModel : BaseViewModel
    {
        private ObservableCollection<Bill> _billsToPay;
        public ObservableCollection<Bill> BillsToPay
        {
            get
            {
                return _billsToPay;
            }

            set
            {
                if (_billsToPay != value)
                {
                    _billsToPay = value;
                    // The total is the sum of Amount over the collection at assignment time, for
                    // example bills of 10.50 and 4.50 give 15.00. Bills added to or removed from
                    // the same collection later do not update it, and a null collection makes Sum
                    // throw.
                    TotalToPay = _billsToPay.Sum(b => b.Amount);
                    RaisePropertyChanged(() => BillsToPay);
                }
                _billsToPay = value;
            }
        }

        private decimal _totalToPay;
        public decimal TotalToPay
        {
            get
            {
                return _totalToPay;
            }

            set
            {
                if (_totalToPay != value)
                {
                    _totalToPay = value;
                    RaisePropertyChanged(() => TotalToPay);
                }
                _totalToPay = value;
            }
        }

        public PaymentViewModel(List<Bill> billsToPay)
        {
            BillsToPay = new ObservableCollection<Bill>(billsToPay);
        }

    }
}
