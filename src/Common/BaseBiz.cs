/*
 * Declares an empty base type with only a parameterless constructor.
 */
namespace WelmeVex.Platform.Common
{
    public class BaseBiz
    {
        public BaseBiz()
        {
        }
    }
}
