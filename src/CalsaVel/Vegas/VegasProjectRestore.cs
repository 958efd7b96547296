using System;
using System.Collections.Generic;
using System.IO;
using CalsaVel.Vegas;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CalsaVel.Vegas
{
    public class ProjectRestoreItem
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Time { get; set; }
        public string Path { get; set; }

        public DateTime dateTime { get; set; }

    }
    /// <summary>
    /// Orders items newest first by dateTime, so the most recent save comes first after List.Sort.
    /// </summary>
    public class ProjectRestoreItemComparer : IComparer<ProjectRestoreItem>
    {


        public int Compare(ProjectRestoreItem a, ProjectRestoreItem b)
        {
            // sort by datetime
            if (a.dateTime == b.dateTime)
            {
                return 0;
            }
            else if (a.dateTime > b.dateTime)
            {
                // A later time sorts before an earlier one, which reverses the usual ascending
                // order.
                return -1;
            }
            else
            {
                return 1;
            }
        }
    }
} // CalsaVel.Vegas
