/*
 * Builds, once per TIn/TOut pair, a compiled expression that creates a TOut and copies matching
 * properties from a TIn into it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace DfdIO
{
    /// <summary>
    /// 表达式树方法解决标配机械映射问题，设计工厂模式。
    /// </summary>
    public static class ObjectClone<TIn, TOut>
    {
        /// <summary>
        /// For each writable TOut property, binds the same-named TIn property, producing p =&gt;
        /// new TOut { A = p.A, ... }.
        /// </summary>
        private static Func<TIn, TOut> GetFunc()
        {
            ParameterExpression parameterExpression = Expression.Parameter(typeof(TIn), "p");
            var memberBindingList = new List<MemberBinding>();

            foreach (var item in typeof(TOut).GetProperties())
            {
                if (!item.CanWrite)
                    continue;
                // If TIn lacks that property name or has an incompatible type, this throws, which
                // surfaces as a type initialization failure on first use.
                MemberExpression property = Expression.Property(parameterExpression, typeof(TIn).GetProperty(item.Name));
                MemberBinding memberBinding = Expression.Bind(item, property);
                memberBindingList.Add(memberBinding);
            }

            MemberInitExpression memberInitExpression = Expression.MemberInit(Expression.New(typeof(TOut)), memberBindingList.ToArray());
            Expression<Func<TIn, TOut>> lambda = Expression.Lambda<Func<TIn, TOut>>(memberInitExpression, new ParameterExpression[] { parameterExpression });

            return lambda.Compile();
        }
                /// <summary>
                /// 工厂
                /// </summary>
        private static readonly Func<TIn, TOut> DataCache = GetFunc();
        /// <summary>
        /// 相当于工厂调用方法
        /// </summary>
        public static TOut CloneFrom(TIn tIn)
        {
            // Copies are shallow: reference-typed values are assigned, not cloned.
            return DataCache(tIn);
        }
    }
}
