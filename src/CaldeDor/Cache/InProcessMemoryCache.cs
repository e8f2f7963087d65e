/*
 * Wraps a named System.Runtime.Caching.MemoryCache behind a generic key and value interface,
 * turning each key into its ToString text and casting stored objects back to TValue. A
 * ReaderWriterLockSlim lets the indexer and GetAllValues read at the same time, while Set and
 * Delete take the lock exclusively. The instance owns both the cache and the lock and releases
 * them in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using System.Collections.Specialized;
using System.Threading;

namespace CaldeDor.Cache
{
	public class InProcessMemoryCache<TKey, TValue> : ICache<TKey, TValue>, IDisposable
	{
		private readonly MemoryCache _cache;
		private readonly ReaderWriterLockSlim _cacheLock;

		public InProcessMemoryCache(string configurationName, NameValueCollection config = null)
		{
			_cache = new MemoryCache(configurationName, config);
			_cacheLock = new ReaderWriterLockSlim();
		}

		public TValue this[TKey key]
		{
			get
			{
				_cacheLock.EnterReadLock();
				try
				{
					// A missing key returns null from MemoryCache, which casts to null for
					// reference types but throws for a non-nullable value type.
					return (TValue)_cache.Get(key.ToString());
				}
				finally
				{
					_cacheLock.ExitReadLock();
				}
			}
		}

		public void Set(TKey key, TValue value, DateTimeOffset absoluteExpiration)
		{
			_cacheLock.EnterWriteLock();
			try
			{
				_cache.Set(key.ToString(), value, absoluteExpiration);
			}
			finally
			{
				_cacheLock.ExitWriteLock();
			}
		}

		public void Set(TKey key, TValue value, CacheItemPolicy policy)
		{
			_cacheLock.EnterWriteLock();
			try
			{
				_cache.Set(key.ToString(), value, policy);
			}
			finally
			{
				_cacheLock.ExitWriteLock();
			}
		}

		public bool Contains(TKey key)
		{
			return _cache.Contains(key.ToString());
		}

		public void Delete(TKey key)
		{
			_cacheLock.EnterWriteLock();
			try
			{
				_cache.Remove(key.ToString());
			}
			finally
			{
				_cacheLock.ExitWriteLock();
			}
		}

		public List<TValue> GetAllValues()
		{
			_cacheLock.EnterReadLock();
			try
			{
				// The entries are copied into a new list while the read lock is held.
				return _cache.Select(i => (TValue) i.Value).ToList();
			}
			finally
			{
				_cacheLock.ExitReadLock();
			}
		}

		public CacheEntryChangeMonitor CreateCacheEntryChangeMonitor(IEnumerable<string> keys, string regionName = null)
		{
			return _cache.CreateCacheEntryChangeMonitor(keys, regionName);
		}

		public void Dispose()
		{
			if (_cacheLock != null)
				_cacheLock.Dispose();

			if (_cache != null)
				_cache.Dispose();

			GC.SuppressFinalize(this);
		}
	}
}
