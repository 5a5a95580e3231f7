/*
 * Declares four members: a database path getter, DeleteSyncDb, SaveMyDocPath and FreeMyDocPath.
 */
namespace App_ElleVel.Helpers
{
    public interface IDbPathHelper
    {
        string GetDbPath();
        void DeleteSyncDb();
        string SaveMyDocPath(string fileName, byte[] bytes);
        void FreeMyDocPath();
    }
}
