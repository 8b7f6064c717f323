/*
 * Plain record of a group: its id, name and extra info.
 */
namespace mInventory.Models
{
    public class Group
    {
        public int Id { get; set; }
        public string Groupname { get; set; }
        public string MoreGroupInfo { get; set; }
    }
}
