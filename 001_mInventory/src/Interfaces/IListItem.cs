using System;

namespace mInventory.Interfaces
{
    /// <summary> An item of a mixed list, sorted by name or date </summary>
    public interface IListItem
    {
        string Name { get; }
        DateTime CreationDate { get; }
    }
}
