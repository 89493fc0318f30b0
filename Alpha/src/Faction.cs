using System;
using System.Collections.Generic;

/// <summary>
/// A faction of the country. Its reputation decides its band: above 10 gold, 3 or less red.
/// </summary>
public class Faction : Target
{
    /// <summary>
    /// A fresh jailing. The report right after the answer shows 4, and the first audience after
    /// the next check shows 3.
    /// </summary>
    public const int JAIL_TURNS = 4;

    public int Reputation = 5;

    /// <summary>
    /// Jailings since the last assassination attempt; two of them start one.
    /// </summary>
    public int JailedCounter;

    /// <summary>
    /// Checks in a row with reputation above 3 and no disorder.
    /// </summary>
    public int PopularPassion;

    public int Warnings;

    public Disorder ActiveDisorder;

    private int _jailed = -1;
    private readonly Question[] _allQuestions;
    private readonly List<Question> _questions = new List<Question>();

    public Faction(int id, string keyName, params Question[] questions)
        : base(id, keyName, "Faction." + keyName, null)
    {
        _allQuestions = questions;
    }

    /// <summary>
    /// Turns left in jail: -1 free, 0 just released, above 0 jailed. Each check counts it down and
    /// it stays at -1 once free.
    /// </summary>
    public int Jailed
    {
        get { return _jailed; }
        set { _jailed = Math.Max(value, -1); }
    }

    /// <summary>
    /// The questions not asked yet. Once the faction has asked them all, it starts over.
    /// </summary>
    public List<Question> Questions
    {
        get
        {
            if (_questions.Count == 0)
                _questions.AddRange(_allQuestions);
            return _questions;
        }
    }

    /// <summary>
    /// Yes to the plot question: the plotters go to jail, which ends the plot.
    /// </summary>
    public void SetJailed()
    {
        Jailed = JAIL_TURNS;
        JailedCounter++;
        ActiveDisorder = null;
        Alpha.Player.RealPlayer.TotalJails++;
    }
}
