// Stand-in for the phone's XNA framework parts (Microsoft.Xna.Framework): TitleContainer opens a
// file beside the program; SoundEffect keeps the sound's bytes and Play prints what would sound;
// no game ever holds the media player here, so the user's music is never playing.
using System;
using System.IO;

namespace Microsoft.Xna.Framework
{
    public static class FrameworkDispatcher
    {
        public static void Update()
        {
        }
    }

    public static class TitleContainer
    {
        public static Stream OpenStream(string name)
        {
            return File.OpenRead(Path.Combine(AppContext.BaseDirectory, name));
        }
    }
}

namespace Microsoft.Xna.Framework.Audio
{
    public sealed class SoundEffect
    {
        private readonly byte[] m_data;

        private SoundEffect(byte[] data)
        {
            m_data = data;
        }

        public static float MasterVolume { get; set; } = 1.0f;

        public static SoundEffect FromStream(Stream stream)
        {
            using (var memory = new MemoryStream())
            {
                stream.CopyTo(memory);
                return new SoundEffect(memory.ToArray());
            }
        }

        public bool Play()
        {
            Console.WriteLine("[sound] {0} bytes at volume {1}", m_data.Length, MasterVolume);
            return true;
        }
    }
}

namespace Microsoft.Xna.Framework.Media
{
    public static class MediaPlayer
    {
        public static bool GameHasControl
        {
            get { return true; }
        }
    }
}
