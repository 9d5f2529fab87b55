/*
 * SQLite scalar function registered as calculate_decay with one argument, turning a stored date
 * string into a weight that falls as the date ages.
 */
using System;
using System.Data.SQLite;

namespace Priberex.Merced.Core.Store.SqLite.Rdf {
    [SQLiteFunction(Name = "calculate_decay", FuncType = FunctionType.Scalar, Arguments = 1)]
    public class RdfSqLiteDecay : SQLiteFunction {
        private const double WeekDayCount = 7;
        private const double MonthDayCount = 30;

        public override object Invoke(object[] args) {
            // Non-string or unparsable arguments get the full weight of 1.
            string s = args[0] as string;
            DateTime dateTime;
            if (s != null && DateTime.TryParse(s, out dateTime)) {
                return CalculateDecay(dateTime);
            }
            return 1f;
        }

        private static float CalculateDecay(DateTime dateTime) {
            // Weights by age: under 7 days 1, under 14 days 0.9, under 21 days 0.85, under 30 days
            // 0.8, under 180 days 0.75, otherwise 0.5. So 25 days gives 0.8, 200 days gives 0.5,
            // and a future date gives negative days and weight 1.
            double days = DateTime.UtcNow.Subtract(dateTime).TotalDays;
            if (days < WeekDayCount) {
                return 1;
            }
            else if (days < WeekDayCount * 2) {
                return 0.9f;
            }
            else if (days < WeekDayCount * 3) {
                return 0.85f;
            }
            else if (days < MonthDayCount) {
                return 0.8f;
            }
            else if (days < MonthDayCount * 6) {
                return 0.75f;
            }
            else {
                return 0.5f;
            }
        }
    }
}
