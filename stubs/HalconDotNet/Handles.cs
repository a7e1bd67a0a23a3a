// Part of the HalconDotNet stand-in: handles (models, measures, frame grabbers) are numbers in
// an HTuple that point into this table.
using System.Collections.Generic;

namespace HalconDotNet
{
    internal static class Handles
    {
        private static readonly Dictionary<long, object> table = new Dictionary<long, object>();
        private static long next = 1;

        public static HTuple Add(object value)
        {
            lock (table)
            {
                table[next] = value;
                return new HTuple(next++);
            }
        }

        public static T Get<T>(HTuple handle) where T : class
        {
            object value;
            lock (table)
                table.TryGetValue(handle.L, out value);
            var result = value as T;
            if (result == null)
                throw new HOperatorException("invalid handle " + handle.ToString());
            return result;
        }

        public static void Remove(HTuple handle)
        {
            lock (table)
                table.Remove(handle.L);
        }
    }
}
