/// <summary>
/// Why the ruler fell. The first five are the rows of RevolutionWhyDialog, in order, with the texts
/// "Revolution.Reason0".."Reason4"; the free build shows "Revolution.Reason5" in the row of the war
/// it never has.
/// </summary>
public enum RevolutionReason
{
    RedZone,
    TooPowerfullFaction,
    WarLost,
    AssassinationAttempt,
    NotEnoughMoney,
    AllJailed
}
