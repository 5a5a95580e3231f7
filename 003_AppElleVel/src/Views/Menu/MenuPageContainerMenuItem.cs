/*
 * Holds one menu entry's display data, navigation target, parameter, modal flag and action, where
 * only the selection flag calls RaisePropertyChanged when set.
 */
using App_ElleVel.ViewModels;
using Xamarin.Forms;
using System;

namespace App_ElleVel.Views.Menu
{
    public class MenuPageContainerMenuItem : BaseViewModel
    {
        bool _isSelected;
        public string Title { get; set; }

        public ImageSource IconSource { get; set; }

        public string TextColor { get; set; }

        public string BackgroundColor { get; set; }

        public Type TargetType { get; set; }

        public object Param { get; set; }

        public bool SeparatorIsVisible { get; set; }

        public bool IsModal { get; set; }

        public Action Action { get; set; }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Skipping equal values means re-selecting the same entry makes no
                // RaisePropertyChanged call.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    RaisePropertyChanged(() => IsSelected);
                }
            }
        }
    }
}
