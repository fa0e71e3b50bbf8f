/*
 * Stand-in for UnityThreading's generic Channel<T>, the base of the game's non-generic Channel;
 * nothing adds to or gets from a channel.
 */
namespace UnityThreading
{
    public class Channel<T>
    {
    }
}
