using System.Collections.Concurrent;

namespace CaldeDor.Cache
{
    public static class QueryCache
    {
        #region Methods

        /// <summary>
        /// Gets the query from the cache and returns null if no cached record found
        /// </summary>
        /// <param name="type"></param>
        /// <param name="queryType"></param>
        /// <param name="tableName">Name of the table for which query needs to be cached.</param>
        /// <returns></returns>
        public static string GetQuery(System.Type type, string queryType, string tableName)
        {
            string query;

            cache.TryGetValue(GetKey(type, queryType, tableName), out query);

            return query;
        }

		/// <summary>
		/// Gets the key.
		/// </summary>
		private static string GetKey(System.Type type, string queryType, string tableName)
		{
			return type.Name + "_" + queryType + "_" + tableName;
		}

		/// <summary>
		/// Adds the key to the cache if it doesn't exist.
		/// </summary>
		/// <param name="type"></param>
		/// <param name="queryType"></param>
		/// <param name="query">The query to cache</param>
		/// <param name="tableName">Name of the table for which query needs to be cached.</param>
		public static void AddQuery(System.Type type, string queryType, string tableName, string query)
        {
			string key = GetKey(type, queryType, tableName);
	        if (cache.ContainsKey(key))
		        return;

	        lock (cacheLock)
	        {
		        if (!cache.ContainsKey(key))
			        cache.TryAdd(key, query);
	        }
        }

        #endregion

        #region Properties
		/// <summary>
		/// Used for lock
		/// </summary>
		private static readonly object cacheLock = new object();

		private static readonly ConcurrentDictionary<string, string> cache = new ConcurrentDictionary<string, string>();

        #endregion
    }
}
