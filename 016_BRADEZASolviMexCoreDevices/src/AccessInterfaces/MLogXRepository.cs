/*
 * Stores data-logger records in an MLogXContext and matches them by serial number when upserting.
 * Before a logger is inserted or updated, its FTP, Ethernet, GPRS and settings objects are each
 * looked up among the stored rows. When an equal stored object exists, it replaces the incoming
 * one, so the logger points at the existing row instead of a new copy. On update, the values go
 * onto the already stored logger, which is then marked Modified; otherwise the entity is added.
 * Nothing here writes to the database, so changes stay pending in the context.
 */
using System;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.Validation;

using BRADEZA.SolviMex.Core.Devices.DatabaseContext;
using BRADEZA.SolviMex.Core.Devices.DatabaseModel.MLogX;




namespace BRADEZA.SolviMex.Core.Devices.AccessInterfaces
{
    public class MLogXRepository : GenericRepository<MLogXModel>
    {
        public MLogXRepository(MLogXContext context) : base(context)
        {

        }

        public MLogXRepository(string connectionString)
        {
            this.context = new MLogXContext(connectionString);
            SetDBSet();
        }

        /// <summary>
        /// With a condition, the first stored logger matching it is returned; without one, the
        /// stored logger with the entity's ID.
        /// </summary>
        public override MLogXModel Find(MLogXModel entity, Func<MLogXModel, bool> condition = null )
        {
            if (condition != null)
                return dbSet
                    .Where(condition)
                    .FirstOrDefault();

            return GetByID(entity.ID);

        }

        public override void InsertOrUpdate(MLogXModel entity)
        {
            // Serial number is the default match, so a logger with a known serial updates that
            // record even if its ID differs.
            InsertOrUpdate(entity, r => r.SerialNumber == entity.SerialNumber);
        }

        public override void InsertOrUpdate(MLogXModel entity, Func<MLogXModel, bool> condition = null)
        {

            var oldDataLogger = Find(entity, condition);

            var ftp   = Find(entity.MLogXFtp);
            
            if (ftp != null)
                entity.MLogXFtp = ftp;

            var ethernet =  Find(entity.MLogXEthernet);

            if (ethernet != null)
                entity.MLogXEthernet =ethernet;

            var gprs = Find(entity.MLogXGprs);

            if (gprs != null)
                entity.MLogXGprs = gprs;

            var settings = Find(entity.MLogXSettings);

            if (settings != null)
                entity.MLogXSettings = settings;

                
            // The stored record stays the tracked instance: it takes the incoming values through
            // Clone and is marked Modified. LastModified is stamped only on this update path, and
            // a new logger is added unchanged.
            if (oldDataLogger != null)
            {
                entity.LastModified = DateTime.UtcNow;
                oldDataLogger.Clone(entity);
                context.Entry(oldDataLogger).State = EntityState.Modified;
            }
            else
            {
                dbSet.Add(entity);
            }
        }

        /// <summary>
        /// Applies the same child substitution as InsertOrUpdate but never looks for an existing
        /// logger.
        /// </summary>
        public override void Insert(MLogXModel entity)
        {

            var ftp = Find(entity.MLogXFtp);

            if (ftp != null)
                entity.MLogXFtp = ftp;

            var ethernet = Find(entity.MLogXEthernet);

            if (ethernet != null)
                entity.MLogXEthernet = ethernet;

            var gprs = Find(entity.MLogXGprs);

            if (gprs != null)
                entity.MLogXGprs = gprs;

            var settings = Find(entity.MLogXSettings);

            if (settings != null)
                entity.MLogXSettings = settings;

            base.Insert(entity);
        }

        /// <summary>
        /// ToList loads every stored FTP row, and the match is made in memory with MLogXFtp.Equals
        /// rather than by a key; returns null when nothing matches.
        /// </summary>
        public MLogXFtp Find(MLogXFtp ftp)
        {
            return (context as MLogXContext).MLogXFtp
                    .ToList()
                    .Where(r => r.Equals(ftp))
                    .FirstOrDefault();
        }
            

        public MLogXEthernet Find(MLogXEthernet ethernet)
        {
            return (context as MLogXContext).MLogXEthernet
                   .ToList()
                   .Where(r => r.Equals(ethernet))
                   .FirstOrDefault();
        }
            

        public MLogXGprs Find(MLogXGprs gprs)
        {
            return (context as MLogXContext).MLogXGprs
                   .ToList()
                   .Where(r => r.Equals(gprs))
                   .FirstOrDefault();
        }

        public MLogXSettings Find(MLogXSettings ethernet)
        {
            return (context as MLogXContext).MLogXSettings
                   .ToList()
                   .Where(r => r.Equals(ethernet))
                   .FirstOrDefault();

           
        }

    }



}   
