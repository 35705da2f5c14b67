/*
 * Holds one in-process MemoryCache, created with default options when the object is constructed.
 */
using Microsoft.Extensions.Caching.Memory;

namespace WelmeVex.Platform.Center.Business
{
    public class CoreMemoryCache
    {
        public MemoryCache Cache { get; set; }

        public CoreMemoryCache()
        {
            Cache = new MemoryCache(new MemoryCacheOptions());
        }
    }
}
