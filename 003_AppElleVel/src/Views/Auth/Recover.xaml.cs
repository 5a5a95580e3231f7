/*
 * A recovery page uses a two-segment control to switch between a password form and a username
 * form. It slides the two subviews horizontally and builds a new binding context on each switch.
 * The constructor hooks container resizes so the unselected view sits offscreen, then starts in
 * password mode. The Go button forwards to whichever subview matches the current view model's
 * target.
 */
using App_ElleVel.ViewModels.DallerixID;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Auth
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Recover : ContentPage
    {
        RecoverViewModel _viewModel;

        public Recover()
        {
            InitializeComponent();
            container.SizeChanged += ApplyLayoutTranslations;

            ManageFields(0);
        }

        void ManageFields(int SelectedSegment)
        {
            switch (SelectedSegment)
            {
                case 0: //Password
                    // Each selection creates a new view model, so values held by the previous one
                    // are not carried over; both modes use the phone action.
                    this.BindingContext = _viewModel = new RecoverViewModel(
                        RecoverViewModel.WhatToRecover.Password,
                        RecoverViewModel.Action.ByPhone);
                    break;
                case 1: //Username
                    this.BindingContext = _viewModel = new RecoverViewModel(
                        RecoverViewModel.WhatToRecover.Username,
                        RecoverViewModel.Action.ByPhone);
                    break;
                default:
                    break;
            }
        }

        void Handle_ValueChanged(object o, EventArgs e)
        {
            double deviceWidth = container.Width;

            // Moving from segment 0 to 1 gives -1, shifting both views left by one container
            // width; moving from 1 to 0 gives +1.
            int multiplier = SegControl.PreviousSelectedSegment - SegControl.SelectedSegment;

            // Width is 0 before the first layout pass, so no slide happens then, but the view
            // model is still replaced.
            if (multiplier != 0 && deviceWidth > 0)
            {
                Task.WaitAll(new List<Task>()
                {
                    Task.Run(() => { recoverPasswordView.TranslateTo(multiplier * deviceWidth + recoverPasswordView.TranslationX, 0, 200, Easing.Linear); }),
                    Task.Run(() => { recoverUsernameView.TranslateTo(multiplier * deviceWidth + recoverUsernameView.TranslationX, 0, 200, Easing.Linear); }),
                }.ToArray());
            }

            ManageFields(SegControl.SelectedSegment);
        }

        void ApplyLayoutTranslations(object sender, EventArgs e)
        {
            var localWidth = (sender as View).Width;

            if (localWidth > 0)
            {
                // Only the unselected view is moved: username to the right at segment 0, password
                // to the left at segment 1.
                switch (SegControl.SelectedSegment)
                {
                    case 0:
                        recoverUsernameView.TranslationX = localWidth;
                        break;
                    case 1:
                        recoverPasswordView.TranslationX = -localWidth;
                        break;
                }
            }
        }

        private void GoOnClicked(object sender, EventArgs args)
        {
            // Any other target value leaves the click unhandled.
            if (_viewModel.WhatRecover == RecoverViewModel.WhatToRecover.Password)
            {
                recoverPasswordView.GoOnClicked(sender, args);
            }
            else if (_viewModel.WhatRecover == RecoverViewModel.WhatToRecover.Username)
            { 
                recoverUsernameView.GoOnClicked(sender, args);
            }
        }
    }
}
