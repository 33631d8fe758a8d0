/*
 * Declares the read-only face of a drink pack, with ownership and naming inherited.
 * BarBackDrinkPackContext implements most members explicitly but exposes ContextKey, UserData,
 * IsNew and IsRelevant publicly.
 */
using BarBack.Common.Interface;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.UserDataModel;
using BarBack.Domain.Context.Interface;
using System;

namespace BarBack.Domain.Drink.Interface
{
    public interface IDrinkPack : IUserCanOwn, IWithName
    {
        string ContextKey { get; }

        UserDataDrinkPack UserData { get; }

        IContext<IModel> Context { get; }

        IModel Model { get; }

        DateTime Timestamp { get; }

        Common.Enum.DrinkPackType Type { get; }

        string Description { get; }

        string Subdescription { get; }

        bool IsStoreItem { get; }

        bool IsNew { get; }

        bool IsReleased { get; }

        bool IsRelevant { get; }

        string Tag { get; }
    }
}
