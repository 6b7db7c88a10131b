/*
 * Reads and writes a Telegram token kept as a configuration row (section "telegram", name
 * "token"), and adds, lists and deletes Telegram user records. Every handler checks
 * Authentication.isValid first and turns any exception into null or false instead of throwing.
 * GetTelegramToken creates the token row with an empty value when the section has no rows, and
 * saveTelegramToken only updates an existing row. So the token must be read once before it can be
 * saved.
 */
using apiCore.DB.Models;
using apiCore.DB.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace apiCore.DBService
{
    public class TelegramManagemant
    {
        //Start Token Managmenet
        //Start Get Token
        public async Task<object> GetTelegramToken(dynamic data)
        {
                    if (!Authentication.isValid)
                    {
                        return null;
                    }
            try
            {
                List<Configuration> configuration = new ConfigurationEntity().GetConfigurationBySection("telegram");
                // An empty section gets a blank token row, and the list is read again so the Find
                // below has a row to match.
                if (configuration.Count() == 0)
                {
                    Configuration tokenConfig = new Configuration();
                    tokenConfig.section = "telegram";
                    tokenConfig.name = "token";
                    tokenConfig.value = "";
                    Results result = new ConfigurationEntity().Insert(tokenConfig);
                    configuration = new ConfigurationEntity().GetConfigurationBySection("telegram");
                }
                TokenInfo tokenInfo = new TokenInfo();
                // If the section has rows but none is named "token", Find returns null, the .value
                // access throws, and the catch returns null.
                tokenInfo.token = configuration.Find(x => x.name == "token").value;
                return tokenInfo;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Wraps the token so the caller gets an object with a single token property.
        /// </summary>
        class TokenInfo
        {
            public string token { get; set; }
        }
        //End Get Token

        //Start Save Token
        public async Task<object> saveTelegramToken(dynamic data)
        {
                    if (!Authentication.isValid)
                    {
                        return null;
                    }
            try
            {
                List<Configuration> configuration = new ConfigurationEntity().GetConfigurationBySection("telegram");
                // With no rows there is nothing to update, so false is returned rather than
                // inserting a row.
                if (configuration.Count() == 0)
                {
                    return false;
                }
                Configuration token = new Configuration();
                // Reusing the existing configId makes the update overwrite that row instead of
                // adding another.
                token.configId = configuration.Find(x => x.name == "token").configId;
                token.section = "telegram";
                token.name = "token";
                token.value = Convert.ToString(data.token);
                return new ConfigurationEntity().Update(token);
            }
            catch (Exception)
            {
                return null;
            }
        }
        //End Save Token
        //End Token Managment

        //Start Telegram User Management
        //Start Save New User
        public async Task<object> saveTelegramUser(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }
            try
            {
                TelegramUsers telegramUser = new TelegramUsers();
                telegramUser.telegramId = data.telegramId;
                telegramUser.telegramName = data.telegramName;
                telegramUser.telegramType = data.telegramType;

                var hasil = new TelegramUsersEntity().Insert(telegramUser);
                // Only the insert's success flag goes back to the caller, not the stored record.
                return hasil.success;
            }
            catch (Exception e)
            {
                return null;
            }
        }
        //End Save New User
        //Start Get All Telegram User
        public async Task<object> getAllTelegramUser(dynamic data)
        {
                    if (!Authentication.isValid)
                    {
                        return null;
                    }
            try
            {
                List<TelegramUsers> ltu = new TelegramUsersEntity().GetAllUser();
                // This selects every user unchanged; the list itself is the result.
                var query = from x in ltu select x;
                return query;
            }
            catch (Exception e)
            {
                return null;
            }
        }
        //Start Delete Telegram User
        public async Task<object> deleteTelegramUser(dynamic data)
        {
                    if (!Authentication.isValid)
                    {
                        // Unlike the other handlers, a failed authentication check here returns
                        // false instead of null.
                        return false;
                    }
            try
            {
                // A userId that is not numeric makes Convert.ToInt64 throw, and the catch returns
                // false.
                long UserId = Convert.ToInt64(data.userId);
                TelegramUsers user = new TelegramUsers();
                // Only userId is set; the other fields of the record keep their default values.
                user.userId = UserId;
                return new TelegramUsersEntity().Delete(user);
            }
            catch
            {
                return false;
            }
        }
        //End Telegram User Management
    }
}
