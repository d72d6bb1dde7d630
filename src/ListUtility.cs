/*
 * Set-style operations on two lists that return new lists in first-appearance order without
 * duplicates, leaving both inputs unchanged. Membership uses List.Contains, so items compare by
 * their default equality and every check scans linearly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.EnterpriseLibrary.Common
{
    public static class ListUtility
    {
        /// <summary>
        /// 返回特定的集合
        /// </summary>
        /// <typeparam name="T">集合的类型</typeparam>
        /// <param name="list1">集合1</param>
        /// <param name="list2">集合2</param>
        /// <returns>特定的集合</returns>
        public static List<T> IntersectWith<T>(List<T> list1, List<T> list2)
        {
            List<T> result = new List<T>();
            // Keeps items of list1 that are found in list2, once each: [1,2,2,3] and [2,3,4] give
            // [2,3].
            foreach (T item1 in list1)
                if (list2.Contains(item1) && !result.Contains(item1))
                    result.Add(item1);
            return result;
        }
        /// <summary>
        /// 返回集合的总和
        /// </summary>
        /// <typeparam name="T">集合的类型</typeparam>
        /// <param name="list1">集合1</param>
        /// <param name="list2">集合2</param>
        /// <returns>集合的总和</returns>
        public static List<T> UnionWith<T>(List<T> list1, List<T> list2)
        {
            List<T> result = new List<T>();
            // All distinct items of list1, then any new items of list2: [1,2,2] and [2,3] give
            // [1,2,3].
            foreach (T item1 in list1)
                if (!result.Contains(item1))
                    result.Add(item1);

            foreach (T item2 in list2)
                if (!result.Contains(item2))
                    result.Add(item2);

            return result;
        }
        /// <summary>
        /// 返回不重复的集合
        /// </summary>
        /// <typeparam name="T">集合的类型</typeparam>
        /// <param name="list1">集合1</param>
        /// <param name="list2">集合2</param>
        /// <returns>不重复的集合</returns>
        public static List<T> ExceptWith<T>(List<T> list1, List<T> list2)
        {
            List<T> result = new List<T>();
            // Items of list1 absent from list2, once each: [1,2,2,3] minus [2] gives [1,3].
            foreach (T item1 in list1)
                if (!list2.Contains(item1) && !result.Contains(item1))
                    result.Add(item1);
            return result;
        }
    }
}
