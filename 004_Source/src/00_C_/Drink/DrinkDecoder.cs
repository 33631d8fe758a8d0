/*
 * Turns a drink into a shareable text code and back. ToCode joins these fields with '|': a version
 * number, the scrambled name and alt name, the squared temperature, color and type IDs, and one
 * scrambled dotted field per instruction. It then Base64-encodes the UTF-8 bytes, and
 * TryConvertFromCode reverses each step in the same field order. Strings are scrambled by swapping
 * characters at positions drawn from a Random seeded with a fixed key, so encoding and decoding
 * get the same swap list for the same length and key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BarBack.Core.Model.UserDefModel;
using BarBack.Domain.Drink.Interface;

namespace BarBack.Domain.Drink
{
    public static class DrinkDecoder
    {
        /// <summary>
        /// Written as the first field and compared on decode; changing it makes every earlier code
        /// fail with the "up to date" message.
        /// </summary>
        private static int DECODER_VERSION = 2;
        private static int NAME_ENCODER_KEY = 12141991;
        private static int INSTRUCTION_ENCODER_KEY = 9301991;

        /// <summary>
        /// Create an encoded string of this <see cref="IDrink"/> and all its instructions.
        /// </summary>
        /// <returns>A base64 encoded string for this <see cref="IDrink"/> and assigned <see cref="IDrinkInstruction"/>s.</returns>
        public static string ToCode(IDrink drink)
        {
            // Drink code:
            // Version|Name|AltName|Temp|Color|Type|Ins0|Ins1|..|..|..

            // Ins: 
            // glass.activity.quantity.ingredient

            var ret = string.Empty;

            // A null drink yields an empty string, which TryConvertFromCode rejects as empty
            // input.
            if (drink == null) { return ret; }
            
            ret += string.Format("{0}|", DECODER_VERSION); // Order 1 - Version

            ret += Encode(drink.Name, NAME_ENCODER_KEY) + "|" // Order 2 - Name
                + Encode(drink.AltNames, NAME_ENCODER_KEY) + "|" // Order 3 - AltNames
                + string.Format("{0}", Encode(drink.Temperature.ID)) + "|"           // Order 4 - DrinkTemp
                + string.Format("{0}", Encode(drink.Color.ID)) + "|"     // Order 5 - DrinkColor
                + string.Format("{0}", Encode(drink.Type.ID))         // Order 6 - DrinkType
                ;

            foreach (var ins in drink.Instructions)
            {
                // Add each instruction
                var currentIns = string.Format("{0}", ins.Glass.ID) + "." +  // Glass ID
                    string.Format("{0}", ins.Activity.ID) + "." +  // Activity ID
                    string.Format("{0}", ins.Quantity.ID) + "." +  // Quantity ID
                    string.Format("{0}", ins.Ingredient.ID);       // Ingredient ID

                // Each instruction is its own '|' field; its four dotted IDs keep their digits,
                // but the characters are shuffled within the field.
                ret += "|" + Encode(currentIns, INSTRUCTION_ENCODER_KEY);
            }

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(ret));
        }

        /// <summary>
        /// Create a data-verified <see cref="UserDefDrink"/> from an encoded string.
        /// </summary>
        /// <param name="encodedCode"></param>
        /// <param name="drink"></param>
        /// <param name="errorMessage"></param>
        /// <returns>True if code is valid and drink is created, otherwise False.</returns>
        public static bool TryConvertFromCode(string encodedCode, out UserDefDrink drink, out List<UserDefInstruction> instructions, out string errorMessage)
        {
            drink = new UserDefDrink();
            instructions = new List<UserDefInstruction>();
            errorMessage = null;

            // Empty input returns false with errorMessage still null, so a false result does not
            // always carry a message.
            if (string.IsNullOrEmpty(encodedCode))
                return false;

            try
            {
                // convert from string
                var decoded = Convert.FromBase64String(encodedCode);
                var encodedString = Encoding.UTF8.GetString(decoded);

                // split it
                var split = encodedString.Split('|');
                if (!int.TryParse(split[0], out int decoderVersion) ||
                    decoderVersion != DECODER_VERSION)
                {
                    errorMessage = "Invalid code. Ensure BarBack is up to date on both devices and try again.";
                    return false;
                }

                // Create drink from string
                // Version | Name | AltNames | Temp | Color | Type | Ins0 | Ins1 | ..
                drink.Name = Decode(split[1], NAME_ENCODER_KEY);
                drink.AltName = Decode(split[2], NAME_ENCODER_KEY);
                // Fields 3 to 5 hold squared IDs; e.g. an ID of 7 was written as 49, and Decode's
                // square root gives 7 back.
                drink.DrinkTempID = Decode(int.Parse(split[3]));
                drink.DrinkColorID = Decode(int.Parse(split[4]));
                drink.DrinkTypeID = Decode(int.Parse(split[5]));

                var instructionPos = 6;
                // Every field after the sixth is an instruction; a code with none yields an empty
                // list.
                for(int i = instructionPos; i < split.Length; i++)
                {
                    var ins = new UserDefInstruction();
                    var s = Decode(split[i], INSTRUCTION_ENCODER_KEY).Split('.');
                    
                    ins.GlassID = int.Parse(s[0]);
                    ins.ActivityID = int.Parse(s[1]);
                    ins.QuantityID = int.Parse(s[2]);
                    ins.IngredientID = int.Parse(s[3]);
                    // Order counts from 1 in field order, so field 6 becomes Order 1 and field 7
                    // becomes Order 2.
                    ins.Order = i - instructionPos + 1;

                    instructions.Add(ins);
                }
            }
            catch (Exception)
            {
                // Any bad Base64, missing field or non-numeric part throws and lands here, so the
                // caller sees one general message.
                errorMessage = "Code was invalid";
                return false;
            }
            
            return true;
        }

        private static int Encode(int i)
        {
            return (int)Math.Pow(i, 2);
        }

        private static string Encode(string toShuffle, int key)
        {
            // Blank or whitespace-only text becomes an empty field instead of being shuffled.
            if (string.IsNullOrEmpty(toShuffle.Trim()))
                return string.Empty;

            int n = toShuffle.Length;
            var result = toShuffle.ToArray();
            var positions = GetShuffleExchanges(n, key);

            // Swaps from the last index down; for n = 4, index 3 swaps with positions[0], index 2
            // with positions[1] and index 1 with positions[2].
            for (int i = n - 1; i > 0; i--)
            {
                int fromPosition = positions[n - 1 - i];
                char temp = result[i];
                result[i] = result[fromPosition];
                result[fromPosition] = temp;
            }
            return new string(result);
        }

        private static int Decode(int i)
        {
            return (int)Math.Sqrt(i);
        }

        private static string Decode(string shuffled, int key)
        {
            if (string.IsNullOrEmpty(shuffled.Trim()))
                return string.Empty;

            int n = shuffled.Length;
            var result = shuffled.ToArray();
            var positions = GetShuffleExchanges(n, key);

            // Replays the same swaps in reverse order: index 1 with positions[2], then 2 with
            // positions[1], then 3 with positions[0]. A swap is its own inverse, so this restores
            // the text Encode shuffled.
            for (int i = 1; i < n; i++)
            {
                // Exchange the current item with another one
                int fromPosition = positions[n - i - 1];
                char temp = result[i];
                result[i] = result[fromPosition];
                result[fromPosition] = temp;
            }
            return new string(result);
        }

        private static int[] GetShuffleExchanges(int size, int key)
        {
            // Holds one exchange per index from size − 1 down to 1; a one-character string gets an
            // empty array and is left unchanged.
            int[] exchanges = new int[size - 1];
            // The fixed seed makes the same size and key produce the same exchange list, which is
            // what lets Decode invert Encode.
            Random rand = new Random(key);

            for (int i = size - 1; i > 0; i--)
            {
                // rand.Next(i + 1) returns an index from 0 to i, so the swap partner is never past
                // the element being placed.
                int n = rand.Next(i + 1);
                exchanges[size - 1 - i] = n;
            }
            return exchanges;
        }
    }
}
