/*
 * Keeps a fixed-size table of best times in one shared instance. SetScore puts a new entry into
 * the first empty slot or over a slower one, then re-sorts so faster times come first and empty
 * slots last, and reports the entry's zero-based rank. HiScore is a struct, so Instance returns a
 * copy, but that copy shares the same entries array, so changes made through it to entries are
 * kept.
 */
using System;

namespace RotorMania
{
    [Serializable]
    public struct HiScore
    {
        public static int MaxEntries=5;
        private static HiScore instance = new HiScore(MaxEntries);

        [Serializable]
        public class Entry : IComparable
        {
            public int moves;
            public long ticks;
            public Options.Difficulty difficulty = Options.Difficulty.Easy;

            /// <summary>
            /// Shorter times sort first and empty entries (ticks 0) last. A non-Entry object
            /// compares as equal.
            /// </summary>
            public int CompareTo(object obj)
            {
                int n = 0;

                if (obj is Entry)
                {
                    long other = ((Entry)obj).ticks;
                    // Without these two cases an empty entry (0 ticks) would sort ahead of any
                    // real time. For example, ticks 0, 300 and 200 sort to 200, 300, 0.
                    if (this.ticks > 0 && other == 0)
                        n = -1;
                    else if (this.ticks == 0 && other > 0)
                        n = 1;
                    else
                        n = ticks.CompareTo(other);
                }
                return n;
            }

            public bool IsNew { get; set;}

            public override string ToString()
            {
                string dots = "         ";
                string s;

                // Entries with no moves print a dashed placeholder. Otherwise ticks are shown as a
                // clock time and moves are padded to three digits, so 7 becomes 007.
                if (moves == 0)
                    s = string.Format("  -{0}-{0}-", dots);
                else
                    s = string.Format("{0} {1}      {2}", new DateTime(ticks).ToLongTimeString(), difficulty, moves.ToString("000"));
                
                return s;
            }
        }
        public Entry[] entries;

        public HiScore(int max)
        {
            entries = new Entry[max];
            for (int i = 0; i < entries.Length; i++)
                entries[i] = new Entry();
        }

        public static HiScore Instance
        {
            get
            {
                lock (typeof(HiScore))
                {
                    return instance;
                }
            }
            set
            {
                lock (typeof(HiScore))
                {
                    instance = value;
                }
            }
        }

        private int GetMaxTickIndex()
        {
            int maxTicksIndex = 0;
            int n = 0;
            long maxTicks = entries[0].ticks;

            foreach (Entry entry in entries)
            {
                // The first entry with no moves is returned at once as a free slot. Otherwise the
                // result is the last entry whose ticks exceed those of entry 0, which for a sorted
                // full table is the final, slowest entry.
                if (entry.moves == 0)
                {
                    maxTicksIndex = n;
                    break;
                }

                if (entry.ticks > maxTicks)
                {
                    maxTicksIndex = n;
                }
                n++;
            }

            return maxTicksIndex;
        }

        public int SetScore(ref Entry entry)
        {
            int rank = -1;
            
            int maxTicksIndex = GetMaxTickIndex();
            // replace max ticks entry if the ticks is an empty slot or greater than the provided
            if (entries[maxTicksIndex].moves == 0 || entries[maxTicksIndex].ticks > entry.ticks)
            {
                entries[maxTicksIndex] = entry;
                System.Array.Sort(entries);
            }

             // return hiscore ranking
            int n = 0;
            foreach (Entry item in entries)
            {
                // Compares references, so a rank is found only if the given entry object was
                // stored. Rank stays -1 when the table kept its old entries.
                if (item == entry)
                {
                    rank = n;
                    break;
                }
                n++;
            }

            return rank;
        }
    }
}
