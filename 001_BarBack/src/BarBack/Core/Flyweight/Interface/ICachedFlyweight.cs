/*
 * Adds lookups of ID-bearing items to IFlyweight's cache clearing: all items, one or many by ID,
 * or a random one.
 */
using BarBack.Common.Interface;
using System.Collections.Generic;

namespace BarBack.Core.Flyweight.Interface
{
    internal interface ICachedFlyweight<T> : IFlyweight
        where T : IWithID
    {
        List<T> GetAll();
        T GetByID(int id);
        List<T> GetByID(int[] ids);
        List<T> GetByID(List<int> ids);
        T GetRandom();
    }
}
