/*
 * A list of file rows with a shortcut that adds a row from its number, name and size, and a linear
 * search that reports whether any row has a given file number; the search returns false for an
 * empty list.
 */
using System.Collections.Generic;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    public sealed class FileItems : List<FileItem>
    {
        public void Add(long fileNo, string name, int length)
        {
            base.Add(new FileItem() { FileNo = fileNo, Name = name, Size = length });
        }

        public bool ContainsFileNo(int fileNo)
        {
            foreach (var item in this)
            {
                if (item.FileNo == fileNo)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
