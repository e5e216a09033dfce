using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;

namespace Torrerio.WindowsPhone.Common
{
    /// <summary>
    /// Provide a simple thread execution queue for general task or UI process task.
    /// </summary>
    public class UIActionQueue
    {
        /// <summary>
        /// An simple class used to encapsule every action process. this is a nested class, so it can be accessed by
        /// UIActionQueue class directly.
        /// </summary>
        private class UIActionContext
        {
            /// <summary>
            /// The argument that will be passed to the callback.
            /// </summary>
            public object ObjectState;
            /// <summary>
            /// The callback function registered by user.
            /// </summary>
            public WaitCallback Callback;
            /// <summary>
            /// The flag indicate if this callback need to be executed by UI thread.
            /// </summary>
            public bool IsUIOperation;
            /// <summary>
            /// A timer object, if the delayed process feature is enabled in this queue.
            /// </summary>
            public Timer Timer;
        }

        /// <summary>
        /// A list contains all of the uncompleted timer queued for UI operation in this queue.
        /// </summary>
        private List<Timer> _uiOperationTimerList;
        /// <summary>
        /// The UIElement delegated by this queue, all of actions will be scheduled using this object.
        /// </summary>
        private UIElement _uiElement;

        /// <summary>
        /// Construct a queue object with the UIElement.
        /// </summary>
        /// <param name="uiElement">the UIElement delegated by the queue, all of actions will be scheduled using this object.</param>
        public UIActionQueue(UIElement uiElement)
        {
            _uiElement = uiElement;
            _uiOperationTimerList = new List<Timer>();
        }

        /// <summary>
        /// Append a task to the queue.
        /// </summary>
        /// <param name="callback">The delegated task will be invoked with the "state" param passed. it should be a function type as <see cref="WaitCallback"/></param>
        /// <param name="state">The argument for the task will be invoked. this argument should be acceptable by that task.</param>
        /// <param name="waitingTime">For delayed task execution, this defined the waiting time before task execution.</param>
        /// <param name="isUIOperation">Indicate if this task is a UI operation, the queue will call this task using
        /// UIElement.Dispatcher.BeginInvoke() instead of calling it directly.</param>
        public void QueueAction(WaitCallback callback, Object state, TimeSpan waitingTime, bool isUIOperation)
        {
            UIActionContext context = new UIActionContext();

            context.ObjectState = state;
            context.Callback = callback;
            context.IsUIOperation = isUIOperation;
            context.Timer = null;
            // A delay of zero or less runs the callback right away on the calling thread. For UI
            // actions, BeginInvoke still defers the call.
            if (waitingTime.TotalMilliseconds > 0)
            {
                // This is a one-shot timer. A period of 0 means it fires once after the delay. The
                // lock makes a timer that fires at once wait until it is stored and listed.
                lock (_uiOperationTimerList)
                {
                    context.Timer = new Timer(CallbackWrapper, context, (long)waitingTime.TotalMilliseconds, 0);
                    // The list keeps a reference to each pending timer until it fires.
                    _uiOperationTimerList.Add(context.Timer);
                }
            }
            else
            {
                CallbackWrapper(context);
            }
        }

        /// <summary>
        /// Queue a UI related operation to this queue. 
        /// </summary>
        /// <param name="callback">The UI action to be queued.</param>
        /// <param name="waitingTime">For delayed task execution, this defined the waiting time before task execution.</param>
        public void QueueUIAction(WaitCallback callback, Object state, TimeSpan waitingTime)
        {
            QueueAction(callback, state, waitingTime, true);
        }

        /// <summary>
        /// Queue a UI related operation to this queue. 
        /// </summary>
        /// <param name="callback">The UI action to be queued.</param>
        public void QueueUIAction(WaitCallback callback, Object state)
        {
            QueueUIAction(callback, state, new TimeSpan(0));
        }

        /// <summary>
        /// Simply a method for QueueUIAction(WaitCallback callback, Object state).
        /// with this method, you can register a task without any argument.
        /// </summary>
        /// <param name="callback">The UI action to be queued.</param>
        public void QueueUIAction(WaitCallback callback)
        {
            QueueUIAction(callback, null);
        }

        /// <summary>
        /// CallbackWrapper is used to execute each queued task.
        /// </summary>
        /// <param name="state">Object state parameter, all of the queued task will be invoked with this argument</param>
        private void CallbackWrapper(Object state)
        {
            UIActionContext context = state as UIActionContext;

            if (context != null)
            {
                // Timer callbacks run on pool threads, so the list is only changed under its lock.
                lock (_uiOperationTimerList)
                {
                    if (context.Timer != null)
                    {
                        _uiOperationTimerList.Remove(context.Timer);
                    }
                }
                if (context.Callback != null)
                {
                    if (context.IsUIOperation)
                    {
                        // The callback runs later on the element's UI thread.
                        _uiElement.Dispatcher.BeginInvoke(() => context.Callback(context.ObjectState));
                    }
                    else
                    {
                        // A non-UI callback runs on whichever thread invoked the wrapper, which is
                        // the timer thread when a delay was given.
                        context.Callback(context.ObjectState);
                    }
                }
            }
        }
    }
}
