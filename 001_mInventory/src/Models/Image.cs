using SQLite;


namespace mInventory.Models
{
}
