/*
 * Keeps a local SQLite table of LocalImage rows, each mapping an image key (Name) to a file path
 * and to the account name that was selected when the row was added. The async connection comes
 * from the platform ISQLiteDb service in the constructor. If getting it throws, connection stays
 * null, and each later call fails into its own catch. Every method swallows exceptions and reports
 * failure as false or null. AddImage and GetImageData create the table on demand.
 */
using SQLite;
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace mInventory
{
    public class LocalDBManager
    {
        SQLiteAsyncConnection connection;
        App MyApp = Application.Current as App;

        public LocalDBManager()
        {
            try
            {
                connection = DependencyService.Get<ISQLiteDb>().GetConnection();
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// MyApp.SelectedAccount must be set. The account name stored here is what GetImageData
        /// filters on.
        /// </summary>
        public async Task<Boolean> AddImage(string key, string image_source)
        {
            try
            {
                LocalImage TableItem = new LocalImage
                {
                    Name = key,
                    Path = image_source,
                    AccountName = MyApp.SelectedAccount.ac_name
                };

                // The table is created on every add, so the first insert finds it. No existing row
                // with this Name is looked up first.
                await connection.CreateTableAsync<LocalImage>();
                await connection.InsertAsync(TableItem);
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }

        public string GetImage(string key)
        {
            string path = null;
            try
            {
                // Blocks on the query's Result to give a synchronous answer. With LIMIT 1 only the
                // first matching row's Path is returned, and no match leaves path null.
                var exist_image = connection.QueryAsync<LocalImage>("SELECT * FROM LocalImage WHERE Name = ? LIMIT 1", key);
                if (exist_image.Result.Count > 0)
                {
                    path = exist_image.Result[0].Path;
                }
            }
            catch (Exception e)
            {
                return null;
            }

            return path;
        }

        public async Task<List<LocalImage>> GetImageData(String account = null)
        {
            try
            {
                string query = "SELECT * FROM LocalImage";
                object[] args = new object[0];
                // A null account returns every row; any other value returns only rows whose
                // AccountName equals it exactly.
                if (account != null)
                {
                    query += " WHERE AccountName = ?";
                    args = new object[] { account };
                }

                // Before the first photo there is no table yet: the list is then empty.
                await connection.CreateTableAsync<LocalImage>();
                return await connection.QueryAsync<LocalImage>(query, args);
            }
            catch (Exception e)
            {
                return null;
            }
        }

        public Boolean UpdateImage(string key, string newPath)
        {
            try
            {
                // Sets the new Path on every row with this Name. A key that matches no rows still
                // returns true.
                var update = connection.QueryAsync<LocalImage>("UPDATE LocalImage SET Path = ? WHERE Name = ?", newPath, key);
                // Waits for the update, so a failed query returns false.
                update.Wait();
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }

        public async Task<Boolean> DeleteImage(string key)
        {
            try
            {
                // Removes every row with this Name and returns true even when none matched.
                await connection.QueryAsync<LocalImage>("DELETE FROM LocalImage WHERE Name = ?", key);
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }

    }
}
