/*
 * Packs a drink into a shareable text code and parses such a code back into a user-defined drink
 * and its instructions. ToCode joins a version number, the name and alt names, the squared
 * temperature, color and type IDs, and one block per instruction with '|', then Base64-encodes the
 * UTF-8 bytes. Name and instruction blocks are scrambled by a Fisher–Yates shuffle whose swaps
 * come from a Random seeded with a fixed key. TryConvertFromCode undoes the steps in reverse:
 * Base64, split, version check, unshuffle, square root. Both directions rely on the same keys,
 * version and block positions.
 */
using BarBack.Core.Drink;
using BarBack.Core.Drink.Interface;
using BarBack.Core.Model.UserDefModel;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

namespace BarBack.Core.Drink
{
    public static class DrinkDecoder
    {
        #region Declarations

        /// <summary>
        /// Written as block 0; a code whose block 0 differs from this value is rejected when
        /// parsing.
        /// </summary>
        static int DECODER_VERSION = 2;

        /// <summary>
        /// Shuffle seeds; decoding regenerates the swaps from the same key, so changing either key
        /// makes earlier codes unreadable.
        /// </summary>
        static int NAME_ENCODER_KEY = 12141991;
        static int INSTRUCTION_ENCODER_KEY = 9301991;

        #endregion

        public static string ToCode(IDrink drink)
        {
            string nameBlock = string.Empty;

            // A null drink leaves the block empty, so the result is the Base64 of zero bytes, an
            // empty string.
            if (drink == null)
            {
                // do nothing
            }
            else
            {
                nameBlock += $"{DECODER_VERSION}|";

                // block builder by position
                // 1 & 2 : name + alt names
                nameBlock += $"{Encode(drink.Name, NAME_ENCODER_KEY)}|{Encode(drink.AltNames, NAME_ENCODER_KEY)}"
                // 3 - 5 : temp + color + type
                    + $"|{Encode(drink.Temperature.ID)}"
                    + $"|{Encode(drink.Color.ID)}"
                    + $"|{Encode(drink.Type.ID)}";

                foreach (var inst in drink.Instructions)
                {
                    // IDs are dot-joined as glass, activity, quantity, ingredient, the same order
                    // the parser reads them back.
                    var nextBlock = $"{inst.Glass.ID}"
                    + $".{inst.Activity.ID}"
                    + $".{inst.Quantity.ID}"
                    + $".{inst.Ingredient.ID}";

                    nameBlock += $"|{Encode(nextBlock, INSTRUCTION_ENCODER_KEY)}";
                }
            }

            var plainTextBytes = Encoding.UTF8.GetBytes(nameBlock);

            return Convert.ToBase64String(plainTextBytes);
        }

        public static bool TryConvertFromCode(string encodedCode, out UserDefDrink drink, out List<UserDefInstruction> instructions, out string errorMessage)
        {
            drink = new UserDefDrink();
            instructions = new List<UserDefInstruction>();
            errorMessage = null;

            // Empty input fails with errorMessage still null, unlike the other failures.
            if(string.IsNullOrEmpty(encodedCode))
            {
                return false;
            }

            try
            {
                var plainTextBytes = Convert.FromBase64String(encodedCode);
                var decodedString = Encoding.UTF8.GetString(plainTextBytes);

                string[] blocks = decodedString.Split('|');

                if(!int.TryParse(blocks[0], out int version) || !version.Equals(DECODER_VERSION))
                {
                    errorMessage = "Invalid code. Ensure BarBack is up to date on both devices and try again.";
                    return false;
                }

                drink.Name = Decode(blocks[1], NAME_ENCODER_KEY);
                drink.AltName = Decode(blocks[2], NAME_ENCODER_KEY);

                // Squared IDs are restored by square root, e.g. an ID of 7 is written as 49 and
                // read back as 7.
                drink.DrinkTempID = Decode(int.Parse(blocks[3]));
                drink.DrinkColorID = Decode(int.Parse(blocks[4]));
                drink.DrinkTypeID = Decode(int.Parse(blocks[5]));

                // expecting to start from 6
                int instructionBlockStartIndex = 6;

                // Every block from index 6 on is an instruction; Order is 1-based by position, so
                // block 6 gets Order 1.
                for (int i = instructionBlockStartIndex; i < blocks.Count(); i++)
                {
                    var nextInstruction = new UserDefInstruction();
                    var instructionSplits = Decode(blocks[i], INSTRUCTION_ENCODER_KEY).Split('.');

                    nextInstruction.GlassID = int.Parse(instructionSplits[0]);
                    nextInstruction.ActivityID = int.Parse(instructionSplits[1]);
                    nextInstruction.QuantityID = int.Parse(instructionSplits[2]);
                    nextInstruction.IngredientID = int.Parse(instructionSplits[3]);

                    nextInstruction.Order = i - instructionBlockStartIndex + 1;

                    instructions.Add(nextInstruction);
                }

            }
            catch (Exception)
            {
                // Malformed Base64, too few blocks, or an unparsable number all end here with one
                // generic message.
                errorMessage = "Code was invalid";
                return false;
            }

            return true;
        }

        private static int Encode(int i) => (int)Math.Pow(i, 2);

        private static string Encode(string stringToEncode, int key)
        {
            // Blank input returns early, which also keeps GetShuffleExchanges from being asked for
            // a negative-length array.
            if (string.IsNullOrEmpty(stringToEncode.Trim()))
            {
                return string.Empty;
            }

            return FisherYates(stringToEncode, key, false);
        }

        private static int Decode(int i) => (int)Math.Sqrt(i);
        
        private static string Decode(string stringToDecode, int key)
        {
            if (string.IsNullOrEmpty(stringToDecode.Trim()))
            {
                return string.Empty;
            }

            return FisherYates(stringToDecode, key, true);
        }

        /// <summary>
        /// The reverse flag chooses between applying the seeded swaps and undoing them; the
        /// character count never changes.
        /// </summary>
        private static string FisherYates(string ordered, int key, bool reverse = false)
        {
            var size = ordered.Length;
            char[] arr = ordered.ToArray();
            int[] shuffleExchanges = GetShuffleExchanges(size, key);

            if (reverse)
            {
                // Undoing replays the same swaps in the opposite order: for size 3, forward uses
                // exchanges[0] then [1], so this uses [1] then [0].
                for (int i = 1; i < size; i++)
                {
                    var j = shuffleExchanges[size - i - 1];
                    char temp = arr[i];
                    arr[i] = arr[j];
                    arr[j] = temp;
                }
            }
            else
            {
                // Classic Fisher–Yates: position i swaps with a precomputed index in 0..i, walking
                // from the end down to 1.
                for (int i = size - 1; i > 0; i--)
                {
                    var j = shuffleExchanges[size - 1 - i];
                    char temp = arr[i];
                    arr[i] = arr[j];
                    arr[j] = temp;
                }
            }

            return new string(arr);
        }

        private static int[] GetShuffleExchanges(int size, int key)
        {
            // One exchange per swap, size - 1 in all; a one-character string gets none and comes
            // back unchanged.
            var exchanges = new int[size - 1];
            var rand = new Random(key);

            for (int i = size - 1; i > 0; i--)
            {
                // Next(i + 1) gives 0..i, and entries are stored in swap order, so index 0 belongs
                // to the last position.
                var n = rand.Next(i + 1);
                exchanges[size - 1 - i] = n;
            }

            return exchanges;
        }
    }
}
