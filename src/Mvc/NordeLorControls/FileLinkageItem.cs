/*
 * Holds one parsed file link and sets two flags from its status code. "OF" sets only IsOriginFile,
 * "UC" sets neither flag, and "DC" and "DS" both set IsOriginFile and IsDelete.
 */
namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    public class FileLinkageItem
    {
        public long FileNo { get; set; }
        public string Name { get; set; }
        public int Size { get; set; }
        public bool IsLarge { get; set; }
        public string Status { get; set; }

        public bool IsOriginFile { get; set; }
        public bool IsDelete { get; set; }

        public FileLinkageItem(long fileNo, string name, int size, bool isLarge, string status)
        {
            this.FileNo = fileNo;
            this.Name = name;
            this.Size = size;
            this.IsLarge = isLarge;
            this.Status = status;

            // Any other status, including null, leaves both flags at their default of false.
            if (status == "OF")
            {
                this.IsOriginFile = true;
                this.IsDelete = false;
            }
            else if (status == "UC")
            {
                this.IsOriginFile = false;
                this.IsDelete = false;
            }
            else if (status == "DC")
            {
                this.IsOriginFile = true;
                this.IsDelete = true;
            }
            else if (status == "DS")
            {
                this.IsOriginFile = true;
                this.IsDelete = true;
            }
        }
    }
}
