using Action = System.Action;

/// <summary>
/// A question put aside with everything needed to ask it again.
/// </summary>
public class CachedQuestion
{
    public Question Question;
    public Target Target;
    public bool IsConsulUsed;
    public bool WithoutFee;
    public Action YesAction;
    public Action NoAction;
}
