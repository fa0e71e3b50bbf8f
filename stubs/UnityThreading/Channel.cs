/*
 * Stand-in for UnityThreading's generic Channel<T>, the base of the game's non-generic Channel:
 * values that one thread adds and another gets, in the order added; Get waits for a value.
 */
using System.Collections.Generic;
using System.Threading;

namespace UnityThreading
{
    public class Channel<T>
    {
        private readonly Queue<T> items = new Queue<T>();

        public void Add(T item)
        {
            lock (this.items)
            {
                this.items.Enqueue(item);
                Monitor.Pulse(this.items);
            }
        }

        public T Get()
        {
            lock (this.items)
            {
                while (this.items.Count == 0)
                    Monitor.Wait(this.items);
                return this.items.Dequeue();
            }
        }
    }
}
