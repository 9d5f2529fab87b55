/*
 * Relational store that builds named parameters and statements, then runs batches of statements
 * with them. The With methods produce parameters for a single value, for multiple values, for
 * pairs of values named by a tuple of two names, or for null. These parameters go into the params
 * array of SelectScalar, SelectRelations, ExecuteReadWrite or ExecuteReadOnly, together with
 * statements built by WithStatement. SelectRelations and SelectStatistics return their results as
 * IRelation rows.
 */
using System;
using System.Collections.Generic;

namespace Priberex.Merced.Core.Store
{
    public interface IRelationalStore : IFullTextSearchStore, IStore, IDisposable
    {
        IParameter WithMultipleValues<T>(string name, IEnumerable<T> values);
        IParameter WithMultipleValues<T0, T1>(Tuple<string, string> names, IEnumerable<Tuple<T0, T1>> values);
        IParameter WithValue<T>(string name, T value);
        IParameter WithNull(string name);
        IStatement WithStatement(string text, string name, bool isAliasingDisabled);

        T SelectScalar<T>(IEnumerable<IStatement> statements, params IParameter[] parameters);
        IEnumerable<IRelation> SelectRelations(IEnumerable<IStatement> statements, params IParameter[] parameters);
        IEnumerable<IRelation> SelectStatistics();
        void ExecuteReadWrite(IEnumerable<IStatement> statements, params IParameter[] parameters);
        void ExecuteReadOnly(IEnumerable<IStatement> statements, params IParameter[] parameters);
    }
}
