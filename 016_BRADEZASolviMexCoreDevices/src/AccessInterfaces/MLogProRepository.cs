/*
 * Reads and writes MLogPro device records through an MLogProContext after first running
 * ProductionContext's database initialization. Lookups match on the serial number stored as text,
 * and optionally on prefix. InsertOrUpdate replaces a record that has the same serial number and
 * prefix, and reuses stored Ethernet and FTP settings that equal the incoming ones. Changes stay
 * in the context until Save is called.
 */
using BRADEZA.SolviMex.Core.Devices.DatabaseContext;
using BRADEZA.SolviMex.Core.Devices.DatabaseModel;
using BRADEZA.SolviMex.Core.Devices.InterfaceModel;
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace BRADEZA.SolviMex.Core.Devices.AccessInterfaces
{
    /// <summary>
    /// 用于操作MLogPro数据库表
    /// </summary>
    public class MLogProRepository : IEntityRepository<IDeviceInformation>, IEntityReadOnlyRepository<IDeviceInformation>, IDisposable
    {

        internal readonly MLogProContext context;
        private bool disposedValue;
        public MLogProRepository()
        {
            // The tables are ProductionContext's: its initializer migrates them once, on the first use in the process.
            using (var production = new ProductionContext())
            {
                production.Database.Initialize(false);
            }
            // Created only after initialization, so its first query sees the migrated schema.
            context = new MLogProContext();
        }

        /// <summary>
        /// 当前仓库中所有数据
        /// </summary>
        public IQueryable<IDeviceInformation> All => context.MLogPros;

        /// <summary>
        /// 匹配当前仓储中所有数据
        /// </summary>
        /// <param name="includeProperties">表达式</param>
        /// <returns>无条件匹配后的数据集</returns>
        public IQueryable<IDeviceInformation> AllIncluding(params Expression<Func<IDeviceInformation, object>>[] includeProperties)
        {
            // Each include expression is added in turn and the query is returned unexecuted, so
            // callers can compose it further before it reaches the database.
            IQueryable<IDeviceInformation> query = context.MLogPros;
            foreach (var includeProperty in includeProperties)
            {
                query = query.Include(includeProperty);
            }
            return query;
        }

        public void Delete(int id)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 通过id查找目标
        /// </summary>
        /// <param name="id">SerialNumber</param>
        /// <returns>从数据库中读取的记录</returns>
        public IDeviceInformation Find(int id)
        {
            // Compares the stored text serial to id.ToString(), so id 42 matches "42" but not
            // "0042". Returns null if nothing matches, and the first row if several prefixes share
            // the serial.
            return context.MLogPros.Where<MLogProModel>(y => y.SerialNumber == id.ToString()).FirstOrDefault<MLogProModel>();
        }

        /// <summary>
        /// 查找对象
        /// </summary>
        public IDeviceInformation Find(int id, string prefix)
        {
            return context.MLogPros.Where<MLogProModel>(y => y.SerialNumber == id.ToString()).Where<MLogProModel>(x => x.Prefix == prefix).FirstOrDefault<MLogProModel>();
        }

        public IDeviceInformation Find(IDeviceInformation entity)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// 插入或替代
        /// </summary>
        public void InsertOrUpdate(IDeviceInformation entity)
        {
            var dbSet = context.Set(entity.GetType());
            // Entities that are not MLogProModel fall through, and nothing is staged for them.
            if (entity is MLogProModel model)
            {
                if (entity is MLog4CloudModel cloud)
                {
                    // Loads all FTP settings and filters them in memory, because the Equals
                    // comparison runs in C# rather than in SQL. Reusing the stored instance makes
                    // the record reference that row instead of adding a copy.
                    var settings = context.FtpSettings.ToList().Where((e) => e.Equals(cloud.FtpSetting)).ToList();

                    if (settings.Any())
                    {
                        cloud.FtpSetting = settings.First();
                    }

                    model = cloud;
                }

                // Applies the same reuse to the Ethernet setting, for plain and cloud models
                // alike.
                var enets = context.EthernetSettings.ToList().Where((e) => e.Equals(model.EthernetSetting)).ToList();
                if (enets.Any())
                {
                    model.EthernetSetting = enets.First();
                }
                
                var query = context.MLogPros.Where(m => m.SerialNumber == entity.SerialNumber && (m.Prefix == model.Prefix)).FirstOrDefault();

                // An existing row with the same serial number and prefix is removed and the new
                // model is added, so the stored record is replaced rather than having its fields
                // updated.
                if (query != default(MLogProModel))
                {
                    context.MLogPros.Remove(query);

                    context.MLogPros.Add(model);
                }
                else
                {
                    dbSet.Add(model);
                }
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        public void Save()
        {
            context.SaveChanges();
        }

        /// <summary>
        /// 释放资源基层方法
        /// </summary>
        /// <param name="disposing">是否释放托管状态(托管对象)</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only disposes the context, so changes not yet saved with Save are lost.
            if (!this.disposedValue)
            {
                if (disposing)
                {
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

        /// <summary>
        /// 是否包含有数据
        /// </summary>
        public bool Any()
        {
            // Counts every row of the table and returns false when it is empty.
            return this.context.MLogPros.Count() > 0;
        }
    }
}
