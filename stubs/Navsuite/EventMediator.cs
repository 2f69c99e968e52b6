// Stand-in for the Navsuite event mediator (Torrimex.Navsuite.EventMediator / EventMediatorInterface /
// EventMediatorPublishableEvents): subscribers mark handler methods with [EventHandler(typeof(XArgs))] and
// a published XArgs calls them, synchronously, with its values as the method's arguments.
using System;
using System.Collections.Generic;
using System.Reflection;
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
        private Type _eventType;

        public EventHandlerAttribute(Type prEventType)
        {
            _eventType = prEventType;
        }

        public Type EventType
        {
            get { return _eventType; }
        }
    }

    /// <summary>
    /// Base of the published events: their values, passed to the handler methods in order.
    /// </summary>
    public abstract class PublishableEventArgs : EventArgs
    {
        private object[] _arguments;

        protected PublishableEventArgs(params object[] prArguments)
        {
            _arguments = prArguments;
        }

        public object[] Arguments
        {
            get { return _arguments; }
        }
    }
}

namespace Torrimex.Navsuite.EventMediatorPublishableEvents
{
    /// <summary>
    /// An instrument panel was saved, renamed or deleted.
    /// </summary>
    public class InstrumentsPanelsChangedArgs : PublishableEventArgs
    {
        public InstrumentsPanelsChangedArgs(string panelID, bool renamed, bool deleted, bool changed)
            : base(panelID, renamed, deleted, changed)
        {
        }
    }

    /// <summary>
    /// An instrument pane asks its host to maximize it, or to restore it.
    /// </summary>
    public class InstrumentAutoMinMaxEventArgs : PublishableEventArgs
    {
    }
}

namespace Torrimex.Navsuite.EventMediator
{
    /// <summary>
    /// Process-wide publish/subscribe by event type.
    /// </summary>
    public static class EventMediatorFacade
    {
        private static List<KeyValuePair<object, MethodInfo>> _handlers = new List<KeyValuePair<object, MethodInfo>>();

        /// <summary>
        /// Records the subscriber's methods marked with EventHandlerAttribute.
        /// </summary>
        public static void Subscribe(object prSubscriber, bool prOnUIThread)
        {
            foreach (MethodInfo method in prSubscriber.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (method.IsDefined(typeof(EventHandlerAttribute), true))
                {
                    _handlers.Add(new KeyValuePair<object, MethodInfo>(prSubscriber, method));
                }
            }
        }

        /// <summary>
        /// Calls every handler of the event's type with its values, on the subscriber's UI thread;
        /// subscribers that are disposed controls are dropped.
        /// </summary>
        public static void Publish(PublishableEventArgs prArgs)
        {
            _handlers.RemoveAll(h => h.Key is Control && ((Control)h.Key).IsDisposed);

            foreach (KeyValuePair<object, MethodInfo> handler in _handlers.ToArray())
            {
                EventHandlerAttribute attribute = (EventHandlerAttribute)Attribute.GetCustomAttribute(handler.Value, typeof(EventHandlerAttribute));
                Control control = handler.Key as Control;

                if (attribute.EventType != prArgs.GetType())
                {
                    continue;
                }

                if (control != null && control.InvokeRequired)
                {
                    control.Invoke(new MethodInvoker(delegate { handler.Value.Invoke(handler.Key, prArgs.Arguments); }));
                }
                else
                {
                    handler.Value.Invoke(handler.Key, prArgs.Arguments);
                }
            }
        }
    }
}
