/*
 * Keeps SliceParameters in two nested maps keyed by Pic_X and then Pic_Y, one for manual elements
 * and one for the rest, with Add choosing the map by IsManual. GetAllEntries flattens both maps
 * and keeps only items with warnings or errors. ContainsNearby looks in one (x, y) cell of both
 * maps for an element whose z range covers a given z. Clear empties the automatic map, and the
 * manual one only on request.
 */
using System.Collections.Generic;
using System.Linq;

namespace Segmentation
{
    internal class ElementIndex
    {
        /// <summary>
        /// Non-manual elements, keyed by Pic_X and then Pic_Y; one cell may hold several elements.
        /// </summary>
        private Dictionary<int, Dictionary<int, List<SliceParameters>>> autoEntries = new Dictionary<int, Dictionary<int, List<SliceParameters>>>();

        /// <summary>
        /// Same layout as autoEntries, but holds the elements whose IsManual is set.
        /// </summary>
        private Dictionary<int, Dictionary<int, List<SliceParameters>>> manualEntries = new Dictionary<int, Dictionary<int, List<SliceParameters>>>();

        /// <summary>
        /// A default call keeps manual entries, so automatic results can be rebuilt without losing
        /// manual ones.
        /// </summary>
        internal void Clear(bool includeManual = false)
        {
            autoEntries.Clear();

            if (includeManual)
            {
                manualEntries.Clear();
            }
        }

        internal void Add(SliceParameters element)
        {
            Dictionary<int, Dictionary<int, List<SliceParameters>>> target;

            if (element.IsManual)
            {
                target = manualEntries;
            }
            else
            {
                target = autoEntries;
            }

            Dictionary<int, List<SliceParameters>> column;

            // Missing X and Y levels are created on demand, so an element at a new position needs
            // no separate setup.
            if (!target.TryGetValue(element.Pic_X, out column))
            {
                target.Add(element.Pic_X, column = new Dictionary<int, List<SliceParameters>>());
            }

            List<SliceParameters> cell = null;
            if (!column.TryGetValue(element.Pic_Y, out cell))
            {
                column.Add(element.Pic_Y, cell = new List<SliceParameters>());
            }

            // Nothing checks for duplicates, so adding the same element twice stores it twice in
            // the cell.
            cell.Add(element);
        }

        internal IList<SliceParameters> GetAllEntries()
        {
            var autoItems = from row in this.autoEntries
                            from column in row.Value
                            from item in column.Value
                            where item.HasWarningOrError
                            select item;

            var manualItems = from row in this.manualEntries
                              from column in row.Value
                              from item in column.Value
                              where item.HasWarningOrError
                              select item;

            // Union also removes duplicates by SliceParameters equality, so an element stored
            // twice is returned once.
            return (autoItems.Union(manualItems)).ToList();
        }

        /// <summary>
        /// Only the exact (x, y) cell is searched, not neighbouring cells. The range test is
        /// inclusive: with LowZ 1.0 and HighZ 2.0, z 2.0 matches but 2.01 does not.
        /// </summary>
        internal bool ContainsNearby(int x, int y, double z)
        {
            Dictionary<int, List<SliceParameters>> column;
            ZRangeFilter filter = new ZRangeFilter();

            filter.ZLimit = z;

            if (autoEntries.TryGetValue(x, out column))
            {
                List<SliceParameters> cell;
                if (column.TryGetValue(y, out cell))
                {
                    if (cell.Any(filter.MatchesManualZ))
                    {
                        return true;
                    }
                }
            }

            if (manualEntries.TryGetValue(x, out column))
            {
                List<SliceParameters> cell;
                if (column.TryGetValue(y, out cell))
                {
                    if (cell.Any(filter.MatchesAutoZ))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Holds the z limit so that its methods can be passed straight to Any as predicates.
        /// </summary>
        private sealed class ZRangeFilter
        {
            public double ZLimit;

            public bool MatchesManualZ(SliceParameters item)
            {
                return item.LowZ <= ZLimit 
                    && item.HighZ >= ZLimit;
            }

            public bool MatchesAutoZ(SliceParameters item)
            {
                return item.LowZ <= ZLimit 
                    && item.HighZ >= ZLimit;
            }
        }
    }
}
