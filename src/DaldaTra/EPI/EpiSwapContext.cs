/*
 * Begin sets a static flag, and disposing the returned object clears it, so a using block bounds
 * it.
 */
using System;

namespace DaldaTra.EPI
{
    internal sealed class EpiSwapContext : IDisposable
    {
        internal static bool Active { get; private set; }

        internal static IDisposable Begin()
        {
            Active = true;
            return new EpiSwapContext();
        }

        public void Dispose() { Active = false; }
    }
}
