/// <summary>
/// Lazily creates one shared instance, so every caller reads the same ColorReference colour list.
/// </summary>
public class GlobalInfo {
    private static GlobalInfo _instance;
    public ColorReference colorReference = new ColorReference();

    public static GlobalInfo GetInstance() {
        if (_instance == null) {
            _instance = new GlobalInfo();
        }
        return _instance;
    }
}
