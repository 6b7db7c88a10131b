/*
 * Finds the event of a requested type that belongs to the one device with a given MAC address, by
 * loading that type's events and then filtering them in memory by the device's id.
 */
namespace apiCore.DBService
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using apiCore.DB.Models;
    using System.Threading.Tasks;

    public partial class EventLogManagement
    {


        /// <summary>
        /// MACAddress로 최근 event를 가져옵니다. 
        /// </summary>
        public async Task<object> GetLastEventLogByMACAddress(dynamic data)
        {

            if (!Authentication.isValid)
                return null;
            try
            {

                // Because data is dynamic, a missing type or MACAddress member throws at run time,
                // and the catch below turns that into null.
                List<Event> eventRet = ( new EventEntity()).GetByType(data.type);

                if (eventRet.Count() == 0)
                    return null;

                List<Device> device = (new DeviceEntity()).GetDeviceByMACAddress(data.MACAddress);
                // Both zero and several matching devices give null.
                if (device.Count() != 1)
                {
                    return null;
                }

                var query = from x in eventRet
                            where x.deviceId ==
                            Convert.ToInt64(device.FirstOrDefault().deviceId)
                            select x;

                int cnt = query.Count();
                if (cnt == 0)
                    return null;
                // Without sorting, "latest" is simply the last match in the order GetByType
                // returned.
                Event evt = query.LastOrDefault();

                return evt;
            }
            catch
            {
                return null;
            }
        }

    }

}
