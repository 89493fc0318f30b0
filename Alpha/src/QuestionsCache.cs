using System.Collections.Generic;

/// <summary>
/// Questions put aside, asked again in the order they were put aside.
/// </summary>
public class QuestionsCache
{
    private readonly Queue<CachedQuestion> _questions = new Queue<CachedQuestion>();

    /// <summary>
    /// The next question put aside, or null.
    /// </summary>
    public CachedQuestion LoadQuestion()
    {
        return _questions.Count > 0 ? _questions.Dequeue() : null;
    }
}
