/*
 * Each call opens a new async SQLite connection to mInvData.db3 in the app's personal folder,
 * giving the shared code its database.
 */
using System;
using System.IO;
using Xamarin.Forms;
using mInventory.Droid;
using SQLite;

[assembly: Dependency(typeof(SQLiteDb))]
namespace mInventory.Droid
{
    public class SQLiteDb : ISQLiteDb
    {
        public SQLiteAsyncConnection GetConnection()
        {
            var documentsPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var path = Path.Combine(documentsPath, "mInvData.db3");

            var conn = new SQLiteAsyncConnection(path);
            return conn;
        }
    }
}
