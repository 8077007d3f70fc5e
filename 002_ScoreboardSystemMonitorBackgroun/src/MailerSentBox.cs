using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;

namespace Scoreboard.SystemMonitor.BackgroundService
{
    /// <summary>
    /// Remembers which recipient has already been mailed about which client computer, so the same
    /// alarm is mailed once until the entry is purged.
    /// </summary>
    public sealed class MailerSentBox
    {
        // Defines the Mail Header Filtering Test Data
        public sealed class AlarmMailInfo
        {
            public string Recipient { get; set; }
            public string Subject { get; set; }
            public string Computer { get; set; }
            public DateTime Timestamp { get; set; }
        }

        // Defines the Mail Header Filtering criteria: in case two items have the same recipient and HOST computer, the second item is filtered out
        public sealed class AlarmMailInfoComparer : IEqualityComparer<AlarmMailInfo>
        {
            /// <summary>
            /// Subject and timestamp are ignored: the same recipient and computer count as a
            /// duplicate whatever the subject.
            /// </summary>
            public bool Equals(AlarmMailInfo x, AlarmMailInfo y)
            {
                // Compares HOST source computer and mail recipient
                if (x.Computer == y.Computer && x.Recipient == y.Recipient) return true;
                return false;
            }

            public int GetHashCode(AlarmMailInfo obj)
            {
                // This hash ignores the compared fields; the linear Contains used here does not
                // hash, but a hashing Distinct or HashSet with this comparer would not find equal
                // items.
                return obj.GetHashCode();
            }
        }

        static AlarmMailInfoComparer comparer = new AlarmMailInfoComparer();

        // Stores Mail Header to avoid message forwarding to the same recipient for the same error
        public List<AlarmMailInfo> box = new List<AlarmMailInfo>();

        // Checks if the given mail header parameters are already in the mail sentbox
        public bool Contains(AlarmMailInfo header)
        {
            bool result = false;

            try
            {
                // Locks the list of header to prevent insertion of an item while processing the list
                Monitor.Enter(access);

                // The search is linear over the whole list.
                if (box.Contains(header, comparer))
                {
                    result = true;
                }
            }
            finally
            {
                Monitor.Exit(access);
            }

            return result;
        }

        // Inserts a mail header in the sent box. If nocheck flag is true, the header data is simply inserted
        public void Insert(AlarmMailInfo header, bool nocheck)
        {
            try
            {
                // Locks the list of header to prevent insertion of an item while processing the list
                Monitor.Enter(access);

                // The timestamp is reset on every insert, so the retention period counts from the
                // time the mail was sent.
                header.Timestamp = DateTime.Now;

                if (nocheck)
                {
                    box.Add(header);
                }
                else
                {
                    // Calling Contains while holding the lock works because Monitor is reentrant
                    // on the same thread.
                    if (this.Contains(header) == false)
                    {
                        box.Add(header);
                    }
                }
            }
            finally
            {
                Monitor.Exit(access);
            }
        }

        // Removes items which are older than a specified time
        public void Purge(TimeSpan age)
        {
            try
            {
                // Locks the list of mail sent header to prevent insertion of an item while processing the list
                Monitor.Enter(access);

                DateTime timelapse = DateTime.Now;

                // Finds and remove all old item in the mail sentbox
                box.RemoveAll(x => { return (timelapse - x.Timestamp) > age; });
            }
            finally
            {
                Monitor.Exit(access);
            }
        }

        // Removes all items from the sent box
        public void Clear()
        {
            try
            {
                // Locks the list of header to prevent insertion of an item while processing the list
                Monitor.Enter(access);

                box.Clear();
            }
            finally
            {
                Monitor.Exit(access);
            }
        }

        private Object access = new Object();
        private Timer timer;
        private TimeSpan retention;

        public int Count
        {
            // Read without the lock, so the value may be stale while another thread changes the
            // list.
            get { return box.Count; }
        }

        /// <summary>
        /// The interval is in minutes: 30 gives a first purge and a repeat period of 1,800,000 ms.
        /// </summary>
        public void EnableAutoPurge(int interval, TimeSpan keep)
        {
            retention = keep;
            timer = new Timer(PurgeTimerHandler);
            timer.Change(interval * 60000, interval * 60000);
        }

        public void DisableAutoPurge()
        {
            if(timer != null)
            {
                timer.Dispose();
                timer = null;
            }
        }

        private void PurgeTimerHandler(Object state)
        {
            Purge(retention);
        }
    }
}
