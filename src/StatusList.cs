/*
 * Holds timed statuses, merging repeats of the same Status when they go through Add. Remove,
 * Contains and GetStatus all scan the list in order and compare the Status value. Statuses hands
 * back the plain status values in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Grand_Class_Melee
{
    public class StatusList
    {
        public List<TimedStatus> statusList;

        public int Count { get { return statusList.Count; } }

        public StatusList()
        {
            statusList = new List<TimedStatus>();
        }

        public void Add(TimedStatus timedStatus)
        {
            // On a repeat, the existing entry restarts its timer and keeps the longer duration,
            // and the passed object is dropped. For example, an entry with duration 3000 that
            // receives 1000 keeps 3000 with its timer at 0.
            TimedStatus status = GetStatus(timedStatus.Status);
            if (status != null)
            {
                status.Timer = 0;
                status.Duration = Math.Max(status.Duration, timedStatus.Duration);
            }
            else
            {
                statusList.Add(timedStatus);
            }
        }

        public void Remove(Status status)
        {
            // Matches are gathered first because removing from a List inside its own foreach
            // throws InvalidOperationException.
            List<TimedStatus> removeList = new List<TimedStatus>();
            foreach (TimedStatus timedStatus in statusList)
            {
                if (timedStatus.Status == status)
                {
                    removeList.Add(timedStatus);
                }
            }
            foreach (TimedStatus timedStatus in removeList)
            {
                statusList.Remove(timedStatus);
            }
        }

        public bool Contains(Status status)
        {
            foreach (TimedStatus timedStatus in statusList)
            {
                if (timedStatus.Status == status)
                {
                    return true;
                }
            }
            return false;
        }

        public TimedStatus GetStatus(Status status)
        {
            foreach (TimedStatus timedStatus in statusList)
            {
                if (timedStatus.Status == status)
                {
                    return timedStatus;
                }
            }
            return null;
        }

        public List<Status> Statuses
        {
            get
            {
                // A new list is built on each call, so changing it leaves statusList untouched.
                List<Status> newList = new List<Status>();
                foreach (TimedStatus timedStatus in statusList)
                {
                    newList.Add(timedStatus.Status);
                }
                return newList;
            }
        }
    }
}
