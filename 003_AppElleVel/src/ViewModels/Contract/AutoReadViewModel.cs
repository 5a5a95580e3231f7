/*
 * Holds a contract, one chosen gas supply, the list of supplies to choose from and a long reading
 * value as bindable properties. Each setter raises a change notification only when the new value
 * differs from the stored one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using App_ElleVel.Models;
using JalbeTra;
using ServiceStack;

namespace App_ElleVel.ViewModels.Contract
{
    public class AutoReadViewModel : BaseViewModel
    {
        Models.Contract _contract;
        public Models.Contract Contract
        {
            get { return _contract; }
            set
            {
                if (_contract != value)
                {
                    _contract = value;
                    RaisePropertyChanged(() => Contract);
                }
            }
        }

        GasContractSupply _preferredSupply;
        public GasContractSupply SelectedSupply
        {
            get { return _preferredSupply; }
            set
            {
                if (_preferredSupply != value)
                {
                    _preferredSupply = value;
                    RaisePropertyChanged(() => SelectedSupply);
                }
            }
        }

        ObservableCollection<GasContractSupply> _supplies;
        public ObservableCollection<GasContractSupply> Supplies
        {
            get { return _supplies; }
            set
            {
                if (_supplies != value)
                {
                    _supplies = value;
                    RaisePropertyChanged(() => Supplies);
                }
            }
        }

        /// <summary>
        /// Not set by the constructor, so it starts at 0 until the view or caller assigns it.
        /// </summary>
        long _autoReadValue;
        public long AutoReadValue
        {
            get { return _autoReadValue; }
            set
            {
                if (_autoReadValue != value)
                {
                    _autoReadValue = value;
                    RaisePropertyChanged(() => AutoReadValue);
                }
            }
        }

        /// <summary>
        /// The given list is copied into a new ObservableCollection, so later changes to the
        /// caller's list don't reach Supplies, while adds and removes on Supplies notify bindings.
        /// </summary>
        public AutoReadViewModel(Models.Contract contract, GasContractSupply selectedSupply, List<GasContractSupply> supplies)
        {
            Contract = contract;
            SelectedSupply = selectedSupply;
            Supplies = new ObservableCollection<GasContractSupply>(supplies);
        }
    }
}
