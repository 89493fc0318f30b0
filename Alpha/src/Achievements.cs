using UnityEngine;
using Alpha;
using FGLib;

/// <summary>
/// Achievements screen: a scrolling column of the player's achievements, gained ones in gold, and a
/// back button to the main menu.
/// </summary>
public class Achievements
        : UnityObject
{
    private const int OFFSET = 20;

    private const int TOP_MARGIN = 30;

    private const int FADE_HEIGHT = 180;

    #region Private fields

    private RectMesh _back;
    private KText _title;

    private UIScroll _list;

    private tk2dSlicedSprite _topFade;

    private KSimpleButton _backButton;

    private float _offset;
    private float _line;

    private GameObject _content;

    #endregion

    public void Start()
    {
        transform.position = Help.ScreenCenter;

        _back = gameObject.AddComponent<RectMesh>();
        _back.Build(Help.TargetScreenSize, Palette.MainMenuRed);

        _title = new GameObject("Title").AddComponent<KText>();
        _title.transform.parent = transform;
        _title.Color = Color.black;
        _title.Text = LangLibrary.GetText("Achievements.Title");
        _title.FontPath = "Fonts/Rodchenko/Rodchenko80-regulardata";
        _title.Load();
        _title.NativePosition(0.5f, Help.TargetScreenMax.y - TOP_MARGIN - _title.Size.y * 0.5f, -0.6f);

        _list = new GameObject("Scroll").AddComponent<UIScroll>();
        _list.transform.parent = transform;
        _list.transform.localPosition = new Vector3(0, 0, -0.1f);
        _list.colliderSize = Help.ScreenSize * 0.8f;

        // Same column as Statistic's: the first row starts below the title. A row's origin is the
        // gap between its icon and its texts, so the column line sits a quarter width left of
        // centre to leave room for the icon.
        _offset = Help.TargetScreenSize.y * 0.5f - TOP_MARGIN * 2f - _title.Size.y;
        _line = Help.TargetScreenSize.x * -0.25f;
        _content = new GameObject("Content");

        AchievementView first = null;
        AchievementView last = null;
        foreach (var achievement in Player.RealPlayer.Achievements.All.Values)
        {
            last = LoadItem(achievement);
            if (first == null)
            {
                first = last;
            }
        }

        // Scroll bounds come from the first and last rows, as in Statistic.
        _list.contentSizeBottom = first.transform.position.y - first.Size.y;
        _list.contentSizeTop = -last.transform.position.y + last.Size.y;
        _list.LoadIfNeed();

        _content.transform.parent = _list.ScrollableObject.transform;
        _content.transform.localPosition = new Vector3(0, 0, 0);

        _topFade = new GameObject("Fade").AddComponent<tk2dSlicedSprite>();
        _topFade.transform.parent = transform;
        _topFade.SetSprite(Resources.Load<tk2dSpriteCollectionData>("Atlases/Achievements/Achievements"), "Gradient");
        _topFade.color = Palette.MainMenuRed;
        _topFade.dimensions = new Vector2(Help.TargetScreenSize.x, FADE_HEIGHT);
        _topFade.SetBorder(0, 0, 0, 0.9f);
        var bottomFade = Instantiate(_topFade.gameObject) as GameObject;
        bottomFade.transform.parent = transform;
        bottomFade.transform.position = new Vector3(Help.TargetScreenZero.x, 0f, -0.5f);
        _topFade.FlipY = true;
        _topFade.transform.position = new Vector3(Help.TargetScreenZero.x, Help.TargetScreenMax.y, -0.5f);

        _backButton = new GameObject("BackButton").AddComponent<KSimpleButton>();
        _backButton.gameObject.transform.parent = transform;
        _backButton.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
        _backButton.Text = LangLibrary.GetText("Message.Back");
        _backButton.Size = KSimpleButton.DEFAULT_SIZE;
        _backButton.NormalColor = Color.black;
        _backButton.TextColor = Color.white;
        _backButton.Load();
        _backButton.NativePosition(_backButton.Size.x * .5f + 20f, _backButton.Size.y * .5f + 20f + Help.TargetScreenZero.y, -0.7f);
        _backButton.OnPressed += (sender, e) => SceneTranslatorManager.Instance.SwitchScene("MainMenu",
            new LinearSceneTranslator(LinearSceneTranslator.Type.Right));
    }

    /// <summary>
    /// Appends a row below the previous one and moves _offset down by its height plus OFFSET, as
    /// Statistic.LoadItem does.
    /// </summary>
    private AchievementView LoadItem(Achievement achievement)
    {
        var view = new GameObject(achievement.Name).AddComponent<AchievementView>();
        view.Load(achievement);
        view.transform.parent = _content.transform;
        view.transform.localPosition = new Vector3(_line, _offset + (view.Size.y + OFFSET) * -.5f, 0f);
        _offset -= view.Size.y + OFFSET;
        return view;
    }
}
