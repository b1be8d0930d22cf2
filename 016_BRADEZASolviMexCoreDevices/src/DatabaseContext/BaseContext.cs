using System.Data.Entity;

namespace BRADEZA.SolviMex.Core.Devices.DatabaseContext
{
    /// <summary>
    /// </summary>
    /// <typeparam name="TContext">The type of the t context.</typeparam>
    /// <seealso
    ///     cref="DbContext" />
    internal abstract class BaseContext<TContext> : DbContext where TContext : DbContext
    {
        /// <summary>
        ///     Initializes static members of the <see cref="BaseContext{TContext}" /> class.
        /// </summary>
        static BaseContext()
        {
            // Null initializer: contexts of this type never create or migrate the schema and rely
            // on it existing already.
            Database.SetInitializer<TContext>(null);
        }

        /// <summary>
        /// </summary>
        protected BaseContext()
            : base(Default.ConnectionSting)
        {
        }
    }
}
