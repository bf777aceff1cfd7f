/*
 * Adds median and mode statistics to sequences of numbers, sorting or grouping the values without
 * changing the source.
 */
using System.Collections.Generic;
using System.Linq;

namespace RALLETO
{
    static internal class LinqExtensions
    {
        public static ushort Median(this IEnumerable<ushort> source)
        {
            var count = source.Count();
            var middleIndex = count / 2;

            var elements = source.OrderBy(n => n);

            // Odd counts take the middle element, and even counts average the two around the
            // middle. The sum is computed as int, so it cannot overflow ushort, and integer
            // division truncates: {1, 2} gives 1. An empty source takes this branch, and ElementAt
            // throws ArgumentOutOfRangeException.
            if (count%2 == 0)
            {
                return (ushort) ((elements.ElementAt(middleIndex) + elements.ElementAt(middleIndex - 1))/2);
            }
            else
            {
                return elements.ElementAt(middleIndex);
            }
        }

        public static double Median(this IEnumerable<double> source)
        {
            var count = source.Count();
            var middleIndex = count/2;

            var elements = source.OrderBy(n => n);

            if (count%2 == 0)
            {
                // Example: {4, 1, 3, 2} sorts to 1, 2, 3, 4 and gives (3 + 2) / 2 = 2.5.
                return (elements.ElementAt(middleIndex) + elements.ElementAt(middleIndex - 1))/2d;
            }
            else
            {
                return elements.ElementAt(middleIndex);
            }
        }

        public static double Mode(this IEnumerable<double> source)
        {
            var modes = from n in source
                        group n by n
                        into g
                        orderby g.Count() descending
                        select g.Key;

            // Values tied for the highest count keep the order in which they first appear, so the
            // earliest one wins. An empty source returns 0.
            return modes.FirstOrDefault();
        }
    }
}
