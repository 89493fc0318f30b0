/*
 * Assembles the end-of-game screen as a vertical stack: the result header, an optional list of
 * mark texts on a fading background, a share caption and the result buttons. After sorting the
 * stack, it derives the screenshot area for the share buttons and starts a staggered entrance
 * animation. It then logs per-game and total statistics to Flurry and pushes the turn count to the
 * Facebook score, the save file and the leaderboard. The entrance timing passes its next free slot
 * on to ResultButtons.AnimateIn.
 */
using System;
using Alpha;
using Alpha.Bindings;
using UnityEngine;

public class ResultControl: KGUI
{
    /// <summary>
    /// Offset of the marks list, also used to shrink the list's background height.
    /// </summary>
    private const int ELEMENTS_LIST_OFFSET = 7;

    private StackPanel _panel;
    private ResultStatus _result;
    private StackPanel _elements;
    private RectMesh _elementsBack;
    private KText _share;
    private ResultButtons _buttons;

    public override void Load()
    {
        _panel = gameObject.AddComponent<StackPanel>();

        _result = new GameObject("Header").AddComponent<ResultStatus>();
        _result.Load();
        _panel.AddChild(_result);


        // Each entry of Gameplay.Instance.Marks is a localization key that becomes one text tile,
        // 80% of the screen width. With no marks, the header gets a 50-unit bottom offset instead.
        if (Gameplay.Instance.Marks.Count > 0)
        {
            _elements = new GameObject("Elements").AddComponent<StackPanel>();
            _elements.Offset = ELEMENTS_LIST_OFFSET;
            _elements.VerticalMargin = 30;
            _elements.transform.Translate(0, 0, -2);
            for (int i = 0; i < Gameplay.Instance.Marks.Count; i++)
            {
                var tile = new GameObject("Element" + i.ToString()).AddComponent<TextTile>();
                tile.Text = LangLibrary.GetText(Gameplay.Instance.Marks[i]);
                tile.Color = Color.black;
                tile.FontPath = "Fonts/Myrad/Myrad30data";
                tile.Formatting = true;
                tile.Width = (int)(Help.ScreenSize.x * 0.8f);
                tile.Load();
                _elements.AddChild(tile);
            }
            _elements.Sort();
            _panel.AddChild(_elements);
            _elementsBack = new GameObject("Back").AddComponent<RectMesh>();
            _elementsBack.transform.parent = _elements.transform;
            _elementsBack.transform.localPosition = new Vector3(0, 0, 0.1f);
            // The background is 14 wider than the sorted list and (7-30)*2=-46 taller, which makes
            // it 46 shorter. It starts fully transparent so AnimateIn can fade it in.
            _elementsBack.Build(_elements.Size + new Vector3(14, (ELEMENTS_LIST_OFFSET - _elements.VerticalMargin) * 2), Palette.MiddleGray);
            _elementsBack.Color = new Color(_elementsBack.Color.r, _elementsBack.Color.g, _elementsBack.Color.b, 0);
        }
        else
        {
            _result.BottomOffset = 50;
        }

        _share = new GameObject("ShareTitle").AddComponent<KText>();
        _share.Color = Color.black;
        _share.Text = LangLibrary.GetText("Result.Share");
        _share.FontPath = "Fonts/Rodchenko/Rodchenko22-regulardata";
        _share.Load();
        _panel.AddChild(_share);

        _buttons = new GameObject("Buttons").AddComponent<ResultButtons>();
        // The crown exists only after the share caption has finished animating, so the handler
        // checks for null before stopping its actions.
        _buttons.OnResultClose += () => { if (_result.RecordCrown != null)_result.RecordCrown.StopAllActions(); };
        _buttons.Load();
        _panel.AddChild(_buttons);

        _panel.Sort();
        // Must follow _panel.Sort so that sizes and the panel position are final. The rect spans
        // the screen width less 2 on each side. It covers the header plus, when marks exist, their
        // background, one margin and two panel offsets. Its y is offset by half the difference
        // between the content below the captured area and the content inside it.
        _buttons.ScreenshotRect = new Rect(2, _panel.transform.position.y + (_buttons.Size.y + _share.Size.y + _panel.Offset - _result.Size.y + (_elements != null ? _elements.VerticalMargin - _elementsBack.Size.y - _elements.VerticalMargin - _panel.Offset * 2 : 0)) * 0.5f, Help.ScreenSize.x - 4, _result.Size.y + (_elements != null ? _elementsBack.Size.y + _elements.VerticalMargin + _panel.Offset * 2 : 0));
        base.Load();

        AnimateIn();


        // Each Flurry event pairs a parameter name with its value as a two-element string array.
        // Audience counts use each faction's KeyName as the parameter name.
        Flurry.LogEvent("Gameplay_OnceTurnsCount", new string[] { "Count", Player.RealPlayer.Turns.ToString() });
        Flurry.LogEvent("Gameplay_TotalTurnsCount", new string[] { "Count", Player.RealPlayer.TotalTurns.ToString() });

        Flurry.LogEvent("Gameplay_OnceSpentMoney", new string[] { "Count", Player.RealPlayer.MoneySpend.ToString() });
        Flurry.LogEvent("Gameplay_TotalSpentMoney", new string[] { "Count", Player.RealPlayer.TotalMoneySpend.ToString() });

        Flurry.LogEvent("Gameplay_OnceConspiracyCount", new string[] { "Count", Player.RealPlayer.PlotsCount.ToString() });
        Flurry.LogEvent("Gameplay_TotalConspiracyCount", new string[] { "Count", Player.RealPlayer.TotalPlotsCount.ToString() });

        Flurry.LogEvent("Gameplay_RedFractionsCount", new string[] { "Count", Player.RealPlayer.RedFactionsCount.ToString() });

        var factions = Factions.Instance.All;
        for (int i = 0; i < factions.Length;i++)
        {
            var faction = factions[i];
            Flurry.LogEvent("Gameplay_OnceAudienceCount", new string[] { faction.KeyName, Player.RealPlayer.GetAudienceCount(faction).ToString() });
            Flurry.LogEvent("Gameplay_TotalAudienceCount", new string[] { faction.KeyName, Player.RealPlayer.GetTotalAudienceCount(faction).ToString() });
        }

        // The turn count becomes the Facebook score before it is submitted. The player is then
        // saved, the turns leaderboard updated and the player synchronized.
        FBController.SelfUserData.Score = Player.RealPlayer.Turns;
        FBController.SubmitUserScore();
        Player.RealPlayer.SaveToFile();
        Player.RealPlayer.Leaderboards.UpdateLeaderboard(AssemblySettings.Instance.LeaderboardID_Turns, Player.RealPlayer.Turns);
        Player.RealPlayer.Synchronize();
    }

    void AnimateIn()
    {
        // Slots 0 to 4 belong to the header's own animation, so the list starts at slot 5, 0.5
        // seconds in.
        var startTime = 5;
        const float timeStep = 0.1f;
        _result.AnimateIn(timeStep);

        if (_elements != null)
        {
            
            new ActionMeshRendererTarget(_elementsBack.renderer as MeshRenderer).RunAction(
                new ActionSequence(new ActionDelay(timeStep * startTime), new ActionColorTo(new Color(_elementsBack.Color.r, _elementsBack.Color.g, _elementsBack.Color.b, 1), 0.3f))
            );
            // Each tile takes its own slot. With three marks, the tiles flip at 0.5, 0.6 and 0.7
            // s, the caption at 0.8 s, and ResultButtons receives slot 9.
            for (int i = 0; i < _elements.ChildCount; i++)
            {
                Animations.HorizontalFlipIn(_elements.GetChild(i), timeStep * (startTime),null);
                startTime++;
            }
        }

        Animations.HorizontalFlipIn(_share, timeStep * (startTime++), ()=>{

            var recordUser = FBController.SelfUserData;
            var leaderUser = FBController.LeaderUserData;

            // The crown goes to whichever of the player and the Facebook leader has the higher
            // score, and on a tie the player keeps it. If that user has no picture, the crown
            // lands on the player's own status icon instead of a friend portrait.
            if (leaderUser != null && leaderUser.Score > recordUser.Score)
            {
                recordUser = leaderUser;
            }
            
            if (recordUser.Picture != null)
            {
                _result.LoadFriend(recordUser.Picture, recordUser.Score);
            }
            else
            {
                _result.LoadCrown(true);
            }
        });
        _buttons.AnimateIn(timeStep, startTime);
    }
}
