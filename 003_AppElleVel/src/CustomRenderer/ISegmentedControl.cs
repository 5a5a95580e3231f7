/*
 * Declares a single method, SetSelectedSegmentManual, for implementers to provide.
 */
namespace App_ElleVel.CustomRenderer
{
    public interface ISegmentedControl
    {
        void SetSelectedSegmentManual();
    }
}
