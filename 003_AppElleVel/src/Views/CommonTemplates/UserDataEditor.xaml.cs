using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using App_ElleVel.ViewModels;

namespace App_ElleVel.Views.CommonTemplates
{
    /// <summary>
    /// Edits the account's personal data (the fields UpdateUserData saves) of a
    /// DallerixUserdataViewModel, which must be its BindingContext. Like UserDataEditorRegister,
    /// the segment chooses private (tax code) or company (business name and VAT number).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserDataEditor : ContentView
    {

        DallerixUserdataViewModel _viewModel;

        public UserDataEditor()
        {

            InitializeComponent();

            name.Next = surname;
            surname.Next = cf;
            businessName.Next = vat;
            cf.Next = birthCity;
            vat.Next = birthCity;
            birthCity.Next = birthProvince;
            birthProvince.Next = birthZip;
            birthZip.Next = homeAddress;
            homeAddress.Next = homeCity;
            homeCity.Next = homeProvince;
            homeProvince.Next = homeZip;
            homeZip.Next = identityCard;
            identityCard.Next = passport;
        }

        /// <summary>
        /// ModifyData sets "Modify", the only mode there is; the fields are the same whatever it
        /// says.
        /// </summary>
        public string Mode { get; set; }

        protected override void OnBindingContextChanged()
        {
            _viewModel = (DallerixUserdataViewModel)(BindingContext);
            base.OnBindingContextChanged();
            // As in UserDataEditorRegister, only an IsPrivate of true opens the private segment.
            SegControl.ManualSelectSegment((!_viewModel.UserData.IsPrivate.HasValue || !_viewModel.UserData.IsPrivate.Value) ? 1 : 0, false);
        }

        private void ManageFields(int SelectedSegment)
        {
            switch (SelectedSegment)
            {
                case 0:
                    cfControl.IsVisible = true;
                    businessName.IsVisible = false;
                    vatControl.IsVisible = false;
                    surname.Next = cf;
                    _viewModel.UserData.IsPrivate = true;
                    break;
                case 1:
                    cfControl.IsVisible = false;
                    businessName.IsVisible = true;
                    vatControl.IsVisible = true;
                    surname.Next = businessName;
                    _viewModel.UserData.IsPrivate = false;
                    break;
            }
        }

        void Handle_ValueChanged(object o, EventArgs e)
        {
            ManageFields(SegControl.SelectedSegment);
        }

        /// <summary>
        /// Name and surname are always required, then the tax code for a private person or the
        /// business name and VAT number for a company.
        /// </summary>
        public bool CheckValidation()
        {
            return (nameRequireValidator.IsValid && surnameRequireValidator.IsValid &&
                  ((_viewModel.UserData.IsPrivate.Value && cfRequireValidator.IsValid && cfValidator.IsValid) ||
                   (!_viewModel.UserData.IsPrivate.Value && vatRequireValidator.IsValid && vatValidator.IsValid && businessNameRequireValidator.IsValid)));
        }
    }
}
