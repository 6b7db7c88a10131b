/*
 * Offers checks for whether the database and a table exist. Each first checks
 * Authentication.isValid and returns false when it fails; otherwise it returns DataAccess's result
 * as an object.
 */
using System; using System.Collections.Generic; using System.Data; using System.Linq; using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Script.Serialization;
using apiCore.DB.Utility;
using apiCore.DB.Models;
using System.Data.SqlClient;

namespace apiCore.DBService
{
	public class SqlExtensions
	{
		public async Task<object> IsDbExists(object data)
		{
			if (!Authentication.isValid)
			{
				return false;
			}

			return DataAccess.IsDbExists();
		}

		/// <summary>
		/// Uses the same authentication gate as IsDbExists; the data parameter is not read.
		/// </summary>
		public async Task<object> TableExists(object data)
		{
			if (!Authentication.isValid)
			{
				return false;
			}

			return DataAccess.TableExists();
		}
	}
}
