/*
 * Turns a drink into drink-builder image properties. One pass over the instructions collects rim
 * and garnish ingredients and decides whether ice ends up in the serving glass. Afterwards, a
 * cherry plus orange slice garnish is replaced by a single flag ingredient. Then glass, color,
 * rims and garnishes are copied over, along with the opacity, ice, bubble and layering flags. A
 * null drink yields default properties.
 */
using BarBack.Laboratory.Image.DrinkBuilder;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Flyweight;

using System.Collections.Generic;
using System.Linq;

namespace BarBack.Common.Adapter
{
    public static class DrinkImagePropertiesAdapter
    {
        public static DrinkBuilderImageProperties ToImageProperties(IDrink drink)
        {
            var properties = new DrinkBuilderImageProperties();

            if (drink == null)
                return properties;

            var serving_glass = drink.ServingGlass;
            var instructions = drink.Instructions;

            var has_ice = false;
            var has_opposite_ice = false;
            List<BarBackIngredient> rims = new List<BarBackIngredient>();
            List<BarBackIngredient> garnishes = new List<BarBackIngredient>();

            FlyweightManager.GetBarBackFlyweight<BarBackDrinkColor>();

            foreach (var instruction in instructions)
            {
                var instructional_glass = instruction.BestGlass;
                BarBackIngredient instructional_ingredient = instruction.BestIngredient;
                var activity = instruction.Activity;

                // An instruction counts as garnish or rim only by its activity tag; other
                // activities add to neither list.
                if (activity.Tag.Equals(BarBackActivity.TAG_GARNISH))
                {
                    garnishes.Add(instructional_ingredient);
                }
                else if (activity.Tag.Equals(BarBackActivity.TAG_RIM))
                {
                    rims.Add(instructional_ingredient);
                }

                // Once ice is known to reach the serving glass, the remaining instructions skip
                // the ice checks.
                if (!has_ice)
                {
                    var is_matching_glass = serving_glass.ID == instructional_glass.ID;

                    // Ice added to another glass only sets has_opposite_ice. For example, if
                    // instruction 1 adds ice to a shaker and a later instruction targets the
                    // serving glass with an activity whose TransfersIce is true, has_ice becomes
                    // true. The order matters: a transfer seen before any opposite ice does not
                    // count.
                    if (instructional_ingredient.Tag.Equals(BarBackIngredient.TAG_ICE))
                    {
                        if (is_matching_glass)
                        {
                            has_ice = true;
                        }
                        else
                        {
                            has_opposite_ice = true;
                        }
                    }

                    if (has_opposite_ice && is_matching_glass && activity.TransfersIce)
                    {
                        has_ice = true;
                    }
                }
            }

            // This runs only when both are present, and it removes every cherry and every orange
            // slice; for example, [cherry, orange slice, mint] becomes [mint, flag].
            if (garnishes.Any(x => x.Tag.Equals(BarBackIngredient.TAG_CHERRY)) && garnishes.Any(x => x.Tag.Equals(BarBackIngredient.TAG_ORANGE_SLICE)))
            {
                var f = FlyweightManager.GetBarBackFlyweight<BarBackIngredient>();

                garnishes.RemoveAll(x => x.Tag.Equals(BarBackIngredient.TAG_CHERRY));
                garnishes.RemoveAll(x => x.Tag.Equals(BarBackIngredient.TAG_ORANGE_SLICE));
                garnishes.Add(f.GetByTag(BarBackIngredient.TAG_FLAG));
            }

            properties.Glass = serving_glass.Model;
            properties.Color = drink.Color;
            properties.Rims = new List<IDrinkBuilderImageKeySource>(rims);
            properties.Garnishes = new List<IDrinkBuilderImageKeySource>(garnishes);

            // Blended drinks get opaque color and never set HasIce or IsBubbly, even when ice was
            // found; layering is checked separately and applies either way.
            if (instructions.IsBlended)
            {
                properties.IsColorOpaque = true;
            }
            else
            {
                if (has_ice)
                {
                    properties.HasIce = true;
                }

                if (instructions.IsBubbly)
                {
                    properties.IsBubbly = true;
                }
            }

            if (instructions.IsLayered)
            {
                properties.IsColorLayered = true;
            }

            return properties;
        }
    }
}
