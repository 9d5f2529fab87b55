/*
 * Helpers for subclasses to create, fill and read IDbCommand parameters and result values,
 * converting Identity to and from byte arrays at the boundary. The Build methods create named
 * parameters and attach them to the command. The Continue methods then set values on parameters
 * already built, so one command can be run again with fresh values. ReadValue maps a scalar or a
 * record column to T, turning null or DBNull into default(T).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Priberex.Merced.Core.Store.SqLite
{
    public class SqLiteBase
    {
        //
        // protected static methods
        //
        protected static IDbDataParameter BuildParameter(IDbCommand command, string name)
        {
            var parameter = command.GuardedCreateParameter();
            parameter.ParameterName = name;
            command.GuardedAddParameter(parameter);
            return parameter;
        }

        protected static IDbDataParameter BuildParameter<T>(IDbCommand command, string name, T value)
        {
            // Attaches the parameter first and then sets its value through ContinueParameter, so
            // an Identity value is stored as bytes.
            return ContinueParameter(BuildParameter(command, name), value);
        }

        /// <summary>
        /// Creates and attaches two parameters, named from names.Value0 and then names.Value1,
        /// without values; ContinueTupleParameters relies on this order to fill them.
        /// </summary>
        protected static IEnumerable<IDbDataParameter> BuildParameters<T0, T1>(IDbCommand command, Tuple<string, string> names)
        {
            var parameters = new IDbDataParameter[2];
            parameters[0] = command.GuardedCreateParameter();
            parameters[0].ParameterName = names.Value0;
            command.GuardedAddParameter(parameters[0]);

            parameters[1] = command.GuardedCreateParameter();
            parameters[1].ParameterName = names.Value1;
            command.GuardedAddParameter(parameters[1]);

            return parameters;
        }

        protected static IDbDataParameter BuildNullParameter(IDbCommand command, string name)
        {
            var parameter = BuildParameter(command, name);
            parameter.Value = DBNull.Value;
            return parameter;
        }

        protected static IDbDataParameter ContinueNullParameter(IDbDataParameter parameter)
        {
            parameter.Value = DBNull.Value;
            return parameter;
        }

        protected static IDbDataParameter ContinueParameter<T>(IDbDataParameter parameter, T value)
        {
            // Identity values are written as the bytes from ToBytes; any other type is assigned as
            // it is, so it must be a type the provider accepts.
            if (typeof(T) == typeof(Identity))
            {
                parameter.Value = ((Identity)(object)value).ToBytes();
            }
            else
            {
                parameter.Value = value;
            }
            return parameter;
        }

        protected static IEnumerable<IDbDataParameter> ContinueParameters<T>(IEnumerable<IDbDataParameter> parameters, T value)
        {
            // Gives every non-null parameter in the sequence the same value; null entries are
            // skipped.
            foreach (var parameter in parameters)
            {
                if (parameter != null) // hack: hack for the null consistency predicate key
                {
                    ContinueParameter<T>(parameter, value);
                }
            }
            return parameters;
        }
        protected static IEnumerable<IDbDataParameter> ContinueTupleParameters<T0, T1>(IEnumerable<IDbDataParameter> parameters, Tuple<T0, T1> value)
        {
            // Materializes the sequence so that the first element gets value.Value0 and the second
            // gets value.Value1; a sequence with fewer than two parameters throws on indexing.
            var parameterArray = parameters.ToArray();
            ContinueParameter(parameterArray[0], value.Value0);
            ContinueParameter(parameterArray[1], value.Value1);
            return parameters;
        }

        protected static T ReadValue<T>(Object scalar)
        {
            // A null scalar yields default(T); an Identity is rebuilt from the scalar cast to a
            // byte array, and any other type is unboxed directly.
            if (scalar != null)
            {
                if (typeof(T) == typeof(Identity))
                {
                    return (T) (object)Identity.FromBytes((byte[])scalar);
                }
                return (T)scalar;
            }
            return default(T);
        }

        protected static T ReadValue<T>(IDataRecord record, int i)
        {
            if (record.GuardedIsDBNull(i))
            {
                return default(T);
            }

            if (typeof(T) == typeof(Identity))
            {
                // The first call, with a null buffer, returns the column's byte length; that
                // length sizes the array the second call fills.
                var bytes = new byte[record.GuardedGetBytes(i, 0, null, 0, 0)];
                record.GuardedGetBytes(i, 0, bytes, 0, bytes.Length);
                return (T)(object)Identity.FromBytes(bytes);
            }

            if (typeof(T) == typeof(int))
            {
                return (T)(object)record.GuardedGetInt32(i);
            }

            if (typeof(T) == typeof(long))
            {
                return (T)(object)record.GuardedGetInt64(i);
            }

            if (typeof(T) == typeof(string))
            {
                return (T)(object)record.GuardedGetString(i);
            }

            if (typeof(T) == typeof(DateTime))
            {
                return (T)(object)record.GuardedGetDateTime(i);
            }

            // A float column is read with GetFloat and widened to double, because unboxing a boxed
            // float straight to double would throw.
            if (typeof(T) == typeof(double) && record.GuardedGetFieldType(i) == typeof(float))
            {
                double vFloat = record.GuardedGetFloat(i);
                return (T)(object)vFloat;
            }

            // Every other type is unboxed directly from GetValue, so T must match the column's
            // runtime type exactly.
            return (T)record.GuardedGetValue(i);
        }
    }
}
