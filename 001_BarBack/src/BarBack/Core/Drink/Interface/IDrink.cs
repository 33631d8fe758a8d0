/*
 * Describes a drink as the rest of the app sees it: its key, names, type, color, temperature,
 * serving glasses, instructions, pack, scores, date added and user data, together with its context
 * and underlying model. Through IUserCanCreate it also reports whether the user can make it and
 * how many components are missing.
 */
using System;
using BarBack.Core.Context.Interface;
using BarBack.Common.Interface;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Context;
using BarBack.Core.Model.Interface;
using BarBack.Core.Model.UserDataModel;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Score;

namespace BarBack.Core.Drink.Interface
{
    public interface IDrink : IUserCanCreate
    {
        string ContextKey { get; }
        string Name { get; }
        /// <summary>
        /// A single string here, unlike the string array AltNames on IBarBackModel.
        /// </summary>
        string AltNames { get; }
        BarBackDrinkType Type { get; }
        BarBackDrinkColor Color { get; }
        BarBackDrinkTemp Temperature { get; }
        BarBackGlassContext ServingGlass { get; }
        BarBackGlassContext OriginalServingGlass { get; }
        DrinkInstructions Instructions { get; }
        IDrinkPack DrinkPack { get; }
        ScoreSet ScoreSet { get; }
        DateTime DateAdded { get; }
        UserDataDrink UserData { get; }
        IContext<IModel> Context { get; }
        IModel Model { get; }
        int SubstitutionsCount { get; }
        /// <summary>
        /// Returns the drink as a string code, in a format the implementer defines.
        /// </summary>
        string ToExportCode();
    }
}
