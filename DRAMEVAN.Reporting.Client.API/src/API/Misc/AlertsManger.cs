/*
 * Holds pending DevExpress alerts in one shared first-in, first-out queue guarded by a
 * reader-writer lock. Any thread can add alerts with AddAlert, and a consumer takes them one at a
 * time with GetNextAlert until it gets null. Global creates a process-wide instance on first use.
 * NotificationAlert pairs a fixed caption and editable text with a list of items.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using DevExpress.XtraBars.Alerter;

#endregion

namespace DRAMEVAN.Reporting.Client.API.Misc
{
    #region NotificationAlert

    /// <summary>
    /// Caption is set only at construction, while Text and Items can change later; Items returns
    /// the live list, so callers add to it directly.
    /// </summary>
    public class NotificationAlert<T>
    {
        private string _caption = string.Empty;
        private string _text = string.Empty;
        private List<T> _items = new List<T>();

        public NotificationAlert(string caption)
        {
            _caption = caption;
        }

        public string Caption
        {
            get { return _caption; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public List<T> Items
        {
            get { return _items; }
        }
    }
    #endregion

    #region AlertsManage
    /// <summary>
    /// Provides double-checked thread safety singleton implementation for alerts management.
    /// </summary>
    public class AlertsManager
    {
        #region Data Members

        static private AlertsManager _global = null;
        static private object _lock = new object();

        private Queue<AlertInfo> _alerts = new Queue<AlertInfo>();
        private ReaderWriterLock _rwLock = new ReaderWriterLock();

        #endregion 

        #region Class Properties

        public static AlertsManager Global 
        {
            get
            {
                // The outer test skips locking once the instance exists; the inner test keeps two
                // threads that both saw null from each creating one.
                if (_global == null) { lock (_lock) { if (_global == null) { _global = new AlertsManager(); } } }
                return _global;
            }
        }
        #endregion

        #region Constructors

        public AlertsManager()
        {
            
        }

        #endregion

        #region Public functions

        public void AddAlert(AlertInfo ai)
        {
            // A null alert is dropped without an error.
            if (ai == null) { return; }
            // A timeout of -1 waits as long as needed for exclusive access.
            _rwLock.AcquireWriterLock(-1);
            try
            {
                // Contains scans the whole queue, so an alert already waiting is not queued a
                // second time.
                if (!_alerts.Contains(ai)) { _alerts.Enqueue(ai); }
            }
            finally
            {
                _rwLock.ReleaseWriterLock();
            }
        }

        public AlertInfo GetNextAlert()
        {
            // This takes a writer lock because Dequeue removes the item, so two callers can never
            // take the same alert.
            _rwLock.AcquireWriterLock(-1);
            try
            {
                if (_alerts.Count > 0) { return _alerts.Dequeue(); } 
                // Null means the queue was empty when this was called.
                return null;
            }
            finally
            {
                _rwLock.ReleaseWriterLock();
            }
        }

        #endregion
    }
    #endregion
}
