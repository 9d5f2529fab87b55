/*
 * A SQLite aggregate named calculate_viterbi that scores how well two sequences, called left and
 * right, line up, given similarities between their positions. Step collects one match per valid
 * row into an Aggregate kept in contextData. Final builds a hidden Markov model in each direction.
 * In each model the observations are one side's positions, and the states are the other side's
 * positions plus one extra unknown state. Viterbi runs on negative log costs, and the best path
 * cost is turned back into a score. The two directional scores are averaged. Rows with the wrong
 * argument count or types are ignored, and a group with no valid rows returns zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Priberex.Merced.Core.Store.SqLite.Rdf
{
    [System.Data.SQLite.SQLiteFunction(FuncType = System.Data.SQLite.FunctionType.Aggregate, Name = "calculate_viterbi", Arguments = 5)]
    public class RdfSqLiteViterbi : System.Data.SQLite.SQLiteFunction
    {
        /// <summary>
        /// The lengths come from the first valid row of a group; the lengths given on later rows
        /// are ignored.
        /// </summary>
        private class Aggregate
        {
            public readonly int LeftLength;
            public readonly int RightLength;
            public readonly List<Match> Matches = new List<Match>();

            public Aggregate(int leftLength, int rightLength)
            {
                LeftLength = leftLength;
                RightLength = rightLength;
            }

            /// <summary>
            /// ToDictionary throws on duplicate keys, so a group must not hold two rows with the
            /// same left and right positions.
            /// </summary>
            public IDictionary<EmissionKey, double> GetFromLeftToRight()
            {
                return Matches.ToDictionary(
                    m => new EmissionKey(m.LeftPosition, m.RightPosition),
                    m => m.Similarity);
            }

            public IDictionary<EmissionKey, double> GetFromRightToLeft()
            {
                return Matches.ToDictionary(
                    m => new EmissionKey(m.RightPosition, m.LeftPosition),
                    m => m.Similarity);
            }
        }

        private class Match
        {
            public readonly int LeftPosition;
            public readonly int RightPosition;
            public readonly double Similarity;

            public Match(int leftPosition, int rightPosition, double similarity)
            {
                LeftPosition = leftPosition;
                RightPosition = rightPosition;
                Similarity = similarity;
            }
        }

        /// <summary>
        /// The XOR hash gives (1,2) and (2,1) the same hash code; Equals still tells them apart by
        /// field.
        /// </summary>
        private struct EmissionKey : IEquatable<EmissionKey>
        {
            public readonly int Observation;
            public readonly int State;

            public EmissionKey(int observation, int state)
            {
                Observation = observation;
                State = state;
            }

            public override int GetHashCode()
            {
                return State.GetHashCode() ^ Observation.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return obj is EmissionKey && Equals((EmissionKey)obj);
            }

            public bool Equals(EmissionKey e)
            {
                return e.State == State && e.Observation == Observation;
            }
        }

        /// <summary>
        /// Holds the transition weights A, start weights P and emission weights O. Each state
        /// dimension is stateLength+1 wide so the last index can stand for the unknown state. The
        /// weights are heuristics and are not normalised to sum to one.
        /// </summary>
        private sealed class HiddenMarkovModel
        {
            public readonly double[,] A;
            public readonly double[] P;
            public readonly double[,] O;

            public HiddenMarkovModel(
                IDictionary<EmissionKey, double> emissions,
                int observationLength,
                int stateLength)
            {
                // NOTE: The last state indicates an unknown state.
                A = new double[stateLength + 1, stateLength + 1];
                P = new double[stateLength + 1];
                O = new double[observationLength, stateLength + 1];

                // Calculate maximum state emission targeting each observation
                var max = new double[observationLength];
                for (int i = 0; i < max.Length; i++)
                {
                    max[i] = 0;
                }
                // max[i] ends up as the best similarity any real state gives observation i, with a
                // floor of 0 when it has no match.
                for (int i = 0; i < observationLength; i++)
                {
                    for (int j = 0; j < stateLength; j++)
                    {
                        double value;
                        if (emissions.TryGetValue(new EmissionKey(i, j), out value) &&
                            value > max[i])
                        {
                            max[i] = value;
                        }
                    }
                }

                // Create heuristics for emissions
                for (int i = 0; i < observationLength; i++)
                {
                    for (int j = 0; j < stateLength + 1; j++)
                    {
                        // NOTE: Unknown acts as the maximum
                        if (stateLength == j)
                        {
                            // For example, if observation i's best similarity is 0.8, the unknown
                            // state emits it with 0.2. If the best is 1, the weight is 0, its cost
                            // is infinite, and the unknown state cannot be chosen at i.
                            O[i, j] = 1 - max[i];
                        }
                        else
                        {
                            double value;
                            if (emissions.TryGetValue(new EmissionKey(i, j), out value))
                            {
                                O[i, j] = value;
                            }
                            else
                            {
                                // Pairs with no similarity row get 0.01 rather than 0, which keeps
                                // their negative log cost finite at about 4.6.
                                O[i, j] = 0.01;
                            }
                        }
                    }
                }

                // Create heuristics for transition to state 
                for (int i = 0; i < stateLength + 1; i++)
                {
                    for (int j = 0; j < stateLength + 1; j++)
                    {
                        // NOTE: We check last state repsectively because it's not a real state (where observations come in)
                        if (i == stateLength || j == stateLength)
                        {
                            A[i, j] = 0.5;
                        }
                        else
                        {
                            // Favours moving forward by one position. For example, i=2, j=3 gives
                            // |0| and weight 1.0; i=2, j=2 gives 0.9; i=3, j=2 gives 0.8. Any
                            // distance of 5 or more is held at the floor of 0.5.
                            A[i, j] = Math.Max(1 - (Math.Abs(i - j + 1) * 0.1), 0.5);
                        }
                    }
                }

                // Create heuristic for start
                for (int i = 0; i < stateLength + 1; i++)
                {
                    // The unknown state starts at 0.5. Real states start at 1.0 for position 0 and
                    // lose 0.1 per position, for example 0.7 at position 3, down to a floor of 0.5
                    // from position 5 on.
                    if (i == stateLength)
                    {
                        P[i] = 0.5;
                    }
                    else
                    {
                        // First observation will more likely emit a state at position zero (offset context to find emission)
                        P[i] = Math.Max(1 - (i * 0.1), 0.5);
                    }
                }
            }
        }

        /// <summary>
        /// SQLite passes integers as long and reals as double. A row counts only if it has exactly
        /// five arguments, with left position, left length, right position and right length as
        /// integers and the similarity as a real.
        /// </summary>
        public override void Step(object[] args, int stepNumber, ref object contextData)
        {
            if (args.Length == 5
                && args[0] != null && args[0] is long
                && args[1] != null && args[1] is long
                && args[2] != null && args[2] is long
                && args[3] != null && args[3] is long
                && args[4] != null && args[4] is double)
            {
                var leftPosition = (int)((long)args[0]);
                var leftLength = (int)((long)args[1]);
                var rightPosition = (int)((long)args[2]);
                var rightLength = (int)((long)args[3]);
                var similarity = (double)args[4];

                // NOTE: We are about to run two Viterbi pieces, one left-to-right (i.e. entity to text) and
                // the opposite, so we need to store length data for both operations
                var aggregate = contextData as Aggregate;
                // The first valid row of a group creates the Aggregate and stores it back through
                // the ref parameter, so later calls in the same group add to it.
                if (aggregate == null)
                {
                    aggregate = new Aggregate(leftLength, rightLength);
                    contextData = aggregate;
                }

                aggregate.Matches.Add(new Match(leftPosition, rightPosition, similarity));
            }
        }

        public override object Final(object contextData)
        {
            var aggregate = contextData as Aggregate;
            // Runs Viterbi once with left positions as observations and once with right positions
            // as observations, swapping the length arguments to match.
            if (aggregate != null && aggregate.Matches.Count != 0)
            {
                var first = CalculateViterbi(
                    aggregate.GetFromLeftToRight(),
                    aggregate.LeftLength,
                    aggregate.RightLength);
                var second = CalculateViterbi(
                    aggregate.GetFromRightToLeft(),
                    aggregate.RightLength,
                    aggregate.LeftLength);
                // NOTE: Average similarities in both directions to yield value between [0,1]
                return (first + second) / 2;
            }

            // A group whose rows all failed the type check, or that had no rows, gets zero.
            return 0.0f;
        }

        // NOTE: See http://en.wikipedia.org/wiki/Viterbi_algorithm
        private static double CalculateViterbi(
            IDictionary<EmissionKey, double> emissions,
            int observationLength,
            int stateLength)
        {
            // Costs are negative logs, so finding the least total cost is the same as finding the
            // path with the greatest product of start, transition and emission weights.
            var hmm = new HiddenMarkovModel(emissions, observationLength, stateLength);

            // delta[t,s] is the least cost of any path that is in state s at observation t;
            // psy[t,s] is the previous state on that path.
            var delta = new double[observationLength, hmm.P.Length];
            var psy = new int[observationLength, hmm.P.Length];
            var path = new int[observationLength];

            // 1/3. Initialization
            int i, j;
            // The first observation's cost for each state is its start cost plus its emission
            // cost.
            for (i = 0; i < hmm.P.Length; i++)
            {
                delta[0, i] = -Math.Log(hmm.P[i]) - Math.Log(hmm.O[0, i]);
                psy[0, i] = 0;
            }

            // 2/3. Recursion
            int jp, ip;
            // The same index serves as both the observation and the delta row, so ip is always
            // equal to jp.
            for (jp = 1; jp < observationLength; jp++)
            {
                ip = jp;
                for (i = 0; i < hmm.P.Length; i++)
                {
                    // Arguments line up as obs=ip, ip=jp and jp=i: the callee's jp parameter is
                    // the target state, and both its obs and ip are the time index.
                    CalculateStep(hmm, ip, jp, i, delta, psy);
                }
            }

            // 3/3. Termination
            var P = double.MaxValue;
            // Picks the state with the least final cost; the strict comparison keeps the lowest
            // index when costs are tied.
            for (j = 0; j < hmm.P.Length; j++)
            {
                var tau = delta[observationLength - 1, j];
                if (P > tau)
                {
                    P = tau;
                    path[observationLength - 1] = j;
                }
            }

            // Turns the least cost back into the log of the best path's weight product.
            P = -P;

            // Get path
            for (i = observationLength - 2; i >= 0; i--)
            {
                path[i] = psy[i + 1, path[i + 1]];
            }

            // Same as exp(P); for example, a least cost of 1.2 gives about 0.30.
            return Math.Pow(Math.E, P);
        }

        /// <summary>
        /// For target state jp at time ip, it picks the previous state with the least earlier cost
        /// plus transition cost, keeping the lowest index on ties, and then adds the emission cost
        /// of observation obs.
        /// </summary>
        private static void CalculateStep(HiddenMarkovModel hmm, int obs, int ip, int jp, double[,] delta, int[,] psy)
        {
            double min = double.MaxValue;
            int index = 0;
            for (int i = 0; i < hmm.P.Length; i++)
            {
                var val = delta[ip - 1, i] - Math.Log(hmm.A[i, jp]);
                if (min > val)
                {
                    min = val;
                    index = i;
                }
            }

            // Stores the best cost and its back pointer for this time step and state.
            delta[ip, jp] = min - Math.Log(hmm.O[obs, jp]);
            psy[ip, jp] = index;
        }
    }
}
