/*
 * Adds DistinctNetBy, which lazily yields each element whose key, taken by a selector, has not
 * appeared earlier in the sequence, keeping source order.
 */
using System.Collections.Generic;

namespace System.Linq
{
    /// <summary>
    /// 集合扩展方法
    /// </summary>
    public static class Enumerable
    {
        /// <summary>
        /// 按指定键去重
        /// </summary>
        /// <param name="source">源集合</param>
        /// <param name="keySelector">键选择器</param>
        public static IEnumerable<TSource> DistinctNetBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            // A null comparer makes the HashSet below use EqualityComparer<TKey>.Default.
            return DistinctNetBy(source, keySelector, null);
        }

        /// <summary>
        /// 按指定键去重
        /// </summary>
        /// <param name="source">源集合</param>
        /// <param name="keySelector">键选择器</param>
        /// <param name="comparer">键比较器</param>
        public static IEnumerable<TSource> DistinctNetBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            // The checks sit in this non-iterator method so a null argument throws at the call,
            // not at the first MoveNext.
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            if (keySelector == null)
            {
                throw new ArgumentNullException("keySelector");
            }
            return DistinctByIterator(source, keySelector, comparer);
        }

        private static IEnumerable<TSource> DistinctByIterator<TSource, TKey>(IEnumerable<TSource> source, Func<TSource, TKey> keySelector, IEqualityComparer<TKey> comparer)
        {
            using (IEnumerator<TSource> enumerator = source.GetEnumerator())
            {
                if (enumerator.MoveNext())
                {
                    // The set is created only once a first element exists, so an empty source
                    // allocates nothing.
                    var set = new HashSet<TKey>(comparer);
                    do
                    {
                        TSource element = enumerator.Current;
                        // Add returns false for a key already present. For keys 1, 2, 1 the first
                        // two elements are yielded and the third is skipped.
                        if (set.Add(keySelector(element)))
                        {
                            yield return element;
                        }
                    }
                    while (enumerator.MoveNext());
                }
            }
        }
    }
}
