/*
 * Describes a drink pack: its key, user data, context and model, type, descriptions, store product
 * ID, and flags for being a store item, new, released or relevant. Ownership and naming come from
 * IUserCanOwn and IWithName.
 */
using BarBack.Common.Enum;
using BarBack.Common.Interface;
using BarBack.Core.Context.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.UserDataModel;
using System;

namespace BarBack.Core.Drink.Interface
{
    public interface IDrinkPack : IUserCanOwn, IWithName
    {
        string ContextKey { get; }
        UserDataDrinkPack UserData { get; }
        IContext<IModel> Context { get; }
        IModel Model { get; }
        /// <summary>
        /// Separate from the ownership timestamp inherited from IUserCanOwn.
        /// </summary>
        DateTime Timestamp { get; }
        DrinkPackType Type { get; }

        string Description { get; }
        string Subdescription { get; }

        bool IsStoreItem { get; }
        bool IsNew { get; }
        bool IsReleased { get; }
        bool IsRelevant { get; }

        string ProductID { get; }

        /* IWithName includes name */
    }
}
