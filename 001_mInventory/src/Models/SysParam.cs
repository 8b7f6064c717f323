namespace mInventory.Models
{
    /// <summary>
    /// Key/value record for a stored system parameter, named by KeyName.
    /// </summary>
    public class SysParam
    {
        public int Id { get; set; }
        public string KeyName { get; set; }
        public string Value { get; set; }
    }
}
