/*
 * Runs named callbacks at set times on one background thread, and saves and restores the task list
 * as XML. Task holds one task's timing, callback and data, and decides on each tick whether it is
 * due and whether it is finished. Scheduler owns the name-keyed task table and the worker thread,
 * both guarded by one lock object. The constructor only creates the worker. Each pass copies the
 * task list, runs due tasks and removes finished ones, all while holding the lock. Because the
 * lock is reentrant, callbacks running on the worker may add or remove tasks.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Threading;

namespace Welsabex.Common
{
    public delegate void TaskCallback(Task schedule, object data);
    
    /// <summary>
    /// Serialize task data to XML part
    /// </summary>
    public delegate void SerializeDataDelegate(XmlWriter xml, object data);

    /// <summary>
    /// Unserialize task data from xml
    /// </summary>
    public delegate object DeserializeDataDelegate(XmlNode xml);
    /// <summary>
    /// Maps a callback name read from XML back to a delegate; Save stores only the method name, so
    /// the mapping must cover every name that was saved.
    /// </summary>
    public delegate TaskCallback GetTaskCallbackDelegate(string name);

    public class Task
    {
        internal enum Result
        {
            Remove,
            Ok
        }

        string _Name;
        object _Data;
        DateTime _Start;
        TimeSpan _Interval;
        int _Repeats;
        TaskCallback _Callback;
        /// <summary>
        /// Next due time; it starts at _Start and moves forward by exactly _Interval after each
        /// run, independent of when the run actually happened.
        /// </summary>
        DateTime _NextCall;

        public Task(string name, DateTime start, TimeSpan interval, int repeats, TaskCallback callback, object data)
        {
            _Name = name;
            _Start = start;
            _Interval = interval;
            _Repeats = repeats;
            _Callback = callback;
            _Data = data;
            _NextCall = _Start;
        }

        public string Name
        {
            get { return _Name; }
        }

        public object Data
        {
            get { return _Data; }
            set { _Data = value;  }
        }

        public DateTime Start 
        {
            get { return _Start; }
            set { _Start = value;  }
        }

        public TimeSpan Interval
        {
            get { return _Interval; }
            set { _Interval = value;  }
        }

        public int Repeats
        {
            get { return _Repeats; }
            set { _Repeats = value;  }
        }

        public TaskCallback Callback
        {
            get { return _Callback; }
            set { _Callback = value;  }
        }

        /// <summary>
        /// Attribute names match case-insensitively and missing attributes keep their defaults: no
        /// Start leaves DateTime.MinValue, so the task is due on the first tick, and no Repeats
        /// leaves 0, so it runs once. Bad Start, Interval or Repeats text throws to the caller.
        /// </summary>
        internal Task(XmlNode xml, DeserializeDataDelegate deserialize, GetTaskCallbackDelegate getTaskCallback)
        {
            foreach (XmlNode n in xml.Attributes)
            {
                switch (n.Name.ToLower())
                {
                    case "name":
                        _Name = n.Value;
                        break;
                    case "start":
                        _Start = (DateTime)Unserialize(n.Value, _Start);
                        break;
                    case "interval":
                        _Interval = (TimeSpan)Unserialize(n.Value, _Interval);
                        break;
                    case "repeats":
                        _Repeats = Int32.Parse(n.Value);
                        break;
                    case "callback":
                        _Callback = getTaskCallback(n.Value);
                        break;
                }
            }

            foreach (XmlNode n in xml.ChildNodes)
            {
                switch (n.Name.ToLower())
                {
                    case "data":
                        // The whole Data element is handed to the deserializer, matching Save,
                        // which writes the serializer's output inside that element.
                        _Data = deserialize(n);
                        break;
                }
            }
            _NextCall = _Start;
        }
        
        internal string Serialize(object obj)
        {
            System.ComponentModel.TypeConverter c = System.ComponentModel.TypeDescriptor.GetConverter(obj);
            return c.ConvertToInvariantString(obj);
        }

        /// <summary>
        /// obj only selects the TypeConverter by its runtime type; its value is ignored. Example:
        /// Unserialize("00:05:00", _Interval) yields a five-minute TimeSpan.
        /// </summary>
        internal object Unserialize(string text, object obj)
        {
            System.ComponentModel.TypeConverter c = System.ComponentModel.TypeDescriptor.GetConverter(obj);
            return c.ConvertFromInvariantString(text);
        }

        internal void Save(XmlWriter xml, SerializeDataDelegate serialize)
        {
            xml.WriteAttributeString("Name", _Name);
            xml.WriteAttributeString("Start", Serialize(_Start));
            xml.WriteAttributeString("Interval", Serialize(_Interval));
            xml.WriteAttributeString("Repeats", _Repeats.ToString());
            // Only the method name is stored, not its declaring type or target object.
            xml.WriteAttributeString("Callback", _Callback.Method.Name);

            xml.WriteStartElement("Data");
            serialize(xml, _Data);
            xml.WriteEndElement();
        }

        /// <summary>
        /// Returns Remove once the task is finished. Repeats counts total runs: with 3, the first
        /// run leaves 2, the second 1, and the third reaches 0 and removes the task; with 0 or less
        /// the task runs once. After a late run _NextCall can still be past, so the task runs again
        /// on the following ticks until it catches up.
        /// </summary>
        internal Result Update()
        {
            if (_NextCall <= DateTime.Now)
            {
                // A callback that throws still counts as a run; the exception is only traced, so
                // it cannot end the scheduler thread.
                try
                {
                    _Callback(this, _Data);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex);
                }

                if (_Repeats > 0)
                {
                    --_Repeats;
                    if (_Repeats < 1)
                        return Result.Remove;
                }
                else return Result.Remove;

                _NextCall += _Interval;
            }

            return Result.Ok;
        }
    }

    /// <summary>
    /// Runs the task list on one background thread that wakes every second. The thread starts when
    /// the first task is added and keeps ticking when the list becomes empty.
    /// </summary>
    public class Scheduler : IDisposable
    {
        /// <summary>
        /// Every public member takes this lock, and the worker holds it for a whole pass including
        /// callbacks, so other threads block while a callback runs.
        /// </summary>
        object m_syncRoot = new object();
        Dictionary<string, Task> m_items = new Dictionary<string, Task>(StringComparer.InvariantCultureIgnoreCase);
        Thread m_thread;

        public Task[] Tasks
        {
            get 
            {
                lock (m_syncRoot)
                {
                    Task[] tasks = new Task[m_items.Count];
                    m_items.Values.CopyTo(tasks, 0);
                    return tasks;
                }
            }
        }
        
        /// <summary>
        /// The worker thread is named name plus "Scheduler" and is created here without being
        /// started.
        /// </summary>
        public Scheduler(string name, ThreadPriority priority)
        {
            Start(name + "Scheduler", priority);
        }

        /// <summary>
        /// Reads an optional Priority attribute and a Tasks element whose Task children are added
        /// to the existing tasks. With throwOnError false, a bad or duplicate task is skipped and
        /// the rest still load. With true, the first error propagates, tasks added before it stay,
        /// and the priority is not applied. On completion the thread priority becomes the
        /// attribute's value, or BelowNormal when absent, replacing the constructor's value.
        /// </summary>
        public void Load(XmlNode xml, DeserializeDataDelegate deserialize, GetTaskCallbackDelegate getTaskCallback, bool throwOnError)
        {
            lock (m_syncRoot)
            {
                ThreadPriority priority = ThreadPriority.BelowNormal;
                try
                {
                    foreach (XmlNode n in xml.Attributes)
                    {
                        switch (n.Name.ToLower())
                        {
                            case "priority":
                                priority = (ThreadPriority)Unserialize(n.Value, priority);
                                break;
                        }
                    }

                    foreach (XmlNode n in xml.ChildNodes)
                    {
                        switch (n.Name.ToLower())
                        {
                            case "tasks":
                                foreach (XmlNode task in n.ChildNodes)
                                {
                                    if (task.Name.ToLower() == "task")
                                    {
                                        try
                                        {
                                            Task t = new Task(task, deserialize, getTaskCallback);
                                            AddSchedule(t);
                                        }
                                        catch (Exception ex)
                                        {
                                            if (throwOnError)
                                                throw ex;
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (throwOnError)
                        throw ex;
                }

                m_thread.Priority = priority;
            }
        }

        internal string Serialize(object obj)
        {
            System.ComponentModel.TypeConverter c = System.ComponentModel.TypeDescriptor.GetConverter(obj);
            return c.ConvertToInvariantString(obj);
        }

        internal object Unserialize(string text, object obj)
        {
            System.ComponentModel.TypeConverter c = System.ComponentModel.TypeDescriptor.GetConverter(obj);
            return c.ConvertFromInvariantString(text);
        }

        private void Start(string name, ThreadPriority priority)
        {
            lock (m_syncRoot)
            {
                m_thread = new Thread(new ThreadStart(Update));
                m_thread.Priority = priority;
                m_thread.Name = name;
                m_thread.IsBackground = true;
            }
        }

        public void SetPriority(ThreadPriority priority)
        {
            lock (m_syncRoot)
            {
                m_thread.Priority = priority;
            }
        }

        /// <summary>
        /// Writes attributes onto an element the caller has already opened and must close; Load
        /// reads back Priority and Tasks but not Name.
        /// </summary>
        public void Save(XmlWriter xml, SerializeDataDelegate serialize)
        {
            lock (m_syncRoot)
            {
                xml.WriteAttributeString("Name", m_thread.Name);
                xml.WriteAttributeString("Priority", Serialize(m_thread.Priority));

                xml.WriteStartElement("Tasks");
                foreach (Task t in m_items.Values)
                {
                    xml.WriteStartElement("Task");
                    t.Save(xml, serialize);
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
            }
        }

        /// <summary>
        /// OnTaskAdded then starts the worker if it was never started, or resumes it if it is
        /// suspended.
        /// </summary>
        public void AddSchedule(Task task)
        {
            lock (m_syncRoot)
            {
                if (m_items.ContainsKey(task.Name))
                    throw new InvalidOperationException("Key " + task.Name + " already exists");

                m_items[task.Name] = task;
                
                OnTaskAdded(task);
            }
        }

        public void AddSchedule(string name, DateTime start, TaskCallback callback, object data)
        {
            // A zero interval and zero repeats make a one-shot task that runs once when start is
            // reached and is then removed.
            AddSchedule(new Task(name, start, new TimeSpan(), 0, callback, data));
        }
        
        public void AddSchedule(string name, DateTime start, TimeSpan interval, int repeats, TaskCallback callback, object data)
        {
            AddSchedule(new Task(name, start, interval, repeats, callback, data));
        }

        public bool RemoveSchedule(Task task)
        {
            lock (m_syncRoot)
            {
                if (!m_items.ContainsKey(task.Name))
                    return false;

                m_items.Remove(task.Name);

                OnTaskRemoved(task);

                return true;
            }
        }

        public bool RemoveSchedule(string name)
        {
            lock (m_syncRoot)
            {
                Task task;
                if (!m_items.TryGetValue(name, out task))
                    return false;
                return RemoveSchedule(task);
            }
        }

        public bool ScheduleExists(string name)
        {
            lock (m_syncRoot)
            {
                return m_items.ContainsKey(name);
            }
        }

        /// <summary>
        /// The work sits in a finally block, where a Thread.Abort aimed at the calling thread is
        /// deferred until the block completes; the count is always positive right after an add.
        /// </summary>
        protected void OnTaskAdded(Task task)
        {
            try
            {

            }
            finally
            {
                lock (m_syncRoot)
                {
                    Util.SetThreadActive(m_thread, m_items.Count > 0);
                }
            }
        }

        protected void OnTaskRemoved(Task task)
        {
            try
            {

            }
            finally
            {
                lock (m_syncRoot)
                {
                }
            }
        }

        /// <summary>
        /// Iterates a snapshot copy, so RemoveSchedule inside the loop does not invalidate the
        /// enumeration.
        /// </summary>
        private void Update()
        {
            try
            {
                while (true)
                {
                    lock(m_syncRoot)
                    {
                        // Tasks and RemoveSchedule take m_syncRoot again, which succeeds because
                        // the worker already owns it.
                        foreach(Task t in Tasks)
                        {
                            if(t.Update() == Task.Result.Remove)
                            {
                                // If the callback already removed its task, this returns false.
                                RemoveSchedule(t.Name);
                            }
                        }
                    }

                    // Sleeping outside the lock lets other threads add, remove or save tasks
                    // between passes, so due times are checked only about once a second.
                    Thread.Sleep(1000);
                }
            }
            catch (ThreadAbortException)
            {
                // do nothing
            }
            finally
            {
                // Reached when Dispose aborts the worker or an exception leaves the loop; a null
                // m_thread means no worker exists.
                lock (m_syncRoot)
                {
                    m_thread = null;
                }
            }
        }

        /// <summary>
        /// Aborts the worker and drops the reference; only the constructor creates a thread, so
        /// this scheduler cannot run tasks again.
        /// </summary>
        public void Dispose()
        {
            lock (m_syncRoot)
            {
                try
                {
                    m_thread.Abort();
                }
                finally
                {
                    m_thread = null;
                }
            }
        }
    }
}
