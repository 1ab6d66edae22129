// Stand-in for AVPro Video's TimeRange and TimeRanges: spans of media time in seconds.
using System.Collections;
using System.Collections.Generic;

namespace RenderHeads.Media.AVProVideo
{
    public struct TimeRange
    {
        public double startTime;
        public double duration;

        public TimeRange(double startTime, double duration)
        {
            this.startTime = startTime;
            this.duration = duration;
        }

        public double StartTime { get { return startTime; } }

        public double EndTime { get { return startTime + duration; } }

        public double Duration { get { return duration; } }
    }

    public class TimeRanges : IEnumerable<TimeRange>
    {
        readonly List<TimeRange> ranges = new List<TimeRange>();

        public TimeRanges()
        {
        }

        public TimeRanges(params TimeRange[] ranges)
        {
            this.ranges.AddRange(ranges);
        }

        public int Count { get { return ranges.Count; } }

        public TimeRange this[int index] { get { return ranges[index]; } }

        public double MinTime
        {
            get
            {
                double min = 0.0;
                for (int i = 0; i < ranges.Count; i++)
                {
                    min = i == 0 ? ranges[i].StartTime : System.Math.Min(min, ranges[i].StartTime);
                }
                return min;
            }
        }

        public double MaxTime
        {
            get
            {
                double max = 0.0;
                for (int i = 0; i < ranges.Count; i++)
                {
                    max = i == 0 ? ranges[i].EndTime : System.Math.Max(max, ranges[i].EndTime);
                }
                return max;
            }
        }

        public double Duration { get { return MaxTime - MinTime; } }

        public IEnumerator<TimeRange> GetEnumerator()
        {
            return ranges.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ranges.GetEnumerator();
        }

        public override string ToString()
        {
            return "TimeRanges(" + Count + ") " + MinTime + "-" + MaxTime;
        }
    }
}
