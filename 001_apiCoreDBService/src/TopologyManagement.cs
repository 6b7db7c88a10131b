/*
 * Replaces and reads the stored topology layout of one group: nodes with a name and an x/y
 * position, and edges with a link and two port names. UpdateTopologyLayout fetches the group's
 * current rows, builds new rows from the dynamic payload, deletes the old rows and inserts the new
 * ones. GetUserLayouts returns the group's rows wrapped in one object. Both methods check
 * Authentication.isValid first, and both return the exception text when anything throws, so a
 * caller may get a string in place of a bool or a layout.
 */
using apiCore.DB.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace apiCore.DBService
{
    public class TopologyManagement
    {
        public async Task<object> UpdateTopologyLayout(dynamic data)
        {
            if (!Authentication.isValid)
                return false;
            try
            {
                if (data.nodes == null)
                    return false;
                // The current rows are fetched here only so they can be passed to DeleteRange
                // later.
                List<TopologyNodes> nodes = new TopologyNodesEntity().GetByGroupId((Int64)(Convert.ToInt64(data.groupId)));
                List<TopologyEdges> edges = new TopologyEdgesEntity().GetByGroupId((Int64)(Convert.ToInt64(data.groupId)));
                // The id is converted to Int64 and then widened to double, and that double is set
                // as groupId on every new node and edge.
                double groupId = (Int64)(Convert.ToInt64(data.groupId));
                List<TopologyNodes> tempNodeList = new List<TopologyNodes>();
                List<TopologyEdges> tempEdgeList = new List<TopologyEdges>();
                // data.nodes must expose Length, and each element must carry name, x and y; a
                // failed cast jumps to the catch before anything is deleted.
                for (int i = 0; i < data.nodes.Length; i++)
                {
                    TopologyNodes tempNode = new TopologyNodes();
                    tempNode.name = (String)(data.nodes[i].name);
                    tempNode.groupId = groupId;
                    tempNode.x = (double)(data.nodes[i].x);
                    tempNode.y = (double)(data.nodes[i].y);
                    tempNodeList.Add(tempNode);
                }

                // data.edges is read without a null check; a missing edges field throws here, the
                // error text is returned and the stored layout is kept.
                for (int a = 0; a < data.edges.Length; a++)
                {
                    TopologyEdges tempEdge = new TopologyEdges();
                    tempEdge.link = (String)(data.edges[a].link);
                    tempEdge.portName = (String)(data.edges[a].portName);
                    tempEdge.groupId = groupId;
                    tempEdge.remotePortName = (String)(data.edges[a].remotePortName);
                    tempEdgeList.Add(tempEdge);
                }

                // Existing nodes and edges are deleted only once the new ones are built, so an
                // exception while reading data.nodes or data.edges above leaves the layout as it was.
                if (nodes.Count() != 0)
                {
                    new TopologyNodesEntity().DeleteRange(nodes);
                }

                if (edges.Count() != 0)
                {
                    new TopologyEdgesEntity().DeleteRange(edges);
                }

                // With &&, the edge insert runs only when the node insert reports success.
                return new TopologyNodesEntity().InsertRange(tempNodeList).success && new TopologyEdgesEntity().InsertRange(tempEdgeList).success;
            }
            catch (Exception exp)
            {
                // The error text is returned where success would return a bool.
                return exp.ToString();
            }
        }
        /// <summary>
        /// Pairs the two lists so the caller receives nodes and edges together in one result.
        /// </summary>
        private class TopologyUserLayout { // Custom Object
            public List<TopologyNodes> nodes { get; set; }
            public List<TopologyEdges> edges { get; set; }
        }
        public async Task<object> GetUserLayouts(dynamic data) {
            // An invalid session gives null here, while UpdateTopologyLayout gives false.
            if (!Authentication.isValid)
                return null;
            try
            {
                List<TopologyNodes> tempNodeList = new TopologyNodesEntity().GetByGroupId((Int64)(Convert.ToInt64(data.groupId)));
                List<TopologyEdges> tempEdgeList = new TopologyEdgesEntity().GetByGroupId((Int64)(Convert.ToInt64(data.groupId)));
                TopologyUserLayout topologyUserLayout = new TopologyUserLayout();
                topologyUserLayout.nodes = tempNodeList;
                topologyUserLayout.edges = tempEdgeList;
                return topologyUserLayout;
            }
            catch (Exception exp)
            {
                return exp.ToString();
            }
        }
    }
}
