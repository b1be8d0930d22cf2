/*
 * Implements an Entity Framework repository over one entity set of a DbContext. Insert, Update and
 * Delete only stage changes in the context, and Save or Dispose commits them with SaveChanges.
 * Derived classes supply lookup and upsert logic through the abstract Find and InsertOrUpdate
 * overloads. The context is passed in, built from a connection string, or assigned later by a
 * subclass that then calls SetDBSet.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace BRADEZA.SolviMex.Core.Devices.AccessInterfaces
{
    public abstract class GenericRepository<T> : IEntityRepository<T>, IEntityReadOnlyRepository<T>, IDisposable where T : class
    {
        protected DbContext context;
        protected DbSet<T> dbSet;
        private bool disposedValue;
        public IQueryable<T> All => dbSet;

        /// <summary>
        /// Leaves context and dbSet null, so a subclass using this constructor must assign context
        /// and then call SetDBSet before any other member runs.
        /// </summary>
        public GenericRepository()
        {

        }

        /// <summary>
        /// Dispose also disposes the context passed in here, so that context cannot be used after
        /// this repository is disposed.
        /// </summary>
        public GenericRepository(DbContext context)
        {
            this.context = context;
            SetDBSet();
        }

        protected void SetDBSet()
        {
            dbSet = context.Set<T>();
        }

        public GenericRepository(string connectionString)
        {
            context = new DbContext(connectionString);
            dbSet = context.Set<T>();
        }

        /// <summary>
        /// Applies the filter, then eager-loads each comma-separated navigation path, then orders,
        /// and runs the query with ToList. For example, "Items,,Owner" yields Include("Items") and
        /// Include("Owner"), and "" adds no include.
        /// </summary>
        public virtual IEnumerable<T> Get(
            Expression<Func<T, bool>> filter = null,
            Func<IQueryable<T>, IOrderedQueryable<T>> orderBy = null,
            string includeProperties = "")
        {
            IQueryable<T> query = dbSet;

            if (filter != null)
            {
                query = query.Where(filter);
            }

            foreach (var includeProperty in includeProperties.Split
                (new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                query = query.Include(includeProperty);
            }

            if (orderBy != null)
            {
                return orderBy(query).ToList();
            }
            else
            {
                return query.ToList();
            }
        }

        public virtual T GetByID(object id)
        {
            return dbSet.Find(id);
        }


        public virtual void Insert(T entity)
        {
            dbSet.Add(entity);
        }

        public virtual void Delete(object id)
        {
            T entityToDelete = dbSet.Find(id);
            Delete(entityToDelete);
        }

        public virtual DbContext GetContext()
        {
            return context;
        }

        public virtual void Save()
        {
            context.SaveChanges();
        }

        /// <summary>
        /// Attaches a detached entity first because Remove only accepts entities that the context
        /// tracks.
        /// </summary>
        public virtual void Delete(T entityToDelete)
        {
            if (context.Entry(entityToDelete).State == EntityState.Detached)
            {
                dbSet.Attach(entityToDelete);
            }
            dbSet.Remove(entityToDelete);
        }

        /// <summary>
        /// Marking the attached entity Modified makes SaveChanges write every mapped column, not
        /// just the ones that changed.
        /// </summary>
        public virtual void Update(T entityToUpdate)
        {
            dbSet.Attach(entityToUpdate);
            context.Entry(entityToUpdate).State = EntityState.Modified;
        }

        public virtual void InsertOrUpdate(T entity)
        {
            throw new NotImplementedException();
        }

        public void Delete(int id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Counts all rows of the set in the database, so an empty table returns false.
        /// </summary>
        public bool Any()
        {
            return this.dbSet.Count() > 0;
        }

        public IQueryable<T> AllIncluding(params Expression<Func<T, object>>[] includeProperties)
        {
            throw new NotImplementedException();
        }

        public abstract T Find(T entity, Func<T, bool> condition = null);

        public T Find(T entity)
        {
            return Find(entity, null);
        }

        public T Find(int id)
        {
            throw new NotImplementedException();
        }

        public abstract void InsertOrUpdate(T entity, Func<T, bool> condition = null);

        /// <summary>
        /// Commits pending changes with Save before disposing the context, and disposedValue makes
        /// any later call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.Save();
                    this.dbSet = null;
                    this.context.Dispose();
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
        }
    }
}
