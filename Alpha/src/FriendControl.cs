/*
 * Shows a friend's result card: a background sprite, the friend's avatar left of it, and a turns
 * badge with an icon and a red number below the avatar. Load(Texture2D, int) must be used; it
 * builds the pieces, pairs the badge parts and plays a vertical flip-in. GetCrownPosition gives
 * the avatar's world x and y at the card's own depth.
 */
using UnityEngine;
using System;

public class FriendControl:KSprite
{
    SpriteRenderer _avatar;
    KSprite _icon;
    KText _turns;

    public FriendControl()
    {
    }   

    public override void Load ()
    {
        throw new NotSupportedException("Loading ReputationIcon without parameters doesn't supported!");
    }

    public void Load(Texture2D avatar, int turns)
    {
        CollectionPath = "Atlases/Result/Result";
        SpritePath = "FriendBack";
        base.Load();

        _avatar = new GameObject("Avatar").AddComponent<SpriteRenderer>();
        _avatar.transform.parent = transform;
        // The avatar sits 8 px beyond the background's left edge and 17 px up.
        _avatar.transform.localPosition = new Vector3(Size.x * -0.5f - 8, 17, -1);
        // The sprite covers the whole texture with a centred pivot.
        _avatar.sprite = UnityEngine.Sprite.Create(avatar, new Rect(0, 0, avatar.width,avatar.height), new Vector2(0.5f,0.5f));

        _icon = new GameObject("Icon").AddComponent<KSprite>();
        _icon.transform.parent = transform;
        _icon.transform.localPosition = _avatar.transform.localPosition;
        _icon.CollectionPath = "Atlases/Result/Result";
        _icon.SpritePath = "FriendTurnsIcon";
        _icon.Load();

        _turns = new GameObject("Turns").AddComponent<KText>();
        _turns.transform.parent = transform;
        _turns.transform.localPosition = _avatar.transform.localPosition;
        _turns.FontPath = "Fonts/Rodchenko/Rodchenko29-regulardata";
        _turns.AnchorPoint = TextAnchor.MiddleCenter;
        _turns.Color = Palette.Red;
        _turns.Text = turns.ToString();
        _turns.Load();

        // Both parts start at the avatar position, then the icon moves left by half the number
        // width plus 3 and the number moves right by half the icon width plus 3. For example, a 40
        // px number and a 30 px icon end at -23 and +18.
        _icon.transform.Translate(_turns.Size.x * -0.5f - 3, -60, -1);
        _turns.transform.Translate(_icon.Size.x * 0.5f + 3, -62, -1);

        AnimateIn();
    }

    public Vector3 GetCrownPosition()
    {
        return new Vector3(_avatar.transform.position.x,_avatar.transform.position.y,transform.position.z);
    }

    void AnimateIn()
    {
        Animations.VerticalFlipIn( this );
    }
}
