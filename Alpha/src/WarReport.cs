/*
 * Draws the war version of a faction report. It uses military and red colours, weapon markers in
 * place of crosses, a camouflage backdrop and a war status icon. Create sets the marker spacing
 * before the base report builds itself, then adds white markers for the empty reputation slots.
 */
using Alpha;
using UnityEngine;

public class WarReport : FactionReport
{
    protected override Color FlipColor
    {
        get
        {
            return Palette.Military;
        }
    }
    
    protected override Color PositiveColor
    {
        get
        {
            return Palette.Red;
        }
    }         
    
    public override void Create(Faction faction, Color color, bool isPassion)
    {
        _offset = -5;
        base.Create(faction, Palette.Military, isPassion);            
        
        // For reputation r below 10, white markers fill indices r to 9 and are pushed 0.01 back;
        // reputation 7 gives indices 7, 8 and 9, and 10 or more gives none.
        for (var i = faction.Reputation; i < 10; i++)
            CreateCross(i, Color.white).gameObject.transform.Translate(0, 0, 0.01f);
            
        var camouflage = new GameObject("Camouflage").AddComponent<RectMesh>();
        camouflage.transform.parent        = transform;
        camouflage.transform.localPosition = new Vector3(0, 0, -0.05f);
        // The material is instantiated, so changing its tiling affects only this report.
        camouflage.Build((Material) Object.Instantiate(Resources.Load<Material>("Materials/Camouflage")),
                         new Vector3(Help.TargetScreenSize.x, Height, 0));
        camouflage.renderer.material.mainTextureScale  = new Vector2(1.35f * Help.TargetScreenScale.x, 0.27f);
        camouflage.renderer.material.mainTextureOffset = new Vector2(0, 0.02f);
        
        // The icon flag is true only on the turn the war began.
        CreateStatusIcon("WarIcon", GlobalEvents.Instance.War.FirstTurn == Player.RealPlayer.Turns);
    }

    protected override KGUI CreateCross(int index, Color color, bool isGold = false, bool live = false)
    {
        var marker = new GameObject("W").AddComponent<KSprite>();
        marker.transform.parent = _xPanel.transform;
        marker.CollectionPath = "Atlases/Gameplay/Gameplay";
        marker.SpritePath = "WarWeapon";
        // Teal markers are drawn red.
        marker.Color = color == Palette.Teal ? Palette.Red : color;
        marker.Load();
        Items.Add(marker);

        // The first regular marker sets _xSize, which all later spacing uses, so index 0 must be
        // created before the others.
        if (index == 0 && !isGold)
            _xSize = marker.Size;

        if (isGold)
        {
            if (_faction.Reputation > GameConst.REPUTATION_MAX_TWICE)
            {
                if (!live)
                {
                    // Squeezes the gold row so that index Reputation − 11 lands where regular slot
                    // 9 sits. With width 40, _offset −5 and reputation 15: offset = 35 · 9 / 4 −
                    // 40 = 38.75, the step is 78.75, and index 4 lands at 315 = 9 · 35.
                    var offset = (_xSize.x + _offset) * 9 / (_faction.Reputation - 10 - 1) - _xSize.x;
                    marker.transform.localPosition = new Vector3(index * (_xSize.x + offset), -_xSize.y - _offset * 0.5f, 0);
                }
                else
                {
                    // A live gold marker goes straight to the slot-9 position.
                    marker.transform.localPosition = new Vector3(9 * (_xSize.x + _offset), -_xSize.y - _offset * 0.5f, 0);
                }
            }
            else
            {
                // Gold markers sit one marker height below the regular row, raised by −_offset /
                // 2, which is 2.5 units when _offset is −5.
                marker.transform.localPosition = new Vector3(index * (_xSize.x + _offset), -_xSize.y - _offset * 0.5f, 0);
            }
        }
        else
        {
            // Regular markers step by width plus _offset, so a 40-unit marker with _offset −5
            // steps 35 units.
            marker.transform.localPosition = new Vector3(index * (_xSize.x + _offset), 0, 0);
        }
        
        return marker;
    }
}
