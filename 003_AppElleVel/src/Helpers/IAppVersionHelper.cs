/*
 * Declares two queries: a version number string and an Android version integer.
 */
namespace App_ElleVel.Helpers
{
    public interface IAppVersionHelper
    {
        string GetVersionNumber();
        int GetAndroidVersion();
    }
}
