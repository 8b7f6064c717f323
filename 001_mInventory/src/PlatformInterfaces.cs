using SQLite;

namespace mInventory
{
    /// <summary> Files in the device's external storage (images of the products) </summary>
    public interface IFileHelper
    {
        string ExternalStoragePathToFile(string filename = null, bool isReturnDir = false);
        string CopyFile(string sourceFile, string destinationFilename, bool overwrite = true);
        bool FileExist(string sourceFile);
        bool DeleteFile(string sourceFile);
        string SaveBytesToFile(string fileName, byte[] file);
    }

    /// <summary> The local SQLite database </summary>
    public interface ISQLiteDb
    {
        SQLiteAsyncConnection GetConnection();
    }

    /// <summary> Version name and build number of the installed app </summary>
    public interface IAppVersion
    {
        string GetVersion();
        int GetBuild();
    }

    /// <summary> Device settings the app reads or opens </summary>
    public interface ICustDeviceCommands
    {
        bool CheckNotificationPermission();
        void TurnOnOffNotifications();
    }

    /// <summary> Registration of the device for push notifications of a user </summary>
    public interface IDeviceAzureReg
    {
        void RegisterDevice(int user_id);
        void UnRegisterDevice();
    }
}
