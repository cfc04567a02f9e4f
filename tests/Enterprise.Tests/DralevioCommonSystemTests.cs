using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Dralevio.Collections.Generic;
using Dralevio.Collections.SpecializedT;
using Dralevio.Common;
using Dralevio.Common.Diagnostics;
using Dralevio.Common.FileSystem;
using Dralevio.Common.Tools;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// A core blackboard in memory, the part that a store such as the SQL one of Dralevio.Data
    /// hands in. '*' in a search pattern matches any text.
    /// </summary>
    public class MemoryBlackboard : Dictionary<string, r_Expirable>, IBlackboard
    {
        private readonly string ms_Prefix;
        public MemoryBlackboard(string as_Prefix) { ms_Prefix = as_Prefix; }
        public string GetPrefix() { return ms_Prefix; }
        /// <summary>
        /// Regex.Escape turns each '*' into "\*", which becomes ".*". The pattern is anchored at
        /// both ends, so it must match the whole key. Example: "job.*" becomes ^job\..*$, which
        /// matches "job.1" but not "xjob.1", and the dot matches only a dot.
        /// </summary>
        private static Regex Pattern(string as_Pattern) { return new Regex("^" + Regex.Escape(as_Pattern).Replace("\\*", ".*") + "$"); }
        /// <summary>
        /// The matches are copied into a list before returning, so RemoveAll can delete from the
        /// dictionary while walking them without invalidating an enumerator.
        /// </summary>
        public IEnumerable<KeyValuePair<string, r_Expirable>> FindAll(string as_Pattern) { return this.Where(p => Pattern(as_Pattern).IsMatch(p.Key)).ToList(); }
        /// <summary>
        /// Counts only the removals that actually succeeded.
        /// </summary>
        public int RemoveAll(string as_Pattern) { return FindAll(as_Pattern).Count(p => Remove(p.Key)); }
        /// <summary>
        /// An item is expired only when its ExpirationTime is strictly before the current UTC time.
        /// The list is copied for the same reason as in FindAll.
        /// </summary>
        public IEnumerable<KeyValuePair<string, r_Expirable>> FindExpired() { return this.Where(p => p.Value.ExpirationTime < DateTime.UtcNow).ToList(); }
        public int RemoveExpired() { return FindExpired().Count(p => Remove(p.Key)); }
        /// <summary>
        /// No applied version is ever kept, so this always reports none with a version of 0.
        /// </summary>
        public bool TryGetAppliedVersion(out long al_Version) { al_Version = 0; return false; }
        /// <summary>
        /// The version is ignored. Each pair adds its key or overwrites it.
        /// </summary>
        public void ApplyChanges(long al_Version, IEnumerable<KeyValuePair<string, r_Expirable>> ak_Pairs) { foreach (var p in ak_Pairs) this[p.Key] = p.Value; }
        public bool RemoveAppliedVersion() { return false; }
        public void Dispose() { }
    }

    public class MemoryBlackboardManager : k_MultiBlackboardManagerBase
    {
        public readonly Dictionary<int, MemoryBlackboard> Boards = new Dictionary<int, MemoryBlackboard>();
        public MemoryBlackboardManager() : base("Tracked") { }
        protected override IBlackboard Create(int ai_Id, string as_KeyPrefix)
        {
            MemoryBlackboard board;
            // Caches one board per id. A later request for the same id gets the board built with
            // the first prefix.
            if (!Boards.TryGetValue(ai_Id, out board)) Boards[ai_Id] = board = new MemoryBlackboard(as_KeyPrefix);
            return board;
        }
        protected override ITrackedBlackboard CreateTracked(int ai_Id, string as_KeyPrefix) { throw new NotSupportedException(); }
        /// <summary>
        /// Returns every created id, whatever range is asked for.
        /// </summary>
        public override IEnumerable<int> GetUsedIds(int ai_MinId, int ai_MaxId) { return Boards.Keys.ToList(); }
        /// <summary>
        /// Matches by reference. First throws InvalidOperationException for a board this manager
        /// did not create.
        /// </summary>
        public override int GetId(IBlackboard ak_Blackboard) { return Boards.First(p => p.Value == ak_Blackboard).Key; }
    }

    public class DralevioCommonSystemTests
    {
        [Fact]
        public void SchedulerFiresDailyOneTimeAndPeriodicEventsInTimeOrder()
        {
            var fired = new BlockingCollection<string>();
            var scheduler = new k_Scheduler();
            DateTime start = DateTime.UtcNow;
            // Fire times from start: once at 300 ms, removed at 400 ms, periodic at 600 ms and
            // then every 900 ms (1500 ms), daily at the time of day of start + 1000 ms. That gives
            // the order once, periodic, daily, periodic.
            scheduler.AddEvent(scheduler.CreateOneTimeEvent(s => fired.Add("once"), null, start.AddMilliseconds(300)));
            var removed = scheduler.CreateOneTimeEvent(s => fired.Add("removed"), null, start.AddMilliseconds(400));
            scheduler.AddEvent(removed);
            scheduler.AddPeriodicEvent(s => fired.Add("periodic"), null, start.AddMilliseconds(600), TimeSpan.FromMilliseconds(900));
            scheduler.AddEvent(scheduler.CreateDailyEvent(s => fired.Add("daily"), null, start.AddMilliseconds(1000).TimeOfDay));
            // Removed before Start, so "removed" must never appear in the order.
            Assert.True(scheduler.RemoveEvent(removed));
            scheduler.Start();
            try
            {
                var order = new List<string>();
                string name;
                // Each wait is capped at 5 s, so a scheduler that stops firing fails the assertion
                // instead of hanging the test.
                while (order.Count < 4 && fired.TryTake(out name, 5000))
                    order.Add(name);
                Assert.Equal(new[] { "once", "periodic", "daily", "periodic" }, order);
            }
            finally
            {
                // Stopped in finally so the scheduler is shut down even when an assertion throws.
                scheduler.Stop();
            }
            Assert.False(scheduler.IsRunning);
        }

        [Fact]
        public void ObservableBlackboardReportsChangesAndTheManagerHandsOutBoardsByPrefix()
        {
            var manager = new MemoryBlackboardManager();
            var changes = new List<string>();
            manager.AddChangeHandler("Jobs.", e_BlackboardChangeType.All,
                (board, type, changedKey, oldItem, newItem) => changes.Add(type + " " + changedKey + " " + (newItem.HasValue ? newItem.Value.Value : "-")));

            IBlackboard jobs = manager.Get(1, "Jobs.");
            // Both boards have id 1. Only "Jobs." has a change handler, and only that prefix comes
            // back wrapped as an observable board.
            Assert.IsType<Dralevio.Data.Collections.SpecializedT.k_ObservableBlackboard>(jobs);
            Assert.IsType<MemoryBlackboard>(manager.Get(1, "Other."));

            string key = k_BlackboardPath.Combine("Unsent", "42");
            jobs.SetValue(key, "job");
            jobs.SetValue(key, "job2");
            string value;
            Assert.True(jobs.TryGetValue<string>("Unsent.42", out value));
            Assert.Equal("job2", value);
            // The expiry is one minute in the past, so RemoveExpired finds exactly this item.
            jobs.Set("Sent.7", "old", DateTime.UtcNow.AddMinutes(-1));
            Assert.Equal(1, jobs.RemoveExpired());
            Assert.True(jobs.Remove("Unsent.42"));
            Assert.Equal(new[] { "Add Unsent.42 job", "Modify Unsent.42 job2", "Add Sent.7 old", "Expire Sent.7 -", "Remove Unsent.42 -" }, changes);

            Assert.Equal("Unsent", k_BlackboardPath.GetParentPath("Unsent.42"));
            Assert.Equal("42", k_BlackboardPath.GetName("Unsent.42"));
            Assert.Equal("b.c", k_BlackboardPath.GetRelativePath("a", "a.b.c"));
        }

        [Fact]
        public void LoadLimitersAcceptUpToTheirLimitAndRefusePastIt()
        {
            DateTime now = DateTime.UtcNow;
            // Both limiters allow 3 units per 10 s. Three loads at the same instant pass and the
            // fourth is refused. TryLoad answers false where Load throws. 30 s later the span has
            // passed and loading is accepted again.
            foreach (IWorkLoadLimiter<int> limiter in new IWorkLoadLimiter<int>[] {
                new k_DiscreteIntLoadLimiter(3, TimeSpan.FromSeconds(10)), new k_LinearIntLoadLimiter(3, TimeSpan.FromSeconds(10)) })
            {
                for (int i = 0; i < 3; i++)
                    Assert.True(limiter.TryLoad(1, now), limiter.GetType().Name + " load " + i);
                Assert.False(limiter.TryLoad(1, now), limiter.GetType().Name);
                Assert.Throws<k_WorkLoadException<int>>(() => limiter.Load(1, now));
                Assert.True(limiter.TryLoad(1, now.AddSeconds(30)), limiter.GetType().Name + " after the span");
            }
        }

        [Fact]
        public void FileBackupKeepsNumberedBackupsAndRotatesThem()
        {
            string file = Path.Combine(DralevioCommonTests.TempDir(), "data.cfg");
            // Keeps 2 backups. After four writes the file holds "four", backup 1 holds "three",
            // backup 2 holds "two", "one" is dropped and no backup 3 exists.
            var backup = new k_FileBackup(file, 2);
            foreach (var text in new[] { "one", "two", "three", "four" })
                backup.Write(Encoding.ASCII.GetBytes(text));

            Assert.Equal("four", File.ReadAllText(file));
            Assert.Equal("three", File.ReadAllText(file + ".backup.1"));
            Assert.Equal("two", File.ReadAllText(file + ".backup.2"));
            Assert.False(backup.Exists(3));

            // Restoring backup 2 makes it current and pushes the previous content into backup 1.
            backup.Restore(2);
            Assert.Equal("two", File.ReadAllText(file));
            Assert.Equal("four", File.ReadAllText(file + ".backup.1"));
        }

        [Fact]
        public void SystemInformationDescribesThisMachineAsFarAsItCan()
        {
            Assert.Equal(e_ProcessorArchitecture.Intel, PEImageHelper.GetArchitecture(typeof(k_Scheduler).Assembly.Location));
            string notPE = Path.Combine(DralevioCommonTests.TempDir(), "zeros.bin");
            // 128 zero bytes carry no PE header and must give Unknown rather than an exception.
            File.WriteAllBytes(notPE, new byte[128]);
            Assert.Equal(e_ProcessorArchitecture.Unknown, PEImageHelper.GetArchitecture(notPE));

            // The architecture is passed in rather than detected, so Is64BitArchitecture follows
            // the AMD64 argument.
            var os = new k_OperatingSystem(Environment.OSVersion, e_WindowsProductType.Unknown, e_ProcessorArchitecture.AMD64);
            Assert.Equal(Environment.OSVersion.Platform, os.Platform);
            Assert.Equal(Environment.OSVersion.Version.Major, os.MajorVersion);
            Assert.True(os.Is64BitArchitecture);
            Assert.Equal(e_WindowsVersion.Win7, k_OperatingSystem.MakeWindowsVersion("6.1.7601", false));
            Assert.Equal(e_WindowsProductType.Home_Premium, k_OperatingSystem.ParseProductTypeName("Windows 7 Home Premium"));
            Assert.ThrowsAny<TypeLoadException>(() => k_ProcessorInfo.GetForCurrentSystem(false)); // kernel32 only
        }

        [Fact]
        public void SmallUtilitiesWork()
        {
            var baseStream = new MemoryStream(Encoding.ASCII.GetBytes("0123456789"));
            // A window at offset 2, length 5 over "0123456789" reads "23456". A read of 10 bytes
            // returns 5, and seeking to the end lands at 5, relative to the window.
            var part = new k_PartialStream(baseStream, 2, 5);
            var buffer = new byte[10];
            Assert.Equal(5, part.Read(buffer, 0, 10));
            Assert.Equal("23456", Encoding.ASCII.GetString(buffer, 0, 5));
            Assert.Equal(5, part.Seek(0, SeekOrigin.End));

            var data = new MemoryStream();
            var writer = new BinaryWriter(data);
            foreach (int i in new[] { 1, 2, 3, 4 }) writer.Write(i);
            // BinaryWriter leaves the position at the end, after 16 bytes. Rewind before reading.
            data.Position = 0;
            using (var items = new IntListEnumerator(new BinaryReader(data)))
            {
                Assert.True(items.MoveNext());
                // Items of 4 bytes, filtered to even values, arrive as one list {2, 4}. A second
                // MoveNext finds nothing more.
                Assert.Equal(new[] { 2, 4 }, items.Current);
                Assert.False(items.MoveNext());
            }

            var dictionary = new k_ReadOnlyDictionary<string, int>(new Dictionary<string, int> { { "a", 1 } });
            Assert.Equal(1, dictionary["a"]);
            Assert.Throws<k_ReadOnlyException>(() => dictionary.Add("b", 2));

            Assert.Equal("secret", ProtectedDataHelper.Unprotect(ProtectedDataHelper.Protect("secret")));
            // 5000 − 2000 gives 3 s, so r_Uptime counts milliseconds.
            Assert.Equal(TimeSpan.FromSeconds(3), new r_Uptime(5000) - new r_Uptime(2000));
            Assert.True(new r_GeoCoordinates(47.5, 8.7) == new r_GeoCoordinates(47.5, 8.7));
            Assert.Equal("+41791234567", k_Tools.NormalizePhoneNumber("079 123 45 67", "+41"));
            // 10:13:40 rounded to a 15-minute step gives 10:15:00.
            Assert.Equal(new DateTime(2020, 1, 1, 10, 15, 0), k_Tools.RoundToMinutes(new DateTime(2020, 1, 1, 10, 13, 40), 15));
            // The comma is replaced so the check also holds in cultures with a decimal comma. 2048
            // bytes is 2.00 KB.
            Assert.Equal("2.00 KB", k_Tools.FormatMemSize(2048).Replace(',', '.'));
        }

        private class IntListEnumerator : k_StreamListEnumerator<int>
        {
            public IntListEnumerator(BinaryReader reader) : base(reader, 4, i => i % 2 == 0) { }
            protected override int ReadItem() { return mk_Reader.ReadInt32(); }
        }
    }
}
