namespace mInventory
{
    /// <summary> Account levels below the owners (1) and administrators (2) </summary>
    public enum accountLevels
    {
        MODERATOR = 3,
        VIEWSALL = 4
    }
}
