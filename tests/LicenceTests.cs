/*
 * Checks the licence gate in two ways. With the licence flag off, every declared public instance
 * method returning Task<object> in the service assembly is invoked by reflection, and each must
 * refuse without creating a database. With the flag on, adding a device beyond the licensed count
 * is refused and nothing is stored.
 */
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using apiCore.DB.Utility;
using apiCore.DBService;
using Xunit;

namespace apiCore.Tests
{
    public class LicenceTests : DbTest
    {
        [Fact]
        public async Task EveryCallRefusesWithoutTheLicenceAndTouchesNoDatabase()
        {
            Authentication.isValid = false;
            Authentication.deviceCount = 50;
            // Collects methods across all types in the assembly that holds GroupManagement. The
            // floor of more than 60 methods stops the loop from passing vacuously if the filter
            // matches nothing.
            var calls = typeof(GroupManagement).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Select(m => new { t, m }))
                .Where(c => c.m.ReturnType == typeof(Task<object>)).ToList();
            Assert.True(calls.Count > 60);
            foreach (var c in calls)
            {
                // Methods whose first parameter is a byte array get a zero-filled 300-byte buffer,
                // and all others get an empty ExpandoObject. Invoke passes one argument, so each
                // matched method must take exactly one parameter or the call throws.
                object data = c.m.GetParameters()[0].ParameterType == typeof(byte[]) ? (object)new byte[300] : new ExpandoObject();
                object result = await (Task<object>)c.m.Invoke(System.Activator.CreateInstance(c.t), new[] { data });
                // A refusal is null, false or a JSON object string. The check below for ':{' rules
                // out any nested object in that string.
                Assert.True(result == null || false.Equals(result) || result is string && ((string)result).StartsWith("{"), c.t.Name + "." + c.m.Name);
                if (result is string)
                    Assert.DoesNotContain(":{", (string)result);
            }
            Assert.False(DataAccess.IsDbExists());
        }

        [Fact]
        public async Task AddRemoveDeviceRefusesPastTheLicensedCount()
        {
            Authentication.isValid = true;
            Authentication.deviceCount = 1;
            int groupId = await AddDevice("00:00:00:00:00:01", "10.0.0.1");

            // With deviceCount 1 and one device already in the group, a second device is refused
            // with false, and only one device row remains.
            object refused = await new GroupManagement().AddRemoveDevice(Obj("groupId", groupId,
                "addDeviceList", Obj("00:00:00:00:00:02", Obj("MACAddress", "00:00:00:00:00:02")), "removeDeviceList", new object[0]));

            Assert.Equal(false, refused);
            Assert.Single(new DB.Models.DeviceEntity().GetAllDevice());
        }
    }
}
