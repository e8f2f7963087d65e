/*
 * Sequence and dictionary helpers: membership and emptiness checks, fixed-size chunking, paging,
 * subset enumeration, copying keys or values out of a dictionary, indexed iteration, and a
 * comparison that ignores order but counts duplicates. Several methods check their arguments
 * through Ensure.Argument, which throws ArgumentNullException or ArgumentException before any work
 * is done. AllSubsets relies on the private bit counter to size each subset array.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeDor.Extensions {
  public static class ListExtentions {

    /// <summary>
    /// Check whether the <paramref name="list" /> contains the specified<paramref name="source" />
    /// </summary>
    public static bool In<T>(this T source, params T[] list) {
      // A null source is rejected even when list holds nulls; matching uses the default equality
      // of T.
      Ensure.Argument.NotNull(source, "source");

      return list.Contains(source);
    }

    /// <summary>
    /// Разделяет последовательность на подпоследовательности
    /// </summary>
    public static IEnumerable<IEnumerable<T>> Section<T>(this IEnumerable<T> source, int length) {
      // Because this is an iterator, these checks run on the first MoveNext, not when Section is
      // called.
      if (source == null)
        throw new ArgumentNullException("source");

      if (length <= 0)
        throw new ArgumentOutOfRangeException("length");

      // Each full section is yielded as a read-only view and then replaced by a fresh list, so
      // later items never change an earlier section; five items with length 2 give [1,2], [3,4],
      // [5].
      var section = new List<T>(length);

      foreach (var item in source) {
        section.Add(item);

        if (section.Count == length) {
          yield return section.AsReadOnly();
          section = new List<T>(length);
        }
      }

      // The shorter tail is emitted only if items remain, so an empty source yields no sections.
      if (section.Count > 0)
        yield return section.AsReadOnly();
    }

    public static bool IsEmpty<T>(this IEnumerable<T> enumerable) {
      // A null sequence counts as empty, because IsAny returns false for null.
      return !enumerable.IsAny();
    }

    public static bool IsAny<T>(this IEnumerable<T> enumerable) {
      return enumerable != null && enumerable.Any();
    }

    /// <summary>
    /// Get All subsets of the set.
    /// </summary>
    /// <example>
    /// var allSubsets = new[] {1, 2}.AllSubsets();
    /// Creates {{},{1},{2},{1,2}}
    /// </example>
    public static IEnumerable<IEnumerable<T>> AllSubsets<T>(this IEnumerable<T> set) {

      Ensure.Argument.NotNull(set, "set");

      // Arrays are used as given; any other sequence is read once into an array so it can be
      // indexed below.
      var setArray = set as T[] ?? set.ToArray();
      int length = setArray.Length;
      // An empty input returns an empty result.
      if (length == 0)
        return new T[][] { };

      // The result has 2^length entries, so the guard keeps 1L << length a positive long.
      if (length >= 63)
        throw new ArgumentException("Set power should be less then ", "set");

      long combinationsCount = 1L << length;
      var combinations = new T[combinationsCount][];
      combinations[0] = new T[0];
      combinations[combinationsCount - 1] = new T[length];
      Array.Copy(setArray, combinations[combinationsCount - 1], length);
      // Index i is a bit mask over the input: bit j set means setArray[j] belongs to subset i,
      // kept in input order. For {a, b, c}, i = 5 (binary 101) gives {a, c}. Slot 0 and the last
      // slot are filled above as the empty and full sets, so the loop skips them.
      for (int i = 1; i < combinationsCount - 1; i++) {
        int currentItem = 0;
        // The number of set bits in i is the subset size, so each array is allocated exactly.
        combinations[i] = new T[NumberOfSetBits64(i)];
        for (int j = 0; j < length; j++) {
          if ((i & (1 << j)) > 0) {
            combinations[i][currentItem++] = setArray[j];
          }
        }
      }

      return combinations;
    }

    private const Int32 M1_32 =  1431655765;   
    private const Int32 M2_32 = 858993459;
    private const Int32 M3_32 = 252645135;
    private const Int32 M4_32 = 16843009;
    private const Int64 M1_64 = 6148914691236517205L;
    private const Int64 M2_64 = 3689348814741910323L;
    private const Int64 M3_64 = 1085102592571150095L;
    private const Int64 M4_64 = 72340172838076673L;

    private static Int32 NumberOfSetBits32(Int32 i) {
      i = i - ((i >> 1) & M1_32);
      i = (i & M2_32) + ((i >> 2) & M2_32);
      i = (i & M3_32) + ((i >> 4) & M3_32);
      return (i * M4_32) >> 24;
    }

    /// <summary>
    /// Returns the count of one bits in i by summing bit fields in widening steps.
    /// </summary>
    private static Int64 NumberOfSetBits64(Int64 i) {
      i -= (i >> 1) & M1_64;
      i = (i & M2_64) + ((i >> 2) & M2_64);
      i = (i + (i >> 4)) & M3_64;
      return (i * M4_64) >> 56;
    }

    /// <summary>
    /// Create array of dictionary values.
    /// </summary>
    public static TValue[] ValuesToArray<TKey, TValue>(this Dictionary<TKey, TValue> value) {
      Ensure.Argument.NotNull(value, "value");

      // Copies in the dictionary's enumeration order, which KeysToArray shares, so both arrays
      // taken from an unchanged dictionary line up index by index.
      var result = new TValue[value.Count];
      value.Values.CopyTo(result, 0);

      return result;
    }

    /// <summary>
    /// Create list of dictionary values.
    /// </summary>
    public static List<TValue> ValuesToList<TKey, TValue>(this Dictionary<TKey, TValue> value) {
      return new List<TValue>(ValuesToArray(value));
    }

    /// <summary>
    /// Create array of dictionary keys.
    /// </summary>
    public static TKey[] KeysToArray<TKey, TValue>(this Dictionary<TKey, TValue> value) {
      Ensure.Argument.NotNull(value, "value");

      var result = new TKey[value.Count];
      value.Keys.CopyTo(result, 0);

      return result;
    }

    /// <summary>
    /// Create list of dictionary keys.
    /// </summary>
    public static List<TKey> KeysToList<TKey, TValue>(this Dictionary<TKey, TValue> value) {
      return new List<TKey>(KeysToArray(value));
    }

    /// <summary>
    /// Passes a zero-based position with each item and returns how many items were visited, zero
    /// for an empty sequence.
    /// </summary>
    public static int ForEach<T>(this IEnumerable<T> col, Action<int, T> action) {
      Ensure.Argument.NotNull(action, "action");
      Ensure.Argument.NotNull(col, "col");

      int n = 0;
      foreach (var item in col) {
        action(n++, item);
      }

      return n;
    }

    /// <summary>
    /// Returns one page of the sequence.
    /// </summary>
    public static IEnumerable<T> GetPage<T>(this IEnumerable<T> source,
                                            int pageIndex, int pageSize) {
      Ensure.Argument.NotNull(source, "source");
      Ensure.Argument.Is(pageIndex >= 0, "The page index cannot be negative.");
      Ensure.Argument.Is(pageSize > 0, "The page size must be greater than zero.");

      // Pages start at zero: pageIndex 2 with pageSize 10 skips 20 items and takes up to 10; a
      // page past the end is empty. Nothing is read until the page is enumerated.
      return source.Skip(pageSize * pageIndex).Take(pageSize);
    }

    /// <summary>
    /// Returns one page of the query.
    /// </summary>
    public static IQueryable<T> GetPage<T>(this IQueryable<T> query,
       int pageIndex, int pageSize) {
      Ensure.Argument.NotNull(query, "query");
      Ensure.Argument.Is(pageIndex >= 0, "The page index cannot be negative.");
      Ensure.Argument.Is(pageSize > 0, "The page size must be greater than zero.");

      // Skip and Take become part of the query expression, so the query provider applies the
      // paging.
      return query.Skip(pageSize * pageIndex).Take(pageSize);
    }

    /// <summary>
    /// Compare two collections and checking that they contain the same variety and count of elements
    /// </summary>
    public static bool AreEquivalentCollections<T>(this IEnumerable<T> left, IEnumerable<T> right) {

      //Incoming arguments checks:
      if (left == null || right == null) { return false; }

      //Checking for the same count of elements:
      ICollection<T> leftCol = (left as T[] ?? left as ICollection<T> ?? left.ToArray());
      // Arrays and ICollection instances are reused; other sequences are copied once so the count
      // and both passes read the same items.
      ICollection<T> rightCol = (right as T[] ??right as ICollection<T> ?? right.ToArray());
      if (leftCol.Count() != rightCol.Count()) {
        return false;
      }

      //Checking for content equality:
      var unmatchedReferences = new Dictionary<T, int>();
      // Builds a multiset: each non-null item of left adds one to its count, while nulls are
      // counted apart because they cannot be dictionary keys. Each item of right subtracts one,
      // and an item left never had ends the check at once. Example: {1,1,2} against {1,2,2} leaves
      // 1 at +1 and 2 at -1, giving false.
      int nullsCount = 0;
      foreach (var item in leftCol) {
        if (item == null) {
          nullsCount++;
        } else if (unmatchedReferences.ContainsKey(item)) {
          unmatchedReferences[item]++;
        } else {
          unmatchedReferences[item] = 1;
        }
      }
      foreach (var item in rightCol) {
        if (item == null) {
          nullsCount--;
        } else if (unmatchedReferences.ContainsKey(item)) {
          unmatchedReferences[item]--;
        } else {
          return false;
        }
      }

      // nullsCount needs no check of its own: the totals already match, so when every non-null
      // count is back at zero the null counts agree too.
      return !unmatchedReferences.Any(pair => pair.Value != 0);
    }

    /// <summary>
    /// Convert collection to set. 
    /// </summary>
    public static ISet<T> ToSet<T>(this IEnumerable<T> source, IEqualityComparer<T> comparer = null) {
      // A null comparer gives the default equality of T; duplicates collapse into one entry.
      return new HashSet<T>(source, comparer);
    }

  }
}
