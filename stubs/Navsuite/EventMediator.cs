// Stand-in for the Navsuite event mediator (Torrimex.Navsuite.EventMediator / EventMediatorInterface /
// EventMediatorPublishableEvents): subscribers mark handler methods with [EventHandler(typeof(XArgs))] and
// a published XArgs calls them, synchronously, with its Arguments as the method's parameters.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Torrimex.Navsuite.EventMediatorInterface;

namespace Torrimex.Navsuite.EventMediatorInterface
{
    /// <summary>
    /// Marks a method as the handler of one publishable event type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class EventHandlerAttribute : Attribute
    {
        private readonly Type _eventType;

        public EventHandlerAttribute(Type prEventType)
        {
            _eventType = prEventType;
        }

        /// <summary>
        /// The <see cref="PublishableEventArgs"/> type handled.
        /// </summary>
        public Type EventType { get { return _eventType; } }
    }

    /// <summary>
    /// Base of the published events; <see cref="Arguments"/> are passed to the handler methods.
    /// </summary>
    public abstract class PublishableEventArgs : EventArgs
    {
        private readonly object[] _arguments;

        protected PublishableEventArgs(params object[] prArguments)
        {
            _arguments = prArguments ?? new object[0];
        }

        /// <summary>
        /// The handler methods' argument values, in parameter order.
        /// </summary>
        public object[] Arguments { get { return _arguments; } }
    }
}

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// An instrument panel was saved, renamed or deleted. Handler: (string panelID, bool renamed, bool deleted, bool changed).
    /// </summary>
    public class InstrumentsPanelsChangedArgs : PublishableEventArgs
    {
        public InstrumentsPanelsChangedArgs(string panelID, bool renamed, bool deleted, bool changed)
            : base(panelID, renamed, deleted, changed)
        {
        }

        public string PanelID { get { return (string)Arguments[0]; } }
        public bool Renamed { get { return (bool)Arguments[1]; } }
        public bool Deleted { get { return (bool)Arguments[2]; } }
        public bool Changed { get { return (bool)Arguments[3]; } }
    }

    /// <summary>
    /// The instrument pane asks its host to toggle maximised/minimised. Handler: no parameters.
    /// </summary>
    public class InstrumentAutoMinMaxEventArgs : PublishableEventArgs
    {
        public InstrumentAutoMinMaxEventArgs() { }
    }
}

namespace Torrimex.Navsuite.EventMediator
{
    /// <summary>
    /// Process-wide publish/subscribe by event type.
    /// </summary>
    public static class EventMediatorFacade
    {
        #region Fields

        /// <summary>
        /// A subscriber and its handler methods.
        /// </summary>
        private sealed class Subscription
        {
            public object Subscriber;
            public bool OnUIThread;
            public List<KeyValuePair<Type, MethodInfo>> Handlers = new List<KeyValuePair<Type, MethodInfo>>();
        }

        private static readonly object _syncRoot = new object();
        private static readonly List<Subscription> _subscriptions = new List<Subscription>();

        #endregion

        #region Public methods

        /// <summary>
        /// Records the subscriber (once) with its instance methods marked [EventHandler], from its type and
        /// base types, public or not. A Control subscriber is always called on its own UI thread when it has
        /// a handle; <paramref name="prOnUIThread"/> is recorded for compatibility.
        /// </summary>
        public static void Subscribe(object prSubscriber, bool prOnUIThread)
        {
            if (prSubscriber == null)
            {
                throw new ArgumentNullException("prSubscriber");
            }

            Subscription subscription = new Subscription { Subscriber = prSubscriber, OnUIThread = prOnUIThread };
            HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

            for (Type type = prSubscriber.GetType(); type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(flags))
                {
                    // an override and the method it overrides are one handler, marked on either
                    if (!seen.Add(method.GetBaseDefinition()))
                    {
                        continue;
                    }

                    foreach (EventHandlerAttribute attribute in Attribute.GetCustomAttributes(method, typeof(EventHandlerAttribute), true))
                    {
                        subscription.Handlers.Add(new KeyValuePair<Type, MethodInfo>(attribute.EventType, method));
                    }
                }
            }

            lock (_syncRoot)
            {
                foreach (Subscription existing in _subscriptions)
                {
                    if (ReferenceEquals(existing.Subscriber, prSubscriber))
                    {
                        return;
                    }
                }

                _subscriptions.Add(subscription);
            }
        }

        /// <summary>
        /// Calls every handler of the args' exact type, synchronously, in subscription order. Disposed
        /// Control subscribers are dropped. A handler's exception is rethrown as itself.
        /// </summary>
        public static void Publish(PublishableEventArgs prArgs)
        {
            if (prArgs == null)
            {
                throw new ArgumentNullException("prArgs");
            }

            List<Subscription> subscriptions;

            lock (_syncRoot)
            {
                _subscriptions.RemoveAll(IsDisposedControl);
                subscriptions = new List<Subscription>(_subscriptions);
            }

            Type eventType = prArgs.GetType();

            foreach (Subscription subscription in subscriptions)
            {
                foreach (KeyValuePair<Type, MethodInfo> handler in subscription.Handlers)
                {
                    if (handler.Key != eventType)
                    {
                        continue;
                    }
                    if (IsDisposedControl(subscription))
                    {
                        lock (_syncRoot)
                        {
                            _subscriptions.Remove(subscription);
                        }
                        break;
                    }

                    Call(subscription.Subscriber, handler.Value, prArgs.Arguments);
                }
            }
        }

        #endregion

        #region Private helpers

        private static bool IsDisposedControl(Subscription prSubscription)
        {
            Control control = prSubscription.Subscriber as Control;
            return control != null && (control.IsDisposed || control.Disposing);
        }

        /// <summary>
        /// Calls the handler, through Control.Invoke when the subscriber is a Control owned by another thread.
        /// </summary>
        private static void Call(object prSubscriber, MethodInfo prMethod, object[] prArguments)
        {
            ExceptionDispatchInfo failure = null;

            MethodInvoker call = delegate
            {
                try
                {
                    prMethod.Invoke(prSubscriber, prArguments);
                }
                catch (TargetInvocationException ex)
                {
                    failure = ExceptionDispatchInfo.Capture(ex.InnerException ?? ex);
                }
            };

            Control control = prSubscriber as Control;

            if (control != null && control.IsHandleCreated && control.InvokeRequired)
            {
                control.Invoke(call);
            }
            else
            {
                call();
            }

            if (failure != null)
            {
                failure.Throw();
            }
        }

        #endregion
    }
}
