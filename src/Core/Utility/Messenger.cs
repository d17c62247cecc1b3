using System;
using System.Collections.Generic;
using System.Linq;

namespace IXRARIX.Core.Utility
{
    /// <summary>
    /// Passes messages between parts of the program that do not know each other: a recipient
    /// registers for a message type and every message of that type sent afterwards reaches it, on
    /// the sender's thread.
    /// </summary>
    public class Messenger
    {
        readonly object mLock = new object();
        readonly List<(object Recipient, Type Type, Delegate Action)> mRecipients = new List<(object, Type, Delegate)>();

        /// <summary>
        /// The program's messenger.
        /// </summary>
        public static Messenger Default { get; } = new Messenger();

        /// <summary>
        /// <paramref name="recipient"/> gets every <typeparamref name="T"/> sent from now on.
        /// </summary>
        public void Register<T>(object recipient, Action<T> action)
        {
            lock (mLock)
                mRecipients.Add((recipient, typeof(T), action));
        }

        /// <summary>
        /// <paramref name="recipient"/> gets no more messages.
        /// </summary>
        public void Unregister(object recipient)
        {
            lock (mLock)
                mRecipients.RemoveAll(r => ReferenceEquals(r.Recipient, recipient));
        }

        /// <summary>
        /// Hands <paramref name="message"/> to every recipient of its type.
        /// </summary>
        public void Send<T>(T message)
        {
            List<Action<T>> actions;
            lock (mLock)
                actions = mRecipients.Where(r => r.Type == typeof(T)).Select(r => (Action<T>)r.Action).ToList();
            foreach (Action<T> action in actions)
                action(message);
        }
    }
}
