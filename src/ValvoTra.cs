/*
 * Wraps one FileSystemWatcher and turns its Created, Changed and Renamed notifications into events
 * of its own that carry plain path strings. The constructor creates the watcher through the
 * NwsEmlwatch property, whose setter wires all six watcher events to private handlers. Callers set
 * Path, Filter and IncludeSubdir, then set Run to true to start receiving notifications.
 * Subscribers attach either as typed delegates or, through AddFilecreated, as any object reached
 * by late binding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic.CompilerServices;

namespace ValvoTra
{
    public class ValvoTra
    {
        public delegate void FilechangedEventHandler(string Fullpath, string filename);
        public delegate void FilecreatedEventHandler(string Fullpath, string Filename);
        public delegate void FilerenamedEventHandler(string Fullpath, string filename, string OldFullpath, string Oldname);
        private FilechangedEventHandler FilechangedEvent;
        private FilecreatedEventHandler FilecreatedEvent;
        private FilerenamedEventHandler FilerenamedEvent;
        [AccessedThroughProperty("NwsEmlwatch")]
        private FileSystemWatcher _NwsEmlwatch;
        /// <summary>
        /// Pairs each object passed to AddFilecreated with the wrapper delegate made for it, so
        /// RemoveFilecreated can find that same delegate instance and detach it.
        /// </summary>
        private readonly List<KeyValuePair<object, FilecreatedEventHandler>> _lateFilecreatedHandlers = new List<KeyValuePair<object, FilecreatedEventHandler>>();



        public ValvoTra()
        {
            // Assigning through the property rather than the field is what attaches the private
            // handlers to the new watcher.
            NwsEmlwatch = new FileSystemWatcher();

        }


        private FileSystemWatcher NwsEmlwatch
        {
            [System.Diagnostics.DebuggerNonUserCode]
            get
            {
                return _NwsEmlwatch;
            }
            [System.Diagnostics.DebuggerNonUserCode(), MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Fresh delegates are built on every set, but delegates compare equal by target
                // and method, so the -= calls below still detach the ones attached by an earlier
                // set.
                RenamedEventHandler renamedHandler = new RenamedEventHandler(this.NwsEmlwatch_Renamed);
                ErrorEventHandler errorHandler = new ErrorEventHandler(this.NwsEmlwatch_Error);
                EventHandler disposedHandler = new EventHandler(this.NwsEmlwatch_Disposed);
                FileSystemEventHandler deletedHandler = new FileSystemEventHandler(this.NwsEmlwatch_Deleted);
                FileSystemEventHandler createdHandler = new FileSystemEventHandler(this.NwsEmlwatch_Created);
                FileSystemEventHandler changedHandler = new FileSystemEventHandler(this.NwsEmlwatch_Changed);
                // Detaching from the old watcher before replacing it keeps a discarded watcher
                // from still calling into this instance.
                if (_NwsEmlwatch != null)
                {
                    _NwsEmlwatch.Renamed -= renamedHandler;
                    _NwsEmlwatch.Error -= errorHandler;
                    _NwsEmlwatch.Disposed -= disposedHandler;
                    _NwsEmlwatch.Deleted -= deletedHandler;
                    _NwsEmlwatch.Created -= createdHandler;
                    _NwsEmlwatch.Changed -= changedHandler;
                }
                _NwsEmlwatch = value;
                if (_NwsEmlwatch != null)
                {
                    _NwsEmlwatch.Renamed += renamedHandler;
                    _NwsEmlwatch.Error += errorHandler;
                    _NwsEmlwatch.Disposed += disposedHandler;
                    _NwsEmlwatch.Deleted += deletedHandler;
                    _NwsEmlwatch.Created += createdHandler;
                    _NwsEmlwatch.Changed += changedHandler;
                }
            }
        }
        /// <summary>
        /// The Synchronized accessors lock on this instance, so concurrent subscribe and
        /// unsubscribe calls cannot lose each other's changes to the delegate chain.
        /// </summary>
        public event FilechangedEventHandler Filechanged
        {
            [System.Diagnostics.DebuggerNonUserCode(), MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                FilechangedEvent = (FilechangedEventHandler)System.Delegate.Combine(FilechangedEvent, value);
            }
            [System.Diagnostics.DebuggerNonUserCode(), MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                FilechangedEvent = (FilechangedEventHandler)System.Delegate.Remove(FilechangedEvent, value);
            }
        }
        public event FilecreatedEventHandler Filecreated
        {
            [System.Diagnostics.DebuggerNonUserCode(), MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                FilecreatedEvent = (FilecreatedEventHandler)System.Delegate.Combine(FilecreatedEvent, value);
            }
            [System.Diagnostics.DebuggerNonUserCode(), MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                FilecreatedEvent = (FilecreatedEventHandler)System.Delegate.Remove(FilecreatedEvent, value);
            }
        }
        public event FilerenamedEventHandler Filerenamed
        {
            [System.Diagnostics.DebuggerNonUserCode(), MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                FilerenamedEvent = (FilerenamedEventHandler)System.Delegate.Combine(FilerenamedEvent, value);
            }
            [System.Diagnostics.DebuggerNonUserCode(), MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                FilerenamedEvent = (FilerenamedEventHandler)System.Delegate.Remove(FilerenamedEvent, value);
            }
        }
        public void AddFilecreated(object Hvem)
        {
            // The wrapper looks up a member named Filecreated on Hvem by name at run time and
            // passes both path strings, so Hvem can be of any type; a missing member only fails
            // when a file is created.
            FilecreatedEventHandler handler = (string Fullpath, string Filename) => { NewLateBinding.LateGet(Hvem, null, "Filecreated", new object[] {
                Fullpath,
                Filename}, null, null, new bool[] { true, true }); };
            // Adding the same Hvem twice stores two pairs and subscribes twice; each
            // RemoveFilecreated call removes only one of them.
            _lateFilecreatedHandlers.Add(new KeyValuePair<object, FilecreatedEventHandler>(Hvem, handler));
            Filecreated += handler;
        }
        public void RemoveFilecreated(object Hvem)
        {
            // Matching is by reference identity, so only the very object passed to AddFilecreated
            // can undo its subscription, and the first matching pair is taken.
            int index = _lateFilecreatedHandlers.FindIndex(pair => ReferenceEquals(pair.Key, Hvem));
            if (index >= 0)
            {
                Filecreated -= _lateFilecreatedHandlers[index].Value;
                _lateFilecreatedHandlers.RemoveAt(index);
            }
        }

        public string Path
        {
            get
            {
                return NwsEmlwatch.Path;
            }
            set
            {
                // Setting Path also resets NotifyFilter, so file name, directory name, size and
                // last-write changes are watched whenever a path is assigned.
                NwsEmlwatch.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size | NotifyFilters.LastWrite;
                NwsEmlwatch.Path = value;
            }
        }
        public string Filter
        {
            get
            {
                return NwsEmlwatch.Filter;
            }
            set
            {
                NwsEmlwatch.Filter = value;
            }
        }
        public bool IncludeSubdir
        {
            set
            {
                NwsEmlwatch.IncludeSubdirectories = value;
            }
            get
            {
                return NwsEmlwatch.IncludeSubdirectories;
            }
        }
        /// <summary>
        /// Maps directly to EnableRaisingEvents; until this is true no handler below runs.
        /// </summary>
        public bool Run
        {
            get
            {
                return NwsEmlwatch.EnableRaisingEvents;
            }
            set
            {
                NwsEmlwatch.EnableRaisingEvents = value;
            }
        }

        private void NwsEmlwatch_Changed(object sender, FileSystemEventArgs e)
        {
            // FileSystemWatcher raises events on thread-pool threads unless a synchronizing object
            // is set, so subscribers run off the caller's thread; the null-conditional skips
            // raising when nobody is subscribed.
            FilechangedEvent?.Invoke(e.FullPath, e.Name);
        }
        private void NwsEmlwatch_Created(object sender, FileSystemEventArgs e)
        {
            FilecreatedEvent?.Invoke(e.FullPath, e.Name);
        }

        /// <summary>
        /// Deletions are received but not passed on to any subscriber.
        /// </summary>
        private void NwsEmlwatch_Deleted(object sender, FileSystemEventArgs e)
        {  // Do Nothing
        }

        private void NwsEmlwatch_Disposed(object sender, EventArgs e)
        {  // Do Nothing
        }

        /// <summary>
        /// Watcher errors, such as a buffer overflow, are received here and not reported to
        /// subscribers.
        /// </summary>
        private void NwsEmlwatch_Error(object sender, ErrorEventArgs e)
        {  // Do Nothing
        }
        private void NwsEmlwatch_Renamed(object sender, RenamedEventArgs e)
        {
            // Both the new and old names are forwarded, so a subscriber can tell where the file
            // came from.
            FilerenamedEvent?.Invoke(e.FullPath, e.Name, e.OldFullPath, e.OldName);
        }
    }
}
