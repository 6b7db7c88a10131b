/*
 * Checks user accounts and the hashing helpers. It covers the seeded admin login, and creating and
 * then updating a user through one save call. It also covers listing and deleting users, and that
 * passwords are stored encrypted but returned decrypted. It pins the outputs of the AES, password
 * encryption and SHA-256 helpers.
 */
using System.Linq;
using System.Threading.Tasks;
using apiCore.DB.Models;
using apiCore.DB.Utility;
using apiCore.DBService;
using Xunit;

namespace apiCore.Tests
{
    public class UserTests : DbTest
    {
        [Fact]
        public async Task UsersAndLogin()
        {
            Authentication.isValid = true;
            var users = new UserDetailsManagement();
            Assert.Equal("Admin", Js(await users.GetLoginDetail(Obj("username", "admin", "password", "admin123")))["userType"]);

            // UserId 0 creates a user, and the Results identity gives its new id. Sending that id
            // back as UserId updates the same user.
            long id = ((Results)await users.SaveUserData(Obj("UserId", 0, "firstName", "Ann", "lastName", "Lee", "emailId", "ann@lab", "username", "op",
                "password", "pw", "userType", "User", "readPermission", 1, "writePermission", 0, "createdBy", "admin"))).identity;
            // createdAt is changed directly through the entity, so the assertions below show that
            // the update keeps it rather than resetting it.
            UserManagement stored = new UserManagementEntity().GetById(id);
            stored.createdAt = "1/2/2020";
            new UserManagementEntity().Update(stored);
            Assert.Equal(true, await users.SaveUserData(Obj("UserId", (int)id, "firstName", "Ann", "lastName", "Li", "emailId", "ann@lab", "username", "op",
                "password", "pw2", "userType", "User", "readPermission", 1, "writePermission", 0, "createdBy", "admin")));

            dynamic op = Js(await users.GetLoginDetail(Obj("username", "op", "password", "pw2")));
            Assert.Equal(new object[] { "User", "Ann", "Li", "ann@lab", 0, "1/2/2020" },
                new object[] { op["userType"], op["firstName"], op["lastName"], op["emailId"], op["writePermission"], op["createdAt"] });
            // The list holds two users, the seeded admin and the new one, and drops to one after
            // the delete.
            Assert.Equal(2, Js(await users.GetAllUsers(null)).Length);
            Assert.Equal(true, await users.DeleteUser(Obj("UserId", (int)id)));
            Assert.Equal(1, Js(await users.GetAllUsers(null)).Length);
        }

        [Fact]
        public async Task PasswordsAreStoredEncryptedAndWrongOnesAreRefused()
        {
            Authentication.isValid = true;
            var users = new UserDetailsManagement();
            // This first login seeds the admin account, so the lookups below run against an
            // existing user table.
            await users.GetLoginDetail(Obj("username", "admin", "password", "admin123"));

            // A wrong password or an unknown username gives null.
            Assert.Null(await users.GetLoginDetail(Obj("username", "admin", "password", "admin124")));
            Assert.Null(await users.GetLoginDetail(Obj("username", "root", "password", "admin123")));
            string stored = new UserManagementEntity().GetAllUser().Single().password;
            Assert.NotEqual("admin123", stored);
            // Decrypting the stored value with this key gives back the plain password, and
            // GetAllUsers returns the password already decrypted.
            Assert.Equal("admin123", new HashExtensions().aesDecryptBase64(stored, "CIPHER_KEY_PLACEHOLDER"));
            Assert.Equal("admin123", Js(await users.GetAllUsers(null))[0]["password"]);
        }

        [Fact]
        public async Task HashingAndPasswordEncryption()
        {
            Authentication.isValid = true;
            var hash = new HashExtensions();
            Assert.Equal(true, await hash.getValid(null));

            string encrypted = hash.aesEncryptBase64("secret", "key");
            Assert.NotEqual("secret", encrypted);
            Assert.Equal("secret", hash.aesDecryptBase64(encrypted, "key"));
            // Decrypting with a different key does not give back the original text, and input that
            // is not base64 gives null.
            Assert.NotEqual("secret", hash.aesDecryptBase64(encrypted, "other"));
            Assert.Null(hash.aesDecryptBase64("not base64", "key"));
            Assert.Equal("3a81wYSxmsxBBJXAczFOYMPb+p5PiK3iXh8i5lbW07mkmxhkI2/BaDe8MPSx/ki9WV3VM2K95B7muedLoNxpyx==", hash.EncryptPassword("abc"));
            // The digest is written as upper-case hex. For abc it is the standard SHA-256 digest
            // of that input.
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", HashExtensions.GetStringSha256Hash("abc"));
            Assert.Equal("", HashExtensions.GetStringSha256Hash(""));
        }
    }
}
