/*
 * Describes one shortcut a user has to an application function: identifiers, icon, name,
 * description, target Url, and whether it opens as a popup of a given width and height. The class
 * is sealed and every property has a private setter. The values given to a constructor therefore
 * stay fixed for the object's life.
 */
namespace WelmeVex.Platform.Center.DataModel
{
    public sealed class QuickFunction
    {
        public int FunctionNo { get; private set; }
        public int UserNo { get; private set; }
        public int ApplicationNo { get; private set; }
        public string FunctionId { get; private set; }
        public string IconUrl { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public string Url { get; private set; }
        public bool IsPopup { get; private set; }
        public int PopupWidth { get; private set; }
        public int PopupHeight { get; private set; }

        public QuickFunction(int functionNo, int userNo, int applicationNo, string functionId, string iconUrl, string name, string description, string url, bool isPopup, int popupWidth, int popupHeight)
        {
            FunctionNo = functionNo; UserNo = userNo; ApplicationNo = applicationNo; FunctionId = functionId; IconUrl = iconUrl; Name = name; Description = description; Url = url; IsPopup = isPopup; PopupWidth = popupWidth; PopupHeight = popupHeight;
        }
        /// <summary>
        /// Same as the full constructor minus functionNo, so FunctionNo reads 0. PopupWidth and
        /// PopupHeight are stored even when isPopup is false.
        /// </summary>
        public QuickFunction(int userNo, int applicationNo, string functionId, string iconUrl, string name, string description, string url, bool isPopup, int popupWidth, int popupHeight)
        {
            UserNo = userNo; ApplicationNo = applicationNo; FunctionId = functionId; IconUrl = iconUrl; Name = name; Description = description; Url = url; IsPopup = isPopup; PopupWidth = popupWidth; PopupHeight = popupHeight;
        }
    }
}
