using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using apiCore;
using apiCore.DB.Utility;

namespace example
{
    /// <summary>
    /// Stands in for the host for one call: example.exe full.type.Name Method ['json'].
    /// </summary>
    public class Program
    {
        public static async Task<int> Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: example.exe <full type name> <method> ['<json>']");
                return 2;
            }
            Type type = new[] { typeof(Authentication).Assembly, typeof(DataAccess).Assembly }.Select(a => a.GetType(args[0])).FirstOrDefault(t => t != null);
            MethodInfo method = type == null ? null : type.GetMethod(args[1]);
            if (method == null)
            {
                Console.Error.WriteLine("no method " + args[1] + " in " + args[0]);
                return 2;
            }

            object argument = args.Length > 2 ? ToBridge(new JavaScriptSerializer().DeserializeObject(args[2])) : null;
            if (argument is object[] && method.GetParameters()[0].ParameterType == typeof(byte[]))
                argument = ((object[])argument).Select(Convert.ToByte).ToArray();

            // The host sets these after its own licence check, which this library does not hold.
            Authentication.isValid = true;
            Authentication.deviceCount = 50;

            object result;
            try
            {
                result = await (Task<object>)method.Invoke(Activator.CreateInstance(type), new[] { argument });
            }
            catch (Exception e)
            {
                result = e;
            }

            if (result is Exception)
                Console.WriteLine(result.GetType().FullName + ": " + ((Exception)result).Message);
            else
                Console.WriteLine(result as string ?? new JavaScriptSerializer().Serialize(result));
            return 0;
        }

        /// <summary>
        /// What the bridge hands over for a JS value: an object becomes an ExpandoObject, an array
        /// object[], a whole number int when it fits and any other number double.
        /// </summary>
        private static object ToBridge(object value)
        {
            if (value is Dictionary<string, object>)
            {
                IDictionary<string, object> expando = new ExpandoObject();
                foreach (KeyValuePair<string, object> pair in (Dictionary<string, object>)value)
                    expando[pair.Key] = ToBridge(pair.Value);
                return expando;
            }
            if (value is object[])
                return ((object[])value).Select(ToBridge).ToArray();
            if (value is int || value is long || value is decimal || value is double)
            {
                double number = Convert.ToDouble(value);
                if (number == Math.Floor(number) && number >= int.MinValue && number <= int.MaxValue)
                    return (int)number;
                return number;
            }
            return value;
        }
    }
}
