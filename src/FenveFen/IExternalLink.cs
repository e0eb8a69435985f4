namespace FenveFen {
	/// <summary>
	/// Something on screen that can be hidden.
	/// </summary>
	public interface IExternalLinkView {
		void Show(bool param);
	}

	/// <summary>
	/// An open view with external links, kept by ExternalLinksManager; a static one stays open
	/// when another link opens.
	/// </summary>
	public interface IExternalLink : IExternalLinkView {
		bool IsStatic { get; }
	}

	/// <summary>
	/// Registers its link with ExternalLinksManager on opening and removes it on closing.
	/// </summary>
	public interface IExternalLinkBuilder {
		void CreateLink();
		void DestroyLink();
	}
}
