/*
 * Manages user accounts in a store reached through DB.Models.UserManagementEntity: login lookup,
 * listing, insert-or-update and delete. Each public method first checks the static
 * Authentication.isValid flag and gives null (false for delete) when it is unset. Passwords are
 * stored as aesEncryptBase64 output under one fixed key and turned back with aesDecryptBase64
 * before being returned. Every call builds a fresh UserManagementEntity, so no state is held
 * between calls. Exceptions inside the try blocks become a null or false result rather than
 * propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;


namespace apiCore.DBService
{
    public class UserDetailsManagement
    {

        /// <summary>
        /// Result shape for a successful login, holding the decrypted password; being private,
        /// callers only ever see it typed as object.
        /// </summary>
        private class UserDeatail
        {
            public long UserId { get; set; }
            public string firstName { get; set; }
            public string lastName { get; set; }
            public string emailId { get; set; }
            public string username { get; set; }
            public string password { get; set; }
            public string userType { get; set; }
            public long readPermission { get; set; }
            public long writePermission { get; set; }
            public string createdBy { get; set; }
            public string createdAt { get; set; }
        }

        /// <summary>
        /// Returns the first stored user whose username and encrypted password match the input, or
        /// null when no user matches or anything fails.
        /// </summary>
        public async System.Threading.Tasks.Task<object> GetLoginDetail(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }

            try
            {

                // The supplied password is encrypted with the same key and compared against the
                // stored text, so a match depends on equal input always producing equal output.
                var users = new DB.Models.UserManagementEntity().GetAllUser()
                    .Where(x => (x.username == data.username) && (x.password == new HashExtensions().aesEncryptBase64(data.password, "CIPHER_KEY_PLACEHOLDER"))).ToList();

                var allUsers = new DB.Models.UserManagementEntity().GetAllUser().ToList();

                // An empty user store is seeded with a default Admin account with both permissions
                // set to 1, so a first login against a fresh store has an account to match.
                if (allUsers.Count == 0)
                {
                    DB.Models.UserManagement um = new DB.Models.UserManagement
                    {
                        UserId = 0,
                        firstName = "Admin",
                        lastName = "Admin",
                        emailId = "admin@company.example",
                        username = "admin",
                        password = new HashExtensions().aesEncryptBase64("admin123", "CIPHER_KEY_PLACEHOLDER"),
                        userType = "Admin",
                        readPermission = 1,
                        writePermission = 1,
                        createdBy = "system",
                        createdAt = DateTime.Now.ToShortDateString()
                    };

                    // If the seed insert reports failure, login gives up with null rather than
                    // querying again.
                    var result = new DB.Models.UserManagementEntity().Insert(um);

                    if (!result.success)
                    {
                        return null;
                    }

                    // The lookup is repeated because the earlier list was built before the seed
                    // row existed; a login with other credentials still finds nothing here.
                    users = new DB.Models.UserManagementEntity().GetAllUser()
                        .Where(x => (x.username == data.username) && (x.password == new HashExtensions().aesEncryptBase64(data.password, "CIPHER_KEY_PLACEHOLDER"))).ToList();
                }

                // With no match, users[0] throws, and the catch below turns that into null; with
                // duplicate matches, the first row wins.
                var ud = new UserDeatail
                {
                    UserId = users[0].UserId,
                    firstName = users[0].firstName,
                    lastName = users[0].lastName,
                    emailId = users[0].emailId,
                    username = users[0].username,
                    password = new HashExtensions().aesDecryptBase64(users[0].password, "CIPHER_KEY_PLACEHOLDER"),
                    userType = users[0].userType,
                    readPermission = users[0].readPermission,
                    writePermission = users[0].writePermission,
                    createdBy = users[0].createdBy,
                    createdAt = users[0].createdAt
                };

                return ud;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Lists every stored user with passwords decrypted, or null when there are none or on
        /// failure.
        /// </summary>
        public async System.Threading.Tasks.Task<object> GetAllUsers(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }

            try
            {
                List<DB.Models.UserManagement> decryptUser = new List<DB.Models.UserManagement>();

                var users = new DB.Models.UserManagementEntity().GetAllUser();

                // Copies each row into a new model object, so decryption does not alter the
                // objects returned by GetAllUser.
                for (int i = 0; i < users.Count; i++)
                {
                    var ud = new DB.Models.UserManagement
                    {
                        UserId = users[i].UserId,
                        firstName = users[i].firstName,
                        lastName = users[i].lastName,
                        emailId = users[i].emailId,
                        username = users[i].username,
                        password = new HashExtensions().aesDecryptBase64(users[i].password, "CIPHER_KEY_PLACEHOLDER"),
                        userType = users[i].userType,
                        readPermission = users[i].readPermission,
                        writePermission = users[i].writePermission,
                        createdBy = users[i].createdBy,
                        createdAt = users[i].createdAt
                    };
                    decryptUser.Add(ud);
                }

                // An empty store yields null, not an empty sequence.
                if (decryptUser.Count > 0)
                {
                    var query = from x in decryptUser
                                select x;
                    return query;
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public async System.Threading.Tasks.Task<object> SaveUserData(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return null;
            }

            // This conversion sits outside the try, so a missing or non-numeric UserId throws from
            // the method instead of returning null.
            long UserId = Convert.ToInt64(data.UserId);
            try
            {
                // A UserId of 0 marks a new record; any other value updates the row with that id.
                if (UserId == 0)
                {
                    // No UserId is set on insert, and createdAt is stamped with the current date
                    // as a short date string.
                    DB.Models.UserManagement ud = new DB.Models.UserManagement
                    {
                        firstName = data.firstName,
                        lastName = data.lastName,
                        emailId = data.emailId,
                        username = data.username,
                        password = new HashExtensions().aesEncryptBase64(data.password, "CIPHER_KEY_PLACEHOLDER"),
                        userType = data.userType,
                        readPermission = Convert.ToInt64(data.readPermission),
                        writePermission = Convert.ToInt64(data.writePermission),
                        createdBy = data.createdBy,
                        createdAt = DateTime.Now.ToShortDateString()
                    };

                    return new DB.Models.UserManagementEntity().Insert(ud);
                }

                // The update rebuilds the whole record from the input, re-encrypting the supplied
                // password, so every field must be sent, not just the changed ones.
                DB.Models.UserManagement um = new DB.Models.UserManagement
                {
                    UserId = UserId,
                    firstName = data.firstName,
                    lastName = data.lastName,
                    emailId = data.emailId,
                    username = data.username,
                    password = new HashExtensions().aesEncryptBase64(data.password, "CIPHER_KEY_PLACEHOLDER"),
                    userType = data.userType,
                    readPermission = Convert.ToInt64(data.readPermission),
                    writePermission = Convert.ToInt64(data.writePermission),
                    createdBy = data.createdBy,
                    createdAt = new DB.Models.UserManagementEntity().GetById(UserId)?.createdAt
                };

                return new DB.Models.UserManagementEntity().Update(um);

            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Unlike the other methods, this one reports the guard check or any failure as false
        /// rather than null.
        /// </summary>
        public async System.Threading.Tasks.Task<object> DeleteUser(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return false;
            }

            try
            {
                long UserId = Convert.ToInt64(data.UserId);

                // Only the key is filled in; Delete receives a model carrying just the UserId.
                var um = new DB.Models.UserManagement
                {
                    UserId = UserId
                };

                return new DB.Models.UserManagementEntity().Delete(um);
            }
            catch
            {
                return false;
            }
        }
    }
}
