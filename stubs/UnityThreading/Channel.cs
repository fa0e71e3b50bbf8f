/*
 * Stand-in for UnityThreading's generic Channel<T>, the base of the game's non-generic Channel.
 * No line of the game reads or writes a channel, so it has no members.
 */
namespace UnityThreading
{
    public class Channel<T>
    {
    }
}
