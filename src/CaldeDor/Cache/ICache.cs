/*
 * Cache contract over keyed values that uses System.Runtime.Caching types for expiry and for
 * change monitoring.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Caching;

namespace CaldeDor.Cache
{
    public interface ICache<TKey, TValue>
    {
        TValue this[TKey key] { get; }
        bool Contains(TKey key);
        void Delete(TKey key);
        /// <summary>
        /// Simpler overload: only an absolute expiry time, where the other overload takes a full
        /// item policy.
        /// </summary>
        void Set(TKey key, TValue value, DateTimeOffset absoluteExpiration);
        void Set(TKey key, TValue value, CacheItemPolicy policy);
        CacheEntryChangeMonitor CreateCacheEntryChangeMonitor(IEnumerable<string> keys, string regionName);
        /// <summary>
        /// Returns the values as a List rather than the keys.
        /// </summary>
        List<TValue> GetAllValues();
    }
}
