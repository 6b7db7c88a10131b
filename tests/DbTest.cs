using System;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using apiCore.DB.Utility;
using apiCore.DBService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace apiCore.Tests
{
    /// <summary>
    /// Gives each test a fresh database file and the licence state's refusing defaults.
    /// </summary>
    public abstract class DbTest : IDisposable
    {
        protected DbTest()
        {
            DataAccess.DbPath = Path.Combine(Path.GetTempPath(), "apiCore-" + Guid.NewGuid().ToString("N") + ".db");
            Authentication.isValid = false;
            Authentication.deviceCount = 0;
        }

        public void Dispose()
        {
            File.Delete(DataAccess.DbPath);
        }

        /// <summary>
        /// The ExpandoObject the bridge hands over for a JS object: Obj("key", value, ...).
        /// </summary>
        protected static ExpandoObject Obj(params object[] pairs)
        {
            var expando = (System.Collections.Generic.IDictionary<string, object>)new ExpandoObject();
            for (int i = 0; i < pairs.Length; i += 2)
                expando[(string)pairs[i]] = pairs[i + 1];
            return (ExpandoObject)expando;
        }

        /// <summary>
        /// A stored row handed back by the host, as an ExpandoObject of its properties.
        /// </summary>
        protected static ExpandoObject Copy(object row)
        {
            return Obj(row.GetType().GetProperties().SelectMany(p => new[] { p.Name, p.GetValue(row) }).ToArray());
        }

        /// <summary>
        /// A result as the host reads it: its JSON, parsed into dictionaries and arrays.
        /// </summary>
        protected static dynamic Js(object result)
        {
            var json = new JavaScriptSerializer();
            return json.DeserializeObject(result as string ?? json.Serialize(result));
        }

        /// <summary>
        /// Adds a new group holding one new device, and returns the group's id.
        /// </summary>
        protected static async Task<int> AddDevice(string mac, string ip)
        {
            int groupId = (int)((Results)await new GroupManagement().AddGroup(Obj("groupName", "g-" + mac))).identity;
            object added = await new GroupManagement().AddRemoveDevice(Obj("groupId", groupId,
                "addDeviceList", Obj(mac, Obj("model", "M1", "MACAddress", mac, "IPAddress", ip)), "removeDeviceList", new object[0]));
            Assert.Equal(true, added);
            return groupId;
        }
    }
}
