using BarBack.Common.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.UserDataModel;
using BarBack.Core.Score;
using BarBack.Domain.Context.BarBackContext;
using BarBack.Domain.Context.Interface;
using System;

namespace BarBack.Domain.Drink.Interface
{
    /// <summary>
    /// A read-only view of a drink; ToExportCode is its only method.
    /// </summary>
    public interface IDrink : IUserCanCreate
    {
        string ContextKey { get;  }

        string Name { get; }

        string AltNames { get; }

        // Primary properties, which BarBack can allow a user to filter by

        BarBackDrinkType Type { get; }
        BarBackDrinkColor Color { get; }
        BarBackDrinkTemp Temperature { get; }
        BarBackGlassContext ServingGlass { get; }

        // Additional properties, which BarBack can display but user cannot filter by directly

        BarBackGlassContext OriginalServingGlass { get; }
        DrinkInstructions Instructions { get; }
        IDrinkPack DrinkPack { get; }
        ScoreSet ScoreSet { get; }
        DateTime DateAdded { get; }
        UserDataDrink UserData { get; }
        /// <summary>
        /// Context and Model expose the same drink through general interfaces, as IDrinkPack does.
        /// </summary>
        IContext<IModel> Context { get; }
        IModel Model { get; }
        int SubstitutionsCount { get; }

        string ToExportCode();
    }
}
