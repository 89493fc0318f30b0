/*
 * Builds a scrolling statistics screen: a title, a scroll view whose content holds one
 * TitledCounter per player statistic stacked downward, top and bottom gradient fades, a back
 * button to the main menu, and an arrow that flips with scroll position. LoadItem places each
 * counter from the running _offset. Start then uses the first and last counters to set the scroll
 * bounds before attaching the content to the scroll view. Update rewrites the time counter every
 * frame as stored play time plus the current session's elapsed time.
 */
using System;
using UnityEngine;
using Alpha;
using FGLib;

public class Statistic
        : UnityObject
{
    /// <summary>
    /// Vertical gap between stacked counters.
    /// </summary>
    private const int OFFSET = 10;

    private const int TOP_MARGIN = 30;

    /// <summary>
    /// Height of each gradient fade strip at the top and bottom of the screen.
    /// </summary>
    private const int FADE_HEIGHT = 180;

    #region Private fields

    private RectMesh _back;
    private KText _title;

    private UIScroll _list;

    private tk2dSlicedSprite _topFade;

    private KSimpleButton _backButton;

    private KSprite _arrow;

    /// <summary>
    /// _offset is the y of the next counter's top edge and is lowered by LoadItem after each item.
    /// _line is the shared x of the column.
    /// </summary>
    private float _offset;
    private float _line;

    private GameObject _content;

    /// <summary>
    /// True while the arrow is shown flipped; it keeps the flip animation in step with the scroll
    /// direction.
    /// </summary>
    private bool _flipArrow;

    private TitledCounter _time;

    #endregion

    public void Start()
    {
        transform.position = Help.ScreenCenter;

        _back = gameObject.AddComponent<RectMesh>();
        _back.Build(Help.TargetScreenSize, AssemblySettings.Instance.IsFree 
            ? Palette.FreeYellow 
            : Palette.MainMenuRed);

        _title = new GameObject("Title").AddComponent<KText>();
        _title.transform.parent = transform;
        _title.Color = Color.black;
        _title.Text = LangLibrary.GetText("Stats.Title");
        _title.FontPath = "Fonts/Rodchenko/Rodchenko80-regulardata";
        _title.Load();
        // Centres the title horizontally, with its centre half its height below a point TOP_MARGIN
        // under the top of the screen.
        _title.NativePosition(0.5f, Help.TargetScreenMax.y - TOP_MARGIN - _title.Size.y * 0.5f, -0.6f);

        _list = new GameObject("Scroll").AddComponent<UIScroll>();
        _list.transform.parent = transform;
        _list.transform.localPosition = new Vector3(0, 0, -0.1f);
        _list.colliderSize = Help.ScreenSize * 0.8f;
        _list.OnEndedDecelerateAction += sender =>
        {
            if (!_flipArrow && sender.contentOffset.y >= sender.contentSizeTop - 700 
                || _flipArrow && sender.contentOffset.y < sender.contentSizeTop - 700)
            {
                Animations.VerticalFlip(_arrow, 0f);
                _flipArrow = !_flipArrow;
            }
        };

        // The first counter starts below the title. Example: a 960-high screen and an 80-high
        // title give 480 - 60 - 80 = 340.
        _offset = Help.TargetScreenSize.y * 0.5f - TOP_MARGIN * 2f - _title.Size.y;
        // The column sits 35% of the screen width left of centre, so a 640-wide screen gives x =
        // -224.
        _line = Help.TargetScreenSize.x * -0.35f;
        _content = new GameObject("Content");
        var completedAchievements = 0;
        // Counts gained achievements for the "gained / total" item.
        foreach (var achievement in Player.RealPlayer.Achievements.All)
        {
            if (achievement.Value.IsGained)
            {
                completedAchievements++;
            }
        }
        
        var first = LoadItem("Turns", LangLibrary.GetText("Stats.Turns"),
            Player.RealPlayer.TotalTurns.ToString());
        LoadItem("Money", LangLibrary.GetText("Stats.MoneySpend"),
            Help.FormatMoney(Player.RealPlayer.TotalMoneySpend));
        LoadItem("Consul", LangLibrary.GetText("Stats.ConsulUsed"),
            Player.RealPlayer.ConsulUsed.ToString());
        LoadItem("Revolutions", LangLibrary.GetText("Stats.Revolutions"),
            Player.RealPlayer.Revolutions.ToString());
        LoadItem("Plots", LangLibrary.GetText("Stats.PlotsRemoved"),
            Player.RealPlayer.PlotsRemoved.ToString());
        LoadItem("Achievements", LangLibrary.GetText("Stats.AchievementsGained"),
            string.Format("{0} / {1}", completedAchievements, Player.RealPlayer.Achievements.All.Count));
        LoadItem("YesAnswers", LangLibrary.GetText("Stats.Yes"),
            Player.RealPlayer.YesAnswers.ToString());
        LoadItem("NoAnswers", LangLibrary.GetText("Stats.No"),
            Player.RealPlayer.NoAnswers.ToString());
        // Kept for Update. The text set here reads InGameTicks as a clock time, and Update
        // replaces it on the first frame with a format whose hours can pass 24.
        _time = LoadItem("Time", LangLibrary.GetText("Stats.TimeSpend"),
            new DateTime(Player.RealPlayer.InGameTicks).ToString("HH:mm:ss"));
        LoadItem("Audience", LangLibrary.GetText("Stats.Audience"),
            Player.RealPlayer.AllAudienceCount.ToString());
        LoadItem("Warnings", LangLibrary.GetText("Stats.Warnings"),
            Player.RealPlayer.WarningsCount.ToString());
        LoadItem("GoldCross", LangLibrary.GetText("Stats.GoldCross"),
            Player.RealPlayer.GoldCrossGained.ToString());
        LoadItem("Jails", LangLibrary.GetText("Stats.Jails"),
            Player.RealPlayer.TotalJails.ToString());
        LoadItem("Bribes", LangLibrary.GetText("Stats.Bribes"),
            Player.RealPlayer.TotalBribes.ToString());
        LoadItem("Passions", LangLibrary.GetText("Stats.Passions"),
            Player.RealPlayer.PopularPassions.ToString());
        LoadItem("SecurityKilled", LangLibrary.GetText("Stats.SecurityKilled"),
            Player.RealPlayer.SecurityKilled.ToString());
        LoadItem("WarsVictored", LangLibrary.GetText("Stats.WarsVictored"),
            Player.RealPlayer.WarsVictored.ToString());
        var last = LoadItem("WarsDefeated", LangLibrary.GetText("Stats.WarsDefeated"),
            Player.RealPlayer.WarsDefeated.ToString());
        
        // _content still sits at the world origin here, so these world positions equal the
        // counters' local positions. The bounds reach from the first counter to the last.
        _list.contentSizeBottom = first.transform.position.y - first.Size.y;
        _list.contentSizeTop = -last.transform.position.y + last.Size.y;
        _list.LoadIfNeed();

        // Attached only after the bounds are computed from the counters' positions at the origin.
        _content.transform.parent = _list.ScrollableObject.transform;
        _content.transform.localPosition = new Vector3(0, 0, 0);

        _topFade = new GameObject("Fade").AddComponent<tk2dSlicedSprite>();
        _topFade.transform.parent = transform;
        _topFade.SetSprite(Resources.Load<tk2dSpriteCollectionData>("Atlases/Achievements/Achievements"), "Gradient");
        _topFade.color = AssemblySettings.Instance.IsFree 
            ? Palette.FreeYellow 
            : Palette.MainMenuRed;
        _topFade.dimensions = new Vector2(Help.TargetScreenSize.x, FADE_HEIGHT);
        _topFade.SetBorder(0, 0, 0, 0.9f);
        // Cloned before FlipY and repositioning, so the bottom copy keeps the unflipped gradient
        // at y 0 while the original becomes the flipped top strip.
        var bottomFade = Instantiate(_topFade.gameObject) as GameObject;
        bottomFade.transform.parent = transform;
        bottomFade.transform.position = new Vector3(Help.TargetScreenZero.x, 
            0f,
            -0.5f);
        _topFade.FlipY = true;
        _topFade.transform.position = new Vector3(Help.TargetScreenZero.x,
            Help.TargetScreenMax.y,
            -0.5f);

        _backButton = new GameObject("BackButton").AddComponent<KSimpleButton>();
        _backButton.gameObject.transform.parent = transform;
        _backButton.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
        _backButton.Text = LangLibrary.GetText("Message.Back");
        _backButton.Size = KSimpleButton.DEFAULT_SIZE;
        _backButton.NormalColor = Color.black;
        _backButton.TextColor = Color.white;
        _backButton.Load();
        // Bottom-left, 20 in from each edge, measured from the button's centre.
        _backButton.NativePosition(_backButton.Size.x * .5f + 20f, _backButton.Size.y * .5f + 20f + Help.TargetScreenZero.y, -0.7f);
        _backButton.OnPressed += (sender, e) => SceneTranslatorManager.Instance.SwitchScene("MainMenu",
            new LinearSceneTranslator(LinearSceneTranslator.Type.Right));

        _arrow = new GameObject("Arrow").AddComponent<KSprite>();
        _arrow.transform.parent = transform;
        // Mirrors the back button's x across the screen so the arrow sits at the same height on
        // the right.
        _arrow.transform.position = new Vector3(Help.TargetScreenMax.x - _backButton.transform.position.x,
            _backButton.transform.position.y, -2f);
        _arrow.CollectionPath = "Atlases/Achievements/Achievements";
        _arrow.SpritePath = "Arrow";
    }

    /// <summary>
    /// Load runs before Text is assigned, and Size is then read to place the counter with its
    /// centre half an item below _offset. Example: _offset 340, height 60 and OFFSET 10 give a
    /// centre at 305 and move _offset to 270.
    /// </summary>
    private TitledCounter LoadItem(string name, string title, string value)
    {
        var counter = new GameObject(name).AddComponent<TitledCounter>();
        counter.TextColor = AssemblySettings.Instance.IsFree 
            ? Palette.Red 
            : Color.white;
        counter.TitleText = title;
        counter.Load();
        counter.Text = value;
        counter.transform.parent = _content.transform;
        counter.transform.localPosition = new Vector3(_line, _offset + (counter.Size.y + OFFSET) * -.5f, 0f);
        _offset -= counter.Size.y + OFFSET;
        return counter;
    }

    private void Update()
    {
        // Stored ticks plus the time since the session start. Example: 1 day 1:01:01 has
        // TotalHours 25.02, so the text is "25:01:01".
        var timeSpan =
            new TimeSpan(
                Player.RealPlayer.InGameTicks + (DateTime.UtcNow.Ticks - AppDelegate.SessionTicks));
        _time.Text = string.Format("{0}:{1}:{2}",
            (int)timeSpan.TotalHours, timeSpan.Minutes.ToString("00"),
            timeSpan.Seconds.ToString("00"));
    }
}
