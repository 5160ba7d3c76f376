namespace SELVARIA.AuthorPoint.Lite
{
    /// <summary>Turns Main's presentation menus on or off from another thread.</summary>
    public delegate void SetMenusItems(bool enable);

    /// <summary>Updates one of Main's status controls, named by controlToUpdate, from another thread.</summary>
    public delegate void UpdateStatusOnUI(string controlToUpdate, string statusMessage);
}
