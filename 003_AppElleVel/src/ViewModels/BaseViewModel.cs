/*
 * Base view model for data binding: it raises PropertyChanged so bound views refresh, and holds a
 * loading flag that survives overlapping loads plus a plain busy flag. Subclasses raise changes by
 * member name or with a property lambda.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace App_ElleVel.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Magic to get a navigation service from outside of a view
        /// </summary>
        public INavigation CurrentNavigation
        {
            get;
            set;
        }

        /// <summary>
        /// Counts extra true sets made while loading is already on, so each needs its own false
        /// before loading ends.
        /// </summary>
        private int contemporaryLoadings = 0;
        private bool isLoading;
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                if (isLoading != value)
                {
                    // Trace: true (raised, count 0), true (count 1), false (count back to 0, still
                    // loading), false (now off, raised).
                    if (contemporaryLoadings < 1)
                    {
                        isLoading = value;
                        this.RaisePropertyChanged(() => IsLoading);
                    }
                    else
                    {
                        contemporaryLoadings--;
                    }
                }
                else if (value)
                {
                    // Setting true while already on counts one more overlapping load; a false
                    // while off changes nothing.
                    contemporaryLoadings++;
                }
            }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                if (isBusy != value)
                {
                    isBusy = value;
                    this.RaisePropertyChanged(() => IsBusy);
                }
                isBusy = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name when called from its setter with
        /// no argument.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName]string propertyName = "")
        {
            RaisePropertyChangedExplicit(propertyName);
        }
        protected void RaisePropertyChanged<TProperty>(Expression<System.Func<TProperty>> projection)
        {
            // The cast needs a member access body such as () => IsBusy; a body like () => a + b
            // throws InvalidCastException.
            var lambda = (MemberExpression)projection.Body;
            RaisePropertyChangedExplicit(lambda.Member.Name);
        }
        private void RaisePropertyChangedExplicit(string propertyName)
        {
            // Taking the delegate into a local means the null check and the call use the same
            // handler.
            var handler =  PropertyChanged;
            if (handler != null)
            {
                var ev = new PropertyChangedEventArgs(propertyName);
                handler(this, ev);
            }
        }
    }
}
