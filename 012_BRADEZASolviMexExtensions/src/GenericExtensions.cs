using System;
using System.Linq.Expressions;

namespace BRADEZA.SolviMex.Extensions
{
    public static class GenericExtensions
    {
        /// <summary>
        /// The name of the property the expression reads (x => x.Header.IdentificationNumber gives
        /// "IdentificationNumber").
        /// </summary>
        public static string PropertyName<T>(Expression<Func<T, object>> property)
        {
            Expression body = property.Body is UnaryExpression convert ? convert.Operand : property.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
