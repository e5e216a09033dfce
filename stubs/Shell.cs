// Stand-in for the phone's shell (Microsoft.Phone.Shell): the application service's state and
// idle detection, and the Start screen's tiles. Tiles are kept in memory, the first being the
// primary tile; each Create or Update prints the tile's link, count and image links, as the Start
// screen would show them. As on the phone, a value left null in the data keeps what the tile shows.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode
    {
        Enabled,
        Disabled
    }

    public sealed class PhoneApplicationService
    {
        private static readonly PhoneApplicationService c_current = new PhoneApplicationService();
        private readonly IDictionary<string, object> m_state = new Dictionary<string, object>();
        private IdleDetectionMode m_applicationIdleDetectionMode = IdleDetectionMode.Enabled;

        public static PhoneApplicationService Current
        {
            get { return c_current; }
        }

        public IDictionary<string, object> State
        {
            get { return m_state; }
        }

        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        /// <summary>
        /// As on the phone, application idle detection can't be enabled again once disabled.
        /// </summary>
        public IdleDetectionMode ApplicationIdleDetectionMode
        {
            get { return m_applicationIdleDetectionMode; }
            set
            {
                if (m_applicationIdleDetectionMode == IdleDetectionMode.Disabled && value == IdleDetectionMode.Enabled)
                {
                    throw new InvalidOperationException("Application idle detection can't be enabled once disabled.");
                }
                m_applicationIdleDetectionMode = value;
            }
        }
    }

    public abstract class ShellTileData
    {
        public string Title { get; set; }
    }

    public class StandardTileData : ShellTileData
    {
        public Uri BackgroundImage { get; set; }
        public int? Count { get; set; }
        public string BackTitle { get; set; }
        public Uri BackBackgroundImage { get; set; }
        public string BackContent { get; set; }
    }

    public sealed class ShellTile
    {
        private static readonly List<ShellTile> c_activeTiles = new List<ShellTile> { new ShellTile(new Uri("/", UriKind.Relative)) };

        private ShellTile(Uri navigationUri)
        {
            NavigationUri = navigationUri;
        }

        /// <summary>
        /// The tiles on the Start screen; the first is the application's primary tile.
        /// </summary>
        public static IEnumerable<ShellTile> ActiveTiles
        {
            get { return c_activeTiles.ToArray(); }
        }

        public Uri NavigationUri { get; private set; }

        /// <summary>
        /// What the tile shows: each value as last given.
        /// </summary>
        public StandardTileData Data { get; private set; }

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            var tile = new ShellTile(navigationUri);
            c_activeTiles.Add(tile);
            tile.Update(initialData);
        }

        public void Update(ShellTileData data)
        {
            var update = (StandardTileData)data;
            Data = new StandardTileData
            {
                Title = update.Title ?? Data?.Title,
                BackgroundImage = update.BackgroundImage ?? Data?.BackgroundImage,
                Count = update.Count ?? Data?.Count,
                BackTitle = update.BackTitle ?? Data?.BackTitle,
                BackBackgroundImage = update.BackBackgroundImage ?? Data?.BackBackgroundImage,
                BackContent = update.BackContent ?? Data?.BackContent,
            };
            Console.WriteLine("[tile] {0} count {1} front {2} back {3}", NavigationUri, Data.Count, Data.BackgroundImage?.OriginalString, Data.BackBackgroundImage?.OriginalString);
        }
    }

    public enum UpdateRecurrence
    {
        Interval
    }

    public enum UpdateInterval
    {
        EveryHour
    }

    public sealed class ShellTileSchedule
    {
        public UpdateRecurrence Recurrence { get; set; }
        public UpdateInterval Interval { get; set; }
        public DateTime StartTime { get; set; }
        public Uri RemoteImageUri { get; set; }

        public void Start()
        {
            Console.WriteLine("[tile schedule] {0} {1} from {2}: {3}", Recurrence, Interval, StartTime, RemoteImageUri);
        }
    }
}
