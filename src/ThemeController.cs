/*
 * Picks a random color theme each time a game starts and writes its colors into the clay,
 * background and table materials through named shader color properties. Because the materials are
 * assets, every renderer that uses them changes at once.
 */
using UnityEngine;

[System.Serializable]
public struct Theme {
    public Color bgTop;
    public Color bgBottom;
    public Color clayTop;
    public Color clayBottom;
    public Color table0;
    public Color table1;
}

public class ThemeController : Singleton<ThemeController> {
    [SerializeField]
    private Theme[] themes;
    [SerializeField, Header("Materials")]
    private Material clay;
    [SerializeField]
    private Material bg;
    [SerializeField]
    private Material table;
    public Material Clay { get => clay; set => clay = value; }
    protected override void Awake() {
        base.Awake();
        Singleton<GameManager>.Instance.EventOnStartGame += ChangeTheme;
    }
    private void ChangeTheme() {
        // The int Random.Range excludes its upper bound, so any index from 0 to themes.Length - 1
        // can be chosen.
        Theme theme = themes[Random.Range(0, themes.Length)];
        Clay.SetColor("_TopColor", theme.clayTop);
        Clay.SetColor("_BottomColor", theme.clayBottom);
        bg.SetColor("_TopColor", theme.bgTop);
        bg.SetColor("_BottomColor", theme.bgBottom);
        table.SetColor("_Color", theme.table0);
        table.SetColor("_Color1", theme.table1);
    }
}
