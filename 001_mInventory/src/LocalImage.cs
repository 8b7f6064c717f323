/*
 * SQLite row mapping an image name, unique in the table, to a stored path and an account name.
 */
using SQLite;

namespace mInventory
{
    public class LocalImage
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        [MaxLength(255), Unique]
        public string Name { get; set; }
        [MaxLength(855)]
        public string Path { get; set; }
        [MaxLength(100)]
        public string AccountName { get; set; }
    }
}
