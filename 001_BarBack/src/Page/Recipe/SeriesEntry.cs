/*
 * Pairs a text label with a float value, both set at construction.
 */
namespace BarBack.Page.Recipe
{
  public class SeriesEntry
  {
    public string Label { get; set; }
    public float Value { get; set; }

    public SeriesEntry( string label, float value )
    {
      Label = label;
      Value = value;
    }
  }
}
