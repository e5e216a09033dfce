// Stand-in for the phone's scheduler (Microsoft.Phone.Scheduler): reminders and background tasks
// are kept in memory by name and each one added or removed is printed. LaunchAgent plays the
// phone's scheduler: it runs an agent's OnInvoke for a task.
using System;
using System.Collections.Generic;

namespace Microsoft.Phone.Scheduler
{
    public enum RecurrenceInterval
    {
        None,
        Daily,
        Weekly,
        Monthly,
        EndOfMonth,
        Yearly
    }

    public abstract class ScheduledAction
    {
        protected ScheduledAction(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public DateTime BeginTime { get; set; }
        public DateTime ExpirationTime { get; set; }
    }

    public sealed class Reminder : ScheduledAction
    {
        public Reminder(string name)
            : base(name)
        {
        }

        public string Title { get; set; }
        public string Content { get; set; }
        public RecurrenceInterval RecurrenceType { get; set; }
        public Uri NavigationUri { get; set; }
    }

    public abstract class ScheduledTask : ScheduledAction
    {
        protected ScheduledTask(string name)
            : base(name)
        {
        }

        public string Description { get; set; }
    }

    public sealed class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name)
            : base(name)
        {
        }
    }

    public static class ScheduledActionService
    {
        private static readonly Dictionary<string, ScheduledAction> c_actions = new Dictionary<string, ScheduledAction>();

        public static ScheduledAction Find(string name)
        {
            lock (c_actions)
            {
                ScheduledAction action;
                return c_actions.TryGetValue(name, out action) ? action : null;
            }
        }

        /// <summary>
        /// BeginTime goes unchecked here; on the phone Add throws for a reminder whose begin time
        /// has passed.
        /// </summary>
        public static void Add(ScheduledAction action)
        {
            lock (c_actions)
            {
                if (c_actions.ContainsKey(action.Name))
                {
                    throw new InvalidOperationException("A scheduled action named " + action.Name + " already exists.");
                }
                c_actions.Add(action.Name, action);
            }
            Console.WriteLine("[scheduler] added {0} {1} at {2}", action.GetType().Name, action.Name, action.BeginTime);
        }

        public static void Remove(string name)
        {
            lock (c_actions)
            {
                c_actions.Remove(name);
            }
            Console.WriteLine("[scheduler] removed {0}", name);
        }

        /// <summary>
        /// Runs the agent for the task, as the phone's scheduler does; true when the agent
        /// called NotifyComplete.
        /// </summary>
        public static bool LaunchAgent(ScheduledTaskAgent agent, ScheduledTask task)
        {
            Console.WriteLine("[scheduler] running {0} for {1}", agent.GetType().Name, task.Name);
            agent.Run(task);
            return agent.Completed;
        }
    }

    public abstract class ScheduledTaskAgent
    {
        internal bool Completed { get; private set; }

        internal void Run(ScheduledTask task)
        {
            Completed = false;
            OnInvoke(task);
        }

        protected abstract void OnInvoke(ScheduledTask task);

        protected void NotifyComplete()
        {
            Completed = true;
        }
    }
}
