/*
 * Tints the UI images for each player's colour and for the mix of both, taking each colour from
 * the shared ColorReference list by enum index.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIManager : MonoBehaviour {
    public Image player1Color;
    public Image player2Color;
    public Image mixedColor;

    public void UpdateMixedColor(ColorReference.Colors p_color1, ColorReference.Colors p_color2) {
        mixedColor.color = GlobalInfo.GetInstance().colorReference.colorList[(int)MixColors(p_color1, p_color2)];
    }

    public void ChangePlayerColor(ColorReference.Colors p_color, bool p_isP1, bool p_isRight) {
        Image playerColor = p_isP1 ? player1Color : player2Color;
        playerColor.color = GlobalInfo.GetInstance().colorReference.colorList[(int)p_color];
    }

    /// <summary>
    /// Pairs the primaries as Enemy.CheckMixedColorMatch does; the primary that neither player
    /// holds tells the mix.
    /// </summary>
    private ColorReference.Colors MixColors(ColorReference.Colors p_color1, ColorReference.Colors p_color2) {
        // Worked cases: RED and BLUE hold no YELLOW, giving PURPLE; BLUE and YELLOW hold no RED,
        // giving GREEN; RED and YELLOW give ORANGE. Two equal colours give that colour back.
        if (p_color1 == p_color2) {
            return p_color1;
        }
        if (p_color1 != ColorReference.Colors.YELLOW && p_color2 != ColorReference.Colors.YELLOW) {
            return ColorReference.Colors.PURPLE;
        }
        if (p_color1 != ColorReference.Colors.RED && p_color2 != ColorReference.Colors.RED) {
            return ColorReference.Colors.GREEN;
        }
        return ColorReference.Colors.ORANGE;
    }
}
