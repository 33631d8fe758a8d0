/*
 * Substitutes a glass or ingredient the user owns when a drink calls for one they do not, but only
 * if the matching preference is on. Each public path fetches the context and relation flyweights,
 * hands them to GetBestInternal, then records the chosen ID against the requested ID in a static
 * cache for that type. GetBestInternal reads that cache before walking alternative relations, so a
 * remembered choice stands until ClearCache empties both caches.
 */
using BarBack.Common.Interface;
using BarBack.Core.Context.BarBackContext;
using BarBack.Core.Context.Interface;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Flyweight;
using BarBack.Core.Flyweight.Definition;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.BarBackRelation;
using BarBack.Storage;
using BarBack.Storage.Database.Record;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BarBack.Laboratory
{
    public static class RelationLaboratory
    {
        #region Private Properties
        /// <summary>
        /// Maps a requested glass ID to the ID chosen for it; an entry equal to its own key means
        /// the original was kept.
        /// </summary>
        private static Dictionary<int, int> BestGlassCache { get; set; }

        private static Dictionary<int, int> BestIngredientCache { get; set; }

        #endregion
        #region Constructors
        static RelationLaboratory()
        {
            BestGlassCache = new Dictionary<int, int>();
            BestIngredientCache = new Dictionary<int, int>();
        }
        #endregion

        #region Public Methods
        public static BarBackGlassContext GetBestGlass(IDrinkInstruction instruction)
        {
            return (RelationLaboratory.GetBestGlass(instruction.Glass));
        }

        public static BarBackGlassContext GetBestGlass(BarBackGlassContext glassContext)
        {
            // With the preference off, the input is returned unchanged and the cache is neither
            // read nor written.
            if (PreferenceManager.UseAlternativeGlasses == false)
            {
                return (glassContext);
            }
            else
            {
                var fly = FlyweightManager.GetContextFlyweight<BarBackGlassContext, BarBackGlass>();
                var rel = FlyweightManager.GetRelationFlyweight<BarBackGlassAltRelation, BarBackGlass>();

                var retValue = GetBestInternal(glassContext, BestGlassCache, fly, rel);

                // The result is stored whether it came from the cache, an owned original or an
                // alternative; for example, glass 5 resolved to glass 9 stores 5 to 9.
                if (BestGlassCache.ContainsKey(glassContext.ID))
                {
                    BestGlassCache[glassContext.ID] = retValue.ID;
                }
                else
                {
                    BestGlassCache.Add(glassContext.ID, retValue.ID);
                }

                return (retValue);
            }
        }

        public static BarBackIngredientContext GetBestIngredient(IDrinkInstruction instruction)
        {
            return (RelationLaboratory.GetBestIngredient(instruction.Ingredient));
        }

        public static BarBackIngredientContext GetBestIngredient(BarBackIngredientContext ingredientContext)
        {
            if (PreferenceManager.UseAlternativeIngredients == false)
            {
                return (ingredientContext);
            }
            else
            {
                var fly = FlyweightManager.GetContextFlyweight<BarBackIngredientContext, BarBackIngredient>();
                var rel = FlyweightManager.GetRelationFlyweight<BarBackIngredientAltRelation, BarBackIngredient>();

                var retValue = GetBestInternal(ingredientContext, BestIngredientCache, fly, rel);

                // Same bookkeeping as the glass path, kept in the ingredient cache.
                if (BestIngredientCache.ContainsKey(ingredientContext.ID))
                {
                    BestIngredientCache[ingredientContext.ID] = retValue.ID;
                }
                else
                {
                    BestIngredientCache.Add(ingredientContext.ID, retValue.ID);
                }

                return (retValue);
            }
        }

        /// <summary>
        /// Empties both caches so the next lookups walk the relations again and pick up any change
        /// in what the user owns.
        /// </summary>
        public static void ClearCache()
        {
            RelationLaboratory.BestGlassCache.Clear();
            RelationLaboratory.BestIngredientCache.Clear();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Resolves one context in a fixed order: an owned input wins outright, then a cached
        /// choice, then the first owned alternative by Order, and otherwise the input itself. S is
        /// the context type, T its model and U the alternative relation between models of T.
        /// </summary>
        private static S GetBestInternal<S, T, U>(S context, Dictionary<int, int> cache, ContextFlyweight<S, T> contextFlyweight, BarBackRelationFlyweight<U, T> relationFlyweight)
            where S : IBarBackContext<T>, IDatabaseRecordLoadable, IUserCanOwn, new()
            where T : IBarBackModel, new()
            where U : IBarBackRelation<T>, new()
        {
            S retValue = context;

            try
            {
                if (context.IsOwnedByUser)
                {
                    return retValue;
                }
                else
                {
                    if (cache.ContainsKey(context.ID))
                    {
                        var id = cache[context.ID];

                        // A cached ID equal to the input's own ID means no owned alternative was
                        // found earlier, so the flyweight lookup is skipped.
                        if (id == context.ID)
                        {
                            return context;
                        }
                        else
                        {
                            return contextFlyweight.GetByID(id);
                        }
                    }
                    else
                    {
                        retValue = context;
                        var altRelations = relationFlyweight.GetBySourceID(context.ID);

                        if (altRelations.Count > 0)
                        {
                            // Relations that do not implement IObjectWithOrder get -9999 and sort
                            // ahead of ordered ones. For example, targets 8 (Order 2) and 9 (Order
                            // 1) are tried as 9, then 8.
                            altRelations = altRelations.OrderBy(x =>
                            {
                                IObjectWithOrder alt = x as IObjectWithOrder;

                                if (alt == null)
                                {
                                    return (-9999);
                                }
                                else
                                {
                                    return (alt.Order);
                                }
                            }
                            ).ToList();

                            foreach (var relation in altRelations)
                            {
                                var aModel = contextFlyweight.GetByID(relation.TargetBarBackModelID);

                                // The first owned target in sorted order wins; if none is owned,
                                // retValue stays the input.
                                if (aModel.IsOwnedByUser == true)
                                {
                                    retValue = aModel;

                                    break;
                                }
                            }
                        }

                        return (retValue);
                    }
                }
            }
            catch (Exception)
            {
            }

            // An exception thrown above is swallowed here, and since retValue is only replaced
            // just before a successful return, the input context comes back.
            return (retValue);
        }
        #endregion
    }
}
