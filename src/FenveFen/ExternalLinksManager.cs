/*
 * Keeps one lazily created shared instance holding a list of IExternalLink entries. AddLink puts
 * an entry in, and DeleteLink takes it out.
 */
using System.Collections.Generic;

namespace FenveFen {
	/// <summary>
	/// Keeps the open views with external links.
	/// </summary>
	public class ExternalLinksManager {
		private static ExternalLinksManager instance;
		private List<IExternalLink> links = new List<IExternalLink>();

		public static ExternalLinksManager Instance {
			get {
				if (instance == null) {
					instance = new ExternalLinksManager();
				}
				return instance;
			}
		}

		public void AddLink(IExternalLink link) {
			// A link already held is not added twice, so one DeleteLink call removes it fully.
			if (!links.Contains(link)) {
				links.Add(link);
			}
		}

		public void DeleteLink(IExternalLink link) {
			links.Remove(link);
		}
	}
}
