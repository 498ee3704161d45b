// Stand-in for the floppy reader the make-bootable dialog uses: a device, so it reads no disk and
// writes a blank 1.44 MB image, a track at a time, reporting each track.
using System.IO;

namespace RCPlugin
{
    public delegate void FloppyProgressEventHandler(int currentSector, int totalSector, out bool cancel);

    public class FloppyReader
    {
        private const int SECTORS = 2880;
        private const int SECTORS_PER_TRACK = 18;
        private const int SECTOR_SIZE = 512;

        public event FloppyProgressEventHandler OnProgress;

        /// <summary>
        /// Writes the image of the drive's disk to imagePath. Returns false, with no image left,
        /// when a progress handler cancels.
        /// </summary>
        public bool ReadImage(string drive, string imagePath)
        {
            byte[] track = new byte[SECTORS_PER_TRACK * SECTOR_SIZE];
            bool cancel = false;
            using (FileStream image = File.Create(imagePath))
            {
                for (int sector = SECTORS_PER_TRACK; sector <= SECTORS && !cancel; sector += SECTORS_PER_TRACK)
                {
                    image.Write(track, 0, track.Length);
                    if (OnProgress != null)
                    {
                        OnProgress(sector, SECTORS, out cancel);
                    }
                }
            }
            if (cancel)
            {
                File.Delete(imagePath);
            }
            return !cancel;
        }
    }
}
