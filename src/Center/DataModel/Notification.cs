/*
 * Display settings for one notification, each with a default so a new instance can be used without
 * setting everything: empty text fields, ViewType "HTML", ShowMode 0, ShowPosition 1, ShowTime
 * 3000, and a 400 by 110 size.
 */
namespace WelmeVex.Platform.Center.DataModel
{
    public class Notification
    {

        public string ID { get; set; } = "";
        public string ViewType { get; set; } = "HTML";
        public string IconUrl { get; set; } = "";
        public string Title { get; set; } = "";
        public string Content { get; set; } = "";
        public int ShowMode { get; set; } = 0;
        public int ShowPosition { get; set; } = 1;
        public int ShowTime { get; set; } = 3000;
        public int Width { get; set; } = 400;
        public int Height { get; set; } = 110;

        public Notification()
        {
        }

    }
}
