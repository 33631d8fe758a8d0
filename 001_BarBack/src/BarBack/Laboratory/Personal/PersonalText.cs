namespace BarBack.Laboratory.Personal
{
    /// <summary>
    /// A personal message for the user: a headline and an optional line under it
    /// </summary>
    public class PersonalText
    {
        public string Text { get; private set; }
        public string Subtext { get; private set; }

        public PersonalText(string text, string subtext = null)
        {
            Text = text;
            Subtext = subtext;
        }

        public static implicit operator PersonalText(string text)
        {
            return text == null ? null : new PersonalText(text);
        }
    }
}
