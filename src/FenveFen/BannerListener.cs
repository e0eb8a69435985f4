/*
 * Recomputes the banner's pixel size and screen anchor from ManagerGoogle and passes them to
 * BannerUpdated. It does so on enable and whenever ManagerGoogle or AdsInterop raise banner
 * events. BannerPannelCollider overrides BannerUpdated to size and place a BoxCollider2D over the
 * banner's area in world space.
 */
namespace FenveFen
{
	using UnityEngine;

	public class BannerListener : MonoBehaviour
	{
		/// <summary>
		/// Can also be run from the inspector context menu. It does nothing when there is no
		/// ManagerGoogle instance.
		/// </summary>
		[ContextMenu("UpdateBanner")]
		protected void UpdateBannerPanel()
		{
			if (ManagerGoogle.Instance != null)
				BannerUpdated(ManagerGoogle.Instance.GetBannerSizeInPX(), GetAnchor(ManagerGoogle.Instance.GetAdPos()));
		}

		protected virtual void BannerUpdated(Vector2 sz, Vector2 anchor)
		{
			
		}

		/// <summary>
		/// Refreshes once right away, then subscribes. Overrides must call base here and in
		/// OnDisable to keep the event subscriptions balanced.
		/// </summary>
		protected virtual void OnEnable()
		{
			UpdateBannerPanel();

			ManagerGoogle.OnAdsEnabled += OnBannerStateChanged;
			AdsInterop.OnHideBannerAd += UpdateBannerPanel;
			AdsInterop.OnShowBannerAd += OnBannerStateChanged;
			AdsInterop.OnRefreshBannerAd += OnBannerRefreshed;
		}

		protected virtual void OnDisable()
		{
			ManagerGoogle.OnAdsEnabled -= OnBannerStateChanged;
			AdsInterop.OnHideBannerAd -= UpdateBannerPanel;
			AdsInterop.OnShowBannerAd -= OnBannerStateChanged;
			AdsInterop.OnRefreshBannerAd -= OnBannerRefreshed;
		}

		void OnBannerStateChanged(bool param)
		{
			UpdateBannerPanel();
		}

		void OnBannerRefreshed(AdsInterop.AdPosition pos, AdsInterop.AdSize size)
		{
			UpdateBannerPanel();
		}

		/// <summary>
		/// Maps a position to a normalized screen anchor, from (0,0) at the bottom left to (1,1) at
		/// the top right. Any unlisted position gives (0,0).
		/// </summary>
		Vector2 GetAnchor(AdsInterop.AdPosition ad_position)
		{
			Vector2 anchor = Vector2.zero;
			switch (ad_position)
			{
			case AdsInterop.AdPosition.Bottom_Centered:
					anchor.y = 0.0f;
					anchor.x = 0.5f;
				break;
			
			case AdsInterop.AdPosition.Top_Centered:
					anchor.y = 1.0f;
					anchor.x = 0.5f;
				break;

			case AdsInterop.AdPosition.Bottom_Left:
					anchor.y = 0.0f;
					anchor.x = 0.0f;
				break;

			case AdsInterop.AdPosition.Bottom_Right:
					anchor.y = 0.0f;
					anchor.x = 1.0f;
				break;

			case AdsInterop.AdPosition.Top_Left:
					anchor.y = 1.0f;
					anchor.x = 0.0f;
				break;

			case AdsInterop.AdPosition.Top_Right:
					anchor.y = 1.0f;
					anchor.x = 1.0f;
				break;

			case AdsInterop.AdPosition.Middle_Centered:
					anchor.y = 0.5f;
					anchor.x = 0.5f;
				break;

			case AdsInterop.AdPosition.Middle_Left:
					anchor.y = 0.5f;
					anchor.x = 0.0f;
				break;
			
			case AdsInterop.AdPosition.Middle_Right:
					anchor.y = 0.5f;
					anchor.x = 1.0f;
				break;
			}

			return anchor;
		}
	}

	[RequireComponent(typeof(BoxCollider2D))]
	public class BannerPannelCollider : BannerListener
	{
		BoxCollider2D collider2d;
		Transform tr;
		/// <summary>
		/// Fraction of the banner height that is added to both the collider's width and its height.
		/// </summary>
		public float margin = 0.2f;

		void Awake()
		{
			collider2d = GetComponent<BoxCollider2D>();
			tr = transform;
		}

		protected override void BannerUpdated(Vector2 sz, Vector2 anchor)
		{
			if (ManagerGoogle.Instance == null)
				return;
			
			if (collider2d == null)
				return;
			
			Vector2 banner_size = Vector2.zero;
			Vector2 anchor_world = Vector2.zero;

			//we just have to resize banner collider for 2d scene
			Camera cam = Camera.main;
			if (cam == null)
				cam = FindObjectOfType<Camera>();
			
			// Subtracting the world point of the screen origin from that of the pixel size gives a
			// size that does not depend on the camera position. With no camera, the size and
			// position stay zero.
			if (cam != null)
			{
				//get world banner dimensions
				Vector2 a = cam.ScreenToWorldPoint(sz);
				Vector2 b = cam.ScreenToWorldPoint(Vector2.zero);
				banner_size = a - b; 
				
				//get world coordinates of the banner position
				anchor_world = new Vector2(Screen.width * anchor.x, Screen.height * anchor.y);
				anchor_world = cam.ScreenToWorldPoint(anchor_world);
			}
			
			Vector2 half_offset = banner_size * 0.5f;
			
			// For example, a size of (4,1) with a margin of 0.2 becomes (4.2,1.2). half_offset was
			// taken before the margin, so it does not include it.
			banner_size.x += banner_size.y * margin;
			banner_size.y += banner_size.y * margin;
			
			collider2d.size = banner_size;

			// Scaling by -2 and then adding 1 maps an anchor of 0 to 1, 0.5 to 0 and 1 to -1. The
			// collider is therefore pushed inward from the anchored edge by half the banner size:
			// bottom-centred (0.5,0) gives an offset of (0, +half height).
			anchor *= -2;

			half_offset.x *= (anchor.x + 1);
			half_offset.y *= (anchor.y + 1);
			
			//position collider
			collider2d.offset = half_offset;
			tr.position = anchor_world;
		}
	}
}
