/*
 * Static helpers for objects: hash combiners built on a fixed multiplier, JSON and XML round
 * trips, lenient conversions whose Try forms return a default on failure, casting and type tests,
 * attribute lookup and type resolution by name. The two serializer fields are created once with
 * the class and shared by the typed serialize and deserialize methods.
 */
using System;
using System.Collections;
using System.Reflection;
using CaldeDor.Serialization;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace CaldeDor.Extensions {
  public static class ObjectExtentions {

    #region Hashing

    private const int HashSeed = 397;

    public static Int32 GetHashCode<T1, T2>(T1 arg1, T2 arg2) {
      // Multiplication binds tighter than XOR, so this is (397 * h1) ^ h2; the longer overloads
      // fold each further hash in the same way.
      return HashSeed * arg1.GetHashCode() ^ arg2.GetHashCode();
    }

    public static Int32 GetHashCode<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3) {
      Int32 hash = GetHashCode(arg1, arg2);
      hash = hash * HashSeed ^ arg3.GetHashCode();
      return hash;
    }

    public static Int32 GetHashCode<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4) {
      Int32 hash = GetHashCode(arg1, arg2);
      hash = hash * HashSeed ^ arg3.GetHashCode();
      hash = hash * HashSeed ^ arg4.GetHashCode();
      return hash;
    }

    public static Int32 GetHashCode<T>(T[] list) {
      // Starts from the seed and folds items in order, so the same items in another order usually
      // give another hash; an empty list gives 397.
      return list.Aggregate(HashSeed, (current, item) => HashSeed * current ^ item.GetHashCode());
    }

    public static Int32 GetHashCode<T>(IEnumerable<T> list) {
      return list.Aggregate(HashSeed, (current, item) => HashSeed * current ^ item.GetHashCode());
    }

    public static Int32 CombineHashCode<T>(this Int32 hashCode, T arg) {
      return HashSeed * hashCode ^ arg.GetHashCode();
    }

    /// <summary>
    /// Null arguments are skipped; both a and b change with every argument, so a value's position
    /// affects the result. Arithmetic wraps on overflow in the default unchecked context.
    /// </summary>
    public static Int32 RSHash(params object[] input) {
      Int32 b = 63689;
      Int32 a = 0;

      foreach (var arg in input.Where(t => t != null)) {
        a = a * b + arg.GetHashCode();
        b = b * 378551;
      }

      return a;
    }

    public static Int32 DjbHash(params object[] input) {
      return input.Where(t => t != null).Aggregate(HashSeed, (current, t) => (current * HashSeed) ^ t.GetHashCode());
    }
    #endregion

    #region JSON

    public static string SerializeToJson<T>(this T obj) {
      return _jsonSerializer.Serialize(obj);
    }

    public static string SerializeToXml<T>(this T obj) {
      return _xmlSerializer.Serialize(obj);
    }

    public static T DeserializeFromJson<T>(this string json) {
      return _jsonSerializer.Deserialize<T>(json);
    }

    /// <summary>
    /// Without a target type Json.NET returns its own token objects, such as JObject for a JSON
    /// object.
    /// </summary>
    public static object DeserializeFromJson(this string json) {
      return JsonConvert.DeserializeObject(json);
    }

    public static T DeserializeFromXml<T>(this string xml) {
      return _xmlSerializer.Deserialize<T>(xml);
    }

    #endregion

    #region Extensions 'Try'

    /// <summary>
    /// Convert treats null as false or zero, so GetInt(null) returns 0 rather than throwing; the
    /// Try forms fall back to defaultValue only when conversion throws, as with an unparsable
    /// string.
    /// </summary>
    public static bool GetBool(this object obj) {
      return Convert.ToBoolean(obj);
    }

    public static bool TryBool(this object obj, bool defaultValue = false) {
      try {
        return GetBool(obj);
      } catch {
        return defaultValue;
      }
    }

    public static int GetInt(this object obj) {
      return Convert.ToInt32(obj);
    }

    public static int TryInt(this object obj, int defaultValue = 0) {
      try {
        return GetInt(obj);
      } catch {
        return defaultValue;
      }
    }

    public static decimal GetDecimal(this object obj) {
      return Convert.ToDecimal(obj);
    }

    public static decimal TryDecimal(this object obj, decimal defaultValue = 0) {
      try {
        return GetDecimal(obj);
      } catch {
        return defaultValue;
      }
    }

    public static long GetLong(this object obj) {
      return Convert.ToInt64(obj);
    }

    public static long TryLong(this object obj, long defaultValue = 0) {
      try {
        return GetLong(obj);
      } catch {
        return defaultValue;
      }
    }

    public static DateTime GetDateTime(this object obj) {
      return Convert.ToDateTime(obj);
    }

    public static DateTime TryDateTime(this object obj, DateTime defaultValue = new DateTime()) {
      try {
        return GetDateTime(obj);
      } catch {
        return defaultValue;
      }
    }

    public static Guid GetGuid(this object obj) {
      if (obj is Guid)
        return (Guid)obj;

      // A null obj throws here, while TryGuid passes null on to TryParse and returns the default.
      return Guid.Parse(obj.ToString());
    }

    public static Guid TryGuid(this object obj, Guid defaultValue = new Guid()) {
      if (obj is Guid)
        return (Guid)obj;

      return Guid.TryParse(obj?.ToString(), out Guid result) ? result : defaultValue;
    }

    #endregion 'Try'

    public static T Of<T>(this object o) {
      return (T)o;
    }

    public static bool Is<T>(this object o) {
      return o is T;
    }

    public static T As<T>(this object o)
        where T : class {
      return o as T;
    }

    public static bool Between<T>(this T actual, T lower, T upper)
        where T : IComparable<T> {
      // The range is half-open: lower is included and upper is not, so 5.Between(1, 5) is false.
      return actual.CompareTo(lower) >= 0 && actual.CompareTo(upper) < 0;
    }

    /// <summary>
    /// Получить атрибут
    /// </summary>
    public static Attribute GetAttribute(this ICustomAttributeProvider provider, Type type, bool inherit = false,
        int index = 0) {
      // Returns null when no attribute of the type is present; index picks among several found.
      if (!provider.IsDefined(type, inherit))
        return null;

      object[] attributes = provider.GetCustomAttributes(type, inherit);
      if (attributes.Length == 0)
        return null;

      return attributes[index] as Attribute;
    }

    public static T GetAttribute<T>(this ICustomAttributeProvider provider, bool inherit = false, int index = 0)
        where T : Attribute {
      return provider.GetAttribute(typeof(T), inherit, index) as T;
    }

    public static bool IsCollection(this object o) {
      return o is IEnumerable && !(o is string);
    }

    /// <summary>
    /// Strings give null here. Sequences of reference types are returned through covariance as they
    /// are; others, such as int[], are wrapped by Cast&lt;object&gt;, which boxes each element.
    /// </summary>
    public static IEnumerable<object> AsObjectsCollection(this object o) {
      if (!o.IsCollection())
        return null;

      var collection = o as IEnumerable<object>;
      return collection ?? ((IEnumerable)o).Cast<object>();
    }

    /// <summary>
    /// Type.GetType searches only the calling assembly and the core library for a name without
    /// assembly qualification, so each loaded assembly is tried next; the first match wins and null
    /// means none matched.
    /// </summary>
    public static System.Type GetType( string typeName )
    {
      var type = Type.GetType(typeName);
      if ( type != null ) return type;

      foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
      {
        type = a.GetType(typeName);
        if (type != null)
          return type;
      }

      return null;
    }

    /// <summary>
    /// Template for the data serializer
    /// </summary>
    private static readonly IDataContractSerializer _jsonSerializer = new JsonNetSerializer();

    /// <summary>
    /// xml serializer
    /// </summary>
    private static readonly IDataContractSerializer _xmlSerializer = new XMLSerializer();

  }
}
