using System;

namespace PELMEDOR.Tools.Client.Core.Interop
{
    /// <summary>
    /// Типизированный делегат из .NET 3.5
    /// </summary>
    /// <typeparam name="T1">Тип первого аргумента</typeparam>
    /// <typeparam name="T2">Тип второго аргумента</typeparam>
    /// <param name="arg1">Первый аргумент</param>
    /// <param name="arg2">Второй аргумент</param>
    public delegate void Action<T1, T2>(T1 arg1, T2 arg2);
}
