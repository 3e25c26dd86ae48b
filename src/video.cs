/*
 * Opens the video in the constructor, then hands out frames strictly in order. readVideo returns
 * null past the last frame. FrameCount is whatever count the stream declares.
 */
using System.Drawing;
using AForge.Video.FFMPEG;

namespace TagTool
{
    /// <summary>
    /// 视频读取：按顺序逐帧解码
    /// </summary>
    public class video
    {
        private VideoFileReader reader = new VideoFileReader();

        public video(string path)
        {
            reader.Open(path);
        }

        public long FrameCount
        {
            get { return reader.FrameCount; }
        }

        /// <summary>
        /// 读取下一帧，视频结束时返回null
        /// </summary>
        public Bitmap readVideo()
        {
            return reader.ReadVideoFrame();
        }
    }
}
