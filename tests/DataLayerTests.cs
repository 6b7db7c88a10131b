/*
 * Tests the data layer directly through entities, on a fresh database for each test. It covers
 * when the schema appears, how Find ANDs conditions and converts column types, and what
 * InsertRange, Update, Delete and GetById report for empty, missing and present rows.
 */
using System.Collections.Generic;
using System.Linq;
using apiCore.DB.Models;
using apiCore.DB.Utility;
using Xunit;

namespace apiCore.Tests
{
    public class DataLayerTests : DbTest
    {
        [Fact]
        public void SchemaIsCreatedByTheFirstEntityCallOnly()
        {
            Assert.False(DataAccess.IsDbExists());
            // TableExists must not create the file, so IsDbExists stays false after it.
            Assert.False(DataAccess.TableExists());
            Assert.False(DataAccess.IsDbExists());

            // The first entity call runs the schema, which seeds five default events.
            Assert.Equal(5, new DefaultEventEntity().GetAllData().Count);
            Assert.True(DataAccess.IsDbExists());
            Assert.True(DataAccess.TableExists());
        }

        [Fact]
        public void FindMatchesEveryConditionWithTheColumnsType()
        {
            new ConfigurationEntity().InsertRange(new List<Configuration>
            {
                new Configuration { section = "a", name = "x", value = "1" },
                new Configuration { section = "a", name = "y", value = "2" },
                new Configuration { section = "b", name = "x", value = "3" }
            });
            // Only the row that matches both section and name is returned.
            Assert.Equal("1", new ConfigurationEntity().GetConfigurationBySectionandName("a", "x").Single().value);

            new RegisterEventEntity().InsertRange(new List<RegisterEvent>
            {
                new RegisterEvent { IPAddress = "10.0.0.5", rEventCondition = "Cold Start", rIsEnable = false, rEventName = "off" },
                new RegisterEvent { IPAddress = "10.0.0.5", rEventCondition = "Cold Start", rIsEnable = true, rEventName = "on" }
            });
            // Of two rows with the same condition and IP, only the enabled one is expected back.
            RegisterEvent enabled = new RegisterEventEntity().GetByEventCondition("Cold Start", "10.0.0.5").Single();
            Assert.Equal("on", enabled.rEventName);
            Assert.True(enabled.rIsEnable);

            new TopologyNodesEntity().InsertRange(new List<TopologyNodes>
            {
                new TopologyNodes { name = "n1", groupId = 3, x = 1.5 },
                new TopologyNodes { name = "n2", groupId = 4 }
            });
            TopologyNodes node = new TopologyNodesEntity().GetByGroupId(3L).Single();
            Assert.Equal("n1", node.name);
            // The stored 1.5 comes back as the same double.
            Assert.Equal(1.5, node.x);
        }

        [Fact]
        public void WritesReportWhatTheyChanged()
        {
            Results empty = new GroupEntity().InsertRange(new List<Group>());
            Assert.True(empty.success);
            // Empty ranges run nothing, yet they still report success.
            Assert.Empty(empty.identities);
            Assert.True(new GroupEntity().DeleteRange(new List<Group>()));

            Results added = new GroupEntity().InsertRange(new List<Group> { new Group { groupName = "a" }, new Group { groupName = "b" } });
            // On a fresh table the keys run 1 and 2, then 3, in insertion order.
            Assert.Equal(new List<long> { 1, 2 }, added.identities);
            Assert.Equal(3, new GroupEntity().Insert(new Group { groupName = "c" }).identity);

            // Key 9 does not exist, so Update and Delete match no row and give false.
            Assert.False(new GroupEntity().Update(new Group { groupId = 9, groupName = "z" }));
            Assert.False(new GroupEntity().Delete(new Group { groupId = 9 }));
            Assert.Null(new GroupEntity().GetById(9));

            Assert.True(new GroupEntity().Update(new Group { groupId = 2, groupName = "B" }));
            Assert.True(new GroupEntity().Delete(new Group { groupId = 1 }));
            // After row 2 is renamed and row 1 is deleted, the remaining rows stay in key order:
            // B, then c.
            Assert.Equal(new[] { "B", "c" }, new GroupEntity().GetAll().Select(g => g.groupName));
        }
    }
}
