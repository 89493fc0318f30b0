/// <summary>
/// One answer to a question. A positive Cost is paid and a negative one is earned. Reputation holds
/// the change of each faction, indexed like Factions.All. Mark is the key of the note the results
/// screen shows for this answer, or null.
/// </summary>
public struct Answer
{
    public string Text;
    public int Cost;
    public int[] Reputation;
    public string Mark;

    public Answer(string text, int cost, int[] reputation, string mark = null)
    {
        Text = text;
        Cost = cost;
        Reputation = reputation;
        Mark = mark;
    }
}
