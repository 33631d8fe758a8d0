/*
 * Saves a user-defined drink with its instruction list and returns whether the commits succeeded.
 * A drink not yet in the database only gets a timestamp. For an existing drink, the stored
 * instructions are matched to the supplied ones by position: extra stored rows are deleted,
 * matching rows are reused with new values, and extra supplied rows are queued. The drink is
 * committed first so its ID can be written into each instruction.
 */
using BarBack.Core.Model.UserDefModel;
using BarBack.Domain.Context.UserDefContext;
using BarBack.Domain.Flyweight;
using System;
using System.Collections.Generic;

namespace BarBack.Domain.Drink
{
    /// <summary>
    /// Data Committer for <see cref="UserDefDrink"/> objects.
    /// </summary>
    public static class DrinkCommitter
    {
        public static bool WithInstructions(UserDefDrink drink, List<UserDefInstruction> instructions)
        {
            var instructionsContext = FlyweightManager.GetUserDefFlyweight<UserDefInstruction>();

            bool committed;

            if (!drink.ExistsInDataBase) // Add
            { 
                drink.Timestamp = DateTime.Now;
            }
            else // Update
            {
                // Handle Instructions
                var instructionQuery = new UserDefInstruction(drink.ID);
                var currentInstructions = instructionsContext.GetByObject(instructionQuery);
                
                var newIns = new List<UserDefInstruction>();
                // Pairs stored and supplied instructions by index; e.g. 3 stored and 2 supplied
                // updates indexes 0 and 1 and deletes index 2.
                for (int i = 0; i < Math.Max(currentInstructions.Count, instructions.Count); i++)
                {
                    if(instructions.Count <= i && currentInstructions.Count > i)
                    {
                        // Surplus stored rows are removed right away, before the drink itself is
                        // committed.
                        instructionsContext.Remove(currentInstructions[i]);
                    }
                    else if(currentInstructions.Count <= i && instructions.Count > i)
                    {
                        newIns.Add(instructions[i]);
                    }
                    else
                    {
                        var upd = instructions[i];
                        var ins = currentInstructions[i];

                        ins.QuantityID = upd.QuantityID;
                        ins.ActivityID = upd.ActivityID;
                        ins.IngredientID = upd.IngredientID;
                        ins.GlassID = upd.GlassID;
                        ins.Order = upd.Order;
                        newIns.Add(ins);
                    }
                }

                instructions = newIns;
            }

            committed = FlyweightManager.GetUserDefFlyweight<UserDefDrink>().Commit(drink);

            // Instructions need the drink's ID, so they are saved only after a drink commit that
            // succeeded and left a positive ID.
            if(committed && drink.ExistsInDataBase && drink.ID > 0)
            {
                foreach(var ins in instructions)
                {
                    ins.DrinkID = drink.ID;
                    committed = instructionsContext.Commit(ins);

                    // The first failed instruction stops the loop and becomes the returned result;
                    // instructions committed before it are not rolled back here.
                    if (!committed)
                        break;
                }
            }

            // Decache is called with the drink's ID whether or not the commits succeeded.
            FlyweightManager.GetContextFlyweight<UserDefDrinkContext, UserDefDrink>().Decache(drink.ID);

            return committed;
        }
    }
}
