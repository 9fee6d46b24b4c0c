using System;
using System.Collections;

namespace VALTETIA.OutlookAddinCommon
{
    /// <summary>
    /// Orders the reminder list by due time, earliest first.
    /// </summary>
    public class ReminderListItemComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            return DateTime.Compare(((ReminderListItem)x).Due, ((ReminderListItem)y).Due);
        }
    }
}
