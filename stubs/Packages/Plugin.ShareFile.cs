// Stand-in for Plugin.ShareFile: the phone's share sheet, which here reports the file and title on
// the console.
using System;

namespace Plugin.ShareFile
{
    public class ShareFile
    {
        public void ShareLocalFile(string localFilePath, string title)
        {
            Console.WriteLine($"[share] {title}: {localFilePath}");
        }
    }

    public static class CrossShareFile
    {
        public static ShareFile Current { get; } = new ShareFile();
    }
}
