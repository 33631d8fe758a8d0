using System.Collections.Generic;
using System.Linq;

using BarBack.Core.Model.BarBackModel;

namespace BarBack.Laboratory.Image.DrinkBuilder
{
    /// <summary>
    /// What the drink builder draws: the glass, the colour of the liquid, its ice, bubbles, rims and garnishes
    /// </summary>
    public class DrinkBuilderImageProperties
    {
        public BarBackGlass Glass { get; set; }
        public BarBackDrinkColor Color { get; set; }
        public List<IDrinkBuilderImageKeySource> Garnishes { get; set; } = new List<IDrinkBuilderImageKeySource>();
        public List<IDrinkBuilderImageKeySource> Rims { get; set; } = new List<IDrinkBuilderImageKeySource>();
        public bool HasIce { get; set; }
        public bool IsBubbly { get; set; }
        public bool IsColorOpaque { get; set; }
        public bool IsColorLayered { get; set; }

        /// <summary>
        /// Same key, same picture: the key names the image file
        /// </summary>
        public string ImageKey
        {
            get
            {
                string glass = (Glass as IDrinkBuilderImageKeySource)?.DrinkBuilderImageKey ?? "g";
                string color = Color?.Tag ?? "none";
                string flags = $"{(HasIce ? 1 : 0)}{(IsBubbly ? 1 : 0)}{(IsColorOpaque ? 1 : 0)}{(IsColorLayered ? 1 : 0)}";
                string rims = string.Join("-", Rims.Select(x => x.DrinkBuilderImageKey));
                string garnishes = string.Join("-", Garnishes.Select(x => x.DrinkBuilderImageKey));
                return $"{glass}_{color}_{flags}_{rims}_{garnishes}".ToLowerInvariant();
            }
        }
    }
}
