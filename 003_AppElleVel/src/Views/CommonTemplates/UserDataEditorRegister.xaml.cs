/*
 * Drives a registration form for user data that switches between a private-person layout and a
 * business layout through a segmented control. When the binding context arrives, the view model is
 * captured and the segment is chosen from its IsPrivate flag. Segment changes show or hide the
 * mode-specific fields, rewire the Next focus chain and write IsPrivate back. CheckValidation then
 * checks only the validators that belong to the current mode.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App_ElleVel.Behaviors;
using App_ElleVel.ViewModels;
using App_ElleVel.CustomRenderer;

namespace App_ElleVel.Views.CommonTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserDataEditorRegister : ContentView
    {

        /// <summary>
        /// Assigned only in OnBindingContextChanged; ManageFields and CheckValidation dereference
        /// it, so a binding context must be set before they run.
        /// </summary>
        DallerixUserdataRegisterViewModel _viewModel;

        public UserDataEditorRegister()
        {

            InitializeComponent();

            // The initial chain name → surname → cf matches the private layout.
            name.Next = surname;
            surname.Next = cf;
        }



        protected override void OnBindingContextChanged()
        {
            // BindingContext must be a DallerixUserdataRegisterViewModel. Any other type makes
            // this cast throw, and a null context leaves _viewModel null so the next line throws.
            _viewModel = (DallerixUserdataRegisterViewModel)(BindingContext);
            base.OnBindingContextChanged();
            // Only an IsPrivate of true selects segment 0 (private); null or false selects 1
            // (business).
            SegControl.ManualSelectSegment((!_viewModel.UserData.IsPrivate.HasValue || !_viewModel.UserData.IsPrivate.Value) ? 1 : 0, false);
        }

        /// <summary>
        /// Any value other than 0 or 1 changes nothing.
        /// </summary>
        private void ManageFields(int SelectedSegment)
        {
            switch (SelectedSegment)
            {
                case 0:

                    cfControl.IsVisible = true;
                    businessName.IsVisible = false;
                    vatControl.IsVisible = false;


                    // Undoes the redirect that case 1 makes to businessName.
                    surname.Next = cf;

					_viewModel.UserData.IsPrivate = true;

					break;
                case 1:

                    cfControl.IsVisible = false;
                    businessName.IsVisible = true;
                    vatControl.IsVisible = true;

                    surname.Next = businessName;
                    businessName.Next = vat;

					_viewModel.UserData.IsPrivate = false;

					break;
            }
        }

        void Handle_ValueChanged(object o, EventArgs e)
        {
            ManageFields(SegControl.SelectedSegment);
        }

        void FocusPicker(App_ElleVel.CustomRenderer.InputEntry sender, EventArgs arg)
        {

            // Unfocus is posted to the main thread rather than called directly inside the handler.
            Device.BeginInvokeOnMainThread(delegate
            {
                sender.Unfocus();
            });

        }

        void CopyElementToInput(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Name and surname must always be valid. A private user also needs both fiscal-code
        /// validators, and a business user needs both VAT validators plus business name.
        /// IsPrivate.Value throws when IsPrivate is null.
        /// </summary>
        public bool CheckValidation()
        {
            return (nameRequireValidator.IsValid && surnameRequireValidator.IsValid &&
                  ((_viewModel.UserData.IsPrivate.Value && cfRequireValidator.IsValid && cfValidator.IsValid) ||
                   (!_viewModel.UserData.IsPrivate.Value && vatRequireValidator.IsValid && vatValidator.IsValid && businessNameRequireValidator.IsValid)));
                  
            
        }
    }
}
