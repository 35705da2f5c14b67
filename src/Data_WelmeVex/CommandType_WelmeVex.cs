namespace WelmeVex.Platform.Data_WelmeVex
{
    /// <summary>
    /// How SqlHelper_WelmeVex reads its command text.
    /// </summary>
    public enum CommandType_WelmeVex
    {
        Text,
        StoredProcedure
    }
}
