using System;
using System.Collections.Generic;
using System.Linq;

using BarBack.Common.Interface;
using BarBack.Core.Model.BarBackModel;
using BarBack.Core.Model.BarBackRelation;
using BarBack.Domain.Context.BarBackContext;
using BarBack.Domain.Drink.Interface;
using BarBack.Domain.Flyweight;
using BarBack.Domain.Flyweight.Definition;
using BarBack.Domain.Mixologist.Interface;
using BarBack.Infrastructure;
using BarBack.Infrastructure.Interface;

namespace BarBack.Domain.Laboratory
{

	/// <summary>
	/// Manages "supportive" actions between two models such as how a glass from one 
	/// drink is compatible with the next drink.
	/// </summary>
	public static class RelationLaboratory
	{
		#region -------------------- P R O P E R T --------------------------------->

		/// <summary>
		/// Maps a source context ID to the ID picked as best. An entry equal to its own key means
		/// the source itself was the best choice.
		/// </summary>
		private static Dictionary<int, int> BestGlassCache { get; set; }

		private static Dictionary<int, int> BestIngredientCache { get; set; }

		#endregion ------------------------------------------------------------------

		#region -------------------- C O N S T R U C ------------------------------->

		/// <summary>
		/// Both caches live as long as the process. Only ClearCache empties them, so later changes
		/// in ownership are not reflected until it is called.
		/// </summary>
		static RelationLaboratory()
		{
			BestGlassCache = new Dictionary<int, int>();
			BestIngredientCache = new Dictionary<int, int>();
		}

		#endregion ------------------------------------------------------------------

		#region ------------------ P U B L I C   M E T H O D ------------------->

		/// <summary>
		/// Gets the best glass context used for a drink instruction based on
		/// available modifiers made by the user such as the user's preference 
		/// or available glass permutations.
		/// </summary>
		/// <param name="instruction"></param>
		/// <returns></returns>
		public static BarBackGlassContext GetBestGlass(IDrinkInstruction instruction)
		{
			return RelationLaboratory.GetBestGlass(instruction.Glass);
		}

		/// <summary>
		/// Gets the best glass context used for a drink instruction based on
		/// available modifiers made by the user such as the user's preference 
		/// or available glass permutations.
		/// </summary>
		/// <param name="glassContext"></param>
		/// <returns></returns>
		public static BarBackGlassContext GetBestGlass(BarBackGlassContext glassContext)
		{
			// With the preference off, the cache is neither read nor written.
			if (!PreferenceManager.UseAlternativeGlasses)
			{ // they don't want to use an alternative glass if available, return the default
				return glassContext;
			}

			ContextFlyweight<BarBackGlassContext, BarBackGlass> contextFlyweight = 
				FlyweightManager.GetContextFlyweight<BarBackGlassContext, BarBackGlass>();
			BarBackRelationFlyweight<BarBackGlassAltRelation, BarBackGlass> relationFlyweight = 
				FlyweightManager.GetRelationFlyweight<BarBackGlassAltRelation, BarBackGlass>();

			BarBackGlassContext context = RelationLaboratory.GetBestInternal(
				glassContext,
				BestGlassCache,
				contextFlyweight,
				relationFlyweight);

			// The result is recorded even when it equals the input, so later calls for the same ID
			// take the cached path in GetBestInternal.
			if (BestGlassCache.ContainsKey(glassContext.ID))
			{
				BestGlassCache[glassContext.ID] = context.ID;
			}
			else
			{
				BestGlassCache.Add(glassContext.ID, context.ID);
			}
			return context;
		}

		/// <summary>
		/// Gets the best ingredient context used for a drink instruction based on
		/// available modifiers made by the user such as the user's preference 
		/// or available ingredient permutations.
		/// </summary>
		/// <param name="instruction"></param>
		/// <returns></returns>
		public static BarBackIngredientContext GetBestIngredient(
			IDrinkInstruction instruction)
		{
			return RelationLaboratory.GetBestIngredient(instruction.Ingredient);
		}

		/// <summary>
		/// Gets the best ingredient context used for a drink instruction based on
		/// available modifiers made by the user such as the user's preference 
		/// or available ingredient permutations.
		/// </summary>
		/// <param name="ingredientContext"></param>
		/// <returns></returns>
		public static BarBackIngredientContext GetBestIngredient(
			BarBackIngredientContext ingredientContext)
		{
			// With the preference off, the cache is neither read nor written.
			if (!PreferenceManager.UseAlternativeIngredients)
			{ // they don't want to use an alternative ingredient if available, return the default
				return ingredientContext;
			}

			ContextFlyweight<BarBackIngredientContext, BarBackIngredient> contextFlyweight =
				 FlyweightManager.GetContextFlyweight<BarBackIngredientContext, BarBackIngredient>();
			BarBackRelationFlyweight<BarBackIngredientAltRelation, BarBackIngredient> relationFlyweight =
				 FlyweightManager.GetRelationFlyweight<BarBackIngredientAltRelation, BarBackIngredient>();

			BarBackIngredientContext context = RelationLaboratory.GetBestInternal(
				ingredientContext,
				BestIngredientCache,
				contextFlyweight,
				relationFlyweight);

			if (BestIngredientCache.ContainsKey(ingredientContext.ID))
			{
				BestIngredientCache[ingredientContext.ID] = context.ID;
			}
			else
			{
				BestIngredientCache.Add(ingredientContext.ID, context.ID);
			}
			return context;
		}

		/// <summary>
		/// Clears the current caches set in this class.
		/// </summary>
		public static void ClearCache()
		{
			RelationLaboratory.BestGlassCache.Clear();
			RelationLaboratory.BestIngredientCache.Clear();
		}

		#endregion ------------------------------------------------------------------

		#region ------------------ P R I V A T E   M E T H O D ----------------->

		/// <summary>
		/// Gets the "best" barback context from the context supplied based on
		/// the subclasses that are owned by the user, are preferred, and permuted.
		/// </summary>
		/// <typeparam name="S"></typeparam>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="U"></typeparam>
		/// <param name="context"></param>
		/// <param name="cache"></param>
		/// <param name="contextFlyweight"></param>
		/// <param name="relationFlyweight"></param>
		/// <returns></returns>
		private static S GetBestInternal<S, T, U>(
			S context,
			Dictionary<int, int> cache,
			ContextFlyweight<S, T> contextFlyweight,
			BarBackRelationFlyweight<U, T> relationFlyweight)
			where S : IBarBackContext<T>, IDatabaseRecordLoadable, IUserCanOwn, new()
			where T : IBarBackModel, new()
			where U : IBarBackRelation<T>, new()
		{
			S returnContext = context;
			try
			{
				// Ownership is checked before the cache, so an owned source is always returned as
				// is, whatever an older cache entry says.
				if (context.IsOwnedByUser)
				{ // the user owns it, that's it
					return context;
				}
				
				S bestContext;
				if (cache.ContainsKey(context.ID))
				{ // we've already cached this context with its owned subclass
					int cachedID = cache[context.ID];
					// A self-mapping saves a flyweight lookup when no owned alternative was found
					// before.
					if (cachedID == context.ID) // sending it over and over again
					{ // we already determined the default here was the best
						return context;
					}
					// Only the ID is cached. The context is fetched again through the flyweight on
					// every hit.
					return contextFlyweight.GetByID(cachedID);
				}
				
				bestContext = context;
				List<U> relations = relationFlyweight.GetBySourceID(context.ID);
				// With no relations, the input context is returned.
				if (relations.Count > 0)
				{
					// we need to order them
					relations = relations.OrderBy(x =>
					{
						var withOrder = x as IObjectWithOrder;
						if (withOrder == null)
						{
							return -9999; // automatically first
						}
						return withOrder.Order;
					}).ToList();

					// The first owned target in sorted order wins. If none is owned, bestContext
					// stays as the input.
					foreach (U model in relations)
					{
						S subContext = contextFlyweight.GetByID(model.TargetBarBackModelID);
						if (subContext.IsOwnedByUser)
						{
							bestContext = subContext;
							break;
						}
					}
					// This is assigned only after the loop finishes. An exception anywhere above,
					// including from GetByID on the cached path, is swallowed by the empty catch
					// and the input context is returned unchanged.
					returnContext = bestContext;
				}
			}
			catch (Exception) // ignore this problem, we are going to send the original back
			{
			}
			return returnContext;
		}

		#endregion ------------------------------------------------------------------
	}

}
