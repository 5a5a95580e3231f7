/*
 * Registers an Android renderer for the shared EntryBorder control via the assembly attribute, so
 * the platform renderer is used wherever EntryBorder appears.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.Graphics;
using App_ElleVel.Droid.CustomRenderers;
using App_ElleVel.CustomRenders;

[assembly: ExportRenderer(typeof(EntryBorder), typeof(EntryBorderRenderer))]
namespace App_ElleVel.Droid.CustomRenderers
{
    public class EntryBorderRenderer : EntryRenderer
    {
        /// <summary>
        /// Passes the Android Context to the base renderer and switches off AutoPackage.
        /// </summary>
        public EntryBorderRenderer(Context context) : base(context)
        {
            AutoPackage = false;
        }
    }
}
