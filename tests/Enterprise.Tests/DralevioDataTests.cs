using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dralevio.Collections.SpecializedT;
using Dralevio.Common;
using Dralevio.Data;
using Dralevio.Data.Collections.SpecializedT;
using Mono.Data.Sqlite;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The server blackboards on SQLite: their keys are loaded up front (the key lookups of
    /// k_ServerDataBlackboardKeys use T-SQL's TOP), everything else runs as written.
    /// </summary>
    public class DralevioDataTests : IDisposable
    {
        private readonly string ms_File = Path.Combine(Path.GetTempPath(), "blackboard-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly string ms_ConnectionString;

        public DralevioDataTests()
        {
            MonoRuntime.ClearLeakedAmbientTransaction();
            // Each test instance gets its own database file, so rows never carry over between
            // tests.
            ms_ConnectionString = "Data Source=" + ms_File + ";Version=3";
            // Five keys are seeded up front. Only values are written by the tests.
            Execute("CREATE TABLE tblBlackboardKey (Idx INT PRIMARY KEY, [Key] NVARCHAR(400))",
                "CREATE TABLE tblBlackboardValue (Id INT, Key_Idx INT, Value BLOB, ValueType TINYINT, ExpirationDate DATETIME, Version INT)",
                "INSERT INTO tblBlackboardKey VALUES (1, 'job.1'), (2, 'job.2'), (3, 'other'), (4, 'track.a'), (5, 'unused')");
        }

        public void Dispose()
        {
            File.Delete(ms_File);
        }

        private void Execute(params string[] ak_Sql)
        {
            using (var lk_Connection = new SqliteConnection(ms_ConnectionString))
            {
                lk_Connection.Open();
                foreach (string ls_Sql in ak_Sql)
                    using (var lk_Command = new SqliteCommand(ls_Sql, lk_Connection))
                        lk_Command.ExecuteNonQuery();
            }
        }

        private long Count(string as_Sql)
        {
            using (var lk_Connection = new SqliteConnection(ms_ConnectionString))
            {
                lk_Connection.Open();
                return Convert.ToInt64(new SqliteCommand(as_Sql, lk_Connection).ExecuteScalar());
            }
        }

        [Fact]
        public void ServerBlackboard_SetsFindsAndRemovesValues()
        {
            var lk_Manager = new k_ServerMultiBlackboardManager(SqliteFactory.Instance, ms_ConnectionString);
            IBlackboard lk_Board = lk_Manager.Get(7, null);
            lk_Board.SetValue("job.1", "first");
            lk_Board.SetValue("job.2", 42);
            lk_Board.SetValue("other", "x");
            lk_Board.SetValue("job.1", "changed");
            lk_Manager.Get(8, null).SetValue("job.1", "board 8");

            r_Expirable lr_Item;
            Assert.True(lk_Board.TryGetValue("job.1", out lr_Item));
            Assert.Equal("changed", lr_Item.Value);
            Assert.Equal(new[] { "job.1", "job.2" }, lk_Board.FindAll("job.*").Select(ak_Pair => ak_Pair.Key).OrderBy(ls_Key => ls_Key));
            Assert.Equal(new[] { 7, 8 }, lk_Manager.GetUsedIds(0, 100).OrderBy(i => i));
            var lk_Multi = (IMultiBlackboard)lk_Board;
            Assert.Equal(new[] { 7, 8 }, lk_Multi.GetMultiple(new[] { 7, 8 }, "job.1").Select(ak_Pair => ak_Pair.Key).OrderBy(i => i));

            Assert.True(lk_Board.Remove("job.2"));
            Assert.False(lk_Board.ContainsKey("job.2"));
            // job.2 is already gone, so only job.1 matches.
            Assert.Equal(1, lk_Board.RemoveAll("job.*"));
            Assert.Equal(new[] { "other" }, lk_Board.Keys);
            Assert.Equal("board 8", lk_Manager.Get(8, null)["job.1"].Value);
            // job.1 now exists only on board 8, giving 1. Then "*" removes only "other" from board
            // 7, giving 1 again.
            Assert.Equal(1, lk_Multi.RemoveMultiple(new[] { 7, 8 }, "job.1"));
            Assert.Equal(1, lk_Multi.RemoveAllMultiple(new[] { 7, 8 }, "*"));
        }

        [Fact]
        public void ServerBlackboard_RemovesExpiredItemsAndUnusedKeys()
        {
            var lk_Manager = new k_ServerMultiBlackboardManager(SqliteFactory.Instance, ms_ConnectionString);
            IBlackboard lk_Board = lk_Manager.Get(1, null);
            lk_Board.Set("job.1", "old", DateTime.UtcNow.AddHours(-1));
            lk_Board.SetValue("job.2", "new");
            Assert.Equal(new[] { "job.1" }, lk_Board.FindExpired().Select(ak_Pair => ak_Pair.Key));
            Assert.Equal(1, lk_Board.RemoveExpired());
            Assert.Equal(new[] { "job.2" }, lk_Board.Keys);

            // Of the five seeded keys only job.2 still has a value, so 4 are removed and 1
            // remains.
            Assert.Equal(4, lk_Manager.RemoveUnusedKeys());
            Assert.Equal(1, Count("SELECT COUNT(*) FROM tblBlackboardKey"));
        }

        [Fact]
        public void TrackedBlackboard_MarksRemovedItems()
        {
            var lk_Manager = new k_ServerMultiBlackboardManager(SqliteFactory.Instance, ms_ConnectionString, "track.");
            ITrackedBlackboard lk_Board = lk_Manager.GetTracked(3, "track.");
            lk_Board.SetValue("a", "tracked");
            Assert.Equal("tracked", lk_Board["a"].Value);
            Assert.True(lk_Board.Remove("a"));
            Assert.False(lk_Board.ContainsKey("a"));
            // A removed tracked item leaves its row behind, marked with ValueType 255.
            Assert.Equal(1, Count("SELECT COUNT(*) FROM tblBlackboardValue WHERE ValueType = 255"));
            // A tracked board needs a prefix. Null is refused.
            Assert.Throws<ArgumentNullException>(() => lk_Manager.GetTracked(3, null));
        }

        private class Sink : IRecordChangeSink
        {
            public readonly List<string> Changes = new List<string>();
            public bool Fails;

            public void OnRecordChanged(IRecordChangeSink ak_Source, e_ChangeType ae_ChangeType, int ai_Idx, string as_TableName)
            {
                if (Fails)
                    throw new InvalidOperationException();
                Changes.Add(ae_ChangeType + " " + as_TableName + " " + ai_Idx);
            }

            public void ClearCache()
            {
                Changes.Add("cleared");
            }
        }

        [Fact]
        public void RecordChangeServer_NotifiesOtherSinksAndDropsFailingOnes()
        {
            // A shared singleton, so the sinks are unregistered at the end.
            var lk_Server = k_RecordChangeServer.Instance;
            Sink lk_Source = new Sink(), lk_Other = new Sink(), lk_Failing = new Sink { Fails = true };
            lk_Server.RegisterObserver(lk_Other);
            lk_Server.RegisterObserver(lk_Failing);
            lk_Server.FireRecordChanged(lk_Source, e_ChangeType.RecordChanged, 5, "tblA");
            lk_Failing.Fails = false;
            lk_Server.FireRecordChanged(lk_Source, e_ChangeType.TableChanged, 0, "tblB");

            Assert.Equal(new[] { "cleared" }, lk_Source.Changes);
            Assert.Equal(new[] { "cleared", "RecordChanged tblA 5", "TableChanged tblB 0" }, lk_Other.Changes);
            // After throwing once, the failing sink gets no later change even with Fails reset, so
            // it was dropped. The source never gets its own changes.
            Assert.Equal(new[] { "cleared" }, lk_Failing.Changes);
            lk_Server.UnregisterObserver(lk_Other);
            lk_Server.UnregisterObserver(lk_Source);
        }
    }
}
