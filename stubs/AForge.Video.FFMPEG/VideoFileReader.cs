// Stand-in for AForge.Video.FFMPEG, which no package registry here serves. It holds only the
// VideoFileReader members that TagTool calls and decodes for real by handing on to ffmpeg:
// ffprobe gives the frame size and the count the video stream declares, and ffmpeg writes raw
// BGRA frames to its standard output, each read into a 32-bit Bitmap (Mono does not draw a
// 24-bit image shown at its own size).
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace AForge.Video.FFMPEG
{
    public class VideoFileReader
    {
        private Process decoder;
        private int width;
        private int height;

        /// <summary>The frame count the video stream declares, 0 where the container declares none.</summary>
        public long FrameCount { get; private set; }

        public void Open(string fileName)
        {
            // ffmpeg is native code and sees no MONO_IOMAP mapping, so it gets a real path.
            string path = "\"" + Path.GetFullPath(fileName) + "\"";
            Process probe = Start("ffprobe", "-v error -select_streams v:0 -show_entries stream=width,height,nb_frames -of csv=p=0 " + path);
            string[] info = probe.StandardOutput.ReadToEnd().Trim().Split(',');
            probe.WaitForExit();
            width = int.Parse(info[0]);
            height = int.Parse(info[1]);
            long count;
            FrameCount = info.Length > 2 && long.TryParse(info[2], out count) ? count : 0;
            decoder = Start("ffmpeg", "-v error -nostdin -i " + path + " -f rawvideo -pix_fmt bgra -");
        }

        /// <summary>The next frame, or null past the last one.</summary>
        public Bitmap ReadVideoFrame()
        {
            int rowBytes = width * 4;
            byte[] frame = new byte[rowBytes * height];
            for (int read = 0, n; read < frame.Length; read += n)
            {
                n = decoder.StandardOutput.BaseStream.Read(frame, read, frame.Length - read);
                if (n <= 0)
                    return null;
            }
            Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < height; y++)
            {
                Marshal.Copy(frame, y * rowBytes, data.Scan0 + y * data.Stride, rowBytes);
            }
            bitmap.UnlockBits(data);
            return bitmap;
        }

        private static Process Start(string tool, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(tool, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            return Process.Start(info);
        }
    }
}
