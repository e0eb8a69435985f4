namespace FenveFen {
	/// <summary>
	/// The scenes of the build; each member's name is its scene's name.
	/// </summary>
	public enum Scenes {
		InitScene,
		OBTAVEL_Splash,
		Push,
		MainMenu,
		Playground,
		RateMeScene,
		NewAdsDemo
	}
}
