using System;
using System.Linq;
using Microsoft.Phone.Scheduler;
using Torrerio.ManagedCommon.Algorithm;
using Torrerio.WindowsPhone.SimpleCalendar;

namespace Torrerio.Example
{
    /// <summary>
    /// Plays the phone's part for the calendar: each argument becomes a note for today, as the
    /// day-notes page saves it, today's tile is pinned, and the scheduler runs the background
    /// agent, whose tiles the Start screen stand-in prints. Then a cheapest-route example.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var noteLists = new DateNoteLists();
            foreach (var subject in args)
            {
                var note = new NoteEntity(subject) { StartDate = DateTime.Today };
                noteLists.InsertOrUpdate(note.ID, note);
            }
            ShellTileHelper.CreateSecondaryTile(DateTime.Today, "DayNotes.xaml");
            ScheduledActionService.LaunchAgent(new ScheduledAgent(), new PeriodicTask(ConstentValues.App.PeriodicTaskName));

            var home = new ShortestRouteEngine.Location { Identifier = "home" };
            var shop = new ShortestRouteEngine.Location { Identifier = "shop" };
            var office = new ShortestRouteEngine.Location { Identifier = "office" };
            var island = new ShortestRouteEngine.Location { Identifier = "island" };
            var engine = new ShortestRouteEngine();
            engine.Locations.AddRange(new[] { home, shop, office, island });
            engine.Connections.Add(new ShortestRouteEngine.Connection(home, office, 7));
            engine.Connections.Add(new ShortestRouteEngine.Connection(home, shop, 2));
            engine.Connections.Add(new ShortestRouteEngine.Connection(shop, office, 3));
            foreach (var route in engine.CalculateMinCost(home))
            {
                var stops = string.Join(" > ", route.Value.Connections.Select(connection => connection.B));
                Console.WriteLine("{0}: {1}", route.Key, route.Value.Cost == int.MaxValue ? "unreachable"
                    : "cost " + route.Value.Cost + (stops.Length > 0 ? " via " + stops : string.Empty));
            }
        }
    }
}
