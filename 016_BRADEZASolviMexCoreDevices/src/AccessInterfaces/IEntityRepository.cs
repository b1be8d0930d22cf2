/*
 * Adds insert-or-update, delete by ID, saving pending changes and an any-rows check to the
 * read-only repository.
 */
using System;

namespace BRADEZA.SolviMex.Core.Devices.AccessInterfaces
{
    public interface IEntityRepository<T> : IEntityReadOnlyRepository<T>, IDisposable
    {
        void InsertOrUpdate(T entity);
        void Delete(int id);
        void Save();
        bool Any();
    }
}
