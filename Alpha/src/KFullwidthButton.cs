/*
 * A simple button that flips horizontally when pressed unless IsManualFlip is set, and whose Color
 * loads the button on first use.
 */
using Alpha;
using UnityEngine;

public class KFullwidthButton : KSimpleButton
{
    public bool IsManualFlip = false;

    public KFullwidthButton() : base()
    {
    }

    public override void Load()
    {
        base.Load();

        // IsManualFlip is read on each press, so it can be changed after loading.
        OnPressed += delegate { 
            if (!IsManualFlip)
                Animations.HorizontalFlip(this);

        };

    }

    public override Color Color
    {
        get
        {
            if (!_isLoaded)
                Load();
            return _mesh.Color;
        }
        set
        {
            if (!_isLoaded)
                Load();

            _mesh.Color = value;

            // Only the alpha of the new colour reaches the text; the text keeps its own RGB.
            if (_textMesh != null)
                _textMesh.color = new Color(_textMesh.color.r, _textMesh.color.g, _textMesh.color.b, value.a);
        }
    }   
}
