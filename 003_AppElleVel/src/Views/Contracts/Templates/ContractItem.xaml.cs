/*
 * Code-behind for a XAML-compiled content view whose constructor only builds its layout from
 * markup.
 */
using App_ElleVel.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace App_ElleVel.Views.Contracts.Templates {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContractItem : ContentView
	{
        #region -- Constructors --
        public ContractItem()
		{
			// Creates the controls declared in the XAML; named elements stay null until this runs.
			InitializeComponent ();
		}
        #endregion
    }
}
