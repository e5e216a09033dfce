using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;

namespace Torrerio.WindowsPhone.Phone
{
    /// <summary>
    /// Sound helpers built on XNA; these need a running FrameworkDispatcher in a Silverlight app.
    /// </summary>
    public static class XnaMediaHelper
    {
        public static float MasterVolume
        {
            get
            {
                return SoundEffect.MasterVolume;
            }

            set
            {
                SoundEffect.MasterVolume = value;
            }
        }

        /// <summary>
        /// Plays a sound file from the app package through XNA SoundEffect.
        /// </summary>
        /// <param name="file">path of the sound file inside the app package</param>
        public static void PlaySound(string file)
        {
            // The path is relative to the app package, and a missing file throws.
            SoundEffect se;
            using (System.IO.Stream stream = TitleContainer.OpenStream(file))
            {
                se = SoundEffect.FromStream(stream);
            }
            // XNA requires a dispatcher update before playing sound outside an XNA game loop.
            FrameworkDispatcher.Update();
            se.Play();
        }
    }
}
