// Stand-in for NGUI's UIScrollView: the clipped panel whose content a finger drags. Nothing is
// dragged or clipped here; the player's "center" command stands in for a finger's scroll (see
// UICenterOnChild), so this keeps only the direction of movement.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
        Custom,
    }

    public Movement movement = Movement.Horizontal;
}
