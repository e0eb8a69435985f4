namespace Host { public static partial class SceneBuilders { public static void NewAdsDemo() { } } }
