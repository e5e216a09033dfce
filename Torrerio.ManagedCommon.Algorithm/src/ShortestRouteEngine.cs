/*
 * Finds the cheapest route from one location to every other over directed, weighted connections,
 * in Dijkstra's manner. Locations and connections are plain lists that the caller sets.
 * CalculateMinCost builds a Route per location, holding a cost and the chain of connections taken,
 * then repeatedly settles the cheapest unsettled location and relaxes the connections leaving it.
 * Locations are matched by reference, since Location does not override equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrerio.ManagedCommon.Algorithm
{
    public class ShortestRouteEngine
    {
        private List<Connection> _connections;
        private List<Location> _locations;
 
        public ShortestRouteEngine()
        {
            _connections = new List<Connection>();
            _locations = new List<Location>();
         }

        public List<Location> Locations
        {
            get { return _locations; }
            set { _locations = value; }
         }

        public List<Connection> Connections
        {
            get { return _connections; }
            set { _connections = value; }
         }

      
        /// <summary>
        /// _startLocation and every endpoint of a connection must be in Locations, or the
        /// dictionary lookups throw. A location listed twice makes Add throw.
        /// </summary>
        public Dictionary<Location, Route> CalculateMinCost(Location _startLocation)
        {
            Dictionary<Location, Route> dicMinimumCost = new Dictionary<Location, Route>();

           
             List<Location> ProcessedNode = new List<Location>();

            foreach (Location location in _locations)
           {
                dicMinimumCost.Add(location, new Route(location.Identifier));
           }

           // With an empty Locations list, this lookup throws.
           dicMinimumCost[_startLocation].Cost = 0;


                while (ProcessedNode.Count != _locations.Count)
                {
                    
                    // Re-sorts all routes by cost on every round, settled or not, then picks the
                    // first unsettled one, so n locations cost n sorts.
                    List<Location> dicAscendingSortedList = (from s in dicMinimumCost orderby s.Value.Cost select s.Key).ToList();

                    Location _locationToProcess = null;

                    foreach (Location location in dicAscendingSortedList)
                   {
                       // Settled locations are skipped. Unreached costs sort last, so reaching one
                       // means every remaining location is unreachable, and the result is returned
                       // with their costs still at Int32.MaxValue.
                       if (!ProcessedNode.Contains(location))
                       {
                            // if the cost to reach the location is 
                           // 2147483647, this means that there is no way to reach the location
                            if (dicMinimumCost[location].Cost == System.Int32.MaxValue)
                                return dicMinimumCost;
                            _locationToProcess = location;
                           break;
                       }
                    }

                   // Connections are one-way, and only those whose A is the settled location are
                   // relaxed.
                   IEnumerable<Connection> outgoingConnections = _connections.Where(c => c.A == _locationToProcess);

                    foreach (Connection connection in outgoingConnections)
                    {
                        // A's cost is finite here because of the early return above. With A at
                        // cost 1 and a connection weight of 1, a B costing 3 drops to 2.
                        if (dicMinimumCost[connection.B].Cost > connection.Weight + dicMinimumCost[connection.A].Cost)
                    {
                        // the route of location B becomes a copy of the route of A
                        dicMinimumCost[connection.B].Connections = dicMinimumCost[connection.A].Connections.ToList();

                        // The copy gets the new connection appended, so B's route lists
                        // connections from the start in travel order, and A's list stays
                        // untouched.
                        dicMinimumCost[connection.B].Connections.Add(connection);

                        dicMinimumCost[connection.B].Cost = connection.Weight + dicMinimumCost[connection.A].Cost;
                    }
                }

                    ProcessedNode.Add(_locationToProcess);

            }

            return dicMinimumCost;

        }



      
        /// <summary>
        /// Cost starts at Int32.MaxValue to mean unreached, and _identifier only feeds ToString.
        /// </summary>
        public class Route
        {
            private int _cost;
            private List<Connection> _connections;
            private string _identifier;

            public Route(string _identifier)
            {
                _cost = System.Int32.MaxValue;
                _connections = new List<Connection>();
                this._identifier = _identifier;
            }
            public List<Connection> Connections
            {
                get { return _connections; }
                set { _connections = value; }
            }

            public int Cost
            {
                get { return _cost; }
                set { _cost = value; }
            }
            public override string ToString()
            {
                return "Id:" + _identifier + " Cost:" + Cost;
            }
        }



        public class Location
        {
            private string _identifier;

            public Location() { }

            public string Identifier
            {
                get { return _identifier; }
                set { _identifier = value; }
            }

            public override string ToString()
            {
                return _identifier;
            }
        }

        /// <summary>
        /// Selected is not read by CalculateMinCost.
        /// </summary>
        public class Connection
        {
            public bool Selected
            {
                get { return selected; }
                set { selected = value; }
            }

            Location _a;
            Location _b;
            int _weight;
            bool selected = false;

            public Connection(Location a, Location b, int weight)
            {
                _a = a;
                _b = b;
                _weight = weight;
            }

            public Location B
            {
                get { return _b; }
                set { _b = value; }
            }

            public Location A
            {
                get { return _a; }
                set { _a = value; }
            }

            public int Weight
            {
                get { return _weight; }
                set { _weight = value; }
            }
        }
    }
}
//end namespace
