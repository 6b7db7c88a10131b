/*
 * Reads and writes stored IP ranges for callers that pass dynamic payloads, with both methods
 * gated by the shared Authentication.isValid flag. GetIPRange loads every range through
 * IPRangeEntity and serializes the ranges as a JSON object keyed by range id. SetIPRange applies
 * three payload lists in order: inserts, then updates, then deletes. Exceptions are caught in both
 * methods and turned into a serialized object or false.
 */
using System;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using apiCore.DB.Models;

namespace apiCore.DBService
{
    public class IPRangeManagement
    {
        public async Task<object> GetIPRange(dynamic data)
        {
            Dictionary<string, IPRangeInfo> metaData = new Dictionary<string, IPRangeInfo>();

            // A rejected call returns the same empty "{}" as a store with no ranges, so callers
            // cannot tell the two apart.
            if (!Authentication.isValid)
            {
                return new JavaScriptSerializer().Serialize(metaData);
            }

            try
            {
                IList<IPRange> allIPRange = new IPRangeEntity().GetAll();

                foreach (IPRange detail in allIPRange)
                {
                    IPRangeInfo IPRangeInfo = new IPRangeInfo();
                    IPRangeInfo.startIP = detail.startIP;
                    IPRangeInfo.endIP = detail.endIP;
                    IPRangeInfo.isActive = detail.isActive;
                    // A duplicate id makes Add throw; the catch then serializes the entries
                    // gathered before it, not an empty object.
                    metaData.Add(detail.ipRangeId.ToString(), IPRangeInfo);
                }

                return new JavaScriptSerializer().Serialize(metaData);
            }
            catch
            {
                return new JavaScriptSerializer().Serialize(metaData);
            }
        }

        public async Task<object> SetIPRange(dynamic data)
        {
            if (!Authentication.isValid)
            {
                return false;
            }

            try
            {
                List<IPRange> addIPRangeList = new List<IPRange>();

                foreach (var detail in data.addIPRangeList)
                {
                    IPRange tmpIPRange = new IPRange();
                    tmpIPRange.isActive = Convert.ToBoolean(detail.isActive);
                    tmpIPRange.startIP = detail.startIP.ToString();
                    tmpIPRange.endIP = detail.endIP.ToString();

                    addIPRangeList.Add(tmpIPRange);
                }

                // Each batch is sent only when non-empty. A failing batch returns false and skips
                // the later batches, but batches already sent are not undone here.
                if (addIPRangeList.Count() != 0)
                {
                    if (!new IPRangeEntity().InsertRange(addIPRangeList).success)
                    {
                        return false;
                    }
                }


                List<IPRange> updateIPRangeList = new List<IPRange>();

                // Updates come as an object keyed by range id. For example, {"12": {"isActive":
                // false}} yields ipRangeId 12 with isActive false. Fields not named keep IPRange's
                // defaults, and unknown keys are ignored.
                foreach (KeyValuePair<string, dynamic> rangeSettings in data.updateIPRangeList)
                {
                    IPRange tmpIPRange = new IPRange();

                    tmpIPRange.ipRangeId = Convert.ToInt64(rangeSettings.Key.ToString());
                    
                    foreach (KeyValuePair<string, object> detailInfo in rangeSettings.Value)
                    {
                        switch (detailInfo.Key)
                        {
                            case "isActive":
                                tmpIPRange.isActive = Convert.ToBoolean(detailInfo.Value);
                                break;
                            case "startIP":
                                tmpIPRange.startIP = detailInfo.Value.ToString();
                                break;
                            case "endIP":
                                tmpIPRange.endIP = detailInfo.Value.ToString();
                                break;
                        }
                    }

                    updateIPRangeList.Add(tmpIPRange);
                }

                if (updateIPRangeList.Count() != 0)
                {
                    if (!new IPRangeEntity().UpdateRange(updateIPRangeList))
                    {
                        return false;
                    }
                }


                List<IPRange> deleteIPRangeList = new List<IPRange>();
                // Delete entries are id strings, and each becomes an IPRange carrying only
                // ipRangeId.
                foreach (string id in data.deleteIPRangeList)
                {
                    IPRange tmpIPRange = new IPRange();

                    tmpIPRange.ipRangeId = Convert.ToInt64(id);

                    deleteIPRangeList.Add(tmpIPRange);
                }

                if (deleteIPRangeList.Count() != 0)
                {
                    if (!new IPRangeEntity().DeleteRange(deleteIPRangeList))
                    {
                        return false;
                    }
                }
                
                return true;
            }
            catch
            {
                // A missing list in the payload or an id that does not parse as Int64 ends up
                // here, even after earlier batches were sent.
                return false;
            }
        }

        /// <summary>
        /// Gives the value shape in GetIPRange's JSON; the id lives in the dictionary key instead.
        /// </summary>
        private class IPRangeInfo
        {
            public string startIP { get; set; }
            public string endIP { get; set; }
            public bool isActive { get; set; }
        }
    }
}
