/*
 * Computes a delay in integer units that starts at a minimum and rises toward a maximum as the
 * call count grows, following an ease-out curve. The delay before calls and the delay between
 * calls have separate bounds but share the call count and the ease-in coefficient. All bounds
 * default to 0, so every delay is 0 until they are set.
 */
using System; 

namespace Priberex.Merced.Outlook.Utilities
{
    public class ExponentialThrottler : ThrottlerBase
    {
        private double _easeInCoefficient = CallCounterEaseInCoefficientDefault;

        private int _minimumDelayBefore;
        private int _maximumDelayBefore;
        private int _minimumDelayBetween;
        private int _maximumDelayBetween;

        private const int MinimumDelayBeforeRequestsDefault = 0;
        private const int MaximumDelayBeforeRequestsDefault = 0;
        private const int MinimumDelayBetweenRequestsDefault = 0;
        private const int MaximumDelayBetweenRequestsDefault = 0;
        /// <summary>
        /// A larger coefficient makes the delay approach its maximum after fewer calls.
        /// </summary>
        private const double CallCounterEaseInCoefficientDefault = 0.01;

        public ExponentialThrottler()
            : base()
        {}

        public override int CalculateDelayBeforeCalls()
        {
            return CalculateDelay(
                MinimumDelayBeforeCalls, 
                MaximumDelayBeforeCalls,  
                CallCount, 
                CallCounterEaseInCoefficient);
        }

        public override int CalculateDelayBetweenCalls()
        {
            return CalculateDelay(
                MinimumDelayBetweenCalls, 
                MaximumDelayBetweenCalls, 
                CallCount, 
                CallCounterEaseInCoefficient);
        }

        /// <summary>
        /// Worked example: min 0, max 1000, counter 200 and coefficient 0.01 give c = 2, exponent
        /// -1, 2^-1 = 0.5 and ease 0.5, so the result is 0 + 500 = 500. At counter 0 the ease is 0
        /// and the result is the minimum. As the counter grows the result nears the maximum, and
        /// the int cast truncates toward zero.
        /// </summary>
        private static int CalculateDelay(
            int minimum,
            int maximum,
            ulong counter,
            double easeInCoefficient)
        {
            double c = easeInCoefficient * counter;

            /* 
             E = 1 - (b^(-0.5*(kx))) :

            http://math.stackexchange.com/questions/161250/ease-in-and-ease-out-function

            use b = 2, k = 1 for ease-out
            */

            const double b = 2;

            double exp = -0.5 * c;
            double pow = Math.Pow(b, exp);
            double easeOut = 1 - pow;

            double range = (double)(maximum - minimum);
            double scaledRange = range * easeOut;

            double unsnapped = minimum + scaledRange;
            int snapped = (int)unsnapped;

            return snapped;
        }


        public int MinimumDelayBeforeCalls
        {
            get { return _minimumDelayBefore; }
            set { _minimumDelayBefore = value; }
        }

        public int MaximumDelayBeforeCalls
        {
            get { return _maximumDelayBefore; }
            set { _maximumDelayBefore = value; }
        }

        public int MinimumDelayBetweenCalls
        {
            get { return _minimumDelayBetween; }
            set { _minimumDelayBetween = value; }
        }

        public int MaximumDelayBetweenCalls
        {
            get { return _maximumDelayBetween; }
            set { _maximumDelayBetween = value; }
        }

        public double CallCounterEaseInCoefficient
        {
            get { return _easeInCoefficient; }
            set { _easeInCoefficient = value; }
        }
    }
}
