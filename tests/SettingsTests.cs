/*
 * Checks the settings services against a database that does not exist yet. Advanced, SNMP, mail,
 * global notification, Telegram and group sort settings are seeded with defaults on the first read
 * and can then be saved. Saves are refused before that first read, or when a checked field is
 * null. The group order string is kept in step by AddGroup and DeleteGroup. The arrays at the top
 * hold complete valid requests, and With makes variants of them.
 */
using System.Threading.Tasks;
using apiCore.DBService;
using Xunit;

namespace apiCore.Tests
{
    public class SettingsTests : DbTest
    {
        /// <summary>
        /// Each array lists keys at even positions, each followed by its value.
        /// </summary>
        private static readonly object[] advanced = { "defaultUsername", "root", "defaultPassword", "pw", "offlinePollInterval", 30,
            "offlineTimeout", 1000, "fwUpdateBatchQuantity", 5, "fwUpdateConnTimeout", 3000 };
        private static readonly object[] snmp = { "isEnable", true, "SNMPPollInterval", 60, "ICMPTimeout", 1000, "SNMPTimeout", 2000,
            "version", "v3", "readCommunity", "r", "writeCommunity", "w", "isPrecheck", true };
        private static readonly object[] mail = { "isOpen", true, "service", "Other", "host", "smtp.lab", "port", "25",
            "username", "u", "password", "p", "to", "a@lab", "cc", "", "bcc", "" };

        private static object[] With(object[] pairs, string key, object value)
        {
            // Clone makes a shallow copy, so the shared static arrays never change between tests.
            // If the key is absent, IndexOf returns -1 and the value overwrites element 0.
            var copy = (object[])pairs.Clone();
            copy[System.Array.IndexOf(copy, key) + 1] = value;
            return copy;
        }

        [Fact]
        public async Task DatabasePresence()
        {
            Authentication.isValid = true;
            var sql = new SqlExtensions();
            // Neither the database nor its table exists until a service first reads through it.
            Assert.Equal(false, await sql.IsDbExists(null));
            Assert.Equal(false, await sql.TableExists(null));

            // A single read of group data creates both the database and its table.
            await new GroupManagement().GetGroupData(null);

            Assert.Equal(true, await sql.IsDbExists(null));
            Assert.Equal(true, await sql.TableExists(null));
        }

        [Fact]
        public async Task AdvancedSettingsAreSeededThenSaved()
        {
            Authentication.isValid = true;
            var advancedManagement = new AdvancedManagement();
            // This first read seeds the default row, which is what makes the save below accepted.
            Assert.Equal("admin", Js(await advancedManagement.GetAdvancedSettings(null))["defaultUsername"]);

            Assert.Equal(true, await advancedManagement.SetAdvancedSettings(Obj(advanced)));

            dynamic saved = Js(await advancedManagement.GetAdvancedSettings(null));
            Assert.Equal("root", saved["defaultUsername"]);
            Assert.Equal(30, saved["offlinePollInterval"]);
        }

        [Fact]
        public async Task SnmpSettingsAreSeededThenSavedAndTheIpIsNeverFixed()
        {
            Authentication.isValid = true;
            var snmpManagement = new SnmpManagement();
            // isIpFixed reads false both before and after the SNMP settings are saved.
            Assert.Equal(false, Js(await new DeviceScanManagement().GetIsFixedIp(null))["isIpFixed"]);
            dynamic seeded = Js(await snmpManagement.GetSnmpSettings(null));
            Assert.Equal("public", seeded["readCommunity"]);
            Assert.Equal(false, Js(await snmpManagement.GetSNMPInitialData(null))["isPrecheck"]);

            Assert.Equal(true, await snmpManagement.SetSnmpSettings(Obj(snmp)));
            // A non-numeric poll interval is refused and leaves the earlier save intact, which is
            // why the read below still shows 60.
            Assert.Equal(false, await snmpManagement.SetSnmpSettings(Obj(With(snmp, "SNMPPollInterval", "abc"))));

            dynamic saved = Js(await snmpManagement.GetSnmpSettings(null));
            Assert.Equal("v3", saved["version"]);
            Assert.Equal(60, saved["SNMPPollInterval"]);
            // The isPrecheck value reported by GetSNMPInitialData follows the saved SNMP settings.
            Assert.Equal(true, Js(await snmpManagement.GetSNMPInitialData(null))["isPrecheck"]);
            Assert.Equal(false, Js(await new DeviceScanManagement().GetIsFixedIp(null))["isIpFixed"]);
        }

        [Fact]
        public async Task MailSettingsAreSeededThenSaved()
        {
            Authentication.isValid = true;
            var mailManagement = new MailManagement();
            dynamic seeded = Js(await mailManagement.GetMailSettings(null));
            Assert.Equal("Gmail", seeded["service"]);
            Assert.Equal(false, seeded["isOpen"]);

            Assert.Equal(true, await mailManagement.SetMailSettings(Obj(mail)));

            dynamic saved = Js(await mailManagement.GetMailSettings(null));
            Assert.Equal("smtp.lab", saved["host"]);
            Assert.Equal(true, saved["isOpen"]);
        }

        [Fact]
        public async Task GlobalNotificationSwitches()
        {
            Authentication.isValid = true;
            var notifications = new NotificationsManagement();
            Assert.Equal("Offline", Js(await notifications.GetGlobalNotificationSettings(null))["tts"]);

            // Saving one channel changes only that key, so mail keeps its seeded Offline value.
            Assert.Equal(true, await notifications.saveGlobalNotification(Obj("type", "tts", "value", "Online")));

            dynamic saved = Js(await notifications.GetGlobalNotificationSettings(null));
            Assert.Equal("Online", saved["tts"]);
            Assert.Equal("Offline", saved["mail"]);
        }

        [Fact]
        public async Task TelegramToken()
        {
            Authentication.isValid = true;
            var telegram = new TelegramManagemant();
            Assert.Equal("", Js(await telegram.GetTelegramToken(null))["token"]);

            Assert.Equal(true, await telegram.saveTelegramToken(Obj("token", "123:abc")));

            Assert.Equal("123:abc", Js(await telegram.GetTelegramToken(null))["token"]);
        }

        [Fact]
        public async Task TelegramRecipients()
        {
            Authentication.isValid = true;
            var telegram = new TelegramManagemant();
            Assert.Equal(true, await telegram.saveTelegramUser(Obj("telegramId", "42", "telegramName", "ops", "telegramType", "group")));

            dynamic users = Js(await telegram.getAllTelegramUser(null));
            Assert.Equal("ops", users[0]["telegramName"]);

            // A recipient is deleted by the userId that the listing returned for it.
            Assert.Equal(true, await telegram.deleteTelegramUser(Obj("userId", users[0]["userId"])));
            Assert.Empty(Js(await telegram.getAllTelegramUser(null)));
        }

        [Fact]
        public async Task SavedGroupOrder()
        {
            Authentication.isValid = true;
            var sort = new GroupListSortManagement();
            Assert.Equal("", Js(await sort.GetGroupSortList(null))["groupList"]);

            Assert.Equal(true, await sort.saveGroupSortList(Obj("groupList", "2,1")));

            Assert.Equal("2,1", Js(await sort.GetGroupSortList(null))["groupList"]);
        }

        [Fact]
        public async Task AddGroupAndDeleteGroupKeepTheGroupOrder()
        {
            Authentication.isValid = true;
            var sort = new GroupListSortManagement();
            var groups = new GroupManagement();
            // This read seeds the sort row so the save is accepted. Saving null then reads back as
            // an empty string.
            await sort.GetGroupSortList(null);
            Assert.Equal(true, await sort.saveGroupSortList(Obj("groupList", null)));
            Assert.Equal("", Js(await sort.GetGroupSortList(null))["groupList"]);

            await groups.AddGroup(Obj("groupName", "a"));
            // AddGroup appends the new group's id to the saved order. The first group gets id 1,
            // so the list becomes 1.
            Assert.Equal("1", Js(await sort.GetGroupSortList(null))["groupList"]);
            await sort.saveGroupSortList(Obj("groupList", "3,4"));
            await groups.AddGroup(Obj("groupName", "b"));
            // With 3,4 saved, the second group (id 2) is appended to give 3,4,2. Ids in the list
            // need not belong to existing groups.
            Assert.Equal("3,4,2", Js(await sort.GetGroupSortList(null))["groupList"]);

            await sort.saveGroupSortList(Obj("groupList", "12,1,2"));
            Assert.Equal(true, await groups.DeleteGroup(Obj("groupId", 1)));
            // Deleting group 1 removes exactly that entry, so 12,1,2 becomes 12,2 and the 1 inside
            // 12 is left alone.
            Assert.Equal("12,2", Js(await sort.GetGroupSortList(null))["groupList"]);
        }

        [Fact]
        public async Task SavesAreRefusedBeforeTheFirstReadOrWithACheckedFieldMissing()
        {
            Authentication.isValid = true;
            // Before any read has seeded the settings rows, each of these saves returns false.
            Assert.Equal(false, await new AdvancedManagement().SetAdvancedSettings(Obj(advanced)));
            Assert.Equal(false, await new SnmpManagement().SetSnmpSettings(Obj(snmp)));
            Assert.Equal(false, await new MailManagement().SetMailSettings(Obj(mail)));
            Assert.Equal(false, await new NotificationsManagement().saveGlobalNotification(Obj("type", "mail", "value", "Online")));
            Assert.Equal(false, await new TelegramManagemant().saveTelegramToken(Obj("token", "t")));
            Assert.Equal(false, await new GroupListSortManagement().saveGroupSortList(Obj("groupList", "1")));

            await new AdvancedManagement().GetAdvancedSettings(null);
            await new SnmpManagement().GetSnmpSettings(null);
            await new MailManagement().GetMailSettings(null);
            // With the rows seeded, a null in a checked field still refuses the save. The seeded
            // values stay, as the final read of the default username shows.
            Assert.Equal(false, await new AdvancedManagement().SetAdvancedSettings(Obj(With(advanced, "fwUpdateConnTimeout", null))));
            Assert.Equal(false, await new SnmpManagement().SetSnmpSettings(Obj(With(snmp, "isPrecheck", null))));
            Assert.Equal(false, await new MailManagement().SetMailSettings(Obj(With(mail, "password", null))));
            Assert.Equal("admin", Js(await new AdvancedManagement().GetAdvancedSettings(null))["defaultUsername"]);
        }
    }
}
