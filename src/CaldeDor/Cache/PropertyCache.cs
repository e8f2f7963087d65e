using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace CaldeDor.Cache
{
    public class PropertyCache : ConcurrentDictionary<RuntimeTypeHandle, Dictionary<string, PropertyInfo>>
    {
        #region Constructors

        public PropertyCache()
        {
        }

        #endregion
        #region Properties

        /// <summary>
        /// Represents the global cache to store and manage all types in a app domain
        /// </summary>
        public static PropertyCache GlobalCache = new PropertyCache();

        #endregion
    }
}
