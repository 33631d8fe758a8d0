/*
 * A model backed by a tagged database record, with an ID, a primary name and a string array of
 * alternate names.
 */
using BarBack.Common.Interface;
using BarBack.Storage.Database.Record;
using BarBack.Core.Model.Interface;

namespace BarBack.Core.Model.BarBackModel
{
    public interface IBarBackModel
        : IModel, IWithID, IWithName, IDatabaseRecordWithTag
    {
        string[] AltNames { get; }
        /* 
         * IWithName includes primary name.
         */
    }
}
