using UnityEngine;
using System.Collections.Generic;

public class ColorReference {

    /// <summary>
    /// The primaries are 0 to 2 and the mixes 3 to 5; Player and Enemy rely on this order.
    /// </summary>
    public enum Colors {
        RED,
        BLUE,
        YELLOW,
        GREEN,
        PURPLE,
        ORANGE
    };

    public List<Color> colorList = new List<Color> {
        new Color(1f, 0f, 0f),
        new Color(0f, 0f, 1f),
        new Color(1f, 1f, 0f),
        new Color(0f, 1f, 0f),
        new Color(0.5f, 0f, 0.5f),
        new Color(1f, 0.5f, 0f)
    };
}
