namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    /// <summary>
    /// The folder icon of a tree node; the value is the number in icon_on0{n}.png.
    /// </summary>
    public enum TreeFolderImageStyle
    {
        None = 0,
        Normal = 1
    }
}
