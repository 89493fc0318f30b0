/// <summary>
/// A request with its two answers. Text is a text key. Answering raises an AnswerEvent with Id for
/// yes and -Id for no, so Id is never 0.
/// </summary>
public class Question
{
    public readonly int Id;
    public readonly string Text;
    public readonly Answer Positive;
    public readonly Answer Negative;

    public Question(int id, string text, Answer positive, Answer negative)
    {
        Id = id;
        Text = text;
        Positive = positive;
        Negative = negative;
    }
}
