/*
 * Assigns an integer level to each connection, and connections that share a source always get the
 * same level. DoConnectionsComposing sorts the connections by source and then destination and
 * groups them by source. It then fills a crossing matrix for every pair of groups using
 * countIntersections. From that matrix it derives how many groups should be placed before each
 * one, places the groups one at a time, choosing among the unblocked ones with
 * IsConnectionMorePreferable, and gives each group the lowest level its already placed neighbours
 * allow. The levels are written back in the order of the input list.
 */
using WelreVio.Controls.ProgramEditor.ConnectionLines;
using System.Collections.Generic;
namespace WelreVio.Controls.ProgramEditor
{
    public class ConnectionsComposer : IConnectionsComposer
    {
        internal ConnectionsComposer()
        {

        }

        /// <summary>
        /// Pairs a connection's endpoints with its position in the input list, so the list can be
        /// sorted by endpoints and each result can still be traced back to its slot. CompareTo
        /// orders by source and then by destination and ignores index, while Equals also compares
        /// index. Two connections with the same endpoints therefore sort as equal but are not
        /// Equal; either way they end up in the same group.
        /// </summary>
        private struct ConnectionExtendedYYDescription : System.IEquatable<ConnectionsComposer.ConnectionExtendedYYDescription>, System.IComparable<ConnectionsComposer.ConnectionExtendedYYDescription>
        {
            public readonly int sourceIndex;

            public readonly int destinationIndex;

            /// <summary>
            /// Position of the connection in the list given to DoConnectionsComposing; used at the
            /// end to write the level into the matching slot of the result.
            /// </summary>
            public readonly int index;

            public ConnectionExtendedYYDescription(ConnectionYYDescription connection, int index)
            {
                this.sourceIndex = connection.sourceIndex;
                this.destinationIndex = connection.destinationIndex;
                this.index = index;
            }

            /// <summary>
            /// Returns -1, 0 or 1, comparing source first and destination second. Example: (2→5)
            /// sorts before (3→1) because 2 &lt; 3, and (2→4) sorts before (2→5) because the
            /// sources tie and 4 &lt; 5.
            /// </summary>
            public int CompareTo(ConnectionsComposer.ConnectionExtendedYYDescription other)
            {
                int result;
                if (this.sourceIndex == other.sourceIndex)
                {
                    if (this.destinationIndex < other.destinationIndex)
                    {
                        result = -1;
                    }
                    else
                    {
                        if (this.destinationIndex > other.destinationIndex)
                        {
                            result = 1;
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                }
                else
                {
                    if (this.sourceIndex < other.sourceIndex)
                    {
                        result = -1;
                    }
                    else
                    {
                        result = 1;
                    }
                }
                return result;
            }

            public override bool Equals(object obj)
            {
                if (!(obj is ConnectionsComposer.ConnectionExtendedYYDescription))
                {
                    return false;
                }
                ConnectionsComposer.ConnectionExtendedYYDescription other=(ConnectionsComposer.ConnectionExtendedYYDescription)obj;
                return Equals(other);
            }

            public bool Equals(ConnectionsComposer.ConnectionExtendedYYDescription other)
            {
                return sourceIndex == other.sourceIndex && destinationIndex == other.destinationIndex && index == other.index;
            }

            /// <summary>
            /// Combines only the endpoints; values that are Equal share both endpoints, so they
            /// also share this hash.
            /// </summary>
            public override int GetHashCode()
            {
                return this.sourceIndex ^ this.destinationIndex;
            }

            public override string ToString()
            {
                return "ConnectionExtendedYYDescription";
            }
        }

        


        /// <summary>
        /// One destination within a source group, kept together with the input position of its
        /// connection.
        /// </summary>
        private struct ConnectionDestination
        {
            public int destination;

            public int index;

            public ConnectionDestination(int destination, int index)
            {
                this.destination = destination;
                this.index = index;
            }
        }

        /// <summary>
        /// Inclusive on both ends; when right is below left, no x is in range.
        /// </summary>
        private static bool isInRange(int x, int left, int right)
        {
            return left <= x && x <= right;
        }

        /// <summary>
        /// Counts how many points of the second group (its source and its destinations) fall inside
        /// the span of the first group, which runs from the first group's source to its last,
        /// largest destination. Both destination lists must be non-empty and sorted ascending, as
        /// DoConnectionsComposing builds them. Example: with first 0→[3] and second 1→[2] the
        /// result is 2, because source 1 and destination 2 both lie in 0..3. Swapped, with first
        /// 1→[2] and second 0→[3], the result is 0, because neither 0 nor 3 lies in 1..2.
        /// </summary>
        private static int countIntersections(int fstConnectionSource, List<ConnectionsComposer.ConnectionDestination> fstConnectionDestinations, int sndConnectionSource, List<ConnectionsComposer.ConnectionDestination> sndConnectionDestinations)
        {
            int count = 0;
            int fstEnd = fstConnectionDestinations[fstConnectionDestinations.Count - 1].destination;
            int sndEnd = sndConnectionDestinations[sndConnectionDestinations.Count - 1].destination;
            // A first group whose first destination equals its own source counts once more when
            // that source lies within the second group's span.
            if (fstConnectionDestinations[0].destination == fstConnectionSource && ConnectionsComposer.isInRange(fstConnectionSource, sndConnectionSource, sndEnd))
            {
                count++;
            }
            if (ConnectionsComposer.isInRange(sndConnectionSource, fstConnectionSource, fstEnd))
            {
                count++;
            }
            // Destinations equal to the second group's source are skipped, because that point is
            // already covered by the source check above.
            for (int i = 0; i < sndConnectionDestinations.Count; i++)
            {
                if (sndConnectionDestinations[i].destination != sndConnectionSource && ConnectionsComposer.isInRange(sndConnectionDestinations[i].destination, fstConnectionSource, fstEnd))
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Span of a group from its source to its last destination; the destinations are sorted, so
        /// this is the largest destination minus the source. Example: source 2 with destinations
        /// [4, 7] gives 5.
        /// </summary>
        private static int ConnectionLength(int index, List<int> connectionSource, List<List<ConnectionsComposer.ConnectionDestination>> connectionDestinations)
        {
            return connectionDestinations[index][connectionDestinations[index].Count - 1].destination - connectionSource[index];
        }

        /// <summary>
        /// Returns true when candidate should replace original. A shorter span wins; on equal
        /// spans, more destinations win; on equal counts, the smaller source wins. Example: with
        /// spans 3 and 3 and counts 2 and 1, the group with 2 destinations wins.
        /// </summary>
        private static bool IsConnectionMorePreferable(int originalIndex, int candidateIndex, List<int> connectionSource, List<List<ConnectionsComposer.ConnectionDestination>> connectionDestinations)
        {
            int originalLength = ConnectionsComposer.ConnectionLength(originalIndex, connectionSource, connectionDestinations);
            int originalCount = connectionDestinations[originalIndex].Count;
            int candidateLength = ConnectionsComposer.ConnectionLength(candidateIndex, connectionSource, connectionDestinations);
            int candidateCount = connectionDestinations[candidateIndex].Count;
            return candidateLength < originalLength || (candidateLength == originalLength && (candidateCount > originalCount || (candidateCount == originalCount && connectionSource[candidateIndex] < connectionSource[originalIndex])));
        }

        public List<int> DoConnectionsComposing(List<ConnectionYYDescription> connections)
        {

            
            // A null list gives null and an empty list gives an empty result; otherwise the result
            // has one level per input connection, in input order.
            if (connections != null)
            {
                if (connections.Count == 0)
                {
                    return new List<int>();
                }
                System.Collections.Generic.List<int> sources = new System.Collections.Generic.List<int>();
                System.Collections.Generic.List<System.Collections.Generic.List<ConnectionsComposer.ConnectionDestination>> destinations = new System.Collections.Generic.List<System.Collections.Generic.List<ConnectionsComposer.ConnectionDestination>>();
                System.Collections.Generic.List<ConnectionsComposer.ConnectionExtendedYYDescription> sortedConnections = new System.Collections.Generic.List<ConnectionsComposer.ConnectionExtendedYYDescription>();
                for (int i = 0; i < connections.Count; i++)
                {
                    sortedConnections.Add(new ConnectionsComposer.ConnectionExtendedYYDescription(connections[i], i));
                }
                // Sorting puts equal sources next to each other, so the loop below can group them
                // in one pass. It also leaves each group's destinations ascending, as
                // countIntersections and ConnectionLength expect.
                sortedConnections.Sort();
                // sources[g] and destinations[g] describe group g. A new group opens whenever the
                // source differs from the previous sorted entry, so sources ends up ascending and
                // distinct.
                int lastSource = int.MinValue;
                int groupCount = 0;
                for (int j = 0; j < sortedConnections.Count; j++)
                {
                    if (sortedConnections[j].sourceIndex != lastSource)
                    {
                        sources.Add(sortedConnections[j].sourceIndex);
                        lastSource = sortedConnections[j].sourceIndex;
                        groupCount++;
                        destinations.Add(new System.Collections.Generic.List<ConnectionsComposer.ConnectionDestination>());
                    }
                    destinations[groupCount - 1].Add(new ConnectionsComposer.ConnectionDestination(sortedConnections[j].destinationIndex, sortedConnections[j].index));
                }
                List<int> zeros = new List<int>();
                for (int k = 0; k < groupCount; k++)
                {
                    zeros.Add(0);
                }
                // precedenceCounts[g] counts the groups that should be placed before g;
                // intersections[a][b] is countIntersections with a as the first group and b as the
                // second.
                List<int> precedenceCounts = new List<int>(zeros);
                List<List<int>> intersections = new List<List<int>>();
                for (int l = 0; l < groupCount; l++)
                {
                    intersections.Add(new System.Collections.Generic.List<int>(zeros));
                }
                for (int first = 0; first < groupCount; first++)
                {
                    for (int second = first + 1; second < groupCount; second++)
                    {
                        intersections[first][second] = ConnectionsComposer.countIntersections(sources[first], destinations[first], sources[second], destinations[second]);
                        intersections[second][first] = ConnectionsComposer.countIntersections(sources[second], destinations[second], sources[first], destinations[first]);
                        // The group with the lower count against the other is placed first, so the
                        // other group's count rises; equal counts add no order between the two.
                        // Example: groups 0→[3] and 1→[2] give intersections[0][1] = 2 and
                        // intersections[1][0] = 0, so group 0 must wait for group 1.
                        if (intersections[first][second] < intersections[second][first])
                        {
                            precedenceCounts[second] = precedenceCounts[second] + 1;
                        }
                        else if (intersections[second][first] < intersections[first][second])
                        {
                            precedenceCounts[first] = precedenceCounts[first] + 1;
                        }
                    }
                }
                // ready holds groups whose predecessors are all placed, pending holds groups still
                // waiting, and placed holds the groups already given a level, in placement order.
                List<int> ready = new List<int>();
                List<int> pending = new List<int>();
                List<int> placed = new List<int>();
                for (int n = 0; n < groupCount; n++)
                {
                    if (precedenceCounts[n] == 0)
                    {
                        ready.Add(n);
                    }
                    else
                    {
                        pending.Add(n);
                    }
                }
                List<int> levels = new List<int>(zeros);
                // Each pass places exactly one group, so after groupCount passes every group has a
                // level.
                for (int step = 0; step < groupCount; step++)
                {
                    int chosen = int.MinValue;
                    // Among the ready groups, the one IsConnectionMorePreferable ranks highest is
                    // chosen, and ties keep the earlier entry.
                    if (ready.Count > 0)
                    {
                        int best = 0;
                        for (int c = 1; c < ready.Count; c++)
                        {
                            int candidate = ready[c];
                            if (ConnectionsComposer.IsConnectionMorePreferable(ready[best], candidate, sources, destinations))
                            {
                                best = c;
                            }
                        }
                        chosen = ready[best];
                        ready.RemoveAt(best);
                    }
                    else
                    {
                        // With no group ready, the remaining pending groups are waiting on each
                        // other; the most preferable of them is placed anyway so the loop still
                        // advances.
                        int best = 0;
                        for (int c = 1; c < pending.Count; c++)
                        {
                            int candidate = pending[c];
                            if (ConnectionsComposer.IsConnectionMorePreferable(pending[best], candidate, sources, destinations))
                            {
                                best = c;
                            }
                        }
                        chosen = pending[best];
                        pending.RemoveAt(best);
                    }
                    List<int> blockedLevels = new List<int>();
                    int level = 0;
                    // A placed group that precedes the chosen one pushes the chosen level above
                    // its own. A placed group with no order relative to the chosen one, but with
                    // at least one crossing in either direction, marks its level as one to avoid.
                    for (int p = 0; p < placed.Count; p++)
                    {
                        int placedGroup = placed[p];
                        if (intersections[placedGroup][chosen] < intersections[chosen][placedGroup])
                        {
                            level = System.Math.Max(level, levels[placedGroup] + 1);
                        }
                        else
                        {
                            if (intersections[placedGroup][chosen] > 0 || intersections[chosen][placedGroup] > 0)
                            {
                                blockedLevels.Add(levels[placedGroup]);
                            }
                        }
                    }
                    // Sorted ascending, the blocked levels can be stepped over in one scan.
                    // Example: level 0 with blocked levels [0, 1, 3] becomes 1, then 2, and stays
                    // at 2 because 3 differs.
                    blockedLevels.Sort();
                    for (int q = 0; q < blockedLevels.Count; q++)
                    {
                        if (level == blockedLevels[q])
                        {
                            level++;
                        }
                    }
                    levels[chosen] = level;
                    placed.Add(chosen);
                    // Placing a group releases the pending groups it precedes. A group whose count
                    // reaches zero moves to ready, and r is stepped back so the entry that slides
                    // into slot r is not skipped. Continuing the example: placing group 1 at level
                    // 0 releases group 0, which then gets level 1 because group 1 precedes it.
                    for (int r = 0; r < pending.Count; r++)
                    {
                        int pendingGroup = pending[r];
                        if (intersections[chosen][pendingGroup] < intersections[pendingGroup][chosen])
                        {
                            precedenceCounts[pendingGroup] = precedenceCounts[pendingGroup] - 1;
                            if (precedenceCounts[pendingGroup] <= 0)
                            {
                                ready.Add(pendingGroup);
                                pending.RemoveAt(r);
                                r--;
                            }
                        }
                    }
                }
                // Every connection in a group takes the group's level, written at its original
                // input position.
                System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();
                for (int s = 0; s < connections.Count; s++)
                {
                    result.Add(0);
                }
                for (int group = 0; group < sources.Count; group++)
                {
                    for (int d = 0; d < destinations[group].Count; d++)
                    {
                        result[destinations[group][d].index] = levels[group];
                    }
                }
                return result;
            }
            return null;
        }
    }
}
