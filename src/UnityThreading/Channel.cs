/*
 * A non-generic channel whose items are plain objects.
 */
using System;

namespace UnityThreading
{
    public class Channel : Channel<Object>
    { }
}
