/*
 * xUnit tests that run ValvoTra against a fresh temporary folder and check the events it raises
 * for real file operations. The constructor attaches handlers that push each event into a blocking
 * queue. Each test sets Run to true, touches files, then WaitFor takes events until one matches
 * the wanted kind and name. Events skipped on the way are kept in _passedOver, so a test can
 * assert what was not reported. Dispose stops the watcher, then deletes the folder.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace ValvoTra.Tests
{
    public class ValvoTraTests : IDisposable
    {
        /// <summary>
        /// A Guid-named folder gives each test its own directory, since xUnit builds a new class
        /// instance for every test.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly ValvoTra _watcher = new ValvoTra();
        // Each event as { kind, full path, name, old full path, old name }.
        private readonly BlockingCollection<string[]> _seen = new BlockingCollection<string[]>();
        private readonly List<string[]> _passedOver = new List<string[]>();

        public ValvoTraTests()
        {
            Directory.CreateDirectory(_folder);
            _watcher.Path = _folder;
            _watcher.Filechanged += (fullpath, name) => _seen.Add(new[] { "changed", fullpath, name });
            _watcher.Filecreated += (fullpath, name) => _seen.Add(new[] { "created", fullpath, name });
            _watcher.Filerenamed += (fullpath, name, oldFullpath, oldName) => _seen.Add(new[] { "renamed", fullpath, name, oldFullpath, oldName });
        }

        public void Dispose()
        {
            _watcher.Run = false;
            Directory.Delete(_folder, true);
        }

        private string In(string name)
        {
            return Path.Combine(_folder, name);
        }

        private string[] WaitFor(string kind, string name)
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(10);
            string[] item;
            // Each take waits only for what is left of one shared 10-second deadline, clamped at
            // 0, so unrelated events cannot stretch the total wait; with 3.2 s left the take waits
            // 3200 ms. Once TryTake returns false, the loop ends in the TimeoutException.
            while (_seen.TryTake(out item, Math.Max(0, (int)(deadline - DateTime.UtcNow).TotalMilliseconds)))
            {
                if (item[0] == kind && item[2] == name)
                    return item;
                _passedOver.Add(item);
            }
            throw new TimeoutException("no " + kind + " event for " + name);
        }

        // Mono's File.Move links and unlinks, which a watcher sees as a create and a delete.
        [DllImport("libc")]
        private static extern int rename(string oldpath, string newpath);

        /// <summary>
        /// Filecreated has the (full path, name) shape that AddFilecreated calls by name, and
        /// queues each call for the test to read.
        /// </summary>
        public class Receiver
        {
            public readonly BlockingCollection<string[]> Calls = new BlockingCollection<string[]>();

            public void Filecreated(string fullpath, string name)
            {
                Calls.Add(new[] { fullpath, name });
            }
        }

        [Fact]
        public void WritingToAFileRaisesFilechanged()
        {
            File.WriteAllText(In("a.txt"), "one");
            // The file exists before Run is set, so the append is a change rather than a creation.
            _watcher.Run = true;
            File.AppendAllText(In("a.txt"), "two");
            Assert.Equal(new[] { "changed", In("a.txt"), "a.txt" }, WaitFor("changed", "a.txt"));
        }

        [Fact]
        public void CreatingAFileRaisesFilecreated()
        {
            _watcher.Run = true;
            File.WriteAllText(In("new.txt"), "");
            Assert.Equal(new[] { "created", In("new.txt"), "new.txt" }, WaitFor("created", "new.txt"));
        }

        [Fact]
        public void RenamingAFileRaisesFilerenamed()
        {
            File.WriteAllText(In("old.txt"), "");
            _watcher.Run = true;
            // rename returns 0 on success and moves the file in one step.
            Assert.Equal(0, rename(In("old.txt"), In("renamed.txt")));
            Assert.Equal(new[] { "renamed", In("renamed.txt"), "renamed.txt", In("old.txt"), "old.txt" }, WaitFor("renamed", "renamed.txt"));
        }

        [Fact]
        public void AddFilecreatedCallsTheObjectUntilRemoved()
        {
            Receiver receiver = new Receiver();
            Receiver witness = new Receiver();
            _watcher.AddFilecreated(receiver);
            _watcher.AddFilecreated(witness);
            _watcher.Run = true;
            File.WriteAllText(In("first.txt"), "");
            string[] call;
            Assert.True(receiver.Calls.TryTake(out call, TimeSpan.FromSeconds(10)));
            Assert.Equal(new[] { In("first.txt"), "first.txt" }, call);

            _watcher.RemoveFilecreated(receiver);
            File.WriteAllText(In("second.txt"), "");
            // witness, added after receiver, is called after it
            do
                Assert.True(witness.Calls.TryTake(out call, TimeSpan.FromSeconds(10)));
            while (call[1] != "second.txt");
            // Seeing second.txt at witness, which is called after receiver, means receiver would
            // already have had its call, so an empty queue shows the removal took effect.
            Assert.Empty(receiver.Calls);
        }

        [Fact]
        public void FilterLimitsWhichFilesAreReported()
        {
            _watcher.Filter = "*.txt";
            _watcher.Run = true;
            File.WriteAllText(In("other.log"), "");
            File.WriteAllText(In("wanted.txt"), "");
            WaitFor("created", "wanted.txt");
            // other.log is written first, so any event for it should arrive before wanted.txt's
            // and end up in _passedOver.
            Assert.DoesNotContain(_passedOver, item => item[2] == "other.log");
        }

        [Fact]
        public void PathToAMissingFolderThrows()
        {
            Assert.Throws<ArgumentException>(() => _watcher.Path = In("missing"));
        }
    }
}
