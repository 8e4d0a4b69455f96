/*
 * Contract for pooled objects, which carry an index and an in-use flag.
 */
namespace Tap.Performance
{
    public interface IPoolable
    {
        int Index { get; set; }
        bool Used { get; set; }
    }
}
