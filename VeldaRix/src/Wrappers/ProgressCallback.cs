/*
 * Delegate type that reports progress as an unsigned integer value.
 */
namespace VeldaRix.Wrappers
{
    internal delegate void ProgressCallback(uint progress);
}
