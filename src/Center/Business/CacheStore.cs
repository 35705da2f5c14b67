/*
 * A process-wide key-to-object cache shared by every caller through static members. Every access
 * takes the same lock on _sync, so reads and changes to the Dictionary happen one thread at a
 * time. Add keeps the first value stored for a key and ignores later ones, while Get and Remove
 * log and return quietly for unknown keys.
 */
using System.Collections.Generic;

using WelmeVex.Platform.Common;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Logging;


namespace WelmeVex.Platform.Center.Business
{
    public static class CacheStore
    {
        private static Dictionary<string, object> _cache;

        private static object _sync;

        static CacheStore()
        {
            _cache = new Dictionary<string, object>();
            _sync = new object();
        }

        public static bool Exists(string key)
        {
            lock (_sync)
            {
                if (_cache.ContainsKey(key))
                {
                    return true;
                }
                return false;
            }
        }

        public static object Get(string key)
        {
            lock (_sync)
            {
                // A missing key returns null, so a stored null value and a missing key look the
                // same to callers; Exists tells them apart.
                if (!_cache.ContainsKey(key))
                {
                    LogHelper.DebugLog(key + "없음");
                    return null;
                }

                // This lock re-enters the monitor the thread already holds, which C# allows.
                lock (_sync)
                {


                    return _cache[key];

                }

            }
        }

        public static void Add(string key, object value)
        {
            lock (_sync)
            {
                if (_cache.ContainsKey(key))
                {
                    LogHelper.DebugLog(key + "중복");
                    return;
                }
                lock (_sync)
                {


                    _cache.Add(key, value);
                }
            }
        }

        public static void Remove(string key)
        {
            lock (_sync)
            {

                if (!_cache.ContainsKey(key))
                {
                    LogHelper.DebugLog(key + "없음");
                    return;
                }
                lock (_sync)
                {
                    _cache.Remove(key);
                }

            }
        }
    }
}
