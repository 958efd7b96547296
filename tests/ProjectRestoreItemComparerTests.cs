/*
 * Checks that ProjectRestoreItemComparer orders restore items by dateTime, newest first, keeping
 * duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalsaVel.Vegas;
using Xunit;

namespace VegasUtilities.Tests
{
    public class ProjectRestoreItemComparerTests
    {
        [Fact]
        public void SortsNewestFirst()
        {
            // The two day-9 items share a timestamp, so both come first.
            var items = new[] { 2, 9, 5, 9 }.Select(day => new ProjectRestoreItem { Name = "d" + day, dateTime = new DateTime(2026, 1, day) }).ToList();
            items.Sort(new ProjectRestoreItemComparer());
            Assert.Equal(new[] { "d9", "d9", "d5", "d2" }, items.Select(i => i.Name));
        }
    }
}
