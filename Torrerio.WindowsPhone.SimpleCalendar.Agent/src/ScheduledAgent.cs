namespace Torrerio.WindowsPhone.SimpleCalendar
{
    using Microsoft.Phone.Scheduler;

    /// <summary>
    /// The background agent of the periodic task the app registers: it keeps the tiles up to
    /// date while the app is not running.
    /// </summary>
    public class ScheduledAgent : ScheduledTaskAgent
    {
        /// <summary>
        /// The primary tile is rewritten only when its links changed; then the pinned day tiles.
        /// </summary>
        protected override void OnInvoke(ScheduledTask task)
        {
            ShellTileHelper.UpdatePrimaryTile(false);
            ShellTileHelper.UpdateSecondaryTiles();
            NotifyComplete();
        }
    }
}
