using Microsoft.Xna.Framework.Media;

namespace Torrerio.WindowsPhone.Phone
{
    public class MediaPlayerHelper
    {
        /// <summary>
        /// True when the user's own music is playing, meaning the game does not control the media
        /// player.
        /// </summary>
        public static bool IsPlayingUserMedia
        {
            get
            {
                // Check if the player is currently being used.
                return !MediaPlayer.GameHasControl;
            }
        }
    }
}
