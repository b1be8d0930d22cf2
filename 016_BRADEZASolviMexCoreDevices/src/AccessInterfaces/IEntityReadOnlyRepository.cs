/*
 * Read-only repository contract: queryable access to all entities, optionally with given
 * navigation expressions included, plus lookup by integer ID or by entity.
 */
using System;
using System.Linq;

using System.Data.Entity;
using System.Linq.Expressions;

namespace BRADEZA.SolviMex.Core.Devices.AccessInterfaces
{
    public interface IEntityReadOnlyRepository<T> : IDisposable
    {
     
        
        IQueryable<T> All { get; }
        IQueryable<T> AllIncluding(params Expression<Func<T, object>>[] includeProperties);
        T Find(int id);
        T Find(T entity);
    }
}
